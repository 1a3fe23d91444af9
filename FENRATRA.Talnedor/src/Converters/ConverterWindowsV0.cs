/*
 * Loads every .wnd entry through the manager's collection factory after rewriting a placeholder in
 * its XML, then finishes each object with EndSerialization. A failing entry is logged to errorList
 * with its base name and the type Window. Every entry visited is counted, except those with null
 * content or a null object, which skip both the callback and the count.
 */
using FENRATRA.Talnedor.Core;
using System;
using System.Collections.Generic;
using System.IO;

namespace FENRATRA.Talnedor.Converters
{
    public class ConverterWindowsV0 : IProjectCompatibilityConverter
    {
        public int Load(IBaseManager manager, ref ICompoundFile compoundFile, ObjectReadCallback callBack, ref List<string> errorList)
        {
            if (compoundFile == null) return 0;

            IBaseManagerCollection c = manager as IBaseManagerCollection;

            if (c == null) return 0;

            int rc = 0;

            string[] projectFileNames = compoundFile.GetItemsByExtension(".wnd");
            foreach (string projectFileName in projectFileNames)
            {
                string name = Path.GetFileNameWithoutExtension(projectFileName);

                try
                {
                    string xmlContent = compoundFile.GetFileContent(projectFileName);

                    if (xmlContent == null) continue;

                    // The placeholder is rewritten before the factory sees the XML, so text such
                    // as "Hello %caller%" is loaded as "Hello %caller.Name%".
                    xmlContent = xmlContent.Replace("%caller%", "%caller.Name%");
                    xmlContent = xmlContent.Replace("%caller%", "%caller.Name%");

                    IBaseObject io = c.NewFromXml(xmlContent);

                    if (io == null) continue;

                    io.EndSerialization();
                }
                catch (Exception ex)
                {
                    string err = string.Format("Failed to load object '{0}' of type Window. Error: {1}", name, ex.Message);
                    errorList.Add(err);
                }

                // Callback
                if (callBack != null)
                    callBack.Invoke();

                rc++;
            }

            return rc;
        }

        public void EndSerialization()
        {
            
        }
    }
}

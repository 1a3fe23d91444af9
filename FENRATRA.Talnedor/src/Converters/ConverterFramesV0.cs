/*
 * Creates frame objects from every .frm entry in a compound file. Each entry's XML passes through
 * the manager's collection factory, and the resulting object gets EndSerialization. Failures are
 * logged to errorList with the entry's base name and the type Frame, and the loop carries on with
 * the next entry.
 */
using FENRATRA.Talnedor.Core;
using System;
using System.Collections.Generic;
using System.IO;

namespace FENRATRA.Talnedor.Converters
{
    public class ConverterFramesV0 : IProjectCompatibilityConverter
    {
        public int Load(IBaseManager manager, ref ICompoundFile compoundFile, ObjectReadCallback callBack, ref List<string> errorList)
        {
            if (compoundFile == null) return 0;

            IBaseManagerCollection c = manager as IBaseManagerCollection;

            if (c == null) return 0;

            int rc = 0;

            string[] projectFileNames = compoundFile.GetItemsByExtension(".frm");
            foreach (string projectFileName in projectFileNames)
            {
                string name = Path.GetFileNameWithoutExtension(projectFileName);

                try
                {
                    string xmlContent = compoundFile.GetFileContent(projectFileName);

                    // Null content, or a null object below, continues the loop past the callback
                    // and the count. Failed entries are still counted.
                    if (xmlContent == null) continue;

                    IBaseObject io = c.NewFromXml(xmlContent);

                    if (io == null) continue;

                    io.EndSerialization();
                }
                catch (Exception ex)
                {
                    string err = string.Format("Failed to load object '{0}' of type Frame. Error: {1}", name, ex.Message);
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

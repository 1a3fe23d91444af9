/*
 * Creates color resources from every .col entry in a compound file. Each entry's XML goes to the
 * manager's collection factory, and the object returned is finished with EndSerialization. A
 * failing entry is logged to errorList with its base name and the type Color, and the loop
 * continues.
 */
using FENRATRA.Talnedor.Core;
using System;
using System.Collections.Generic;
using System.IO;

namespace FENRATRA.Talnedor.Converters
{
    public class ConverterResourceColorsV2 : IProjectCompatibilityConverter
    {
        public int Load(IBaseManager manager, ref ICompoundFile compoundFile, ObjectReadCallback callBack, ref List<string> errorList)
        {
            if (compoundFile == null) return 0;

            IBaseManagerCollection c = manager as IBaseManagerCollection;

            if (c == null) return 0;

            int rc = 0;

            string[] projectFileNames = compoundFile.GetItemsByExtension(".col");
            foreach (string projectFileName in projectFileNames)
            {
                string name = Path.GetFileNameWithoutExtension(projectFileName);

                try
                {
                    string xmlContent = compoundFile.GetFileContent(projectFileName);

                    // Null content or a null object continues past the callback and the count.
                    // Entries that threw are still counted.
                    if (xmlContent == null) continue;

                    IBaseObject io = c.NewFromXml(xmlContent);

                    if (io == null) continue;

                    io.EndSerialization();
                }
                catch (Exception ex)
                {
                    string err = string.Format("Failed to load object '{0}' of type Color. Error: {1}", name, ex.Message);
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

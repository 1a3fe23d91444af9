/*
 * Builds permission objects from every .usp entry in a compound file. Each entry's XML goes to the
 * manager's collection factory, and the result, if it is an IPermission, gets its Text copied from
 * its Name before EndSerialization finishes it. Load returns how many entries it visited,
 * including ones that threw. A failure is logged to errorList with the entry's base name, and the
 * loop goes on to the next entry.
 */
using FENRATRA.Talnedor.Core;
using System;
using System.Collections.Generic;
using System.IO;

namespace FENRATRA.Talnedor.Converters
{
    public class ConvertPermissionV0 : IProjectCompatibilityConverter
    {
        public int Load(IBaseManager manager, ref ICompoundFile compoundFile, ObjectReadCallback callBack, ref List<string> errorList)
        {
            if (compoundFile == null) return 0;

            IBaseManagerCollection c = manager as IBaseManagerCollection;

            if (c == null) return 0;

            ISym3Project project = manager.BaseProject as ISym3Project;

            int rc = 0;

            string[] projectFileNames = compoundFile.GetItemsByExtension(".usp");
            foreach (string projectFileName in projectFileNames)
            {
                string name = Path.GetFileNameWithoutExtension(projectFileName);

                try
                {
                    string xmlContent = compoundFile.GetFileContent(projectFileName);

                    // Null content continues the loop, and so does a result that is not an
                    // IPermission. Both skip the callback and the count below, so a count of 3
                    // from five entries can mean two of them hit one of these checks.
                    if (xmlContent == null) continue;

                    IPermission permission = c.NewFromXml(xmlContent) as IPermission;
                    if (permission == null) continue;

                    permission.Text = permission.Name;

                    permission.EndSerialization();
                }
                catch (Exception ex)
                {
                    string err = string.Format("Failed to load object '{0}'. Error: {1}", name, ex.Message);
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

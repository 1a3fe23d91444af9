/*
 * Converts image resources, each stored as an .ima XML entry plus a companion picture entry. For
 * each .ima entry, a ResourceImage is built for the manager's project, given default values,
 * filled from the entry's XML and added to the manager. The picture is then decoded, written as
 * JPEG to a uniquely named temp file, and loaded back from that file as the item's Image. Any
 * failure goes to errorList with the entry's base name, and every entry visited is counted.
 */
using FENRATRA.Talnedor.Core;
using FENRATRA.Talnedor.ResourceManager;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace FENRATRA.Talnedor.Converters
{
    public class ConverterResourceImagesV0 : IProjectCompatibilityConverter
    {
        public int Load(IBaseManager manager, ref ICompoundFile compoundFile, ObjectReadCallback callBack, ref List<string> errorList)
        {
            if (compoundFile == null) return 0;

            IBaseManagerCollection c = manager as IBaseManagerCollection;

            if (c == null) return 0;

            int rc = 0;

            string[] projectFileNames = compoundFile.GetItemsByExtension(".ima");
            foreach (string projectFileName in projectFileNames)
            {
                string name = Path.GetFileNameWithoutExtension(projectFileName);

                XElement x;

                try
                {
                    // Unreadable XML or a missing entry goes into errorList like any other failure.
                    x = XElement.Parse(compoundFile.GetFileContent(projectFileName));

                    ResourceImage ri = new ResourceImage(manager.BaseProject);

                    // Set some default values
                    ri.Initialize();

                    // Load the item from an xml string
                    ri.FromXmlString(x.ToString());

                    // Add the image to a manager
                    manager.Add(ri);

                    string ext = ".jpg";
                    // A new GUID per item keeps temp file names from colliding between items.
                    string tempFileName = Guid.NewGuid().ToString() + ext;
                    tempFileName = Path.Combine(Path.GetTempPath(), tempFileName);

                    // The picture entry's name is the .ima entry's base name plus .jpg, so
                    // Door.ima pairs with ResourceImage/Door.jpg. The item is already in the
                    // manager at this point, so a failure from here on leaves it there without an
                    // Image.
                    string fileName = "ResourceImage/" + name + ext;
                    Stream s = compoundFile.GetFileContentStream(fileName);
                    Image im = System.Drawing.Image.FromStream(s);
                    im.Save(tempFileName, ImageFormat.Jpeg);

                    ri.Image = Image.FromFile(tempFileName);

                    im.Dispose();
                    s.Dispose();
                }
                catch (Exception ex)
                {
                    string err = string.Format("Failed to convert Image '{0}'. Error: {1}", name, ex.Message);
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

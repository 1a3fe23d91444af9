/*
 * Reads custom equipment types from a project archive into an equipment type manager, one XML
 * child element per type. For each element it builds a MyEquipmentTypeFromShape, initializes it,
 * fills it from the element and adds it to the manager. It then extracts the model and texture
 * files to temp files and attaches them. A failure on one element is recorded in the error list
 * and the loop moves on. The callback runs once per element either way.
 */
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Equipment;
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace FENRATRA.Talnedor.Converters
{
    public class ConverterCustomEquipmentTypesV5 : IProjectCompatibilityConverter
    {
        public int Load(IBaseManager manager, ref ICompoundFile compoundFile, ObjectReadCallback callBack, ref List<string> errorList)
        {
            // Any other kind of manager gets nothing from this converter, and the archive is not
            // read.
            if (!(manager is IMyEquipmentTypeManager))
            {
                return 0;
            }

            int rtn = 0;

            // The first file name is tried before the second. When neither exists, nothing is
            // loaded and 0 is returned.
            string fileContents = compoundFile.GetFileContent("UserEquipmentTypes.xml");
            if (fileContents == null)
            {
                fileContents = compoundFile.GetFileContent("CustomEquipmentTypes.xml");
            }

            if (fileContents == null)
                return 0;

            var myeqptypes = XElement.Parse(fileContents).Elements().Select(c => c);

            foreach (XElement child in myeqptypes)
            {
                try
                {
                    var newItem = new FENRATRA.Talnedor.Equipment.MyEquipmentTypeFromShape(manager.BaseProject, null);
                    if (newItem == null)
                        continue;

                    newItem.Initialize();

                    newItem.FromXmlString(child.ToString());

                    manager.Add(newItem);
                    // The count goes up right after Add. An item whose model or texture load
                    // throws later stays in the manager and stays counted, while its error is also
                    // logged.
                    rtn++;

                    // Model and texture loading must follow FromXmlString, because the extensions
                    // and the Id they use come from the parsed XML.
                    this.LoadModel(ref compoundFile, newItem);

                    this.LoadTexture(ref compoundFile, newItem);

                    //update user models
                    newItem.UpdateUserModel(newItem.Name);                    
                }
                catch (Exception ex)
                {
                    string err = string.Format("Failed to load " + manager.ObjectBaseName + "s. Error: {0}", ex.Message);
                    errorList.Add(err);
                }

                // This runs after success or failure, so a progress callback sees every child
                // element.
                if (callBack != null)
                {
                    callBack();
                }
            }

            return rtn;
        }

        public void EndSerialization()
        {
        }

        /// <summary>
        /// Loads model from zipped file
        /// </summary>
        /// <param name="compoundFile"></param>
        /// <param name="newItem"></param>
        private void LoadModel(ref ICompoundFile compoundFile, MyEquipmentTypeFromShape newItem)
        {
            string modelExtension = newItem.ModelExtension;
            if (!string.IsNullOrWhiteSpace(modelExtension))
            {
                // A fresh Guid name in the temp folder keeps one item's extracted file from
                // clashing with another's.
                string originalFileName = Guid.NewGuid().ToString() + modelExtension;
                originalFileName = System.IO.Path.Combine(System.IO.Path.GetTempPath(), originalFileName);

                string fileNameInZip = "Models/" + newItem.Id.ToString() + modelExtension;

                compoundFile.ExtractFile(fileNameInZip, originalFileName);

                // ConvertModel returns the path to use, and the item is given that returned path
                // instead of the extracted one.
                originalFileName = MyEquipmentManager.ConvertModel(originalFileName);

                newItem.SetModelFromFile(originalFileName, false);
            }
        }

        /// <summary>
        /// Loads texture from zipped file
        /// </summary>
        /// <param name="compoundFile"></param>
        /// <param name="newItem"></param>
        private void LoadTexture(ref ICompoundFile compoundFile, MyEquipmentTypeFromShape newItem)
        {
            string textureExtension = newItem.TextureExtension;
            if (!string.IsNullOrWhiteSpace(textureExtension))
            {
                string originalFileName = Guid.NewGuid().ToString() + textureExtension;
                originalFileName = System.IO.Path.Combine(System.IO.Path.GetTempPath(), originalFileName);

                // Textures sit in the same Models folder as models under the same Id, told apart
                // only by their extension.
                string fileNameInZip = "Models/" + newItem.Id.ToString() + textureExtension;

                compoundFile.ExtractFile(fileNameInZip, originalFileName);

                newItem.SetTextureFromFile(originalFileName);
            }
        }
    }
}

/*
 * Manages the project's ProductShape collection, stored in "ProductShapes.xml". Each shape's model
 * and texture files are kept alongside as "Models/<Id><extension>" entries. Loading parses each
 * child element into a new shape, adds it, extracts its model and texture into temp files, and
 * registers it with the observer; per-item failures are collected in errorList rather than
 * stopping the load. Saving writes the XML through the base class and then adds the disk files,
 * and removal unregisters the shape type before the base removal. ConvertModel turns non-.obj
 * models into .obj with a bundled osgconv tool when it is present.
 */
using System;
using System.Linq;
using System.IO;
using System.Xml.Linq;
using System.Xml;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using FENRATRA.Attributes;

namespace FENRATRA.Talnedor
{
    [Sym3Explorable(true)]
    public class ProductShapeManager : Sym3BaseManagerCollection, IProductShapeManager
    {
        #region Public Members

        public ProductShapeManager(IBaseProject project)
          : base(project)
        { }

        #endregion

        #region Implement ManagerCollection

        public override string CompoundFilePath
        {
            get => "ProductShapes.xml";
        }

        public override string CompoundFileMainNode
        {
            get => "ProductShapes";
        }

        public override Type ManagedObjectType
        {
            get => typeof(ProductShape);
        }

        public override string DisplayName
        {
            get => "Product Shapes";
        }

        public override string ObjectBaseName
        {
            get => "ProductShape";
        }

        protected override void ReleaseManagedResources()
        {
            base.ReleaseManagedResources();
        }

        /// <summary>
        /// Initialize is called here so the shape's change handlers are wired before any loading or
        /// editing.
        /// </summary>
        protected override IBaseObject NewObject()
        {
            ProductShape item = new ProductShape(baseProject);
            item.Initialize();
            return item;
        }

        protected override IBaseObject NewObjectFromXml(string xml)
        {
            ProductShape item = new ProductShape(baseProject, xml);
            item.Initialize();
            return item;
        }

        /// <summary>
        /// Silently ignores a null project and any value that is not an IProductShape; the observer
        /// type is removed before the base removal, while the shape still has its name.
        /// </summary>
        public override void Remove(IBaseObject value)
        {
            if (baseProject == null)
                return;
            if (!(value is IProductShape))
                return;
            (value as IProductShape).RemoveUserModel();
            base.Remove(value);
        }

        /// <summary>
        /// Returns early when the compound file has no content for this path. For each child
        /// element, it runs FromXmlString, Add, the model and texture loads, and then
        /// UpdateUserModel, in that order. The callback is invoked once per element, whether or not
        /// that item loaded.
        /// </summary>
        protected override int LoadLastVersion(ref ICompoundFile compoundFile, ObjectReadCallback callBack, ref List<string> errorList)
        {
            int count = 0;
            string xmlStr = compoundFile.GetFileContent(CompoundFilePath);
            if (xmlStr == null)
            {
                return count;
            }

            XElement xmlDocument = XElement.Parse(xmlStr);
            foreach (XElement itemElement in xmlDocument.Elements().Select(e => e))
            {
                try
                {
                    ProductShape item = NewObject() as ProductShape;
                    if (item != null)
                    {
                        item.FromXmlString(itemElement.ToString());

                        Add(item);
                        LoadModel(ref compoundFile, item);
                        LoadTexture(ref compoundFile, item);
                        item.UpdateUserModel(item.Name);
                    }
                }
                catch (Exception ex)
                {
                    // For example, the message reads "Failed to load ProductShapes. Error:
                    // <message>".
                    string error = string.Format("Failed to load " + ObjectBaseName + "s. Error: {0}", ex.Message);
                    errorList.Add(error);
                }

                callBack?.Invoke();
            }
            return count;
        }

        /// <summary>
        /// Returns null if the file is missing, and returns the same path for ".obj" in any letter
        /// case. Otherwise it runs osgconv from "&lt;ExecutingPath&gt;\OSG" to write
        /// "&lt;temp&gt;\&lt;guid&gt;.obj" and blocks until the process exits. If the tool is
        /// absent, the input path is returned unchanged, and any exception is swallowed.
        /// </summary>
        public static string ConvertModel(string modelFileName)
        {
            if (!File.Exists(modelFileName))
            {
                return null;
            }

            if (Path.GetExtension(modelFileName).ToLower() == ".obj")
            {
                return modelFileName;
            }
            string result = modelFileName;
            try
            {
                String newModelName = Guid.NewGuid().ToString() + ".obj";
                newModelName = Path.Combine(System.IO.Path.GetTempPath(), newModelName);
                string osgconv = Path.Combine(ToolApplication.ExecutingPath, "OSG");
                osgconv = Path.Combine(osgconv, "osgconv.exe");
                if (File.Exists(osgconv))
                {
                    ProcessStartInfo processInfo = new ProcessStartInfo();
                    processInfo.CreateNoWindow = true;
                    processInfo.UseShellExecute = false;
                    processInfo.FileName = osgconv;
                    processInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    processInfo.Arguments = "\"" + modelFileName + "\" --use-world-frame -o -90-1,0,0 \"" + newModelName + "\"";
                    result = newModelName;
                    var osgconvProcess = Process.Start(processInfo);
                    osgconvProcess.WaitForExit();
                }
            }
            catch
            {
            }
            return result;
        }
        /// <summary>
        /// Skipped when ModelExtension is blank. The extension comes from the loaded XML, so the
        /// temp target is checked to resolve inside the temp folder; for example, an extension
        /// containing "..\" segments that escape it stops the load. The extracted file is then
        /// converted and copied again into the shape's own folder by SetModelFromFile.
        /// </summary>
        private void LoadModel(ref FENRATRA.ICompoundFile compoundFile, ProductShape newItem)
        {
            string modelExtension = newItem.ModelExtension;
            if (!String.IsNullOrWhiteSpace(modelExtension))
            {
                string modelFileName = Guid.NewGuid().ToString() + modelExtension;
                modelFileName = Path.Combine(System.IO.Path.GetTempPath(), modelFileName);
                if (!IsInsideFolder(modelFileName, System.IO.Path.GetTempPath()))
                {
                    return;
                }

                string modelCompoundFileName = "Models/" + newItem.Id.ToString() + modelExtension;
                compoundFile.ExtractFile(modelCompoundFileName, modelFileName);

                // Check to see if this file must be converted:
                modelFileName = ConvertModel(modelFileName);

                newItem.SetModelFromFile(modelFileName, false);
            }
        }

        /// <summary>
        /// Follows the same steps as LoadModel, without conversion, and reads from the same
        /// "Models/&lt;Id&gt;&lt;extension&gt;" naming.
        /// </summary>
        private void LoadTexture(ref FENRATRA.ICompoundFile compoundFile, ProductShape newItem)
        {
            string textureExtension = newItem.TextureExtension;
            if (!String.IsNullOrWhiteSpace(textureExtension))
            {
                string textureFileName = Guid.NewGuid().ToString() + textureExtension;
                textureFileName = Path.Combine(System.IO.Path.GetTempPath(), textureFileName);
                if (!IsInsideFolder(textureFileName, System.IO.Path.GetTempPath()))
                {
                    return;
                }

                string textureCompoundFileName = "Models/" + newItem.Id.ToString() + textureExtension;
                compoundFile.ExtractFile(textureCompoundFileName, textureFileName);

                newItem.SetTextureFromFile(textureFileName);
            }
        }

        /// <summary>
        /// Both paths are fully resolved, and a trailing separator is added so that "C:\Temp2\x"
        /// does not count as inside "C:\Temp"; the comparison ignores case.
        /// </summary>
        private static bool IsInsideFolder(string path, string folder)
        {
            string fullFolder = Path.GetFullPath(folder);
            if (!fullFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                fullFolder += Path.DirectorySeparatorChar;
            }
            return Path.GetFullPath(path).StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// Returns without writing when the compound file is null. When objectsTosave is null, the
        /// whole m_objects collection is used for the disk files, while base.Save always receives
        /// null for its list.
        /// </summary>
        public override void Save(ref ICompoundFile compoundFile, IList objectsTosave = null)
        {
            if (compoundFile == null)
            {
                return;
            }

            //Save Disk Files content
            IList list = objectsTosave;
            if (list == null)
            {
                list = m_objects;
            }

            if (list == null)
                return;

            base.Save(ref compoundFile, null);

            // Each entry is cast to IProductShape by the foreach.
            foreach (IProductShape item in list)
            {
                SaveModel(ref compoundFile, item);
                SaveTexture(ref compoundFile, item);
            }
        }

        public override void SaveSubSystems(ref ICompoundFile compoundFile, List<string> subSystemNames)
        {
            Save(ref compoundFile);
        }

        private void SaveModel(ref ICompoundFile compoundFile, IProductShape item)
        {
            // Also skips a null ModelFile, because Path.GetExtension returns null for it. The
            // entry name uses ModelExtension, matching the name LoadModel extracts.
            if (String.IsNullOrWhiteSpace(Path.GetExtension(item.ModelFile)))
                return; // Willl not include non-supported model formats

            string modelFileName = "Models/" + item.Id.ToString() + item.ModelExtension;
            compoundFile.AddDiskFile(modelFileName, item.ModelFile);
        }

        private void SaveTexture(ref ICompoundFile compoundFile, IProductShape item)
        {
            // Unlike SaveModel, the entry name uses the extension of TextureFile itself.
            var extention = Path.GetExtension(item.TextureFile);
            if (String.IsNullOrWhiteSpace(extention))
                return;
            string textureFileName = "Models/" + item.Id.ToString() + extention;
            compoundFile.AddDiskFile(textureFileName, item.TextureFile);
        }

        /// <summary>
        /// Reads the Id and Name elements from the pasted XML, which must both exist with a child
        /// node. An Id that parses as a Guid already in use gets a new id, and a name already in
        /// use gets a copy name. The model and texture are then looked up in the temp folder as
        /// "&lt;original id&gt;&lt;extension&gt;", using the id read before any replacement.
        /// </summary>
        public IBaseObject CopyFromXml(string xml)
        {
            var docXML = new XmlDocument();
            docXML.LoadXml(xml);
            XmlNode nodeName = docXML.DocumentElement["Name"];
            XmlNode nodeId = docXML.DocumentElement["Id"];
            string id = nodeId.FirstChild.InnerText;
            string name = nodeName.FirstChild.InnerText;
            Guid idGuid;
            if (Guid.TryParse(id, out idGuid))
            {
                if (GetById(idGuid) != null)
                {
                    nodeId.FirstChild.InnerText = GenerateNewId().ToString();
                }
            }

            if ((!string.IsNullOrEmpty(name)) && (Get(name) != null))
            {
                nodeName.FirstChild.InnerText = GenerateNewCopyName(name);
            }


            // Initialize runs before FromXmlString, so parts added during the load get their
            // change handlers attached.
            ProductShape item = new ProductShape(baseProject);
            item.Initialize();
            item.FromXmlString(docXML.OuterXml);
            if (!String.IsNullOrEmpty(item.ModelExtension))
            {
                string modelFile = id + item.ModelExtension;
                modelFile = Path.Combine(System.IO.Path.GetTempPath(), modelFile);
                if (IsInsideFolder(modelFile, System.IO.Path.GetTempPath()))
                {
                    item.SetModelFromFile(modelFile, false);
                }
            }

            if (!String.IsNullOrEmpty(item.TextureExtension))
            {
                string textureFile = id + item.TextureExtension;
                textureFile = Path.Combine(System.IO.Path.GetTempPath(), textureFile);
                if (IsInsideFolder(textureFile, System.IO.Path.GetTempPath()))
                {
                    item.SetTextureFromFile(textureFile);
                }
            }

            Add(item);
            return item;
        }
        #endregion

    }
}

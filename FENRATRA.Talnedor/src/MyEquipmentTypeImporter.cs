/*
 * Imports one equipment type and its files from a compound file into the project. Import reads
 * /MyEquipmentTypes/<name>/definition.xml and parses it. If the type's name already exists in the
 * manager, Import picks a new name and rewrites the XML before Load builds the type, renames the
 * layer and camera stored under the old id, and pulls models, textures, preview, icons, macro and
 * script from the compound file. The fields _nameInCompoundFile and _nameInTalnedor are set by
 * Import and read by every path helper, so those helpers only give correct paths during an Import
 * call.
 */
using FENRATRA.Talnedor.Equipment;
using System;
using System.Linq;
using System.Xml.Linq;



namespace FENRATRA.Talnedor
{
    public class MyEquipmentTypeImporter
    {
        //contains the equipment manager
        private MyEquipmentManager manager;

        //talnedor project
        private ISym3Project Sym3Project;

        //type's id in compound file - import from
        private Guid _idInCompoundFile;

        //type's name in compound file - import from
        private string _nameInCompoundFile;

        //for example: after reading out all information of an old equipment from its definition.xml
        //if the name is existed (same as another equipment type), we will rename;
        private string _nameInTalnedor;

        public MyEquipmentTypeImporter(MyEquipmentManager manager, ISym3Project sym3Project)
        {
            this.manager = manager;
            Sym3Project = sym3Project;
        }

        /// <summary>
        /// Returns 1 when a type was loaded and 0 when the definition file is absent or its root
        /// element is neither accepted type. The name argument only selects the folder for
        /// definition.xml; the other file paths come from the Name read out of the XML.
        /// </summary>
        public int Import(ref ICompoundFile compoundFile, string name)
        {
            int ret = 0;
            string xml = compoundFile.GetFileContent(GetFileDefinitionPath(name));
            if (xml != null)
            {
                var root = XElement.Parse(xml);

                // Both names start out equal, so the Replace calls in the path helpers change
                // nothing unless a rename happens below; for Pump, the model path is then
                // MyEquipmentTypes/Pump/Pump.obj.
                _nameInCompoundFile = _nameInTalnedor = root.Element("Name").Value;
                // The old id is kept so that Load can find the layer and camera that were stored
                // under it.
                Guid.TryParse(root.Element("Id").Value, out _idInCompoundFile);

                // Lowercasing makes the clash test case-insensitive, which works because names are
                // added to the set in lowercase.
                if (manager.ExistedEquipmentTypes.Contains(_nameInCompoundFile.ToLower()))
                {
                    _nameInTalnedor = manager.GenerateNewShortName(_nameInCompoundFile);
                    // Rename must run before Load, because Load builds the type from this
                    // rewritten XML.
                    RenameEquipmentInXml(root);
                }
                if (Load(ref compoundFile, root))
                    ret++;
            }
            return ret;
        }

        private void RenameEquipmentInXml(XElement root)
        {
            // Every Id element at any depth gets a fresh GUID, so none of the imported ids repeats
            // an id already in the project.
            foreach (var item in root.Descendants().Where(x => x.Name == "Id"))
            {
                item.SetValue(Guid.NewGuid().ToString());
            }
            // This is a substring replace on every Name element. With old name Pump and new name
            // NewPump, a child named Pump.Arm becomes NewPump.Arm, and any other name containing
            // Pump is changed too.
            foreach (var item in root.Descendants().Where(x => x.Name == "Name"))
            {
                item.SetValue(item.Value.Replace(_nameInCompoundFile, _nameInTalnedor));
            }
        }

        private bool Load(ref ICompoundFile compoundFile, XElement root)
        {
            if (root.Name.ToString() == "MyEquipmentTypeFromShape" ||
                root.Name.ToString() == "MyEquipmentTypeFromType")
            {
                // UpdateID runs before the layer and camera renames so that they receive the newly
                // assigned id.
                ITypeMyEquipment newItem = manager.NewFromXml(root) as ITypeMyEquipment;

                //assign new ids to the type and its children
                UpdateID(newItem);

                //update layer's name
                ILayer layer = Sym3Project.Layers.Get(_idInCompoundFile.ToString()) as ILayer;
                if (null != layer)
                {
                    layer.Name = newItem.Id.ToString();
                }

                // The Cameras collection is checked for null because it may be missing; Layers is
                // used without that check.
                if (Sym3Project.Cameras != null)
                {
                    //update cameras's name
                    ICamera camera = Sym3Project.Cameras.Get(_idInCompoundFile.ToString()) as ICamera;
                    if (camera != null)
                    {
                        camera.Name = newItem.Id.ToString();
                    }
                }
                // Files are loaded only after the rename, since each path helper maps the new name
                // back to the compound folder name.
                Load_MyEquipmentType(ref compoundFile, newItem);
                // Recording the name lets a later Import through the same manager detect a clash
                // with this type.
                manager.ExistedEquipmentTypes.Add(newItem.Name.ToLower());
                return true;
            }
            return false;
        }

        /// <summary>
        /// Walks the tree depth-first, the parent before its children. The foreach cast requires
        /// every child to be a MyEquipmentType.
        /// </summary>
        private void UpdateID(ITypeMyEquipment item)
        {
            var mat = item as MyEquipmentType;
            mat.UpdateID();
            foreach (MyEquipmentType item1 in mat.Children)
            {
                UpdateID(item1);
            }
        }

        /// <summary>
        /// All files are loaded first; UpdateUserModel and EndSerialization run last so they see
        /// the complete type.
        /// </summary>
        private void Load_MyEquipmentType(ref ICompoundFile compoundFile, ITypeMyEquipment newItem)
        {
            ImportModels(ref compoundFile, newItem);
            ImportTextures(ref compoundFile, newItem);
            ImportPreviewImage(ref compoundFile, newItem);
            ImportCustomIcons(ref compoundFile, newItem);
            ImportMacro(ref compoundFile, newItem);
            ImportSimulationScript(ref compoundFile, newItem);

            MyEquipmentManagerHelpers.UpdateUserModel(newItem);
            MyEquipmentManagerHelpers.EndSerialization(newItem);
        }

        /// <summary>
        /// A type that is not built from a shape casts to null, and ImportModel skips it. Its
        /// children are still walked, so shape-based descendants get their models.
        /// </summary>
        private void ImportModels(ref ICompoundFile compoundFile, ITypeMyEquipment entity)
        {
            if (entity == null)
                return;

            var shape = entity as ITypeMyEquipmentFromShape;

            ImportModel(ref compoundFile, shape);
            foreach (object item in entity.Children)
            {
                ImportModels(ref compoundFile, item as ITypeMyEquipment);
            }
        }

        private void ImportModel(ref ICompoundFile compoundFile, ITypeMyEquipmentFromShape entity)
        {
            if (entity == null)
                return;

            // After a rename of Pump to NewPump, the child NewPump.Arm is read from
            // MyEquipmentTypes/Pump/Pump.Arm.obj.
            string path = GetModelPath(entity);
            MyEquipmentManagerHelpers.LoadModel(compoundFile, entity, path);
        }

        /// <summary>
        /// Walks the tree in the same way as ImportModels, loading a .png texture for each
        /// shape-based type.
        /// </summary>
        private void ImportTextures(ref ICompoundFile compoundFile, ITypeMyEquipment entity)
        {
            if (entity == null)
                return;

            var shape = entity as ITypeMyEquipmentFromShape;

            ImportTexture(ref compoundFile, shape);
            foreach (object item in entity.Children)
            {
                ImportTextures(ref compoundFile, item as ITypeMyEquipment);
            }
        }

        private void ImportTexture(ref ICompoundFile compoundFile, ITypeMyEquipmentFromShape entity)
        {
            if (entity == null)
                return;

            string path = GetTexturePath(entity);
            MyEquipmentManagerHelpers.LoadTexture(compoundFile, entity, path);
        }

        private void ImportMacro(ref ICompoundFile compoundFile, ITypeMyEquipment entity)
        {
            // The macro sits in a folder named after the entity itself, mapped back to the old
            // name, for example MyEquipmentTypes/Pump/common_macro.js. This method is called only
            // for the top-level type.
            string path = GetMacroFilePath(entity);
            MyEquipmentManagerHelpers.LoadMacro(compoundFile, entity, "common_macro.js", path);
        }

        private void ImportSimulationScript(ref ICompoundFile compoundFile, ITypeMyEquipment entity)
        {
            string path = GetScriptFilePath(entity);
            MyEquipmentManagerHelpers.LoadScriptFile(compoundFile, entity, "common_simulationscript.js", path);
        }

        private void ImportPreviewImage(ref ICompoundFile compoundFile, ITypeMyEquipment entity)
        {
            if (entity == null)
                return;

            // The preview image and icons are read only from the top-level type's folder.
            string path = GetPreviewImagePath();
            MyEquipmentManagerHelpers.LoadPreviewImage(compoundFile, entity, path);
        }

        private void ImportCustomIcons(ref ICompoundFile compoundFile, ITypeMyEquipment entity)
        {
            if (entity == null)
                return;

            MyEquipmentManagerHelpers.LoadIcons(compoundFile, entity, Icon16Path, Icon32Path);
        }

        /// <summary>
        /// get path of /MyEquipmentTypes/_MyEquipment_1/definition.xml
        /// </summary>
        private string GetFileDefinitionPath(string name)
        {
            return string.Format("/MyEquipmentTypes/{0}/{1}", name, "definition.xml");
        }

        /// <summary>
        /// get folder name of an old equipment type
        /// </summary>
        private string GetCompoundFolder()
        {
            // Built from the Name read out of definition.xml, without a leading slash, unlike the
            // definition path.
            return "MyEquipmentTypes/" + _nameInCompoundFile + "/";
        }

        /// <summary>
        /// get macro path of a child equipment type
        /// </summary>
        private string GetMacroFilePath(ITypeMyEquipment entity)
        {
            // Replace turns the current name back into the compound file name, so renamed types
            // still find their original folder.
            return "MyEquipmentTypes/" + entity.Name.Replace(_nameInTalnedor, _nameInCompoundFile) + "/common_macro.js";
        }

        /// <summary>
        /// get 3d model path of a child equipment type
        /// </summary>
        private string GetModelPath(ITypeMyEquipmentFromShape entity)
        {
            return GetCompoundFolder() + entity.Name.Replace(_nameInTalnedor, _nameInCompoundFile) + ".obj";
        }

        /// <summary>
        /// get texture path of a child equipment type
        /// </summary>
        private string GetTexturePath(ITypeMyEquipmentFromShape entity)
        {
            return GetCompoundFolder() + entity.Name.Replace(_nameInTalnedor, _nameInCompoundFile) + ".png";
        }

        /// <summary>
        /// get simulation script of a child equipment type
        /// </summary>
        private string GetScriptFilePath(ITypeMyEquipment entity)
        {
            return "MyEquipmentTypes/" + entity.Name.Replace(_nameInTalnedor, _nameInCompoundFile) + "/common_simulationscript.js";
        }

        /// <summary>
        /// get preview image path
        /// </summary>
        private string GetPreviewImagePath()
        {
            return GetCompoundFolder() + "preview.png";
        }

        /// <summary>
        /// get icon size 16 path of an equipment type
        /// </summary>
        private string Icon16Path
        {
            get { return GetCompoundFolder() + "icon16.png"; }
        }

        /// <summary>
        /// get icon size 32 path of an equipment type
        /// </summary>
        private string Icon32Path
        {
            get { return GetCompoundFolder() + "icon32.png"; }
        }
    }
}

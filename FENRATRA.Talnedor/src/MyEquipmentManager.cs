/*
 * Manages the project's custom equipment types: it creates them from a model file, a standard type
 * or a physics type, loads and saves them with their assets in a compound file, and syncs them
 * back from an exported project file. Creation, XML loading and import all add the type to the
 * manager's object list and track its lowercased name in ExistedEquipmentTypes. On import, types
 * whose Id is already present are compared with the incoming XML. The result decides whether their
 * placed instances are rebuilt, their settings reapplied (after a Yes/No prompt on a background
 * thread), or just the type is updated. Progress goes through a caller callback: a count with
 * isValue false, then 1 per step, then -1 once at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FENRATRA;
using System.Xml.Linq;
using FENRATRA.Talnedor.Equipment;
using System.IO;
using Path = System.IO.Path;
using System.Diagnostics;
using FENRATRA.Attributes;
using System.Drawing;
using FENRATRA.Talnedor.Converters;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using System.Collections.Specialized;
using System.Reflection;
using System.Text;
using System.Threading;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Derives from Sym3BaseManagerCollection, whose m_objects list, Add, Get and GetById are used
    /// throughout; implements the type-manager interface for custom equipment.
    /// </summary>
    [Sym3Explorable(false)]
    public class MyEquipmentManager : Sym3BaseManagerCollection, IMyEquipmentTypeManager
    {
        /// <summary>
        /// Name of each type's definition entry inside a compound file; loading and import only
        /// parse entries whose name matches this exactly, and Save writes one per top-level type.
        /// </summary>
        internal const string FILE_TYPE_DEFINITION_JS = "definition.xml";
        internal const string FILE_COMMON_MACRO_JS = "common_macro.js";
        internal const string FILE_COMMON_SIMULATIONSCRIPT_JS = "common_simulationscript.js";
        /// <summary>
        /// Number of background prompt threads that have started and not yet finished; changed only
        /// through Interlocked and read to decide when the final -1 progress report may be sent.
        /// </summary>
        private volatile int updateRunningThreadCount = 0;
        /// <summary>
        /// Guards the final -1 progress report so it is sent once per import;
        /// ImportMyEquipmentFromFile resets it and either the import or the last prompt thread sets
        /// it.
        /// </summary>
        private bool updateFinishedSentFlag = false;
        /// <summary>
        /// Starts true and nothing in this class changes it, so Remove always deletes the user
        /// properties owned by a removed type.
        /// </summary>
        private bool cleanUserProperties = true;
        /// <summary>
        /// Element names skipped when deciding whether instance settings changed and when copying
        /// settings onto instances; identity, hierarchy and model fields are left as each instance
        /// has them.
        /// </summary>
        private readonly List<string> LIST_UPDATE_IGNORE_PROPERTIES = new List<string>
                    {
                        "Name",
                        "Type",
                        "Id",
                        "Identifier",
                        "Parent",
                        "Layer",
                        "Menu",
                        "Alias",
                        "TypeName",
                        "Children",
                        "ModelFile"
                    };

        /// <summary>
        /// Seeds the name list with every standard equipment type name plus the scanner type, all
        /// lowercased, so later checks are case-insensitive: a loaded type named "BARCODESCANNER"
        /// collides with "barcodescanner".
        /// </summary>
        public MyEquipmentManager(IBaseProject project) : base(project)
        {
            ExistedEquipmentTypes = new ObservableCollection<string>();
            foreach (var et in Sym3Project.Types.StandardEquipmentTypes)
            {
                ExistedEquipmentTypes.Add(et.ComponentTypeName.ToLower());
            }
            ExistedEquipmentTypes.Add("BarcodeScanner".ToLower());
        }

        /// <summary>
        /// Keys 1 to 3 map to the V2 converter and keys 4 and 5 to the V5 converter; the base class
        /// chooses among them.
        /// </summary>
        protected override void InitConverters()
        {
            Converters.Add(1, new ConverterCustomEquipmentTypesV2());
            Converters.Add(2, new ConverterCustomEquipmentTypesV2());
            Converters.Add(3, new ConverterCustomEquipmentTypesV2());
            Converters.Add(4, new ConverterCustomEquipmentTypesV5());
            Converters.Add(5, new ConverterCustomEquipmentTypesV5());
        }

        #region Public
        public override Type ManagedObjectType { get { return typeof(MyEquipmentType); } }

        public override string DisplayName { get { return "My Equipment Types"; } }

        public override string ObjectBaseName { get { return "MyEquipment"; } }

        public ObservableCollection<string> ExistedEquipmentTypes { get; private set; }
        
        #endregion

        #region Internal
        protected override void ReleaseManagedResources()
        {
            base.ReleaseManagedResources();
        }

        /// <summary>
        /// A type needs a model or a base type to exist, so empty creation is refused and callers
        /// must use NewFromShape, NewFromStandardType or NewFromPhysicsType.
        /// </summary>
        protected override IBaseObject NewObject()
        {
            throw new Exception("Not possible to create an empty MyEquipment Type, please use 'NewFromShape' or 'NewFromStandardType'.");
        }

        /// <summary>
        /// Always builds a shape-based type whatever the XML root is; the typed NewFromXml
        /// overloads are the ones that pick the class from the root element name.
        /// </summary>
        protected override IBaseObject NewObjectFromXml(string xml)
        {
            MyEquipmentTypeFromShape et = new MyEquipmentTypeFromShape(baseProject,xml,null);
            et.Initialize();
            return et;
        }

        public ITypeMyEquipmentFromShape NewFromShape(string modelPath)
        {
            return NewFromShape(modelPath, null, false);
        }

        /// <summary>
        /// Order matters: the type is initialised and given a generated short name before the model
        /// is attached, and it is added to the manager before it is linked to its parent. If
        /// modelPath names an existing file, the short name is then replaced by the file name
        /// without its extension, so "C:\models\pump.obj" gives "pump".
        /// </summary>
        public ITypeMyEquipmentFromShape NewFromShape(string modelPath = null, ITypeMyEquipment parent = null, bool splitParts = false)
        {
            MyEquipmentTypeFromShape newItem = new MyEquipmentTypeFromShape(baseProject, parent);
            newItem.Initialize();
            newItem.ShortName = GenerateNewShortName();

            // A null or empty path leaves the type without a model; File.Exists(null) below is
            // false, so the generated short name is kept.
            if (!string.IsNullOrEmpty(modelPath) )
            {
                newItem.SetModelFromFile(modelPath, splitParts);
            }
            // Runs even when modelPath is empty, so callers passing splitParts true must also pass
            // a loadable model path.
            if (splitParts)
            {
                SplitParts(modelPath, newItem);
            }
            // Adding before AddChild means the child is already in the manager's list when the
            // parent records it.
            Add(newItem);
            if (parent != null)
                parent.AddChild(newItem);

            //If the model exists (i.e. it has been set in the contructor) then
            //try and set the shortname to the filename
            if (File.Exists(modelPath))
            {
                string shortName = Path.GetFileNameWithoutExtension(modelPath);
                newItem.ShortName = shortName;
                newItem.Refresh();
            }
            return newItem;
        }

        /// <summary>
        /// Uses the live scene graph's loader when a simulation context exists, else the static
        /// loader; either way the part list is rebuilt from the split prototype.
        /// </summary>
        private void SplitParts(string modelPath, MyEquipmentTypeFromShape equipmentType)
        {
            IMModelPrototype prototype;
            if (this.SimulationContext != null)
            {
                prototype = this.SimulationContext.GetSceneGraph().LoadModelPrototypeAndSplitParts(modelPath);

            }
            else
            {
                prototype = ModelPrototype.LoadModelPrototypeAndSplitParts(modelPath);

            }

            // Reads ModelParts[0], so the type must already hold at least one model part when
            // parts are split; its colour fills any new part that had no colour before.
            Color defaultColour = equipmentType.ModelParts[0].ARGBColour;

            PopulatePartNames(equipmentType, prototype, defaultColour);
        }

        /// <summary>
        /// Rebuilds the type's part list to match the prototype, keeping colours by position.
        /// Example: two old parts coloured A and B and a prototype with four parts gives colours A,
        /// B, default, default, where the default is the old first part's colour.
        /// </summary>
        private void PopulatePartNames(MyEquipmentTypeFromShape equipmentType, IMModelPrototype prototype, Color defaultColour)
        {
            // A failed prototype load leaves the existing part list untouched.
            if (prototype == null) return;

            int nParts = (int)prototype.GetNumModelParts();

            // Colours are copied out first because the list is cleared before the new parts are
            // made.
            List<Color> originalColours = new List<Color>();
            for (int i = 0; i < nParts; ++i)
            {
                if (i < equipmentType.ModelParts.Count)
                {
                    originalColours.Add(equipmentType.ModelParts[i].ARGBColour);
                }
                else
                {
                    originalColours.Add(defaultColour);
                }
            }

            // From here the part list holds only parts rebuilt from the prototype.
            equipmentType.ModelParts.Clear();

            for (int i = 0; i < nParts; ++i)
            {
                IMModelPartPrototype part = prototype.GetModelPartPrototype(i);
                ModelPart mp = new ModelPart(equipmentType);

                mp.ARGBColour = originalColours[i];
                mp.PartName = part.GetName();
                mp.ModelRef = null;

                // This is a hack to restore the colours back to what they were origianlly set to
                IMModelPartPrototype mp2 = prototype.GetModelPartPrototype(i);
                if (mp2 != null)
                {
                    // Pushes the kept colour back onto the prototype part as 0 to 1 floats, so a
                    // byte value of 255 becomes 1.0 and 51 becomes 0.2. A part is added to the
                    // type only when this prototype part is non-null.
                    mp2.SetColour(mp.ARGBColour.R / 255f, mp.ARGBColour.G / 255f, mp.ARGBColour.B / 255f, (mp.ARGBColour.A) / 255f);
                    equipmentType.ModelParts.Add(mp);
                }
            }
        }

        /// <summary>
        /// Resolves the name through the project's type registry; a name that is unknown or that
        /// names a non-standard type throws with the name in the message.
        /// </summary>
        public ITypeMyEquipmentFromType NewFromStandardType(string basedOnEquipmentTypeName, ITypeMyEquipment parent = null)
        {
            IEquipmentTypeStandard basedOnType = Sym3Project.Types.GetEquipmentTypeByTypeName(basedOnEquipmentTypeName) as IEquipmentTypeStandard;
            if (basedOnType == null)
                throw new Exception(string.Format("Please specify a valid standard equipment type name, '{0}' is not recognised.", basedOnEquipmentTypeName));

            return NewFromStandardType(basedOnType, parent);
        }

        public ITypeMyEquipmentFromType NewFromStandardType(IEquipmentTypeStandard standardType, ITypeMyEquipment parent = null)
        {
            MyEquipmentTypeFromType newItem = new MyEquipmentTypeFromType(standardType, baseProject, parent);
            newItem.Initialize();
            newItem.ShortName = GenerateNewShortName();

            Add(newItem);

            if (parent != null)
                parent.AddChild(newItem);

            return newItem;
        }

        public ITypeMyEquipmentFromType NewFromStandardType(IEquipmentTypePhysics physicsType, ITypeMyEquipment parent = null)
        {
            return NewFromPhysicsType(physicsType, parent);
        }

        /// <summary>
        /// Unlike the standard-type overload, this one also records the new type's lowercased name
        /// in ExistedEquipmentTypes.
        /// </summary>
        public ITypeMyEquipmentFromType NewFromPhysicsType(IEquipmentTypePhysics physicsType, ITypeMyEquipment parent = null)
        {
            MyEquipmentTypeFromType newItem = new MyEquipmentTypeFromType(physicsType, baseProject, parent);
            newItem.Initialize();
            newItem.ShortName = GenerateNewShortName();

            Add(newItem);

            if (parent != null)
                parent.AddChild(newItem);

            ExistedEquipmentTypes.Add(newItem.Name.ToLower());

            return newItem;
        }

        /// <summary>
        /// Removal cascades: child types first, then every placed instance of this type, then the
        /// shape's user model, the name entry, owned user properties, and finally the type itself.
        /// When the manager has no project, nothing is removed.
        /// </summary>
        public override void Remove(IBaseObject value)
        {
            if (baseProject != null)
            {
                ITypeMyEquipment type = value as ITypeMyEquipment;
                if(value != null)
                {

                    // Each child goes through this same override, so grandchildren and their
                    // instances are removed depth first.
                    foreach (var item in type.Children)
                        Remove(item as IBaseObject);

                    // Instances are matched by the type's Name, so they must be removed before the
                    // type is renamed or dropped.
                    List<IBaseEquipment> comps = Sym3Project.Equipment.EquipmentByTypeName(value.Name);

                    if (comps != null)
                        Sym3Project.Equipment.RemoveMultiple(comps);

                    if (value is ITypeMyEquipmentFromShape)
                        (value as ITypeMyEquipmentFromShape).RemoveUserModel();
                    // Only the lowercased name is removed; a name added twice leaves one copy
                    // behind because ObservableCollection.Remove drops just the first match.
                    ExistedEquipmentTypes.Remove(value.Name.ToLower());
                    this.CleanUserProperties(value);
                    base.Remove(value);
                }
            }
        }

        /// <summary>
        /// Deletes every user property whose OwnerTypeName equals the removed type's name; the
        /// matches are first copied into a list so the collection is not changed while it is
        /// enumerated.
        /// </summary>
        private void CleanUserProperties(IBaseObject typeObject)
        {
            if (this.cleanUserProperties)
            {
                List<IBaseObject> propertyList = this.Sym3Project.UserProperties.Objects.Where(baseObject => baseObject is IUserProperty && ((IUserProperty)baseObject).OwnerTypeName == typeObject.Name).ToList();
                foreach (var property in propertyList)
                {
                    this.Sym3Project.UserProperties.Objects.Remove(property);
                }
            }
        }

        /// <summary>
        /// Returns null when the file is missing and the same path for an .obj file (extension
        /// compared case-insensitively). Otherwise, if osgconv.exe exists under the application's
        /// OSG folder, it converts the file to a new .obj in the temp folder and returns that path.
        /// Without the converter, the input path comes back unchanged.
        /// </summary>
        public static string ConvertModel(string modelFileName)
        {
            if (!File.Exists(modelFileName)) return null;

            // ".OBJ" also matches, because the extension is lowercased before the comparison.
            if (Path.GetExtension(modelFileName).ToLower() == ".obj") return modelFileName;

            string newFile = modelFileName;
            try
            {
                string tempFile = Guid.NewGuid().ToString() + ".obj";
                tempFile = Path.Combine(Path.GetTempPath(), tempFile);

                // The converter is looked up under the executing path, so the OSG folder must ship
                // beside the application.
                string programFile = Path.Combine(ToolApplication.ExecutingPath, "OSG");
                programFile = Path.Combine(programFile, "osgconv.exe");
                if (File.Exists(programFile))
                {
                    // Configure the process using the StartInfo properties.
                    ProcessStartInfo startInfo = new ProcessStartInfo();
                    startInfo.CreateNoWindow = true;
                    startInfo.UseShellExecute = false;
                    startInfo.FileName = programFile;
                    startInfo.WindowStyle = ProcessWindowStyle.Hidden;

                    // Both paths are wrapped in double quotes so that paths with spaces reach the
                    // converter as single arguments.
                    startInfo.Arguments = "\"" + modelFileName + "\" --use-world-frame -o -90-1,0,0 \"" + tempFile + "\"";
                    newFile = tempFile;
                    Process process = Process.Start(startInfo);
                    process.WaitForExit();
                }
            }
            catch
            {
            }

            return newFile;
        }

        #endregion

        #region IXMLLoad implementation
        /// <summary>
        /// Only the two type root names are accepted; any other root returns null without adding
        /// anything. The name is set before FromXmlString, and the entity is added after it.
        /// </summary>
        public override IBaseObject NewFromXml(string xml)
        {
            var xRoot = XElement.Parse(xml);
            MyEquipmentType entity = null;
            if (xRoot.Name.ToString() == "MyEquipmentTypeFromShape")
            {
                entity = new MyEquipmentTypeFromShape(BaseProject, null);
            }
            else if (xRoot.Name.ToString() == "MyEquipmentTypeFromType")
            {
                entity = new MyEquipmentTypeFromType(BaseProject, null);
            }

            // An unrecognised root leaves the manager unchanged.
            if (entity == null)
                return null;

            entity.Initialize();
            // Throws if the XML has no Name element, because Element returns null.
            entity.Name = xRoot.Element("Name").Value;

            entity.FromXmlString(xRoot);
            Add(entity);

            return entity;
        }

        /// <summary>
        /// Same as the string overload but takes a parsed element; Load relies on this overload
        /// adding the entity to the manager.
        /// </summary>
        public override IBaseObject NewFromXml(XElement root)
        {
            MyEquipmentType entity = null;
            if (root.Name.ToString() == "MyEquipmentTypeFromShape")
            {
                entity = new MyEquipmentTypeFromShape(BaseProject, null);
            }
            else if (root.Name.ToString() == "MyEquipmentTypeFromType")
            {
                entity = new MyEquipmentTypeFromType(BaseProject, null);
            }

            if (entity == null)
                return null;

            entity.Initialize();
            entity.Name = root.Element("Name").Value;

            entity.FromXmlString(root);
            Add(entity);

            return entity;
        }

        public IBaseObject NewFromXml(string xml, ITypeMyEquipment parent)
        {
            var root = XElement.Parse(xml);

            return NewFromXml(root, parent);
        }

        /// <summary>
        /// Unlike the parentless overloads, this one adds the entity before reading the XML and
        /// does not set Name first; the name comes only from FromXmlString.
        /// </summary>
        public IBaseObject NewFromXml(XElement root, ITypeMyEquipment parent)
        {
            MyEquipmentType entity = null;
            if (root.Name.ToString() == "MyEquipmentTypeFromShape")
            {
                entity = new MyEquipmentTypeFromShape(BaseProject, parent);
            }
            else if (root.Name.ToString() == "MyEquipmentTypeFromType")
            {
                entity = new MyEquipmentTypeFromType(BaseProject, parent);
            }

            if (entity == null)
                return null;

            // Add runs before FromXmlString, so the entity is already in the list while its XML is
            // applied.
            entity.Initialize();
            Add(entity);

            entity.FromXmlString(root);

            return entity;
        }

        /// <summary>
        /// Loads every type stored under the MyEquipmentTypes folder by finding its definition
        /// entry and handing the parsed XML to Load; the return value is always 0 and errorList is
        /// not filled.
        /// </summary>
        protected override int LoadLastVersion(ref ICompoundFile compoundFile, ObjectReadCallback callBack, ref List<string> errorList)
        {
            string rootPath = "\\" + "MyEquipmentTypes";

            var items = compoundFile.GetItems();

            foreach (var item in items)
            {
                // Every item under the root is visited, but only definition entries start a load;
                // models, textures and scripts are picked up by Load_MyEquipmentType from the
                // definition's name.
                if (item.FolderPath.StartsWith(rootPath))
                {
                    // Load definition file, this file will tell us what other files have to be loaded that belongs to this control type
                    if (item.NameWithExtension == MyEquipmentManager.FILE_TYPE_DEFINITION_JS)
                    {
                        var content = compoundFile.GetFileContent(item.PathName);
                        var xRoot = XElement.Parse(content);
                        
                        Load(ref compoundFile, xRoot);
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Opens the source file, imports each requested name with its own importer, and returns
        /// the sum of their counts; the file is closed after the loop.
        /// </summary>
        public int Import(string sourceFile,List<string> names)
        {
            int nCount = 0;

            ICompoundFile  compoundFile = Factory.CreateCompoundFile();
            compoundFile.Open(sourceFile);
            foreach (string name in names)
            {
                // A fresh importer per name, sharing this manager, the project and the open
                // compound file.
                MyEquipmentTypeImporter myEquipmentTypeImporter = new MyEquipmentTypeImporter(this,Sym3Project);

                nCount += myEquipmentTypeImporter.Import(ref compoundFile, name);

            }

            compoundFile.Close();
            return nCount;
        }

        /// <summary>
        /// Returns false, without adding anything, for roots other than the two type names.
        /// Otherwise it creates the type, loads its assets under its current name, and only then
        /// checks for a name clash.
        /// </summary>
        bool Load(ref ICompoundFile compoundFile, XElement root)
        {
            var xml = root.ToString();

            if (root.Name.ToString() == "MyEquipmentTypeFromShape" || root.Name.ToString() == "MyEquipmentTypeFromType")
            {
                ITypeMyEquipment newItem = NewFromXml(root) as ITypeMyEquipment; // this will add the container control type to the Type Manager objects list
                Load_MyEquipmentType(ref compoundFile, newItem);

                // Make sure ShortName is unique 
                if (ExistedEquipmentTypes.Contains(newItem.Name.ToLower()))
                {
                    // UpdateName is turned off while the short name is regenerated, so the change
                    // does not feed into Name; the user model is then refreshed and UpdateName
                    // switched back on.
                    newItem.UpdateName = false;
                    newItem.ShortName = GenerateNewShortName();
                    MyEquipmentManagerHelpers.UpdateUserModel(newItem);
                }
                newItem.UpdateName = true;
                // The name is recorded after any rename, so a later load with the same name
                // collides with this one.
                ExistedEquipmentTypes.Add(newItem.Name.ToLower());
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Applies incoming XML to a type that already exists by Id. myEquipmentName is the
        /// incoming name and newEquipmentName is the type's current name taken from its own XML.
        /// Instances are rebuilt when the recreate check fires, or when a shape type's settings
        /// changed. Otherwise the type is updated in place and, if settings changed, a background
        /// prompt may push them to the instances. Any exception is swallowed and the method returns
        /// true in every case.
        /// </summary>
        bool LoadExistingControl(ref ICompoundFile compoundFile, XElement root, ITypeMyEquipment obj, MyEquipmentProgressUpdateCallback callback)
        {
            var xml = root.ToString();
            var myEquipmentName = root.Element("Name").Value;

            // The current state is serialised so both sides can be compared as XML text.
            string jsString = ((IStorable)obj).ToXmlString();
            var newEquipmentRoot = XElement.Parse(jsString);
            var newEquipmentName = newEquipmentRoot.Element("Name").Value;

            try
            {
                // A plain text search, so a FromType root whose XML holds a shape child anywhere
                // also counts as shape-based.
                var butModelFile = xml.Contains("MyEquipmentTypeFromShape");
                // Computed once and used both to choose the rebuild path and to decide whether to
                // prompt.
                bool updateInstances = CheckUpdateInstancesSettingsRequired(xml, jsString, true);
                
                // Because the recreate check compares Name, a type renamed in the incoming file
                // always takes the rebuild path.
                if ((butModelFile && updateInstances) || CheckRecreateInstancesRequired(xml, jsString))
                {
                    // The two names are swapped relative to the parameter names of
                    // RecreateExistingInstances: instances are found under the current name and
                    // the type then takes the incoming name.
                    this.RecreateExistingInstances(xml, newEquipmentName, obj, callback, ref compoundFile, myEquipmentName);
                    UpdateInstanceSimulationScript(obj);
                    return true;
                }

                // Name is set before FromXmlString, so Load_MyEquipmentType builds asset paths
                // from the incoming name.
                obj.Name = myEquipmentName;
                ((IStorable)obj).FromXmlString(xml);
                Load_MyEquipmentType(ref compoundFile, obj);

                // Instance updates run on a new thread holding a lock on this manager, so several
                // changed types produce prompts one after another rather than at once.
                if (updateInstances)
                {
                    Interlocked.Increment(ref updateRunningThreadCount);
                    // The lambda captures xml, obj, callback and myEquipmentName; it runs after
                    // this method has returned and after the import may have closed its compound
                    // file.
                    Thread thread = new Thread(() =>
                    {
                        // The decrement sits inside the lock, so the count drops only after this
                        // type's prompt and any updates have finished.
                        lock (this)
                        {
                            if (MessageBox.Show("Some settings has been changed on MyEquipment (" + myEquipmentName + ") , Would you like to apply those settings to existing MyEquipment instances", "Talnedor", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                            {
                                this.UpdateInstancesSettings(xml, obj, true, callback);
                            }
                            Interlocked.Decrement(ref updateRunningThreadCount);
                        }
                        // The short sleep gives any other prompt thread time to take the lock
                        // before the zero check runs.
                        Thread.Sleep(500);
                        if (this.updateRunningThreadCount == 0 && !this.updateFinishedSentFlag)
                        {
                            this.updateFinishedSentFlag = true;
                            this.reportStatus(-1, true, callback);
                        }
                    });
                    // The thread is started and never joined; completion is seen only through the
                    // counter and the final -1 report.
                    thread.Start();
                }

                // Runs at once, not after the prompt, so the type's script and the per-instance
                // start lines are rebuilt even if the user later answers No.
                UpdateInstanceSimulationScript(obj);
            }
            catch
            {
            }
            return true;
        }

        #region Recreate exsiting equipments(Update properties included in Layers and other bindings)
        /// <summary>
        /// True when the type name or root Name differs, when one side has Children and the other
        /// does not, when the child counts differ, or when any child pair differs by this same
        /// test. Children are paired by position. Other property changes never trigger a rebuild
        /// here.
        /// </summary>
        bool CheckRecreateInstancesRequired(string newEquipmentString, string exsistingEquipmentString)
        {
            bool result = false;
            ToolXmlToObjectHelper xHelper = new ToolXmlToObjectHelper(newEquipmentString);
            ToolXmlToObjectHelper xOldHelper = new ToolXmlToObjectHelper(exsistingEquipmentString);

            // Root-level only; this is how a renamed type or a changed base type forces instances
            // to be rebuilt.
            if (xHelper.GetString("TypeName") != xOldHelper.GetString("TypeName") || xHelper.GetString("Name") != xOldHelper.GetString("Name"))
            {
                return true;
            }

            XElement newBoundProperties = xHelper.GetXElement("Children");
            XElement oldBoundProperties = xOldHelper.GetXElement("Children");

            // Neither side has children, so the roots alone decide and the result stays false.
            if (newBoundProperties == null && oldBoundProperties == null)
            { }
            else if (newBoundProperties == null && oldBoundProperties != null)
            {
                return true;
            }
            else if (newBoundProperties != null && oldBoundProperties == null)
            {
                return true;
            }
            else
            {
                IEnumerable<XElement> newProps = from el in newBoundProperties.Elements()
                                                 select el;
                IEnumerable<XElement> oldProps = from el in oldBoundProperties.Elements()
                                                 select el;
                // Adding or removing a child type changes the count and forces a rebuild.
                if (newProps.Count() != oldProps.Count())
                {
                    return true;
                }

                if (newProps.Count() == oldProps.Count())
                {
                    // Children are matched by index, so reordering two children counts as a change
                    // if their names or type names differ.
                    for (int i = 0; i < newProps.Count(); i++)
                    {
                        if (CheckRecreateInstancesRequired(newProps.ElementAt(i).ToString(), oldProps.ElementAt(i).ToString()))
                        {
                            result = true;
                            break;
                        }
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// True when instance settings differ. It compares the Component3D block inside InstanceXML
        /// when both sides have one. With no InstanceXML on either side it compares the root's
        /// direct child elements. Children are then compared recursively by position, but only when
        /// both sides have Children and the counts match.
        /// </summary>
        bool CheckUpdateInstancesSettingsRequired(string newEquipmentString, string exsistingEquipmentString, bool isMaster)
        {
            bool result = false;
            ToolXmlToObjectHelper xHelper = new ToolXmlToObjectHelper(newEquipmentString);
            ToolXmlToObjectHelper xOldHelper = new ToolXmlToObjectHelper(exsistingEquipmentString);

            // InstanceXML on one side only counts as a change at once.
            XElement newProps = xHelper.GetXElement("InstanceXML");
            XElement oldProps = xOldHelper.GetXElement("InstanceXML");

            if (newProps != null && oldProps == null)
            {
                return true;
            }
            else if (newProps == null && oldProps != null)
            {
                return true;
            }
            else if(newProps != null && oldProps != null)
            {
                XElement instanceXmlNew = newProps.Element("Component3D");
                XElement instanceXmlOld = oldProps.Element("Component3D");

                // A missing Component3D block on either side ends the check as unchanged, without
                // looking at children.
                if(instanceXmlNew == null || instanceXmlOld == null)
                {
                    return false;
                }

                IEnumerable<XElement> newPropList = from el in instanceXmlNew.Elements()
                                                    select el;
                IEnumerable<XElement> oldPropList = from el in instanceXmlOld.Elements()
                                                    select el;

                // The helper returns true on a difference, so true here means settings changed.
                if (MatchEquipmentXMLProperties(newPropList,oldPropList))
                {
                    return true;
                }
            }
            else
            {
                // Neither side has InstanceXML, so the type's own top-level elements are compared,
                // skipping the ignore list.
                IEnumerable<XElement> newPropList = from el in xHelper.RootElement.Elements()
                                                    select el;
                IEnumerable<XElement> oldPropList = from el in xOldHelper.RootElement.Elements()
                                                    select el;
                if (MatchEquipmentXMLProperties(newPropList, oldPropList))
                {
                    return true;
                }
            }

            // Children missing on either side stops the search with no change found.
            XElement newBoundProperties = xHelper.GetXElement("Children");
            XElement oldBoundProperties = xOldHelper.GetXElement("Children");
            if (newBoundProperties == null || oldBoundProperties == null)
            {
                return false;
            }

            IEnumerable<XElement> nProps = from el in newBoundProperties.Elements()
                                             select el;
            IEnumerable<XElement> oProps = from el in oldBoundProperties.Elements()
                                             select el;

            // A child count mismatch is not treated as a settings change here;
            // CheckRecreateInstancesRequired reports it instead.
            if (nProps.Count() == oProps.Count())
            {
                for (int i = 0; i < nProps.Count(); i++)
                {
                    if (CheckUpdateInstancesSettingsRequired(nProps.ElementAt(i).ToString(), oProps.ElementAt(i).ToString(), false))
                    {
                        result = true;
                        break;
                    }
                }

            }

            return result;
        }
        /// <summary>
        /// Returns true when the two lists differ and false when they match. Counts are compared
        /// first. Then each new element not on the ignore list must find an old element of the same
        /// name with the same text value. Example: new Height "2" against old Height "3" gives
        /// true, and so does "2" against "2.0", since values are compared as strings.
        /// </summary>
        bool MatchEquipmentXMLProperties(IEnumerable<XElement> newXML, IEnumerable<XElement> oldXML)
        {
            // A null list on either side is reported as no difference.
            if (newXML == null || oldXML == null)
            {
                return false;
            }

            // A count difference counts as a change even when the extra element is on the ignore
            // list.
            if(newXML.Count()!=oldXML.Count())
            {
                return true;
            }

            foreach (var prop in newXML)
            {
                string propertyName = prop.Name.ToString();
                // Ignored names are skipped only on the new side; they still count toward the
                // count check above.
                if (LIST_UPDATE_IGNORE_PROPERTIES.Contains(propertyName))
                {
                    continue;
                }
                bool found = false;
                // All old elements with the same name are checked, so a duplicate with a different
                // value also reports a change.
                foreach (var oldProp in oldXML)
                {
                    if (oldProp.Name.ToString().Equals(propertyName))
                    {
                        found = true;
                        if (!oldProp.Value.Equals(prop.Value.ToString()))
                        {
                            return true;
                        }
                    }
                }
                if (!found)
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Pushes settings from the incoming XML onto every placed instance of obj. It uses the
        /// Component3D block when InstanceXML exists and the root's own elements otherwise. Then it
        /// recurses into child types, pairing the i-th child of obj with the i-th child element of
        /// the XML's Children.
        /// </summary>
        void UpdateInstancesSettings(string newEquipmentString, ITypeMyEquipment obj, bool isMaster, MyEquipmentProgressUpdateCallback callback)
        {
            ToolXmlToObjectHelper xHelper = new ToolXmlToObjectHelper(newEquipmentString);
            XElement newProps = xHelper.GetXElement("InstanceXML");
            // InstanceXML without a Component3D block applies nothing at this level but still goes
            // on to the children.
            if (newProps != null)
            {
                XElement instanceXml = newProps.Element("Component3D");
                if (instanceXml != null)
                {
                    UpdateInstanceProperties(instanceXml, obj, isMaster, callback);
                }
            }
            else
            {
                UpdateInstanceProperties(xHelper.RootElement, obj, isMaster,callback);
            }

            XElement newBoundProperties = xHelper.GetXElement("Children");
            if (newBoundProperties == null)
            {
                return;
            }

            IEnumerable<XElement> nProps = from el in newBoundProperties.Elements()
                                           select el;

            // Pairing is by position, so obj's children must be in the same order as the Children
            // elements in the XML.
            int index = 0;
            foreach (var child in obj.Children)
            {
                UpdateInstancesSettings(nProps.ElementAt(index).ToString(), child as ITypeMyEquipment, false,callback);
                index++;
            }
        }

        /// <summary>
        /// For each settable element, looks up all instances of obj by name and sets the same-named
        /// property through reflection. The instance list is fetched again and progress
        /// re-announced for every property. With 3 properties and 4 instances, the callback gets a
        /// count of 4 three times and 12 single steps.
        /// </summary>
        void UpdateInstanceProperties(IEnumerable<XElement> newProps, ITypeMyEquipment obj, bool isMaster,MyEquipmentProgressUpdateCallback callback)
        {
            foreach (var prop in newProps)
            {
                string propertyName = prop.Name.ToString();
                if (LIST_UPDATE_IGNORE_PROPERTIES.Contains(propertyName))
                {
                    continue;
                }

                // Checked per element rather than once, so a missing project or type just skips
                // every element.
                if (Sym3Project == null || Sym3Project.Equipment == null || obj == null)
                {
                    continue;
                }
                List<IBaseEquipment> equipments = Sym3Project.Equipment.EquipmentByTypeName(obj.Name);
                if (equipments == null)
                {
                    continue;
                }

                reportStatus(equipments.Count(), false, callback);
                for (int i = 0; i < equipments.Count; i++)
                {
                    try
                    {
                        // The base type is tried first, then the instance's own type, so a
                        // property declared on the base class is found even if the derived class
                        // hides it.
                        PropertyInfo p = equipments[i].GetType().BaseType.GetProperty(propertyName);
                        if (p == null)
                        {
                            p = equipments[i].GetType().GetProperty(propertyName);
                        }
                        if (p != null)
                        {
                            // Layers and colours are stored in XML as Guid ids and resolved
                            // through the project's managers; a value that is not a Guid is
                            // skipped.
                            if (p.PropertyType == typeof(ILayer))
                            {
                                Guid id;
                                if (Guid.TryParse(prop.Value, out id))
                                {
                                    ReflectionSupport.SetPropertyValue(equipments[i], propertyName, Sym3Project.Layers.GetById(id) as ILayer);
                                }
                            }
                            else if (p.PropertyType == typeof(IResourceColor))
                            {
                                Guid id;
                                if (Guid.TryParse(prop.Value, out id))
                                {
                                    ReflectionSupport.SetPropertyValue(equipments[i], propertyName, Sym3Project.Colors.GetById(id) as IResourceColor);
                                }
                            }
                            else if (p.PropertyType.IsEnum)
                            {
                                // Enum names are parsed case-insensitively, so "open" and "Open"
                                // set the same member.
                                ReflectionSupport.SetPropertyValue(equipments[i], propertyName, Enum.Parse(p.PropertyType, prop.Value, true));
                            }
                            else
                            {
                                // Convert.ChangeType uses the current culture, so a decimal value
                                // such as "1.5" is read according to the machine's number format.
                                ReflectionSupport.SetPropertyValue(equipments[i], propertyName, Convert.ChangeType(prop.Value, p.PropertyType));
                            }
                        }
                    }
                    catch
                    {
                    }
                    // One step is reported per instance even when setting the property failed or
                    // the property was not found.
                    this.reportStatus(1, true, callback);
                }
            }
        }

        /// <summary>
        /// Applies the whole element to each instance through its own XML reader, after removing
        /// ignored names. Every descendant is visited, but removal goes through root.Element, so
        /// only direct children of root with an ignored name are taken out.
        /// </summary>
        void UpdateInstanceProperties(XElement root, ITypeMyEquipment obj, bool isMaster, MyEquipmentProgressUpdateCallback callback)
        {
            // Remove Ignoring properties from XML
            foreach (XElement el in root.Descendants().ToList())
            {
                string propertyName = el.Name.ToString();
                if (LIST_UPDATE_IGNORE_PROPERTIES.Contains(propertyName))
                {
                    root.Element(propertyName)?.Remove();
                }
            }

            if (Sym3Project != null && Sym3Project.Equipment != null && obj != null)
            {
                List<IBaseEquipment> equipments = Sym3Project.Equipment.EquipmentByTypeName(obj.Name);
                if (equipments != null)
                {
                    // One announced count and one step per instance, whatever the number of
                    // properties.
                    reportStatus(equipments.Count(), false, callback);
                    for (int i = 0; i < equipments.Count; i++)
                    {
                        try
                        {
                            // A new reader per instance, so no instance sees state left by the
                            // previous one.
                            ToolXmlToObjectHelper xHelper = new ToolXmlToObjectHelper(root);
                            equipments[i].FromXmlString(xHelper);
                            equipments[i].CompareFromXmlString(xHelper);
                        }
                        catch
                        {
                        }
                        this.reportStatus(1, true, callback);
                    }
                }
            }
        }

        /// <summary>
        /// Passes values straight to the callback when there is one; with a null callback progress
        /// is silently dropped.
        /// </summary>
        void reportStatus(int value, bool isValue, MyEquipmentProgressUpdateCallback callback)
        {
            if (callback != null)
            {
                callback(value, isValue);
            }
        }

        /// <summary>
        /// Rebuilds the type's simulation script. It first deletes each instance's start line and
        /// the type's existing script. Then, if the type has non-empty script text, it creates a
        /// new script named after the type with {{NAME}} replaced by the type name. Last, it adds
        /// each instance's start line again. If the project has no instances list for the type,
        /// nothing changes.
        /// </summary>
        void UpdateInstanceSimulationScript(ITypeMyEquipment type)
        {
            List<IBaseEquipment> comps = Sym3Project.Equipment.EquipmentByTypeName(type.Name);

            if (comps != null)
            {
                foreach (IBaseEquipment newComp in comps)
                {
                    // Deletion must run before the script is removed, and the text must match what
                    // was added, which is why both sides use GetMyEquipmentInstantiateString.
                    this.Sym3Project.SimulationScripts.DeleteFromOnSimulationStart(this.GetMyEquipmentInstantiateString(newComp));
                }
                ISimulationScript typeScript = this.Sym3Project.SimulationScripts.Get(type.Name) as ISimulationScript;
                if (typeScript != null)
                {
                    this.Sym3Project.SimulationScripts.Remove(typeScript);
                }
                // When the type has no script, or empty script text, the old script and start
                // lines stay removed and nothing is added back.
                if (type.HasSimulationScript  && !string.IsNullOrEmpty(type.SimulationScript) )
                {
                    typeScript = this.Sym3Project.SimulationScripts.New(type.Name) as ISimulationScript;
                    typeScript.SourceCode += "\n";
                    // Example: a type named T1 with script text "run({{NAME}})" gives source
                    // "\nrun(T1)".
                    typeScript.SourceCode += type.SimulationScript.Replace("{{NAME}}", type.Name);
                    foreach (IBaseEquipment newComp  in comps)
                    {
                        this.Sym3Project.SimulationScripts.AddToOnSimulationStart(this.GetMyEquipmentInstantiateString(newComp));
                    }
                }
            }
        }

        /// <summary>
        /// Builds the constructor call for one instance. Example: instance A1 of type T1 gives "
        /// new T1(\"A1\", \"T1\");" plus a newline. For a type based on another type, the third
        /// argument is the base type's display name. Returns null when the instance has no type.
        /// </summary>
        private string GetMyEquipmentInstantiateStringRightPart(IBaseEquipment newComp)
        {
            if (newComp.TypeEquipment == null)
            {
                return null;
            }
            ITypeEquipment eqType = newComp.TypeEquipment;
            string compTypeName = eqType.Name;
            if (eqType is ITypeMyEquipmentFromType)
            {
                compTypeName = ((ITypeMyEquipmentFromType)eqType).BasedOnEquipmentType.ComponentDisplayName;
            }
            StringBuilder stringBuilder = new StringBuilder();
            // The arguments are passed out of order on purpose to fill the format: {0} is the
            // instance name, {1} the type name and {2} the component type name.
            stringBuilder.AppendFormat(" new {1}(\"{0}\", \"{2}\");\n", newComp.Name, eqType.Name, compTypeName);
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Prefixes the right part with a variable named after the instance; A1 of type T1 gives "
        /// var _A1 = new T1(\"A1\", \"T1\");\n". Returns null when the right part is null.
        /// </summary>
        private string GetMyEquipmentInstantiateString(IBaseEquipment newComp)
        {
            string rightPart = this.GetMyEquipmentInstantiateStringRightPart(newComp);
            if (rightPart == null)
            {
                return null;
            }
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendFormat("    var _{0} ={1}", newComp.Name, rightPart);
            return stringBuilder.ToString();
        }

        #endregion

        /// <summary>
        /// Loads every asset for a type from the folder named after its current Name, so the name
        /// must be final before this runs. User model refresh and end of serialisation come last,
        /// after all files are in place.
        /// </summary>
        void Load_MyEquipmentType(ref ICompoundFile compoundFile, ITypeMyEquipment newItem)
        {
            string folder = "MyEquipmentTypes" + "/" + newItem.Name + "/";
            LoadModels(ref compoundFile, newItem, folder);
            LoadTextures(ref compoundFile, newItem, folder);
            LoadPreviewImage(ref compoundFile, newItem, folder);
            LoadCustomIcons(ref compoundFile, newItem, folder);
            LoadMacro(ref compoundFile, newItem, FILE_COMMON_MACRO_JS);
            LoadSimulationScript(ref compoundFile, newItem, FILE_COMMON_SIMULATIONSCRIPT_JS);

            MyEquipmentManagerHelpers.UpdateUserModel(newItem);
            MyEquipmentManagerHelpers.EndSerialization(newItem);
        }

        /// <summary>
        /// Walks the type tree depth first; each shape type loads "&lt;its name&gt;.obj" from the
        /// top type's folder, so child models sit beside the parent's files.
        /// </summary>
        void LoadModels(ref ICompoundFile compoundFile, ITypeMyEquipment entity, string folder)
        {
            if (entity == null) return;

            ITypeMyEquipmentFromShape et = entity as ITypeMyEquipmentFromShape;
            // A non-shape type casts to null and LoadModel returns at once, but its children are
            // still visited.
            LoadModel(ref compoundFile, et, folder);

            foreach (var item in entity.Children)
            {
                LoadModels(ref compoundFile, item as ITypeMyEquipment, folder);
            }
        }

        void LoadModel(ref ICompoundFile compoundFile, ITypeMyEquipmentFromShape entity, string folder)
        {
            if (entity == null) return;

            // Always looks for ".obj", whatever extension SaveModel used when writing.
            var pathName = folder + entity.Name + ".obj";
            MyEquipmentManagerHelpers.LoadModel(compoundFile, entity, pathName);
        }

        /// <summary>
        /// Same walk as LoadModels, loading "&lt;name&gt;.png" for each shape type in the tree.
        /// </summary>
        void LoadTextures(ref ICompoundFile compoundFile, ITypeMyEquipment entity, string folder)
        {
            if (entity == null) return;

            ITypeMyEquipmentFromShape et = entity as ITypeMyEquipmentFromShape;
            LoadTexture(ref compoundFile, et, folder);

            foreach (var item in entity.Children)
            {
                LoadTextures(ref compoundFile, item as ITypeMyEquipment, folder);
            }
        }

        void LoadTexture(ref ICompoundFile compoundFile, ITypeMyEquipmentFromShape entity, string folder)
        {
            if (entity == null) return;

            // Always looks for ".png", whatever extension SaveTexture used when writing.
            var pathName = folder + entity.Name + ".png";
            MyEquipmentManagerHelpers.LoadTexture(compoundFile, entity, pathName);
        }

        /// <summary>
        /// Builds the folder from entity.Name itself rather than taking it as a parameter; unlike
        /// the other loaders there is no null check on entity.
        /// </summary>
        void LoadMacro(ref ICompoundFile compoundFile, ITypeMyEquipment entity, string macroFile)
        {
            string entityFolder = "MyEquipmentTypes" + "/" + entity.Name + "/";
            string pathName = entityFolder + macroFile;
            MyEquipmentManagerHelpers.LoadMacro(compoundFile, entity, macroFile, pathName);
        }

        /// <summary>
        /// Same path rule as LoadMacro, using the simulation script file name.
        /// </summary>
        void LoadSimulationScript(ref ICompoundFile compoundFile, ITypeMyEquipment entity, string simulationScriptFile)
        {
            string entityFolder = "MyEquipmentTypes" + "/" + entity.Name + "/";
            string pathName = entityFolder + simulationScriptFile;
            MyEquipmentManagerHelpers.LoadScriptFile(compoundFile, entity, simulationScriptFile, pathName);
        }

        void LoadPreviewImage(ref ICompoundFile compoundFile, ITypeMyEquipment entity, string folder)
        {
            if (entity == null) return;

            var pathName = folder + "preview.png";
            MyEquipmentManagerHelpers.LoadPreviewImage(compoundFile, entity, pathName);

        }

        /// <summary>
        /// Both icon sizes are passed together; each is read from its own fixed file name in the
        /// type's folder.
        /// </summary>
        void LoadCustomIcons(ref ICompoundFile compoundFile, ITypeMyEquipment entity, string folder)
        {
            if (entity == null) return;

            var pathName16 = folder + "icon16.png";
            var pathName32 = folder + "icon32.png";
            MyEquipmentManagerHelpers.LoadIcons(compoundFile,entity, pathName16, pathName32);
        }

        #endregion

        #region IStorable Implementation

        /// <summary>
        /// Saves only top-level types: each child is written inside its parent's definition XML,
        /// and its model and texture by the recursive asset savers. Each type gets the folder
        /// "MyEquipmentTypes/&lt;Name&gt;/", the same path Load_MyEquipmentType reads from.
        /// </summary>
        public override void Save(ref ICompoundFile compoundFile, IList objectsTosave = null)
        {
            if (compoundFile == null) return;

            IList objects = objectsTosave ?? m_objects;
            if (objects == null) return;

            foreach (ITypeMyEquipment entity in objects)
            {
                // Skipping children keeps a child from getting its own folder and a second
                // definition.
                if (entity.IsChild)
                    continue;

                var folder = "MyEquipmentTypes" + "/" + entity.Name + "/";

                this.SaveDefinitionFile(ref compoundFile, folder, entity);
                this.SaveAssets(ref compoundFile, folder, entity);
            }
        }

        /// <summary>
        /// Subsystem names are ignored; the full set of types is saved.
        /// </summary>
        public override void SaveSubSystems(ref ICompoundFile compoundFile, List<string> subSystemNames)
        {
            Save(ref compoundFile);
        }

        /// <summary>
        /// Writes the XML to a uniquely named temp file, copies it into the compound file, then
        /// deletes the temp file. A failed delete is ignored.
        /// </summary>
        void SaveDefinitionFile(ref ICompoundFile compoundFile, string folder, ITypeEquipment entity)
        {
            if (entity == null) return;

            var pathName = folder + MyEquipmentManager.FILE_TYPE_DEFINITION_JS;
            // A new Guid per call keeps concurrent saves from writing to the same temp file.
            var tempFile = Path.GetTempPath() + "S3O_" + Guid.NewGuid().ToString() + ".xml";

            using (StreamWriter outputFile = File.CreateText(tempFile))
            {
                // WriteLine adds its own line break after the embedded "\r\n", so the declaration
                // is followed by a blank line before the type XML.
                outputFile.WriteLine("<?xml version='1.0' encoding='utf-8'?>\r\n");
                outputFile.WriteLine(((IStorable)entity).ToXmlString());
            }

            compoundFile.AddDiskFile(pathName, tempFile);

            // Delete temp file
            try
            {
                File.Delete(tempFile);
            }
            catch
            { }
        }

        /// <summary>
        /// Models and textures recurse through the child types; macros, scripts, preview and icons
        /// are saved for this type only.
        /// </summary>
        void SaveAssets(ref ICompoundFile compoundFile, string folder, ITypeEquipment entity)
        {
            if (entity == null) return;

            // Models
            SaveModel(ref compoundFile, entity, folder);

            // Textures
            SaveTexture(ref compoundFile, entity, folder);

            // Macros
            SaveMacros(ref compoundFile, entity as ITypeMyEquipment, folder);

            // SimulationScripts
            SaveSimulationScripts(ref compoundFile, entity as ITypeMyEquipment, folder);

            // Preview Image
            SavePreviewImage(ref compoundFile, entity as ITypeMyEquipment, folder);

            // Custom Icons
            SaveCustomIcons(ref compoundFile, entity as ITypeMyEquipment, folder);
        }

        /// <summary>
        /// Skips quietly when there is no image; otherwise the image goes through a temp PNG that
        /// is deleted after it is copied in.
        /// </summary>
        void SavePreviewImage(ref ICompoundFile compoundFile, ITypeMyEquipment item, string folder)
        {
            if (compoundFile == null) return;
            if (item == null) return;
            if (item.PreviewImage == null) return;

            var pathName = folder + "preview.png";
            
            // Save the image to a temp file
            var tempFileName = Guid.NewGuid().ToString() + ".png";
            tempFileName = Path.Combine(Path.GetTempPath(), tempFileName);
            ToolCapture.SavePNG(item.PreviewImage, tempFileName);
            compoundFile.AddDiskFile(pathName, tempFileName);

            // Delete temp file
            try
            {
                File.Delete(tempFileName);
            }
            catch
            { }
        }

        /// <summary>
        /// Each icon size is saved only when set, each through its own temp PNG.
        /// </summary>
        void SaveCustomIcons(ref ICompoundFile compoundFile, ITypeMyEquipment item, string folder)
        {
            if (compoundFile == null) return;
            if (item == null) return;


            if (item.CustomIcon16 != null)
            {
                var pathName = folder + "icon16.png";

                var tempFileName = Guid.NewGuid().ToString() + ".png";
                tempFileName = Path.Combine(Path.GetTempPath(), tempFileName);
                ToolCapture.SavePNG(item.CustomIcon16, tempFileName);
                compoundFile.AddDiskFile(pathName, tempFileName);

                // Delete temp file
                try
                {
                    File.Delete(tempFileName);
                }
                catch
                { }
            }

            if (item.CustomIcon32 != null)
            {
                var pathName = folder + "icon32.png";

                var tempFileName = Guid.NewGuid().ToString() + ".png";
                tempFileName = Path.Combine(Path.GetTempPath(), tempFileName);
                ToolCapture.SavePNG(item.CustomIcon32, tempFileName);
                compoundFile.AddDiskFile(pathName, tempFileName);

                // Delete temp file
                try
                {
                    File.Delete(tempFileName);
                }
                catch
                { }
            }
        }

        /// <summary>
        /// Writes the on-create macro only when the type is flagged as having one; the text is not
        /// checked for being empty.
        /// </summary>
        void SaveMacros(ref ICompoundFile compoundFile, ITypeMyEquipment type, string folder)
        {
            if (type == null) return;
            if (type.HasMacroOnCreate)
            {
                SaveJavascriptFile(FILE_COMMON_MACRO_JS, ref compoundFile,type.MacroOnCreate, folder);
            }
        }

        /// <summary>
        /// Shared by macros and simulation scripts: the content is written to a temp .js file,
        /// added under folder plus the given file name, and then deleted.
        /// </summary>
        void SaveJavascriptFile(string javascriptFile, ref ICompoundFile compoundFile, string content, string folder)
        {
            var pathName = folder + javascriptFile;
            
            // Save the content to a temp file
            var tempFileName = Path.GetTempPath() + "S3O_" + Guid.NewGuid().ToString() + ".js";

            using (StreamWriter outputFile = File.CreateText(tempFileName))
            {
                outputFile.WriteLine(content);
            }

            compoundFile.AddDiskFile(pathName, tempFileName);

            // Delete temp file
            try
            {
                File.Delete(tempFileName);
            }
            catch
            { }
        }

        /// <summary>
        /// Unlike UpdateInstanceSimulationScript, this writes the script whenever the flag is set,
        /// even if the text is empty.
        /// </summary>
        void SaveSimulationScripts(ref ICompoundFile compoundFile, ITypeMyEquipment type, string folder)
        {
            if (type == null) return;

            if (type.HasSimulationScript)
            {
                SaveJavascriptFile(FILE_COMMON_SIMULATIONSCRIPT_JS, ref compoundFile, type.SimulationScript, folder);
            }
        }

        /// <summary>
        /// A shape type writes its model file as "&lt;name&gt;&lt;ModelExtension&gt;". A type based
        /// on another type has no model of its own but still passes its children on, since they may
        /// be shape types.
        /// </summary>
        void SaveModel(ref ICompoundFile compoundFile, ITypeEquipment type, string folder)
        {
            if (type == null) return;

            ITypeMyEquipmentFromShape et = type as ITypeMyEquipmentFromShape;
            ITypeMyEquipmentFromType typeFromType = type as ITypeMyEquipmentFromType;
            if(et != null)
            {
                // A shape type without a model file saves none of its own; its children's models
                // are still saved.
                if(!string.IsNullOrEmpty(et.ModelFile))
                {
                    // The source is the model file on disk, copied into the compound file under
                    // the type's name.
                    var pathName = folder + et.Name + et.ModelExtension;
                    compoundFile.AddDiskFile(pathName, et.ModelFile);
                }

                foreach (var item in et.Children)
                    SaveModel(ref compoundFile,item as ITypeMyEquipment, folder);
            }
            else if(typeFromType != null)
            {
                foreach (var item in typeFromType.Children)
                    SaveModel(ref compoundFile, item as ITypeMyEquipment, folder);
            }
        }

        /// <summary>
        /// Uses the extension of TextureFile for the stored name; a type whose TextureFile has no
        /// extension saves no texture, but its children are still visited.
        /// </summary>
        void SaveTexture(ref ICompoundFile compoundFile, ITypeEquipment type, string folder)
        {
            if (type == null) return;

            ITypeMyEquipmentFromShape et = type as ITypeMyEquipmentFromShape;
            ITypeMyEquipmentFromType typeFromType = type as ITypeMyEquipmentFromType;
            if (et != null)
            {
                // A null or empty TextureFile gives an empty extension, so nothing is saved.
                string ext = Path.GetExtension(et.TextureFile);
                if (!string.IsNullOrWhiteSpace(ext))
                {
                    var pathName = folder + et.Name + ext;
                    compoundFile.AddDiskFile(pathName, et.TextureFile);
                }

                foreach(var item in et.Children)
                    SaveTexture(ref compoundFile, item as ITypeEquipment, folder);
            }
            else if (typeFromType != null)
            {
                foreach (var item in typeFromType.Children)
                    SaveTexture(ref compoundFile, item as ITypeEquipment, folder);
            }
        }

        #endregion

        /// <summary>
        /// Writes all types, the project colours and, for a BaseProject, the solution file into a
        /// new temp .s3i and returns its path. The caller owns the file;
        /// SetMyEquipmentFromProjectFile deletes it after importing.
        /// </summary>
        public string GetMyEquipmentProjectFile()
        {
            var filePath = Path.GetTempPath() + "TALNEDOR_" + Guid.NewGuid().ToString() + ".s3i";

            ICompoundFile compoundFile = Factory.CreateCompoundFile();
            // Create rather than Open, since the Guid name makes the file new.
            compoundFile.Create(filePath);

            this.Save(ref compoundFile);
            ((IBaseManager)Sym3Project.Colors).Save(ref compoundFile, null);
            if (Sym3Project is BaseProject)
            {
                (Sym3Project as BaseProject).SaveSolutionFile(ref compoundFile);
            }
            compoundFile.Close();

            return filePath;
        }
        /// <summary>
        /// Imports the file, then deletes it whether or not the import ran cleanly; a missing file
        /// does nothing and sends no progress.
        /// </summary>
        public void SetMyEquipmentFromProjectFile(string file, MyEquipmentProgressUpdateCallback callback)
        {
            if (!File.Exists(file)) return;


            ImportMyEquipmentFromFile(file, callback);

            // Delete compoundFile file
            try
            {
                File.Delete(file);
            }
            catch (Exception)
            { }
        }
        /// <summary>
        /// Syncs the manager to the file. Types whose Id is unknown are loaded as new and types
        /// already present are updated in place. Master types that the file no longer contains are
        /// removed with their instances. Progress announces the file's item count and sends one
        /// step per item. Then -1 is sent once, either here or by the last prompt thread.
        /// </summary>
        private void ImportMyEquipmentFromFile(string file, MyEquipmentProgressUpdateCallback callback)
        {
            // Reset per import so the final -1 can be sent again.
            this.updateFinishedSentFlag = false;
            ICompoundFile compoundFile = Factory.CreateCompoundFile();
            compoundFile.Open(file);

            var rootPath = "\\" + "MyEquipmentTypes";

            // Make a copy of current control Types, any Type that is no longer in the project file will have to be deleted
            var myEquipmentTypeObjects = new List<ITypeMyEquipment>();
            // Only master types are snapshotted; children are reached through their masters and
            // are never removed by name here.
            foreach (ITypeMyEquipment myEquipmentType in this.m_objects)
            {
                if (myEquipmentType.IsMaster)
                {
                    myEquipmentTypeObjects.Add(myEquipmentType);
                }
            }

            var items = compoundFile.GetItems();
            if (items != null)
            {
                // The total covers every item in the file, not only definition entries.
                this.reportStatus(items.Count, false, callback);
            }

            foreach (var item in items)
            {
                if (item.FolderPath.StartsWith(rootPath))
                {
                    // Load definition file, this file will tell us what other files have to be loaded that belongs to this control type
                    if (item.NameWithExtension == MyEquipmentManager.FILE_TYPE_DEFINITION_JS)
                    {
                        var content = compoundFile.GetFileContent(item.PathName);
                        var xRoot = XElement.Parse(content);
                        if (xRoot.Name.ToString() != "MyEquipmentTypeFromShape" && xRoot.Name.ToString() != "MyEquipmentTypeFromType")
                            continue;

                        var name = xRoot.Element("Name").Value;
                        // Guid.Parse throws on a missing or malformed Id, which stops the whole
                        // import.
                        var id = Guid.Parse(xRoot.Element("Id").Value);
                        var control = GetById(id) as ITypeMyEquipment;

                        // Matching is by Id, not by name, so a renamed type in the file still
                        // updates the existing one.
                        if (control == null)
                        {
                            Load(ref compoundFile, xRoot);
                        }
                        else
                        {
                            LoadExistingControl(ref compoundFile, xRoot, control,callback);
                            myEquipmentTypeObjects.Remove(control);
                        }
                    }
                }

                this.reportStatus(1, true, callback);
            }
            // Whatever is left was not in the file, so it goes through the cascading Remove,
            // taking its instances and user properties with it.
            foreach (var myEquipmentType in myEquipmentTypeObjects)
            {
                this.Remove(myEquipmentType);
            }

            compoundFile.Close();

            // If prompt threads are still running, the last one to finish sends the -1 after its
            // sleep instead.
            if (this.updateRunningThreadCount == 0 && !this.updateFinishedSentFlag)
            {
                this.updateFinishedSentFlag = true;
                this.reportStatus(-1, true, callback);
            }
        }
        /// <summary>
        /// Deletes every instance of the type found under myEquipmentName, applies the XML under
        /// the name newEquipmentName, reloads the assets, then places a new instance for each old
        /// one and copies its state across. The old instance objects are read after removal, so
        /// their properties must stay readable once they are out of the project. The returned value
        /// stays false.
        /// </summary>
        bool RecreateExistingInstances(string xml, string myEquipmentName, ITypeMyEquipment obj, MyEquipmentProgressUpdateCallback callback
            , ref ICompoundFile compoundFile, string newEquipmentName)
        {
            bool result = false;
            if (Sym3Project != null && Sym3Project.Equipment != null)
            {
                // The lookup happens before the type is renamed, so the instances are still found
                // under the current name.
                List<IBaseEquipment> equipments = Sym3Project.Equipment.EquipmentByTypeName(myEquipmentName);
                if (equipments != null)
                {
                    // IsLoading is set only when instances were found and is cleared after they
                    // are rebuilt.
                    Sym3Project.Equipment.IsLoading = true;

                    ISimulationScript typeScript = this.Sym3Project.SimulationScripts.Get(myEquipmentName) as ISimulationScript;
                    this.Sym3Project.SimulationScripts.Remove(typeScript);
                    // Clears the selection before the selected objects are deleted.
                    Sym3Project.Equipment.Select(null);

                    this.reportStatus(equipments.Count(), false, callback);
                    for (int i = 0; i < equipments.Count; i++)
                    {
                        try
                        {
                            // This line must match the one written for each instance on simulation
                            // start, character for character, or the delete finds nothing, so it
                            // is built by the same helper that wrote it.
                            string toRemoveFromSimulationStart = this.GetMyEquipmentInstantiateString(equipments[i]);
                            ((IBaseProject)Sym3Project).RemoveObject(equipments[i]);
                            Sym3Project.SimulationScripts.DeleteFromOnSimulationStart(toRemoveFromSimulationStart);
                        }
                        catch
                        {
                        }
                        this.reportStatus(1, true, callback);
                    }
                }

                // Renaming before reading the XML makes Load_MyEquipmentType read assets from the
                // new name's folder.
                obj.Name = newEquipmentName;
                ((IStorable)obj).FromXmlString(xml);
                Load_MyEquipmentType(ref compoundFile, obj);

                if (equipments != null)
                {
                    this.reportStatus(equipments.Count(), false, callback);
                    for (int i = 0; i < equipments.Count; i++)
                    {
                        try
                        {
                            // Every value is copied into a local before the new instance exists,
                            // so nothing is read from the new instance by mistake.
                            string newEquipmentLongName = equipments[i].Name;
                            double newTemporaryEquipmentX = equipments[i].X;
                            double newTemporaryEquipmentY = equipments[i].Y;
                            double newTemporaryEquipmentZ = equipments[i].Z;
                            double newTemporaryEquipmentDirection = equipments[i].Direction;
                            double newTemporaryEquipmentTilt = equipments[i].Tilt;
                            double newTemporaryEquipmentRoll = equipments[i].Roll;
                            double newTemporaryEquipmentXOffset = equipments[i].XOffset;
                            double newTemporaryEquipmentYOffset = equipments[i].YOffset;
                            double newTemporaryEquipmentZOffset = equipments[i].ZOffset;
                            double newTemporaryEquipmentDirectionOffset = equipments[i].DirectionOffset;
                            double newTemporaryEquipmentTiltOffset  = equipments[i].TiltOffset;
                            double newTemporaryEquipmentRollOffset = equipments[i].RollOffset;
                            double newTemporaryEquipmentXScale = equipments[i].XScale;
                            double newTemporaryEquipmentYScale = equipments[i].YScale;
                            double newTemporaryEquipmentZScale = equipments[i].ZScale;
                            string newTemporaryEquipmentDescription = equipments[i].Alias;
                            IBaseEquipment newTemporaryEquipmentParent = equipments[i].Parent;
                            ILayer newTemporaryEquipmentLayer = equipments[i].Layer;
                            IResourceMenu newTemporaryEquipmentMenu = equipments[i].Menu;
                            ITemplate newTemporaryEquipmentTemplate = equipments[i].Template;
                            var temporaryUserPropertyInstances = equipments[i].UserPropertyInstances;
                            var temporaryBondProperties = equipments[i].BoundProperties;
                            // Made at the old position; a null result skips this instance, and the
                            // continue also skips its progress step.
                            IBaseEquipment newEquipment = Sym3Project.Equipment.NewFromDefinition(obj, newTemporaryEquipmentX, newTemporaryEquipmentY, newTemporaryEquipmentZ, null, null, true, true, false);
                            if (newEquipment == null)
                            {
                                continue;
                            }
                            // Keeps the old instance's name, so start lines and references that
                            // use it still match.
                            newEquipment.Name = newEquipmentLongName;

                            // Update Properties
                            newEquipment.Parent = newTemporaryEquipmentParent;
                            newEquipment.X = newTemporaryEquipmentX;
                            newEquipment.Y = newTemporaryEquipmentY;
                            newEquipment.Z = newTemporaryEquipmentZ;
                            newEquipment.Direction = newTemporaryEquipmentDirection;
                            newEquipment.Tilt = newTemporaryEquipmentTilt;
                            newEquipment.Roll = newTemporaryEquipmentRoll;
                            newEquipment.XOffset = newTemporaryEquipmentXOffset;
                            newEquipment.YOffset = newTemporaryEquipmentYOffset;
                            newEquipment.ZOffset = newTemporaryEquipmentZOffset;
                            newEquipment.XScale = newTemporaryEquipmentXScale;
                            newEquipment.YScale = newTemporaryEquipmentYScale;
                            newEquipment.ZScale = newTemporaryEquipmentZScale;
                            newEquipment.DirectionOffset = newTemporaryEquipmentDirectionOffset;
                            newEquipment.TiltOffset = newTemporaryEquipmentTiltOffset;
                            newEquipment.RollOffset = newTemporaryEquipmentRollOffset;
                            newEquipment.Layer = newTemporaryEquipmentLayer;
                            newEquipment.Alias = newTemporaryEquipmentDescription;
                            newEquipment.Menu = newTemporaryEquipmentMenu;
                            newEquipment.Template = newTemporaryEquipmentTemplate;
                            // Update Properties
                            foreach (var userPropertyInstance in temporaryUserPropertyInstances)
                            {
                                newEquipment.SetUserPropertyValue(userPropertyInstance.Name, userPropertyInstance.Value);
                            }
                            // Update Bindings
                            newEquipment.BoundProperties.Clear();
                            // The binding objects are the same references the old instance held,
                            // not copies.
                            foreach (var bondProperty in temporaryBondProperties)
                            {
                                newEquipment.BoundProperties.Add(bondProperty);
                            }
                        }
                        catch
                        {

                        }
                        this.reportStatus(1, true, callback);
                    }

                    // Reset only when there were instances to rebuild, matching where it was set.
                    Sym3Project.Equipment.IsLoading = false;
                }
            }

            return result;
        }
        /// <summary>
        /// True only when the named type exists and at least one placed instance uses it; a missing
        /// project, type or instance list gives false.
        /// </summary>
        public bool HasInstance(string myEquipmentName)
        {
            bool result = false;
            var meType = Get(myEquipmentName);
            if (Sym3Project != null && Sym3Project.Equipment != null && meType != null)
            {
                List<IBaseEquipment> equipments = Sym3Project.Equipment.EquipmentByTypeName(meType.Name);
                if (equipments != null && equipments.Count > 0)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Collects the short names of every type, children included, and lets Naming.GenerateName
        /// pick one not in that set, starting from the given base name or "MyEquipment".
        /// </summary>
        public string GenerateNewShortName(string optionalBaseName = null)
        {
            StringCollection usedNames = new StringCollection();

            foreach (ITypeMyEquipment type in m_objects)
                usedNames.Add(type.ShortName);

            return Naming.GenerateName(optionalBaseName??ObjectBaseName, ref usedNames);
        }
    }
}

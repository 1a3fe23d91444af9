using FENRATRA.Attributes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// class to manage system properties
    /// </summary>
    [Sym3Explorable]
    public class SystemPropertyProjectManager : Sym3BaseManagerTable, ISystemPropertyProjectManager
    {
        #region Constructor
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="project"></param>
        public SystemPropertyProjectManager(IBaseProject project) : base(project) { }
        #endregion

        #region Public Functions
        #region BaseObject Functions
        /// <summary>
        /// Initializes the current object after being constructed.
        /// </summary>
        public override void Initialize()
        {
            // The base initialization runs before the project events are hooked, so handlers never
            // see a half-initialized manager.
            base.Initialize();
            // Without a project there are no simulation events to follow and no properties are
            // mirrored into a running simulation.
            if (Sym3Project != null)
            {
                Sym3Project.OnSimulationContextChanged += project_OnSimulationContextChanged;
                Sym3Project.OnSimulationStateChanged += project_OnSimulationStateChanged;
            }
        }
        /// <summary>
        /// Performs disposal of managed objects tracked by the current object.
        /// Prior to releasing the resources, a managed object might dispose
        /// other objects and persist their states.
        /// </summary>
        protected override void ReleaseManagedResources()
        {
            if (Sym3Project != null)
            {
                // Handlers are detached before the objects are walked so a simulation event raised
                // during disposal does not reach a manager being torn down.
                Sym3Project.OnSimulationContextChanged -= project_OnSimulationContextChanged;
                Sym3Project.OnSimulationStateChanged -= project_OnSimulationStateChanged;
                // Each user property was registered with the future observer when created or
                // loaded, so it is removed here to keep the simulation from holding names this
                // manager no longer owns.
                foreach (var baseObj in this.Objects)
                {
                    //Do not remove predefined properties : these properties have to be managed by the simulation farward
                    if (baseObj is SystemPropertyPreDefined) continue;

                    // The observer may be gone already, so removal is skipped rather than failing.
                    if (SimulationContext != null && SimulationContext.FutureObserver != null)
                        SimulationContext.FutureObserver.RemoveProperty((baseObj as SystemProperty).Name);
                }
            }
            base.ReleaseManagedResources();
        }
        #endregion

        #region SystemProperyManager functions
        /// <summary>
        /// Add new system property
        /// </summary>
        /// <param name="type"></param>
        /// <param name="Name"></param>
        /// <param name="systemDefined"></param>
        /// <param name="desc"></param>
        /// <returns></returns>
        public ISystemProperty NewSystemProperty(Type type, string Name, bool systemDefined, string desc)
        {
            FENRATRA.Talnedor.ISystemProperty systemProperty = null;

            // Predefined properties come from the simulation itself, so they are never pushed back
            // to the observer; only user properties are registered there.
            if (systemDefined) systemProperty = new SystemPropertyPreDefined(baseProject, type, Name, desc);
            else
            {
                systemProperty = new FENRATRA.Talnedor.SystemProperty(baseProject, type, Name);
                // With no simulation context, the property exists only in the project until a
                // later load or context change registers it.
                if (SimulationContext != null)
                    SimulationContext.FutureObserver.AddProperty(Name, systemProperty.Value);
            }

            // The property is added before the undo record so that undoing removes an object the
            // manager already holds.
            Add(systemProperty);
            FENRATRA.Undo.UndoManager.Instance?.ObjectAdded(systemProperty);
            return systemProperty;
        }
        /// <summary>
        /// Add new custom property 
        /// </summary>
        /// <returns></returns>
        public ISystemProperty NewProperty()
        {
            // A new custom property starts with default type and value, and the name is generated
            // from ObjectBaseName so it does not clash with existing entries.
            FENRATRA.Talnedor.SystemProperty systemProperty = new FENRATRA.Talnedor.SystemProperty(baseProject);
            systemProperty.Name = GenerateNewName(this.ObjectBaseName);
            // The property is added before registering with the observer, so the generated name is
            // already reserved.
            Add(systemProperty);
            if (SimulationContext != null)
                SimulationContext.FutureObserver.AddProperty(systemProperty.Name, systemProperty.Value);
            return systemProperty;
        }
        /// <summary>
        /// Gets System Property from its name
        /// </summary>
        /// <param name="Name"></param>
        /// <returns></returns>
        public ISystemProperty GetSystemProperty(string Name)
        {
            return Get(Name) as ISystemProperty;
        }
        /// <summary>
        /// Returns System Properties
        /// </summary>
        /// <returns></returns>
        public IList<ISystemProperty> GetSystemProperties()
        {
            IList<ISystemProperty> systemProps = new List<ISystemProperty>();
            // The cast is applied to every object, so the table must hold only ISystemProperty
            // instances or the loop throws InvalidCastException.
            foreach (ISystemProperty _systemProperty in this.Objects)
            {
                systemProps.Add(_systemProperty);
            }
            return systemProps;
        }
        private void IncrementPropertyCount(ISystemProperty property)
        {
            FENRATRA.ReflectionSupport reflectionSupport = new ReflectionSupport(property);
            // Convert.ToInt32 throws on a value that is not numeric and rounds a fractional one,
            // so the count step only suits integer-valued properties.
            int value = Convert.ToInt32(property.Value);
            value += 1;
            property.Value = value;
        }
        private void DecrementPropertyCount(ISystemProperty property)
        {
            FENRATRA.ReflectionSupport reflectionSupport = new ReflectionSupport(property);
            int value = Convert.ToInt32(property.Value);
            value -= 1;
            property.Value = value;
        }
        private void ResetPropertyCount(ISystemProperty property)
        {
            FENRATRA.ReflectionSupport reflectionSupport = new ReflectionSupport(property);
            int value = Convert.ToInt32(property.Value);
            // The converted value is discarded; the property is always set to zero.
            property.Value = 0;
        }
        private void Unsubscribe()
        {
        }
        #endregion
        #region Storable functions
        /// <summary>
        /// Saves the manager information such as a FENRATRA Project compound file.
        /// <para>
        /// Notes:
        /// To add files in the form of a xml file:
        /// compoundFile.AddFile(strFileName, strContent);
        /// The manager can automatically create few folders to store different types:
        /// for ex: compoundFile.AddFile("Managers/custom_managers/manager1", strXMLManager1);
        /// compoundFile.AddFile("Managers/custom_managers/folder1/manager2", strXMLManager2);
        /// compoundFile.AddFile("Managers/custom_managers/folder1/folder2/manager3, strXMLManager3);
        /// </para>
        /// </summary>
        /// <param name="compoundFile">The initialized compound file to add the content
        /// to be persisted.</param>
        /// <param name="objectsTosave">Not used</param>
        public override void Save(ref ICompoundFile compoundFile, IList objectsTosave = null)
        {
            // Nothing is written when there is no target file or no table, so the project is saved
            // without a system properties entry.
            if (compoundFile == null) return;
            if (Table == null) return;

            foreach (string key in Table.Keys)
            {
                // Only the user property list is persisted under
                // "SystemProperties/SystemUserProperty.sysprop"; any other key in the table is
                // skipped.
                if (key != ObjectBaseName) continue;

                string fileName = "SystemProperties/" + ObjectBaseName + ObjectBaseExtension;

                StringBuilder strXml = new StringBuilder();

                strXml.AppendLine("<SystemProperties>");
                ObservableCollection<IBaseObject> objects = Table[key] as ObservableCollection<IBaseObject>;

                foreach (var item in objects)
                {
                    // Null entries are skipped so one missing object does not stop the rest of the
                    // list from being written.
                    if (item == null) continue;
                    strXml.AppendLine(item.ToXmlString());
                }
                strXml.AppendLine("</SystemProperties>");

                compoundFile.AddFile(fileName, strXml.ToString());
            }
        }

        /// <summary>
        /// Saves the manager information of subsystem such as a FENRATRA Project compound file.
        /// <para>
        /// Notes:
        /// To add files in the form of a xml file:
        /// compoundFile.AddFile(strFileName, strContent);
        /// The manager can automatically create few folders to store different types:
        /// for ex: compoundFile.AddFile("Managers/custom_managers/manager1", strXMLManager1);
        /// compoundFile.AddFile("Managers/custom_managers/folder1/manager2", strXMLManager2);
        /// compoundFile.AddFile("Managers/custom_managers/folder1/folder2/manager3, strXMLManager3);
        /// </para>
        /// </summary>
        /// <param name="compoundFile">The initialized compound file to add the content
        /// to be persisted.</param>
        /// <param name="subSystemNames">The subsystem name list</param>
        public override void SaveSubSystems(ref ICompoundFile compoundFile, List<string> subSystemNames)
        {
            // Subsystem names are ignored and the whole property list is saved, so each subsystem
            // save writes the same file.
            this.Save(ref compoundFile);
        }

        /// <summary>
        /// Loads manager information such as FENRATRA Project from a compound file, based
        /// on a dictionary object that matches item names with object types to be loaded.
        /// </summary>
        /// <param name="compoundFile">The compound file to load the information from.</param>
        /// <param name="callBack">The callback to notify the UI to update the progress.</param>
        /// <param name="errorList"> List of error msg </param>
        /// <returns>True if loading was successful; otherwise false.</returns>
        public override int Load(ref ICompoundFile compoundFile, ObjectReadCallback callBack, ref List<string> errorList)
        {
            //no read trials yet
            int loadedFilesCount = 0;
            // Every ".sysprop" file in the compound file is read, regardless of the folder it was
            // saved under.
            List<string> files = compoundFile.GetItemsByExtension(ObjectBaseExtension).ToList();

            foreach (var file in files)
            {
                string name = Path.GetFileNameWithoutExtension(file);

                try
                {
                    string xmlStr = compoundFile.GetFileContent(file);
                    // A file with no content ends the whole load and returns zero, even when
                    // earlier files were already read.
                    if (xmlStr == null) return 0;

                    IEnumerable<XElement> allObjects = XElement.Parse(xmlStr).Elements().Select(c => c);

                    foreach (var element in allObjects)
                    {
                        // NewFromXml adds the property to the manager as a side effect, so each
                        // element counts as loaded before the observer call below runs.
                        ISystemProperty systemProperty = NewFromXml(this.ObjectBaseName, element) as ISystemProperty;

                        if (callBack != null)
                            callBack.Invoke();
                        if (SimulationContext != null)
                            SimulationContext.FutureObserver.AddProperty(systemProperty.Name, systemProperty.Value);


                        // The count is of properties read, not files, despite the variable name.
                        loadedFilesCount++;
                    }

                }
                catch (Exception exception)
                {
                    string logger = string.Format("Failed to load system properties. Error: {0}", exception.Message);
                    errorList.Add(logger);
                }
            }

            return loadedFilesCount;
        }
        #endregion

        #region Notification Functions
        private void Property_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            ISystemProperty property = sender as ISystemProperty;
            // Only changes to Value are forwarded; the handler is attached only while the
            // simulation runs, so SimulationContext is expected to be set.
            if (e.PropertyName == "Value")
                SimulationContext.FutureObserver.SetSystemProperty(property.Name, property.Value);
        }
        #endregion

        #endregion

        #region Public Members
        public override string DisplayName
        {
            get { return "System Properties"; }
        }
        public override string ObjectBaseName
        {
            get
            {
                return "SystemUserProperty";
            }
        }
        public override string ObjectBaseExtension
        {
            get
            {
                return ".sysprop";
            }
        }
        #endregion

        #region Serialization functions
        /// <summary>
        /// Creates a new empty system property object
        /// </summary>
        /// <param name="typeName">Object type that has to be created.</param>
        /// <param name="loading">Not used</param>
        /// <returns>system property object.</returns>
        public override IBaseObject New(string typeName, bool loading = false)
        {
            return new FENRATRA.Talnedor.SystemProperty(baseProject);
        }
        /// <summary>
        /// Creates a new system property object from its xml string
        /// </summary>
        /// <param name="typeName">Object type that has to be created.</param>
        /// <param name="xml">xml string</param>
        /// <returns>system property object.</returns>
        public override IBaseObject NewFromXml(string typeName, string xml)
        {
            // The object is added to the manager after parsing so it is stored under the name read
            // from the xml.
            FENRATRA.Talnedor.SystemProperty systemProperty = new FENRATRA.Talnedor.SystemProperty(baseProject);
            systemProperty.FromXmlString(xml);
            Add(systemProperty);
            return systemProperty;
        }
        /// <summary>
        /// Creates a new system property object from its xml string
        /// </summary>
        /// <param name="typeName">Object type that has to be created.</param>
        /// <param name="root">xml element</param>
        /// <returns>system property object.</returns>
        public override IBaseObject NewFromXml(string typeName, XElement root)
        {
            FENRATRA.Talnedor.SystemProperty systemProperty = new FENRATRA.Talnedor.SystemProperty(baseProject);
            systemProperty.FromXmlString(root);
            Add(systemProperty);
            return systemProperty;
        }
        public override IBaseObject CopyFromXml(string typeName, string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            XmlNode node = doc.DocumentElement["Name"];

            // An empty Name element leaves the name blank, and the copy is then added without a
            // uniqueness check.
            string name = node.FirstChild != null ? node.FirstChild.InnerText : "";

            if (!name.IsNullOrEmpty())
            {
                IBaseObject existingObject = this.Get(name);
                // A pasted property whose name already exists is renamed so two entries never
                // share a name.
                if (existingObject != null)
                {
                    node.FirstChild.InnerText = GenerateNewCopyName(name);
                }
            }
            return NewFromXml(ObjectBaseName, doc.OuterXml);
        }
        /// <summary>
        /// Removes the object, unless it is a predefined property
        /// </summary>
        public override void Remove(IBaseObject value)
        {
            // Predefined properties belong to the simulation, so removal requests for them are
            // ignored.
            if (value is ISystemPredefinedProperty)
            {
                return;
            }
            base.Remove(value);
        }
        /// <summary>
        /// Removes multiple objects
        /// </summary>
        public override void RemoveMultiple(ICollection value)
        {
            // The bulk path goes straight to the base, so it does not go through the single-item
            // predefined check above.
            base.RemoveMultiple(value);

        }
        #endregion

        #region Events catching
        void project_OnSimulationStateChanged(ISym3Project project, SimulationRunningState previousState, DateTime time)
        {
            // Only the user property list is walked, so predefined properties never forward their
            // value changes to the simulation.
            ObservableCollection<IBaseObject> properties = Table[this.ObjectBaseName] as ObservableCollection<IBaseObject>;
            if (properties == null) return;
            foreach (var item in properties)
            {
                SystemProperty property = item as SystemProperty;
                // The handler is attached only on the Idle to Running step, so resuming from
                // another state does not attach it a second time.
                if (project.SimulationState == SimulationRunningState.Running && previousState == SimulationRunningState.Idle)
                {
                    property.PropertyChanged += Property_PropertyChanged;
                }
                else if (project.SimulationState == SimulationRunningState.Idle)
                {
                    property.PropertyChanged -= Property_PropertyChanged;
                }
            }
        }
        void project_OnSimulationContextChanged(ISym3Project project)
        {
            // Each time the context changes, the predefined properties published by the simulation
            // are added when missing, and their current values are applied.
            if (SimulationContext != null && SimulationContext.FutureObserver != null)
            {
                List<SystemPropertyData> predefinedProps = SimulationContext.FutureObserver.GetPredefinedProperties();
                foreach (var item in predefinedProps)
                    (GetSystemProperty(item.Name) ?? NewSystemProperty(item.PropertyType, item.Name, true, item.Description)).Value = item.value;
            }
        }
        #endregion


    }
}

/*
 * Describes an equipment type whose look comes from an imported 3D model file, holding local
 * offsets, rotation angles, per-axis scale, model and texture file paths, a list of model parts
 * and a list of state variables. The settings round-trip through XML: ToXmlString writes the base
 * XML, a visual definition, the file extensions and a state definition, and FromXmlString reads
 * them back. When a visual setting changes through its property, UpdateUserModel rebuilds a state
 * block and a visual block and sends them to SimulationContext.FutureObserver, then refreshes any
 * shape-based children. Imported model and texture files are first copied into a temp folder keyed
 * by Id. Changes to any model part are forwarded as property notifications.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;


namespace FENRATRA.Talnedor.Equipment
{
    [FENRATRA.Attributes.Sym3EditableObject(FENRATRA.Attributes.EditableObjectStatus.Disabled)]
    public class MyEquipmentTypeFromShape : MyEquipmentType, ITypeMyEquipmentFromShape, FENRATRA.Talnedor.IUserModel
    {
        // Local
        private double _XOffset = 0.0;
        private double _YOffset = 0.0;
        private double _ZOffset = 0.0;
        /// <summary>
        /// Angles stay in the range -360..360 when set through their properties, but FromXmlString
        /// assigns these fields directly with no range check.
        /// </summary>
        private double _Direction = 0.0;
        private double _Tilt = 0.0;
        private double _Roll = 0.0;

        // Model
        private List<FENRATRA.Talnedor.IStateVariable> stateVariables = new List<FENRATRA.Talnedor.IStateVariable>();
        /// <summary>
        /// Initialize attaches ModelParts_CollectionChanged to this collection, so parts added
        /// afterwards get their PropertyChanged events routed to this type.
        /// </summary>
        private ObservableCollection<IModelPart> modelParts = new ObservableCollection<IModelPart>();
        /// <summary>
        /// A scale of 1 means unscaled; the Scale setters reject 0 and negative values.
        /// </summary>
        private double _ScaleX = 1.0;
        private double _ScaleY = 1.0;
        private double _ScaleZ = 1.0;
        /// <summary>
        /// Starts as an empty string rather than null, so the ModelFile setter can call Equals on
        /// it before any model has been loaded.
        /// </summary>
        private string _ModelFile = "";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="project"></param>
        /// <param name="parent"></param>
        public MyEquipmentTypeFromShape(FENRATRA.IBaseProject project, ITypeMyEquipment parent = null)
            : base(project, parent)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="project"></param>
        /// <param name="xml"></param>
        /// <param name="parent"></param>
        public MyEquipmentTypeFromShape(FENRATRA.IBaseProject project, string xml, ITypeMyEquipment parent = null)
            : base(project, xml, parent)
        {
        }

        /// <summary>
        /// Initialize
        /// </summary>
        public override void Initialize()
        {
            // Base initialisation runs before the part subscription is wired up.
            base.Initialize();

            // Only parts added after this point are hooked; parts already in the list when this
            // runs are not subscribed.
            modelParts.CollectionChanged += ModelParts_CollectionChanged;
        }

        /// <summary>
        /// TypeName
        /// </summary>
        public override string TypeName
        {
            get
            {
                // Also used as the root element name in ToXmlString.
                return "MyEquipmentTypeFromShape";
            }
        }

        /// <summary>
        /// DisplayTypeName
        /// </summary>
        public override string DisplayTypeName
        {
            get
            {
                // Each user-defined type shows its own Name rather than a fixed label.
                return Name;
            }
        }

        /// <summary>
        /// To string method.
        /// </summary>
        /// <returns>String object.</returns>
        public override string ToXmlString()
        {
            // Collects the base class XML first, so it appears at the start of the root element.
            FENRATRA.ToolXmlFormatterHelper builder = new FENRATRA.ToolXmlFormatterHelper();
            builder.AddString(base.ToXmlString());


            // Produces a root element named after TypeName, for example
            // "<MyEquipmentTypeFromShape>\n" followed by the base XML, visual definition,
            // extensions and state definition, then the closing tag.
            string xml = string.Format("<{0}>\n", this.TypeName);

            xml += builder.ToString();

            xml += this.GetXmlVisualDef();

            // The extensions are written as plain element text; FromXmlString reads them back
            // under the same element names.
            xml += string.Concat("<ModelExtension>", this.ModelExtension, "</ModelExtension>\n");
            xml += string.Concat("<TextureExtension>", this.TextureExtension, "</TextureExtension>\n");

            // The state definition uses the same builder that UpdateUserModel uses, so the saved
            // file and the observer receive identical StateVariables markup.
            xml += this.GetXmlStateDef();

            xml += string.Format("</{0}>", this.TypeName);

            return xml;
        }

        /// <summary>
        /// FromXmlString
        /// </summary>
        /// <param name="xmlText"></param>
        public override void FromXmlString(string xmlText)
        {
            // Both string and element overloads wrap their input in a helper and hand it to the
            // helper overload, so all parsing happens in one place.
            FENRATRA.IToolXmlToObjectHelper helper = new FENRATRA.ToolXmlToObjectHelper(xmlText);
            this.FromXmlString(helper);
        }

        /// <summary>
        /// FromXmlString
        /// </summary>
        /// <param name="rootElement"></param>
        public override void FromXmlString(System.Xml.Linq.XElement rootElement)
        {
            FENRATRA.IToolXmlToObjectHelper helper = new FENRATRA.ToolXmlToObjectHelper(rootElement);
            this.FromXmlString(helper);
        }

        /// <summary>
        /// FromXmlString
        /// </summary>
        /// <param name="helper"></param>
        public override void FromXmlString(FENRATRA.IToolXmlToObjectHelper helper)
        {
            // This method is read from disc on start up.
            // NOTE order matters!
            
            base.FromXmlString(helper);

            // Visual
            if (helper.Exists("XOffset"))
            {
                // Each value is read only when its element exists, so XML without it leaves the
                // field at its current value: 0 for offsets and angles, 1 for scales. Because
                // fields are set directly here, no range check, change notification or
                // UpdateUserModel call happens during loading.
                _XOffset = helper.GetDouble("XOffset");
            }

            if (helper.Exists("YOffset"))
            {
                _YOffset = helper.GetDouble("YOffset");
            }

            if (helper.Exists("ZOffset"))
            {
                _ZOffset = helper.GetDouble("ZOffset");
            }

            if (helper.Exists("Direction"))
            {
                _Direction = helper.GetDouble("Direction");
            }

            if (helper.Exists("Tilt"))
            {
                _Tilt = helper.GetDouble("Tilt");
            }

            if (helper.Exists("Roll"))
            {
                _Roll = helper.GetDouble("Roll");
            }

            // Scale values are loaded without the > 0 check that the property setters enforce.
            if (helper.Exists("ScaleX"))
            {
                _ScaleX = helper.GetDouble("ScaleX");
            }

            if (helper.Exists("ScaleY"))
            {
                _ScaleY = helper.GetDouble("ScaleY");
            }

            if (helper.Exists("ScaleZ"))
            {
                _ScaleZ = helper.GetDouble("ScaleZ");
            }

            // If a ModelParts element is present, the current list is cleared and rebuilt. If it
            // is absent, the existing parts stay. GetXmlVisualDef always writes this element, even
            // when there are no parts, so loading its own output always resets the list.
            var modePartsElement = helper.GetXElement("ModelParts");
            if (modePartsElement != null)
            {
                // Reset list
                this.ModelParts.Clear();

                foreach (var item in modePartsElement.Elements("Item"))
                {
                    if (item != null)
                    {
                        // Each part is created with this type as its owner and loaded through its
                        // IStorable interface from the Item element.
                        FENRATRA.Talnedor.IModelPart modelPart = new FENRATRA.Talnedor.ModelPart(this);
                        FENRATRA.IStorable modePartAsStorable = modelPart;
                        modePartAsStorable.FromXmlString(item);
                        // Adding the part raises CollectionChanged, which subscribes to the part's
                        // PropertyChanged if Initialize has already run.
                        ModelParts.Add(modelPart);
                    }
                }
            }

            if (helper.Exists("ModelExtension"))
            {
                this.ModelExtension = helper.GetString("ModelExtension");
            }

            if (helper.Exists("TextureExtension"))
            {
                this.TextureExtension = helper.GetString("TextureExtension");
            }
            

            // Model
            System.Xml.Linq.XElement stateVariablesElement = helper.GetXElement("StateVariables");
            // Uses the same rule as model parts: a present StateVariables element replaces the
            // list, and an absent one leaves it unchanged.
            if (stateVariablesElement != null)
            {
                // Reset list
                this.StateVariables.Clear();

                foreach (var item in stateVariablesElement.Elements("Item"))
                {
                    if (item != null)
                    {
                        // Each Item becomes a concrete StateVariable that loads its own content
                        // from the element.
                        StateVariable variable = new StateVariable();
                        variable.FromXmlString(item);
                        StateVariables.Add(variable);
                    }
                }
            }
        }

        /// <summary>
        /// ComponentClassType
        /// Get type of Component class.
        /// </summary>
        public override Type ComponentClassType
        {
            get
            {
                // Instances placed from this type are created as MyEquipmentInstanceFromShape.
                return typeof(MyEquipmentInstanceFromShape);
            }
        }

        /// <summary>
        /// ModelFile
        /// </summary>
        [FENRATRA.Attributes.Sym3MergeIgnore]
        public string ModelFile
        {
            get
            {
                return _ModelFile; 
            }

            set
            {
                // Compares without regard to case, so assigning the same path in different case
                // does nothing.
                if (_ModelFile.Equals(value, StringComparison.InvariantCultureIgnoreCase) == false)
                {
                    // SetModelFromFile stores the path of the converted temp copy in _ModelFile,
                    // so the getter later returns that path, not the one assigned. If the source
                    // file does not exist, it returns early and _ModelFile keeps its old value,
                    // but the next two lines still run.
                    this.SetModelFromFile(value, false); // Converted will be saved to _ModelFile
                    // Runs after SetModelFromFile, so the list ends empty in every case, including
                    // the default "All" part that SetModelFromFile adds when the list was empty.
                    this.ModelParts.Clear();

                    // Sends the new model to the observer under the current Name.
                    this.UpdateUserModel(this.Name);
                }
            }
        }

        /// <summary>
        /// ModelExtension
        /// </summary>
        public string ModelExtension { get; set; }

        /// <summary>
        /// TextureFile
        /// </summary>
        public string TextureFile { get; set; }

        /// <summary>
        /// TextureExtension
        /// </summary>
        public string TextureExtension { get; set; }

        /// <summary>
        /// ModelParts
        /// </summary>
        public ObservableCollection<IModelPart> ModelParts
        {
            // The setter swaps the collection reference directly and raises no notification.
            get { return modelParts; }
            set { modelParts = value; }
        }

        /// <summary>
        /// StateVariables
        /// </summary>
        public List<FENRATRA.Talnedor.IStateVariable> StateVariables
        {
            get
            {
                return stateVariables;
            }

            set
            {
                stateVariables = value;
                // Raises a notification but does not call UpdateUserModel, so the observer sees
                // new state variables only on the next push.
                NotifyPropertyChanged("StateVariables");
            }
        }

        /// <summary>
        /// XOffset
        /// </summary>
        public double XOffset
        {
            get
            {
                return _XOffset;
            }
            
            set
            {
                // Each offset setter stores the value, raises the change notification, then pushes
                // the whole visual and state definition to the observer. YOffset and ZOffset
                // follow the same steps.
                _XOffset = value;
                NotifyPropertyChanged("XOffset");
                this.UpdateUserModel(Name);
            }
        }

        /// <summary>
        /// YOffset
        /// </summary>
        public double YOffset
        {
            get
            {
                return _YOffset;
            }

            set
            {
                _YOffset = value;
                NotifyPropertyChanged("YOffset");
                this.UpdateUserModel(Name);
            }
        }

        /// <summary>
        /// ZOffset
        /// </summary>
        public double ZOffset
        {
            get
            {
                return _ZOffset;
            }

            set
            {
                _ZOffset = value;
                NotifyPropertyChanged("ZOffset");
                this.UpdateUserModel(Name);
            }
        }

        /// <summary>
        /// Direction
        /// </summary>
        public double Direction 
        {
            get
            {
                return _Direction;
            }
            
            set
            {
                // Allow rotations >180 and <0
                if (value > 360.0 || value < -360.0)
                    throw new Exception("Direction must >= -360 and <= 360");

                // Reached only if the value lies in -360..360 inclusive. For example, -90 and 270
                // are accepted, while 450 throws before the field changes, leaving the old angle
                // and pushing no update.
                _Direction = value;
                NotifyPropertyChanged("Direction");
                this.UpdateUserModel(Name);
            }
        }

        /// <summary>
        /// Tilt
        /// </summary>
        public double Tilt
        {
            get
            {
                return _Tilt;
            }
            
            set
            {
                // Uses the same inclusive -360..360 bound as Direction and Roll, and rejects a
                // value before anything is stored.
                if (value > 360.0 || value < -360.0)
                    throw new Exception("Tilt must >= -360 and <= 360");

                _Tilt = value;
                NotifyPropertyChanged("Tilt");
                this.UpdateUserModel(Name);
            }
        }

        /// <summary>
        /// Roll
        /// </summary>
        public double Roll
        {
            get
            {
                return _Roll;
            }
            
            set
            {
                if (value > 360.0 || value < -360.0)
                    throw new Exception("Roll must >= -360 and <= 360");

                _Roll = value;
                NotifyPropertyChanged("Roll");
                this.UpdateUserModel(Name);
            }
        }

        /// <summary>
        /// ScaleX
        /// </summary>
        public double ScaleX
        {
            get
            {
                return _ScaleX;
            }
            
            set
            {
                // Zero and negative scales throw before assignment, so a rejected value leaves the
                // old scale in place. ScaleY and ScaleZ apply the same rule.
                if (value <= 0.0)
                    throw new Exception("Scale X must > 0");

                _ScaleX = value;
                NotifyPropertyChanged("ScaleX");
                this.UpdateUserModel(Name);
            }
        }

        /// <summary>
        /// ScaleY
        /// </summary>
        public double ScaleY
        {
            get
            {
                return _ScaleY;
            }
            
            set
            {
                if (value <= 0.0)
                    throw new Exception("Scale Y must > 0");

                _ScaleY = value;
                NotifyPropertyChanged("ScaleY");
                this.UpdateUserModel(Name);
            }
        }

        /// <summary>
        /// ScaleZ
        /// </summary>
        public double ScaleZ
        {
            get
            {
                return _ScaleZ;
            }

            set
            {
                if (value <= 0.0)
                    throw new Exception("Scale Z must > 0");

                _ScaleZ = value;
                NotifyPropertyChanged("ScaleZ");
                this.UpdateUserModel(Name);
            }
        }

        /// <summary>
        /// Set model file.
        /// </summary>
        /// <param name="sourceFilePath">New model file path.</param>
        public void SetModelFromFile(string sourceFilePath, bool splitParts)
        {
            // A missing source file makes the whole call a no-op: the old model stays and no
            // notification is raised.
            if (File.Exists(sourceFilePath) == false)
            {
                return;
            }

            // Deletes the file that ModelFile currently points to, which after an earlier import
            // is the temp copy. Any delete error is swallowed so the import continues.
            if (File.Exists(this.ModelFile))
            {
                try
                {
                    File.Delete(this.ModelFile);
                }
                catch (Exception)
                {

                }
            }

            // Copies into the per-Id temp folder under a fresh GUID name that keeps the source
            // extension, for example "model.ext" becomes "<temp>/<Id>/<guid>.ext". This keeps
            // repeated imports from colliding.
            string instanceTempFolder = CreateTempFolderGuid();
            string instanceTempPath = System.IO.Path.Combine(instanceTempFolder, Guid.NewGuid().ToString() + System.IO.Path.GetExtension(sourceFilePath));

            File.Copy(sourceFilePath, instanceTempPath, true);
            // ConvertModel may return a different path from the copy it is given; the returned
            // path is the one kept as _ModelFile.
            instanceTempPath = FENRATRA.Talnedor.MyEquipmentManager.ConvertModel(instanceTempPath);
            this._ModelFile = instanceTempPath;
            // IsValid is set to true only when the resulting file exists, and is never set to
            // false here.
            if (File.Exists(ModelFile))
            {
                IsValid = true;
            }

            // The extension is taken from the converted file, not from the source.
            this.ModelExtension = System.IO.Path.GetExtension(ModelFile);
            
            // When there are no parts yet, seeds a single light-grey (240,240,240) part named
            // "All" with no ModelRef.
            if (this.ModelParts.Count == 0)
            {
                FENRATRA.Talnedor.ModelPart part = new FENRATRA.Talnedor.ModelPart(this);
                part.ARGBColour = Color.FromArgb(240, 240, 240);
                part.PartName = "All";
                part.ModelRef = null;
                this.ModelParts.Add(part);
            }

            // Only raises a notification; pushing to the observer is left to the caller, as the
            // ModelFile setter does.
            NotifyPropertyChanged("ModelFile");
        }

        /// <summary>
        /// Set texture file.
        /// </summary>
        /// <param name="sourceFilePath">New texture file path.</param>
        public void SetTextureFromFile(string sourceFilePath)
        {
            // Follows the same steps as SetModelFromFile, except that the texture is copied but
            // never converted and no default part is created.
            if (File.Exists(sourceFilePath) == false)
            {
                return;
            }

            // Deletes the previous texture copy and ignores delete errors.
            if (File.Exists(this.TextureFile))
            {
                try
                {
                    File.Delete(this.TextureFile);
                }
                catch (Exception)
                {

                }
            }

            string instanceTempFolder = CreateTempFolderGuid();
            string instanceTempPath = System.IO.Path.Combine(instanceTempFolder, Guid.NewGuid().ToString() + System.IO.Path.GetExtension(sourceFilePath));

            File.Copy(sourceFilePath, instanceTempPath, true);

            // TextureFile is an auto-property, so this assignment raises no notification of its
            // own; the explicit notification at the end of the method covers it.
            this.TextureFile = instanceTempPath;
            if (File.Exists(TextureFile))
            {
                IsValid = true;
            }

            this.TextureExtension = System.IO.Path.GetExtension(TextureFile);

            // Does not call UpdateUserModel, so the observer sees the new texture only on the next
            // push.
            NotifyPropertyChanged("TextureFile");
        }

        /// <summary>
        /// Update user model.
        /// </summary>
        /// <param name="oldName"></param>
        public void UpdateUserModel(string oldName)
        {
            // While LockUpdate is true, the property setters still store values and raise
            // notifications, but nothing is sent to the observer.
            if (this.LockUpdate == true)
            {
                return;
            }

            // Without a simulation context or observer, the update is skipped silently.
            if (SimulationContext == null)
            {
                return;
            }

            if (SimulationContext.FutureObserver == null)
            {
                return;
            }

            // An empty oldName falls back to the current Name. If Name is also empty, nothing is
            // sent, because the observer call is keyed by this name.
            if (string.IsNullOrEmpty(oldName))
            {
                oldName = Name;
            }

            if (string.IsNullOrEmpty(oldName))
            {
                return;
            }

            // This header is shared by both definitions. Name and Description pass through
            // SecurityElement.Escape, so characters such as & and < become XML entities.
            System.Text.StringBuilder part1 = new StringBuilder();
            part1.AppendLine("<TypeName>" + System.Security.SecurityElement.Escape(this.Name) + "</TypeName>");
            part1.AppendLine("<TypeDisplayName>" + System.Security.SecurityElement.Escape(this.Name) + "</TypeDisplayName>");
            part1.AppendLine("<TypeDescription>" + System.Security.SecurityElement.Escape(this.Description) + "</TypeDescription>");

            // stateDef
            string stateDef = "<StateDef>\n";
            // Each definition block is the header, a newline, then its generated body, wrapped in
            // its own root element.
            stateDef = stateDef + part1.ToString() + "\n";
            stateDef += this.GetXmlStateDef();
            stateDef += "</StateDef>";

            // visualDef
            string visualDef = "<VisualDef>\n";
            visualDef = visualDef + part1.ToString() + "\n";
            visualDef += this.GetXmlVisualDef();
            visualDef += "</VisualDef>";

            // Passes oldName as the lookup key, while the current Name goes inside the header, so
            // a type that was renamed is matched by its old name.
            SimulationContext.FutureObserver.UpdateCustomType(oldName, stateDef, visualDef);

            // Update inline copies
            foreach (object child in this.Children)
            {
                // Children that are themselves shape-based types are refreshed. For this class
                // that calls UpdateUserModel again, so the refresh walks down the whole tree.
                if (child is ITypeMyEquipmentFromShape copy)
                {
                    copy.Refresh();
                }
            }
        }

        /// <summary>
        /// Same as UpdateUserModel but using default name.
        /// </summary>
        public void Refresh()
        {
            // Pushes under the current Name. Called by a parent's UpdateUserModel for each
            // shape-based child.
            this.UpdateUserModel(this.Name);
        }

        /// <summary>
        /// Remove user model.
        /// </summary>
        public void RemoveUserModel()
        {
            // Like UpdateUserModel, does nothing when there is no context or observer.
            if (SimulationContext == null)
            {
                return;
            }

            if (SimulationContext.FutureObserver == null)
            {
                return;
            }

            // Removes the entry registered under the current Name.
            SimulationContext.FutureObserver.RemoveCustomType(this.Name);
        }

        /// <summary>
        /// CreateTemporaryFolder
        /// </summary>
        /// <returns></returns>
        private string CreateTempFolderGuid()
        {
            // One folder per Id under the system temp path, shared by model and texture imports;
            // it is created on first use and reused afterwards.
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), this.Id.ToString());

            if (System.IO.Directory.Exists(path) == false)
            {
                System.IO.Directory.CreateDirectory(path);
            }

            return path;
        }

        /// <summary>
        /// To string method.
        /// </summary>
        /// <returns>String object.</returns>
        private string GetXmlVisualDef()
        {
            // Writes offsets, angles and scales in a fixed order, followed by the file paths and
            // model parts.
            FENRATRA.ToolXmlFormatterHelper builder = new FENRATRA.ToolXmlFormatterHelper();

            // Local
            builder.AddElement("XOffset", this.XOffset);
            builder.AddElement("YOffset", this.YOffset);
            builder.AddElement("ZOffset", this.ZOffset);
            builder.AddElement("Direction", this.Direction);
            builder.AddElement("Tilt", this.Tilt);
            builder.AddElement("Roll", this.Roll);

            builder.AddElement("ScaleX", this.ScaleX);
            builder.AddElement("ScaleY", this.ScaleY);
            builder.AddElement("ScaleZ", this.ScaleZ);

            // File paths are written only if the files exist on disk at the moment of serialising.
            if (System.IO.File.Exists(this.ModelFile))
            {
                builder.AddElement("ModelFile", this.ModelFile);
            }

            if (System.IO.File.Exists(this.TextureFile))
            {
                builder.AddElement("TextureFile", this.TextureFile);
            }
                
            // Note this MUST Create a non empty element even for 0 parts.
            builder.AddString("<ModelParts>\n");
            // Each part is cast to the concrete ModelPart and wrapped in an Item element, matching
            // the Elements("Item") loop in FromXmlString.
            foreach (FENRATRA.Talnedor.ModelPart modelPart in this.ModelParts)
            {
                string item = "<Item>\n";
                item += modelPart.ToXmlString();
                item += "\n</Item>\n";
                builder.AddString(item);
            }
            builder.AddString("</ModelParts>\n");

            return builder.ToString();
        }

        /// <summary>
        /// To string method.
        /// </summary>
        /// <returns>String object.</returns>
        private string GetXmlStateDef()
        {
            FENRATRA.ToolXmlFormatterHelper builder = new FENRATRA.ToolXmlFormatterHelper();
            // Note this MUST Create a non empty element even for 0 items.
            builder.AddString("<StateVariables>\n");
            // Reads the backing field directly; each variable is wrapped in an Item element, as
            // FromXmlString expects.
            foreach (StateVariable stateDefinition in this.stateVariables)
            {
                string item = "<Item>\n";
                item += stateDefinition.ToXmlString();
                item += "\n</Item>\n";
                builder.AddString(item);
            }
            builder.AddString("</StateVariables>\n");

            return builder.ToString();
        }

        /// <summary>
        /// ModelParts_CollectionChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ModelParts_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove actions are handled; Reset, Replace and Move events are ignored
            // by this handler.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (FENRATRA.Talnedor.ModelPart item in e.NewItems)
                {
                    if (item != null)
                    {
                        item.PropertyChanged += this.ModelPart_PropertyChanged;
                    }
                }
            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                foreach (FENRATRA.Talnedor.ModelPart item in e.OldItems)
                {
                    if (item != null)
                    {
                        item.PropertyChanged -= this.ModelPart_PropertyChanged;
                    }
                }
            }     
            
        }

        /// <summary>
        /// ModelPart_PropertyChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ModelPart_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A colour change on any part also raises PartColorChanged, with this type as sender.
            if (e.PropertyName == "ARGBColour")
            {
                if (this.PartColorChanged != null)
                {
                    this.PartColorChanged(this, new EventArgs());
                }
            }

            // Every property change on any part, colour or otherwise, is reported as a change to
            // ModelParts.
            NotifyPropertyChanged("ModelParts");
        }

        /// <summary>
        /// LockUpdate
        /// </summary>
        internal bool LockUpdate { get; set; }

        /// <summary>
        /// Raised with this type as sender and an empty EventArgs whenever a part's ARGBColour
        /// changes.
        /// </summary>
        public event EventHandler PartColorChanged;
    }
}

/*
 * Represents a user-defined product shape: position offsets, direction, tilt and roll angles,
 * per-axis scales, a model file, a texture file and a list of model parts. The shape is serialized
 * to and from XML for the project, and also sent to the simulation's FutureObserver as a shape
 * type definition. Initialize wires PropertyChanged, name-change and ModelParts collection events,
 * so most property changes call UpdateUserModel. That call rebuilds a ShapeDef XML and sends it
 * under the type name, while a rename sends it under the old name. Model and texture files are
 * copied into a temp folder named after the object's Id, under random GUID file names. GetXmlDef
 * produces the transform, file and parts XML shared by persistence and the observer update.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using FENRATRA.Attributes;
using System.ComponentModel;

namespace FENRATRA.Talnedor
{
    [Sym3EditableObject(EditableObjectStatus.OnlyCreated)]
    public class ProductShape : Sym3BaseObject, IProductShape, IUserModel
    {
        #region Private Members

        private string _Description;
        /// <summary>
        /// Scales start at 1.0 because the scale setters reject values of 0 or below; offsets and
        /// angles start at 0.
        /// </summary>
        private double _ScaleX = 1.0;
        private double _ScaleY = 1.0;
        private double _ScaleZ = 1.0;
        private double _XOffset;
        private double _YOffset;
        private double _ZOffset;
        private double _Direction;
        private double _Tilt;
        private double _Roll;
        /// <summary>
        /// Initialize attaches the CollectionChanged handler to whichever collection this field
        /// holds at that moment.
        /// </summary>
        private ObservableCollection<IModelPart> modelParts = new ObservableCollection<IModelPart>();

        #endregion

        #region Public Members

        public ProductShape(IBaseProject project)
          : base(project)
        { }

        /// <summary>
        /// Passes the XML text to the base constructor; the event wiring still waits for
        /// Initialize.
        /// </summary>
        public ProductShape(IBaseProject project, string xml)
          : base(project, xml)
        { }

        #endregion

        #region Implement Sym3BaseObject

        /// <summary>
        /// Base initialization runs first, and none of the change propagation below is active until
        /// this method has been called; both managers call it right after construction.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            PropertyChanged += new PropertyChangedEventHandler(ProductShape_PropertyChanged);
            OnObjectNameChanged += new ObjectNameChangedEventHandler(ProductShape_OnObjectNameChanged);
            modelParts.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(ModelParts_CollectionChanged);
        }

        public override string TypeName
        {
            get => "ProductShape";
        }

        public override int ImageOpenedIndex => 27;

        public override int ImageClosedIndex => 27;

        /// <summary>
        /// Produces a &lt;ProductShape&gt; element containing the base XML, TypeName and
        /// TypeDisplayName (both taken from Name), TypeDescription, the GetXmlDef content, and the
        /// two extensions. File paths are written only when the files exist, and FromXmlString does
        /// not read them back: on load, the managers rebuild the files from the extensions.
        /// </summary>
        public override string ToXmlString()
        {
            var helper = new ToolXmlFormatterHelper();
            helper.AddString(base.ToXmlString());
            helper.AddElement("TypeName", this.Name);
            helper.AddElement("TypeDisplayName", this.Name);
            helper.AddElement("TypeDescription", this.Description);
            string xml = "<ProductShape>\n" + helper.ToString() + GetXmlDef();
            xml += "<ModelExtension>" + this.ModelExtension + "</ModelExtension>\n";
            xml += "<TextureExtension>" + this.TextureExtension + "</TextureExtension>\n";
            xml += "</ProductShape>";
            return xml;
        }

        public override void FromXmlString(string xmlText)
        {
            var helper = new ToolXmlToObjectHelper(xmlText);
            FromXmlString(helper);
        }

        public override void FromXmlString(System.Xml.Linq.XElement rootElement)
        {
            var helper = new ToolXmlToObjectHelper(rootElement);
            FromXmlString(helper);
        }

        /// <summary>
        /// Each value is overwritten only when its element is present, so missing elements keep the
        /// current values, such as a scale of 1.0. Values are written to the private fields, which
        /// skips the setters' range checks and their change notifications.
        /// </summary>
        public override void FromXmlString(FENRATRA.IToolXmlToObjectHelper helper)
        {
            base.FromXmlString(helper);
            if (helper.Exists("TypeDescription"))
            {
                this._Description = helper.GetString("TypeDescription");
            }

            if (helper.Exists("XOffset"))
            {
                this._XOffset = helper.GetDouble("XOffset");
            }

            if (helper.Exists("YOffset"))
            {
                this._YOffset = helper.GetDouble("YOffset");
            }

            if (helper.Exists("ZOffset"))
            {
                this._ZOffset = helper.GetDouble("ZOffset");
            }

            if (helper.Exists("Direction"))
            {
                this._Direction = helper.GetDouble("Direction");
            }

            if (helper.Exists("Tilt"))
            {
                this._Tilt = helper.GetDouble("Tilt");
            }

            if (helper.Exists("Roll"))
            {
                this._Roll = helper.GetDouble("Roll");
            }

            if (helper.Exists("ScaleX"))
            {
                this._ScaleX = helper.GetDouble("ScaleX");
            }

            if (helper.Exists("ScaleY"))
            {
                this._ScaleY = helper.GetDouble("ScaleY");
            }

            if (helper.Exists("ScaleZ"))
            {
                this._ScaleZ = helper.GetDouble("ScaleZ");
            }

            // ModelParts is cleared only when a ModelParts element exists; otherwise the current
            // parts are kept.
            var modelPartsElements = helper.GetXElement("ModelParts");
            if (modelPartsElements != null)
            {
                // Clear raises a Reset action, which ModelParts_CollectionChanged ignores; each
                // later Add raises an Add action, which hooks the part's PropertyChanged.
                ModelParts.Clear();
                foreach (var itemElement in modelPartsElements.Elements("Item"))
                {
                    if (itemElement != null)
                    {
                        // Each part is created with this shape as its owner before it reads its
                        // own <Item> element.
                        IModelPart item = new ModelPart(this);
                        var xml = itemElement;
                        item.FromXmlString(xml);
                        ModelParts.Add(item);
                    }
                }
            }

            if (helper.Exists("ModelExtension"))
            {
                // Assigned through the auto-property, so no change notification or UpdateUserModel
                // results.
                ModelExtension = helper.GetString("ModelExtension");
            }

            if (helper.Exists("TextureExtension"))
            {
                TextureExtension = helper.GetString("TextureExtension");
            }
        }

        public override object Image16
        {
            get => FENRATRA.Talnedor.Properties.Resources.ProductShape_16;
        }

        public override object Image32
        {
            get => FENRATRA.Talnedor.Properties.Resources.ProductShape_32;
        }

        /// <summary>
        /// When IsRenamable is false, an assignment is ignored without any error.
        /// </summary>
        public override string Name
        {
            get => base.Name;
            set
            {
                if (IsRenamable)
                    base.Name = value;
            }
        }

        #endregion

        [Browsable(true)]
        public string ModelFile { get; set; }

        [Browsable(true)]
        public string ModelExtension { get; set; }

        [Browsable(true)]
        public string TextureFile { get; set; }

        [Browsable(true)]
        public string TextureExtension { get; set; }

        public ObservableCollection<IModelPart> ModelParts { get => modelParts; set => modelParts = value; }

        #region IProductShape implemetation

        /// <summary>
        /// Has no validation; the notification reaches ProductShape_PropertyChanged and
        /// re-registers the shape with the observer.
        /// </summary>
        public string Description
        {
            get => _Description;
            set
            {
                _Description = value;
                NotifyPropertyChanged("Description");
            }
        }

        [Browsable(true)]
        public double XOffset
        {
            get => _XOffset;
            set
            {
                _XOffset = value;
                NotifyPropertyChanged("XOffset");
            }
        }

        [Browsable(true)]
        public double YOffset
        {
            get => _YOffset;
            set
            {
                _YOffset = value;
                NotifyPropertyChanged("YOffset");
            }
        }

        [Browsable(true)]
        public double ZOffset
        {
            get => _ZOffset;
            set
            {
                _ZOffset = value;
                NotifyPropertyChanged("ZOffset");
            }
        }

        /// <summary>
        /// Accepts -360 through 360 inclusive; for example, 360 is stored, while 360.5 throws and
        /// leaves the old value and raises no notification.
        /// </summary>
        [Browsable(true)]
        public double Direction
        {
            get => _Direction;
            set
            {
                if (value > 360 || value < -360)
                {
                    throw new Exception("Direction must >= -360 and <= 360");
                }

                _Direction = value;
                NotifyPropertyChanged("Direction");
            }
        }

        /// <summary>
        /// Uses the same inclusive -360 to 360 range as Direction.
        /// </summary>
        [Browsable(true)]
        public double Tilt
        {
            get => _Tilt;
            set
            {
                if (value > 360 || value < -360)
                {
                    throw new Exception("Tilt must >= -360 and <= 360");
                }

                _Tilt = value;
                NotifyPropertyChanged("Tilt");
            }
        }

        /// <summary>
        /// Uses the same inclusive -360 to 360 range as Direction.
        /// </summary>
        [Browsable(true)]
        public double Roll
        {
            get => _Roll;
            set
            {
                if (value > 360 || value < -360)
                {
                    throw new Exception("Roll must >= -360 and <= 360");
                }
                _Roll = value;
                NotifyPropertyChanged("Roll");
            }
        }

        /// <summary>
        /// Must be strictly positive; for example, 0 throws and leaves the previous scale in place.
        /// </summary>
        [Browsable(true)]
        public double ScaleX
        {
            get => _ScaleX;
            set
            {
                if (value <= 0)
                {
                    throw new Exception("Scale X must > 0");
                }
                _ScaleX = value;
                NotifyPropertyChanged("ScaleX");
            }
        }

        /// <summary>
        /// Must be strictly positive, like ScaleX.
        /// </summary>
        [Browsable(true)]
        public double ScaleY
        {
            get => _ScaleY;
            set
            {
                if (value <= 0)
                {
                    throw new Exception("Scale Y must > 0");
                }
                _ScaleY = value;
                NotifyPropertyChanged("ScaleY");
            }
        }

        /// <summary>
        /// Must be strictly positive, like ScaleX.
        /// </summary>
        [Browsable(true)]
        public double ScaleZ
        {
            get => _ScaleZ;
            set
            {
                if (value <= 0)
                {
                    throw new Exception("Scale Z must > 0");
                }
                _ScaleZ = value;
                NotifyPropertyChanged("ScaleZ");
            }
        }

        /// <summary>
        /// Deletes the previous model copy, places a fresh copy in the per-shape temp folder, and
        /// stores the path that MyEquipmentManager.ConvertModel returns for that copy. For example,
        /// a source "box.3ds" becomes "&lt;temp&gt;\&lt;Id&gt;\&lt;guid&gt;.3ds" before conversion.
        /// ModelExtension is then taken from the final path.
        /// </summary>
        public void SetModelFromFile(string sourceFilePath, bool splitParts)
        {
            // File.Exists returns false for a null or empty path, so on the first call there is
            // nothing to delete; a failed delete is ignored and the old file stays on disk.
            if (File.Exists(ModelFile))
            {
                try
                {
                    File.Delete(ModelFile);
                }
                catch (Exception)
                {
                }
            }

            string destinationFile = Path.Combine(CreateTempFolderGuid(), Guid.NewGuid().ToString() + Path.GetExtension(sourceFilePath));
            // Copy errors, such as a missing source, propagate to the caller after the old file
            // has already been removed.
            File.Copy(sourceFilePath, destinationFile, true);
            destinationFile = MyEquipmentManager.ConvertModel(destinationFile);
            ModelFile = destinationFile;
            ModelExtension = Path.GetExtension(ModelFile);
            // Only the "ModelFile" notification is raised, and it triggers one UpdateUserModel
            // with the new file.
            NotifyPropertyChanged("ModelFile");
        }

        /// <summary>
        /// Works like SetModelFromFile, including the temp-folder copy and the swallowed delete
        /// failure, but stores the copied file as-is with no conversion step.
        /// </summary>
        public void SetTextureFromFile(string sourceFilePath)
        {
            if (File.Exists(TextureFile))
            {
                try
                {
                    File.Delete(TextureFile);
                }
                catch (Exception)
                {
                }
            }

            string destinationFile = Path.Combine(CreateTempFolderGuid(), Guid.NewGuid().ToString() + Path.GetExtension(sourceFilePath));
            File.Copy(sourceFilePath, destinationFile, true);
            TextureFile = destinationFile;
            TextureExtension = Path.GetExtension(TextureFile);
            NotifyPropertyChanged("TextureFile");
        }

        /// <summary>
        /// Returns quietly when there is no context or observer. typeName selects which registered
        /// type to update, while the content always uses the current Name and Description. Values
        /// are escaped with SecurityElement.Escape so that characters such as '&lt;' or '&amp;' do
        /// not break the XML.
        /// </summary>
        public void UpdateUserModel(string typeName)
        {
            if (SimulationContext == null)
                return;
            if (SimulationContext.FutureObserver == null)
                return;
            if (String.IsNullOrEmpty(typeName))
            {
                // An empty or null typeName falls back to the current Name.
                typeName = this.Name;
            }
            var ShapeDesb = new StringBuilder();
            ShapeDesb.AppendLine("<TypeName>" + System.Security.SecurityElement.Escape(this.Name) + "</TypeName>");
            ShapeDesb.AppendLine("<TypeDisplayName>" + System.Security.SecurityElement.Escape(this.Name) + "</TypeDisplayName>");
            ShapeDesb.AppendLine("<TypeDescription>" + System.Security.SecurityElement.Escape(this.Description) + "</TypeDescription>");
            string xml = "<ShapeDef>\n";
            xml += ShapeDesb.ToString() + "\n";
            xml += GetXmlDef();
            xml += "</ShapeDef>";
            SimulationContext.FutureObserver.UpdateShapeType(typeName, xml);
        }

        /// <summary>
        /// Remove shape from project
        /// </summary>
        public void RemoveUserModel()
        {
            // Removes by the current Name, so it only matches a type that was registered under
            // that name.
            if (SimulationContext == null)
                return;
            if (SimulationContext.FutureObserver == null)
                return;
            SimulationContext.FutureObserver.RemoveShapeType(this.Name);
        }
        #endregion

        #region Internal Member
        /// <summary>
        /// Builds the path "&lt;system temp&gt;\&lt;Id&gt;", for example
        /// "&lt;temp&gt;\&lt;Id&gt;\", and creates the folder on first use. Every model and texture
        /// copy of this shape is placed there.
        /// </summary>
        private string CreateTempFolderGuid()
        {
            string tempTxtFile = Path.Combine(System.IO.Path.GetTempPath(), Id.ToString());
            if (!Directory.Exists(tempTxtFile))
            {
                Directory.CreateDirectory(tempTxtFile);
            }

            return tempTxtFile;
        }

        /// <summary>
        /// Emits the transform values, then ModelFile and TextureFile only if those files exist on
        /// disk, then each part wrapped in &lt;Item&gt;; FromXmlString reads this same
        /// ModelParts/Item layout back.
        /// </summary>
        private string GetXmlDef()
        {
            var helper = new ToolXmlFormatterHelper();
            helper.AddElement("XOffset", XOffset);
            helper.AddElement("YOffset", YOffset);
            helper.AddElement("ZOffset", ZOffset);
            helper.AddElement("Direction", Direction);
            helper.AddElement("Tilt", Tilt);
            helper.AddElement("Roll", Roll);

            helper.AddElement("ScaleX", ScaleX);
            helper.AddElement("ScaleY", ScaleY);
            helper.AddElement("ScaleZ", ScaleZ);

            if (File.Exists(this.ModelFile))
            {
                helper.AddElement("ModelFile", this.ModelFile);
            }
            if (File.Exists(this.TextureFile))
            {
                helper.AddElement("TextureFile", this.TextureFile);
            }

            helper.AddString("<ModelParts>\n");
            // The foreach casts every entry to ModelPart, so any other IModelPart implementation
            // in the collection throws InvalidCastException here.
            foreach (ModelPart item in this.ModelParts)
            {
                string m_elementXML = "<Item>\n";
                m_elementXML += item.ToXmlString();
                m_elementXML += "\n</Item>\n";
                helper.AddString(m_elementXML);
            }
            helper.AddString("</ModelParts>\n");

            return helper.ToString();
        }

        private void ProductShape_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Name and IsRenamable are excluded because renames are handled by
            // ProductShape_OnObjectNameChanged, which updates the type registered under the old
            // name.
            if (e.PropertyName != "Name" && e.PropertyName != "IsRenamable")
            {
                UpdateUserModel(this.Name);
            }
        }

        /// <summary>
        /// Passes the previous name so the observer updates the type registered before the rename,
        /// now carrying the new Name in its content.
        /// </summary>
        private void ProductShape_OnObjectNameChanged(object sender, string oldName)
        {
            UpdateUserModel(oldName);
        }
        /// <summary>
        /// Only Add and Remove actions attach or detach part handlers; other actions such as Reset
        /// or Replace leave the handlers as they are.
        /// </summary>
        private void ModelParts_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (ModelPart newItem in e.NewItems)
                {
                    if (newItem != null)
                    {
                        newItem.PropertyChanged += ModelPart_PropertyChanged;
                    }
                }
            }
            else
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                foreach (ModelPart oldItem in e.OldItems)
                {
                    if (oldItem != null)
                    {
                        oldItem.PropertyChanged -= ModelPart_PropertyChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Any property change on a part is reported as a "ModelParts" change, which in turn calls
        /// UpdateUserModel.
        /// </summary>
        private void ModelPart_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("ModelParts");
        }

        #endregion
    }
}

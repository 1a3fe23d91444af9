/*
 * Models a conveyor controller whose properties live either in a backing 3D component
 * (MComponent3D) or, when that is absent, in local fields. Nearly every getter and setter branches
 * on MComponent3D: with it, values are read and written as named properties on the component;
 * without it, local fields hold them, and ToXmlString and CompareFromXmlString carry them through
 * XML. Distances are stored in metres and shown in the current display unit. Control zones sit in
 * one observable collection whose change events feed the undo manager and push the whole list back
 * to the component, and the undo override methods replay those records.
 */
using System;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Attributes;
using FENRATRA.Undo;
using System.Windows;
using System.Xml;
using System.ComponentModel;

namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// Builds on EquipmentBase and implements IConveyorController; the constants below are the
    /// fallback names used when no equipment type is assigned.
    /// </summary>
    [Sym3Equipment("ConveyorController", "ConveyorController", "Conveyor Controller", "Icon_Equipment_ConveyorController")]
    [Sym3Toolbox]
    [SupportsUserProperties("Conveyor Controller", "ConveyorController")]
    [Sym3Templatable]
    public class ConveyorController : EquipmentBase, IConveyorController
    {
        public const string MODULE_NAME = "ConveyorController";
        public const string TYPE_NAME = "ConveyorController";
        public const string DISPLAY_NAME = "Conveyor Controller";

        public ConveyorController(IBaseProject project)
            : base(project)
        {
        }

        public ConveyorController(IBaseProject project, string xml)
            : base(project, xml)
        {
        }

        /// <summary>
        /// Forwards the name and identifier to the base constructor together with a fixed fourth
        /// argument of 0.
        /// </summary>
        public ConveyorController(IBaseProject project, String name, long identifier)
            : base(project, name, identifier, 0)
        {

        }

        /// <summary>
		/// Gets the module name, ConveyorController. Remarks:
		/// ModuleName, TypeName and SubTypeName are components of a URI that uniquely identifies a 3D object (used during the XML Serialise/Deserialise processing).
		/// These should contain no special characters and no slashes since the URI references the Module.Type.SubType hierarchical structure
		/// </summary>
        public override string ModuleName
        {
            get { return MODULE_NAME; }
        }

		/// <summary>
		/// Gets the type name of this 3D object. This is the "Type" per our URI format of ModuleName.TypeName.SubTypeName.
		/// </summary>
		public override string TypeName 
		{
			get 
			{
				// With no equipment type assigned, the type part of the URI falls back to
				// TYPE_NAME, so every untyped controller shares the same type name.
				if (TypeEquipment == null)
                    return TYPE_NAME;

				if (TypeEquipment is ITypeMyEquipment)
					return TypeEquipment.Name;

				// Any type that is not ITypeMyEquipment must implement ITypeBase, because the cast
				// throws InvalidCastException otherwise.
				return ((ITypeBase) TypeEquipment).ComponentTypeName;
			}
		}

		/// <summary>
		/// Gets the sub-type name. Remarks: 
		/// ModuleName, TypeName and SubTypeName are components of a URI that uniquely identifies a 3D object (used during the XML Serialise/Deserialise processing).
		/// </summary>
        public override string SubTypeName
		{
            get { return TYPE_NAME; }
		}

		/// <summary>
		/// Gets the display name of this conveyor controller type.
		/// </summary>
		public override string DisplayTypeName 
		{
			get 
			{
                if (TypeEquipment == null)
                    return DISPLAY_NAME;

				// Unlike TypeName, any assigned type supplies its Name here, whatever interface it
				// implements.
				return TypeEquipment.Name;
			}
		}

        /// <summary>
		/// Gets the 16 * 16 image resource. The resource references are defined in the designer. Remarks:
		/// Image16 is referenced by treeviews etc to show objects in the hierarchy
		/// </summary>
		public override object Image16 
		{
			get { return Properties.Resources.Equipment_ConveyorController_16; }
		}

		/// <summary>
		/// Gets the 32 * 32 image resource. The resource references are defined in the designer. Remarks:
		/// Image32 is referenced by treeviews etc to show objects in the hierarchy
		/// </summary>
		public override object Image32 
		{
			get { return Properties.Resources.Equipment_ConveyorController_32; }
		}

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Upstream Connection")]
        [Sym3Editor("Component3DEditor",new string[] { "FENRATRA.Talnedor.IConveyorController.1"})]
        [Unmanaged("upstreamConnection")]
        [Sym3ExportImport(ExportImportFlag.None)]
        public IBaseEquipment UpstreamConnection
        {
            get
            {
                // Without a 3D component there is nothing to resolve the link from, so the
                // reference reads as null even if UpstreamConnectionIdentifier holds a value.
                if (MComponent3D == null)
                    return null;

                // The link is stored on the component only as an Int64 identifier and is turned
                // back into an equipment object through the project's equipment registry on every
                // read.
                long connection = MComponent3D.GetPropertyInt64("upstreamConnection");
                return Sym3Project.Equipment.GetByIdentifier(connection);
            }

            set
            {
                // A null value is stored as identifier 0; with no component, only the change
                // notification is raised.
                if (MComponent3D != null)
                    MComponent3D.SetPropertyInt64("upstreamConnection", value == null ? 0 : value.Identifier);

                NotifyPropertyChanged("UpstreamConnection");
            }
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Downstream Connection")]
        [Sym3Editor("Component3DEditor", new string[] { "FENRATRA.Talnedor.IConveyorController.1" })]
        [Unmanaged("downstreamConnection")]
        [Sym3ExportImport(ExportImportFlag.None)]
        public IBaseEquipment DownstreamConnection
        {
            get
            {
                if (MComponent3D == null)
                    return null;

                // Mirrors UpstreamConnection: the identifier is read from the component and
                // resolved through the project's equipment registry on each access.
                long connection = MComponent3D.GetPropertyInt64("downstreamConnection");
                return Sym3Project.Equipment.GetByIdentifier(connection);
            }

            set
            {
                // This setter does not touch m_DownstreamConnectionIdentifier; that field is only
                // the no-component copy used by the XML round trip.
                if (MComponent3D != null)
                    MComponent3D.SetPropertyInt64("downstreamConnection", value == null ? 0 : value.Identifier);

                NotifyPropertyChanged("DownstreamConnection");
            }
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Downstream Connection")]
        public long DownstreamConnectionIdentifier
        {
            // Plain field access with no lookup or notification; ToXmlString and
            // CompareFromXmlString use it when there is no 3D component.
            get { return this.m_DownstreamConnectionIdentifier; }
            set { this.m_DownstreamConnectionIdentifier = value; }
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Upstream Connection")]
        public long UpstreamConnectionIdentifier
        {
            // Plain field access, the upstream counterpart of DownstreamConnectionIdentifier, with
            // no resolution to an equipment object.
            get { return this.m_UpstreamConnectionIdentifier; }
            set { this.m_UpstreamConnectionIdentifier = value; }
        }

        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Length")]
        [Unmanaged("length")]
        [Sym3ExportImport]
        public double Length
        {
            get
            {
                // m_Length is held in metres, so both branches convert to the current display unit
                // before returning.
                if (MComponent3D == null)
                    return Sym3DistanceUnit.ConvertToCurrentUnit(this.m_Length);

                return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("length"));
            }

            set
            {
                // Zero and negative values are passed to ThrowExceptionForUI before any conversion
                // or store takes place.
                if (value <= 0)
                    ThrowExceptionForUI("Length must > 0");

                // The incoming value is in the display unit; it is turned into metres once and
                // that result goes to both the component and m_Length, so the local copy stays in
                // step with the component.
                double metres = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                if (MComponent3D != null)
                    MComponent3D.SetPropertyDouble("length", metres);

                m_Length = metres;
                NotifyPropertyChanged("Length");
            }
        }

        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Width")]
        [Unmanaged("width")]
        [Sym3ExportImport]
        public double Width
        {
            get
            {
                // Same pattern as Length: metres are stored locally or on the component and
                // converted to the display unit on the way out.
                if (MComponent3D == null)
                    return Sym3DistanceUnit.ConvertToCurrentUnit(this.m_Width);

                return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("width"));
            }

            set
            {
                // Non-positive widths are handed to ThrowExceptionForUI before anything is stored.
                if (value <= 0)
                    ThrowExceptionForUI("Width must > 0");

                double metres = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                if (MComponent3D != null)
                    MComponent3D.SetPropertyDouble("width", metres);

                m_Width = metres;
                NotifyPropertyChanged("Width");
            }
        }

        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Height")]
        [Unmanaged("height")]
        [Sym3ExportImport]
        public double Height
        {
            get
            {
                // The default m_Height of 0.1 metres is what a new object reports until it is set
                // or loaded.
                if (MComponent3D == null)
                    return Sym3DistanceUnit.ConvertToCurrentUnit(this.m_Height);

                return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("height"));
            }

            set
            {
                if (value <= 0)
                    ThrowExceptionForUI("Height must > 0");

                // For example, entering the display-unit equivalent of 0.1 metres stores 0.1 in
                // both the component and m_Height.
                double metres = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);                

                if (MComponent3D != null)
                    MComponent3D.SetPropertyDouble("height", metres);

                m_Height = metres;
                NotifyPropertyChanged("Height");
            }
        }

        // this is the default value for new objects
        protected bool m_Visible = true;

        // when the 3D object was created, any references were set to reference this object.
        // Properties might not be set back to a default value which would not set our local reference values.
        // we check for null references and assume the value comes from the server object.
        protected double m_Height = 0.1;
        protected double m_Length = 1.0;
        protected double m_Width = 0.6;
        /// <summary>
        /// The same collection instance is cleared and refilled by the ControlZones getter, while
        /// the setter can replace it with another instance.
        /// </summary>
        ObservableCollection<IControlZone> m_ControlZones = new ObservableCollection<IControlZone>();
        protected IResourceColor m_Color;
        protected IResourceColor m_ConnectionsColor;
        /// <summary>
        /// Holds the downstream link identifier only for the no-component case; it is written to
        /// and read from XML as a raw number.
        /// </summary>
        protected long m_DownstreamConnectionIdentifier;
        protected long m_UpstreamConnectionIdentifier;
        /// <summary>
        /// Defaults to false, so ToXmlString writes ConnectionsVisible only when it has been turned
        /// on.
        /// </summary>
        protected bool m_ConnectionsVisible;

        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Control Zones")]
        [Unmanaged("controlZones")]
        public ObservableCollection<IControlZone> ControlZones
        {
            get
            {
                // With no 3D component, the local collection is the only source and is returned as
                // it stands.
                if (MComponent3D == null)
                    return m_ControlZones;

                // The change handler is detached while the list is rebuilt, so Clear and Add here
                // record no undo entries and do not push the list back to the component in the
                // middle of reading it.
                m_ControlZones.CollectionChanged -= ControlZones_CollectionChanged;
                m_ControlZones.Clear();
                // Each string in the component's controlZones collection describes one zone, and a
                // fresh ControlZone object is built from it on every read.
                List<string> controlZonesProperties = MComponent3D.GetPropertyCollection("controlZones", false);

                foreach (string zone in controlZonesProperties)
                {
                    ControlZone controlZone1 = new ControlZone(Sym3Project, Id);
                    controlZone1.FromXmlString(zone);
                    // Order is 1-based and follows the component's sequence, so three stored zones
                    // get orders 1, 2 and 3 however they were numbered before.
                    controlZone1.Order = (ushort)(m_ControlZones.Count + 1);
                    controlZone1.PropertyChanged += new PropertyChangedEventHandler(ControlZone_PropertyChanged);
                    controlZone1.UndoPropertyChanged += new ControlZone.ControlZonePropertyChanged(ControlZone_UndoCallback);

                    m_ControlZones.Add(controlZone1);
                }

                // The handler is reattached only after the rebuild, so later edits by callers go
                // through ControlZones_CollectionChanged.
                m_ControlZones.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(ControlZones_CollectionChanged);
                return m_ControlZones;
            }
            set
            {
                // The reference is replaced before the checks, so a null or component-less
                // assignment still changes what the getter returns locally.
                m_ControlZones = value;
                if (MComponent3D == null)
                    return;

                if (value == null)
                    return;
                // The whole list is written back in one call rather than item by item, which is
                // why the change handlers simply reassign the collection to itself.
                MComponent3D.SetPropertyCollection("controlZones", value.Cast<object>(), false);

                NotifyPropertyChanged(ControlZonesPropertyName);
            }
        }


        private void ControlZone_UndoCallback(object sender, string changedPropertyName, object oldValue, object newValue)
        {
            // A change is recorded only when both old and new values are non-null and the undo
            // manager exists and is enabled.
            if (oldValue != null && newValue != null)
            {
                if (UndoManager.Instance?.Enabled ?? false)
                {
                    // If the sender is not in m_ControlZones the index is -1, and
                    // ApplyUndoableChange ignores such an edit when it is replayed.
                    int idx = this.m_ControlZones.IndexOf(sender as ControlZone);
                    IUndoableEdit before = this.MakeControlZoneEdit(idx, changedPropertyName, oldValue);
                    IUndoableEdit after = this.MakeControlZoneEdit(idx, changedPropertyName, newValue);

                    // Changes whose before and after edit values compare equal are dropped, so
                    // assigning the same value leaves no undo step.
                    if (!before.PropertyValue.Equals(after.PropertyValue))
                    {
                        // The member name carries a ControlZones_ prefix, for example
                        // ControlZones_Speed, which ApplyUndoableChange strips again to find the
                        // zone property to set.
                        string member = "ControlZones_" + changedPropertyName;
                        UndoManager.Instance?.ObjectEditBefore(Id, member, before);
                        UndoManager.Instance?.ObjectEditAfter(Id, member, after);

                        // Equipment values are shown by their Name in the undo description; any
                        // other value is formatted as it is.
                        object display = newValue is IBaseEquipment ? ((IBaseEquipment)newValue).Name : newValue;
                        UndoManager.Instance?.Commit(string.Format
                            ("Set Control Zone property {0}.{1} to {2}", this.Name, changedPropertyName, display));
                    }
                }
            }
        }

        void ControlZone_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Reassigning the collection to itself runs the setter, which writes every zone back
            // to the component and raises the ControlZones notification.
            ControlZones = this.m_ControlZones;
        }



        void ControlZones_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                // Every added item must be a ControlZone, because the foreach casts each one and
                // throws InvalidCastException otherwise.
                foreach (ControlZone zone in e.NewItems)
                {
                    // New zones are subscribed here so their later property edits reach the
                    // component and the undo log; zones built by the getter are subscribed there
                    // instead.
                    zone.PropertyChanged += new PropertyChangedEventHandler(ControlZone_PropertyChanged);
                    zone.UndoPropertyChanged += new ControlZone.ControlZonePropertyChanged(ControlZone_UndoCallback);
                    UndoManager.Instance?.ObjectAdded(zone);
                }

                // One commit covers all items added in a single collection event.
                UndoManager.Instance?.Commit("Added control zone");
            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                foreach (ControlZone zone in e.OldItems)
                {
                    // Removing a new delegate works because delegate equality compares target and
                    // method, so the handlers attached earlier are detached.
                    zone.PropertyChanged -= new PropertyChangedEventHandler(ControlZone_PropertyChanged);
                    zone.UndoPropertyChanged -= new ControlZone.ControlZonePropertyChanged(ControlZone_UndoCallback);
                    UndoManager.Instance?.ObjectDeleted(zone);
                }

                UndoManager.Instance?.Commit("Deleted control zone");
            }
            // Runs for every action, including Replace, Move and Reset, which record no undo entry
            // but still push the list to the component.
            ControlZones = this.m_ControlZones;
        }

        const string ControlZonesPropertyName = "ControlZones";

        /// <summary>
        /// A null list gives an empty string, while an empty list still gives an empty ControlZones
        /// element; each zone's file-format XML is wrapped in its own Item element.
        /// </summary>
        public static string ControlZonesToXml(ObservableCollection<IControlZone> controlZonesList)
        {
            StringBuilder stringBuilder = new StringBuilder();

            if (controlZonesList != null)
            {
                stringBuilder.AppendLine("<ControlZones>");

                foreach (IControlZone item in controlZonesList)
                {
                    stringBuilder.AppendLine("<Item>");
                    stringBuilder.AppendLine(item.ToFileXmlString());
                    stringBuilder.AppendLine("</Item>");
                }

                stringBuilder.AppendLine("</ControlZones>");
            }

            return stringBuilder.ToString();
        }

       

        /// <summary>
		/// Gets the 3D XML string represeting this conveyor controller. 
		/// </summary>
		/// <returns>The 3D XML string representing this object.</returns>
		public override string ToXmlString()
        {
            // The name is escaped for XML, while the type name and project version are inserted as
            // they are.
            string xml = String.Format("<Component3D type=\"{0}\" name=\"{1}\" version=\"{2}\">\n", this.TypeName, System.Security.SecurityElement.Escape(Name), Sym3Project.CurrentProjectVersion);
            xml += base.ToXmlString();

            ToolXmlFormatterHelper arguments = new ToolXmlFormatterHelper();

            // Color and ConnectionsColor are written as resource ids and only when set, so
            // FromXmlString leaves them untouched when the element is absent.
            if (Color != null)
                arguments.AddElement("Color", Color.Id);

            if (ConnectionsColor != null)
                arguments.AddElement("ConnectionsColor", ConnectionsColor.Id);

            // Visible defaults to true, so it is written only when false; ConnectionsVisible,
            // defaulting to false, is written only when true.
            if (!Visible)
                arguments.AddElement("Visible", Visible);

            if (ConnectionsVisible)
                arguments.AddElement("ConnectionsVisible", ConnectionsVisible);

            // Required for client/server models where properties do not need to be setg: Native/.NET. Native does not use xml properties to set/get data
            if (MComponent3D == null)
            {
                // The control zones XML is appended directly to the Component3D body rather than
                // through the helper, and CompareFromXmlString reads it back from the ControlZones
                // element.
                xml += ControlZonesToXml(this.m_ControlZones);
                arguments.AddElement("UpstreamConnection", UpstreamConnectionIdentifier);
                arguments.AddElement("DownstreamConnection", DownstreamConnectionIdentifier);
                // The getters return display units, so converting back writes metres whatever the
                // current unit is; for example, a 0.1 metre height is written as 0.1.
                arguments.AddElement("Height", Sym3DistanceUnit.ConvertCurrentUnitToMetres(Height));
                arguments.AddElement("Width", Sym3DistanceUnit.ConvertCurrentUnitToMetres(Width));
                arguments.AddElement("Length", Sym3DistanceUnit.ConvertCurrentUnitToMetres(Length));
            }

            xml += arguments.ToString();
            xml += "</Component3D>\n";
            return xml;
        }


		/// <summary>
		/// Sets up this object from XML text
		/// </summary>
        /// <param name="xmlText">An XML string that describes a conveyor controller object. </param>
		public override void FromXmlString(String xmlText)
        {
            // Both string and element overloads wrap their input in a ToolXmlToObjectHelper and
            // share the helper overload.
            IToolXmlToObjectHelper arguments = new ToolXmlToObjectHelper(xmlText);
            this.FromXmlString(arguments);
        }

        /// <summary>
		/// Sets up this object from an XML element
		/// </summary>
		/// <param name="rootElement">An XML element the describes a conveyor controller object. </param>
		public override void FromXmlString(XElement rootElement)
        {
            IToolXmlToObjectHelper arguments = new ToolXmlToObjectHelper(rootElement);
            this.FromXmlString(arguments);
        }

        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            // Each visual property is applied only when its element exists, so an absent element
            // keeps the current value rather than resetting it.
            if (helper.Exists("Visible"))
            {
                Visible = helper.GetBoolean("Visible");
            }

            if (helper.Exists("ConnectionsVisible"))
            {
                ConnectionsVisible = helper.GetBoolean("ConnectionsVisible");
            }

            if (helper.Exists("Color"))
            {
                Guid? colorId = helper.GetGuid("Color");
                // An element present but without a parsable id clears the colour to null.
                Color = colorId.HasValue ? (IResourceColor)this.Sym3Project.Colors.GetById(colorId.Value) : null;
            }

            if (helper.Exists("ConnectionsColor"))
            {
                Guid? colorId = helper.GetGuid("ConnectionsColor");
                ConnectionsColor = colorId.HasValue ? (IResourceColor)this.Sym3Project.Colors.GetById(colorId.Value) : null;
            }

            // The base class reads its own elements after this class's visual properties have been
            // applied.
            base.FromXmlString(helper);

            // Required for client/server models where properties do not need to be set g: Native/.NET. Native does not use xml properties to set/get data
            if (MComponent3D == null)
            {
                // Without a 3D component the geometry, connections and control zones are loaded
                // into local fields through CompareFromXmlString.
                this.CompareFromXmlString(helper);
            }
        }

        public void ControlZonesFromXml(XElement items)
        {
            if (items != null)
            {
                // Every child element is taken as one zone, whatever its name, which matches the
                // Item wrappers written by ControlZonesToXml.
                var nodes = from item in items.Elements()
                            select item;


                foreach (var item in nodes)
                {
                    // Existing entries are kept, so calling this twice appends the same zones
                    // again; a null element adds nothing.
                    this.m_ControlZones.Add(ControlZoneFromXML(item));
                }

            }
        }

        /// <summary>
        /// Sets up the property server from XML 
        /// </summary>
        /// <param name="xmlText">A string containing XML partial that describes the properties from a conveyor controller object. </param>
        public override void CompareFromXmlString(String xmlText)
        {
            IToolXmlToObjectHelper arguments = new ToolXmlToObjectHelper(xmlText);
            this.CompareFromXmlString(arguments);
        }

        /// <summary>
        /// Sets up the property server from XML 
        /// </summary>
        /// <param name="helper">A Sym3XmlToObjectHelper of XML partials that describes the properties from a conveyor controller object. </param>
        public override void CompareFromXmlString(IToolXmlToObjectHelper helper)
        {
            // Required for client/server models where properties do not need to be set g: Native/.NET. Native does not use xml properties to set/get
            XElement child = helper.GetXElement(ControlZonesPropertyName);
            // Control zones are loaded first, and a missing ControlZones element gives null, which
            // ControlZonesFromXml ignores.
            ControlZonesFromXml(child);

            if (helper.Exists("UpstreamConnection"))
            {
                // Connection identifiers are stored as raw numbers without checking that matching
                // equipment exists.
                long connection = helper.GetLong("UpstreamConnection");
                this.UpstreamConnectionIdentifier = connection;
            }

            if (helper.Exists("DownstreamConnection"))
            {
                long connection = helper.GetLong("DownstreamConnection");
                this.DownstreamConnectionIdentifier = connection;
            }

            // XML holds metres, which are converted to the display unit and then back by the
            // setter, so a stored 0.1 becomes 0.1 metres again; a zero or negative value reaches
            // ThrowExceptionForUI.
            if (helper.Exists("Height"))
                Height = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Height"));

            if (helper.Exists("Width"))
                Width = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Width"));

            if (helper.Exists("Length"))
                Length = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Length"));

            base.CompareFromXmlString(helper);
        }

        public ControlZone ControlZoneFromXML(XElement root)
        {
            // Unlike zones built elsewhere in this class, this one gets a null project and is read
            // with the file-format parser that matches ToFileXmlString.
            ControlZone controlZone = new ControlZone(null, this.Id);
            controlZone.FromFileXmlString(root);
            return controlZone;
        }

        // Undo/Redo process Support
        public override void ApplyUndoableChange(IUndoableChange change, string propertyName, UndoEditMode mode)
        {
            // Only collection-item edits made by MakeControlZoneEdit are handled here; every other
            // kind of change goes to the base class.
            if (change.EditType == UndoableEditType.ChangeCollectionItem)
            {
                IUndoableEdit edit = change.GetEdit(mode);
                // An index outside the current list, such as -1 or one left from a longer list,
                // makes the edit do nothing.
                if (edit.Index >= 0 && edit.Index < m_ControlZones.Count)
                {
                    IControlZone control = m_ControlZones[edit.Index];
                    Object value = change.GetEditValue(mode);
                    // A Guid value is resolved to the project object with that id before
                    // assignment, so reference-valued zone properties receive the object itself.
                    if (value is Guid)
                    {
                        value = base.BaseProject.GetObjectById((Guid)value);
                    }

                    // Strips the 13-character ControlZones_ prefix added in
                    // ControlZone_UndoCallback, so ControlZones_Speed becomes Speed, which is set
                    // on the zone by reflection.
                    string prop = propertyName.Remove(0, "ControlZones_".Length);
                    ReflectionSupport.SetPropertyValue(control, prop, value);
                    NotifyPropertyChanged(ControlZonesPropertyName);
                }
            }
            else
                base.ApplyUndoableChange(change, propertyName, mode);
        }

        IUndoableEdit MakeControlZoneEdit(int collectionIndex, string propertyName, object newValue)
        {
            // The base edit is retagged with the zone's list index and the collection-item type so
            // that ApplyUndoableChange routes it to the right zone.
            IUndoableEdit edit = this.MakeUndoableEdit(propertyName, newValue);
            edit.Index = collectionIndex;
            edit.EditType = UndoableEditType.ChangeCollectionItem;
            return edit;
        }

        public override void DeleteUndoableChildObject(IUndoableChildObject undoableChildObject)
        {
            // Any ControlZone child removes the last zone in the list, not one matched to the
            // child's data, and an empty list is left as it is.
            if (undoableChildObject.ChildName == "ControlZone")
            {
                if (m_ControlZones.Count > 0)
                {
                    int id = m_ControlZones.Count - 1;
                    m_ControlZones.RemoveAt(id);
                    // Reassigning pushes the shortened list to the component and raises the
                    // ControlZones notification.
                    ControlZones = m_ControlZones;
                }
            }
            else
                base.DeleteUndoableChildObject(undoableChildObject);
        }

        public override void RecreateUndoableChildObject(IUndoableChildObject undoableChildObject)
        {
            if (undoableChildObject.ChildName == "ControlZone")
            {
                // The recreated zone is read with the 3D XML parser, not the file-format one, and
                // is always appended at the end of the list.
                ControlZone controlZone = new ControlZone(Sym3Project, Id);
                
                controlZone.FromXmlString(undoableChildObject.Xml);

                m_ControlZones.Add(controlZone);
                ControlZones = m_ControlZones;
            }
            else
                base.RecreateUndoableChildObject(undoableChildObject);
        }

        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Color")]
        [Sym3Bindable]
        [VisualItemState("visualPartColourResourceId")]
        public override IResourceColor Color
        {
            get
            {
                // The local field is kept on every set, but with a component the component's
                // resource is what the getter returns.
                if (MComponent3D == null)
                    return m_Color;

                return GetColor("visualPartColourResourceId");
            }

            set
            {
                m_Color = value;

                // A notification is raised only when a component exists and SetColor reports
                // success; with no component, no event is raised.
                if (MComponent3D != null && SetColor("visualPartColourResourceId", value))
                    NotifyPropertyChanged("Color");
            }
        }

        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Connections Color")]
        [Sym3Bindable]
        [VisualItemState("visualPartConnectionsColourResourceId")]
        public IResourceColor ConnectionsColor
        {
            get
            {
                if (MComponent3D == null)
                    return m_ConnectionsColor;

                return GetColor("visualPartConnectionsColourResourceId");
            }

            set
            {
                // Same rules as Color, using the connections colour resource state on the
                // component.
                m_ConnectionsColor = value;

                if (MComponent3D != null && SetColor("visualPartConnectionsColourResourceId", value))
                    NotifyPropertyChanged("ConnectionsColor");
            }
        }

        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Visible")]
        [Sym3Bindable]
        [VisualItemState("visualPartVisible")]
        [Sym3ExportImport]
        public override bool Visible
        {
            get
            {
                if (MComponent3D == null)
                    return m_Visible;

                return MComponent3D.GetPropertyBoolean("visualPartVisible");
            }

            set
            {
                // Unlike the colour setters, this notifies even when there is no 3D component.
                m_Visible = value;

                if (MComponent3D != null)
                    MComponent3D.SetPropertyBoolean("visualPartVisible", value);

                NotifyPropertyChanged("Visible");
            }
        }

        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Connections Visible")]
        [Sym3ExportImport]
        [Sym3Bindable]
        [VisualItemState("visualPartConnectionsVisible")]
        public bool ConnectionsVisible
        {
            get
            {
                if (MComponent3D == null)
                    return m_ConnectionsVisible;

                return MComponent3D.GetPropertyBoolean("visualPartConnectionsVisible");
            }

            set
            {
                this.m_ConnectionsVisible = value;
                // With no component the value is only stored locally, and no change notification
                // is raised.
                if (MComponent3D == null)
                    return;

                MComponent3D.SetPropertyBoolean("visualPartConnectionsVisible", value);
                NotifyPropertyChanged("ConnectionsVisible");
            }
        }

        [Browsable(true)]
        [Category("Kinematics")]
        [Description("Zones Status")]
        [Unmanaged("zonesStatus")]
        [Sym3AlwaysRevert]
        [Sym3Bindable]
        public ushort ZonesStatus
        {
            get
            {
                // The getter always returns 0, and this class gives it no setter or backing field.
                return 0;
            }
        }

        [Browsable(true)]
        [Category("Kinematics")]
        [Description("Zones Accumulate")]
        [Unmanaged("zonesAccumulate")]
        [Sym3AlwaysRevert]
        [Sym3Bindable]
        public bool ZonesAccumulate
        {
            get
            {
                // Always returns false from this class, with no setter or field behind it.
                return false;
            }
        }

        [Browsable(true)]
        [Category("Kinematics")]
        [Description("Zones Reversed")]
        [Unmanaged("zonesIsReverse")]
        [Sym3AlwaysRevert]
        [Sym3Bindable]
        public bool ZonesIsReverse
        {
            get
            {
                // Returns a constant false in every case; this class never changes it.
                return false;
            }
        }

        [Browsable(true)]
        [Category("Kinematics")]
        [Description("Zones Speed")]
        [Unmanaged("zonesSpeed")]
        [Sym3AlwaysRevert]
        [Sym3Bindable]
        public double ZonesSpeed
        {
            get
            {
                // Always reports 0, regardless of the component or the control zones.
                return 0;
            }
        }

        [Browsable(true)]
        [Category("Kinematics")]
        [Description("Zones Acceleration")]
        [Unmanaged("zonesAcceleration")]
        [Sym3AlwaysRevert]
        [Sym3Bindable]
        public double ZonesAcceleration
        {
            get
            {
                // Fixed at 0 with no setter, like the other Zones properties.
                return 0;
            }
        }

        [Browsable(true)]
        [Category("Kinematics")]
        [Description("Zones Deceleration")]
        [Unmanaged("zonesDeceleration")]
        [Sym3AlwaysRevert]
        [Sym3Bindable]
        public double ZonesDeceleration
        {
            get
            {
                // Returns 0 in all cases, the same as ZonesAcceleration and ZonesSpeed.
                return 0;
            }
        }
    }
}

/*
 * Defines a path equipment item whose geometry is a list of sections and whose look is set by a
 * render mode plus line, rail and gap sizes. Each visual property reads and writes through the
 * attached MComponent3D when there is one, and otherwise keeps its value in a private field.
 * Distances are held in metres and converted to and from the current unit at the property
 * boundary. The Sections list is rebuilt from MComponent3D on each read, and edits to the list or
 * to any section push the whole list back through the Sections setter. XML export writes the
 * sections and visual fields only when no MComponent3D is attached, import reads them through
 * CompareFromXmlString, and undo stores the section list as an XML snapshot.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using FENRATRA;
using FENRATRA.Attributes;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Attributes;
using System.Text;
using System.Xml.Linq;

namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// Registered as toolbox equipment that supports templates and user properties; its module,
    /// type and display names come from the three constants below.
    /// </summary>
    [Sym3Equipment("Path", "Path", "Path", "Icon_Equipment_Path")]
    [Sym3Toolbox]
    [SupportsUserProperties("Path", "Path")]
    [Sym3Templatable]
    public class Path : EquipmentBase, IPath
    {
        public const string MODULE_NAME = "Path";
        public const string TYPE_NAME = "Path";
        public const string DISPLAY_NAME = "Path";
        
        public Path(IBaseProject project)
            : base(project)
        {
        }

        public Path(IBaseProject project, string xml)
            : base(project, xml)
        {
        }

        public Path(IBaseProject project, string name, long identifier)
            : base(project, name, identifier)
        {
        }

        public override string ModuleName
        {
            get
            {
                return MODULE_NAME;
            }
        }

        /// <summary>
        /// Three cases: with no type equipment it gives TYPE_NAME; with an ITypeMyEquipment type it
        /// gives that type's Name; with any other type it gives the type's ComponentTypeName.
        /// </summary>
        public override string TypeName
        {
            get
            {
                if (TypeEquipment == null)
                    return TYPE_NAME;

                if (TypeEquipment is ITypeMyEquipment)
                    return TypeEquipment.Name;

                return TypeEquipment.ComponentTypeName;
            }
        }
        
        public override String SubTypeName
        {
            get
            {
                return TYPE_NAME;
            }
        }

        /// <summary>
        /// Falls back to DISPLAY_NAME only when no type equipment is set, and otherwise always
        /// shows the type equipment's Name.
        /// </summary>
        public override string DisplayTypeName
        {
            get
            {
                if (TypeEquipment == null)
                {
                    return DISPLAY_NAME;
                }

                return TypeEquipment.Name;
            }
        }
        
        public override object Image16
        {
            get
            {
                return Properties.Resources.Equipment_Path_16;
            }
        }

        public override object Image32
        {
            get
            {
                return Properties.Resources.Equipment_Path_32;
            }
        }

        /// <summary>
        /// Shared working list for Sections, XML export and import, and undo. It is cleared and
        /// refilled in place, so callers and handlers keep the same instance unless the Sections
        /// setter swaps it.
        /// </summary>
        private ObservableCollection<IPathSection> m_SectionList = new ObservableCollection<IPathSection>();
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Sections")]
        [Unmanaged("sectionList")]
        public ObservableCollection<IPathSection> Sections
        {
            get
            {
                if (MComponent3D != null)
                {
                    // The change handler is detached while the list is refilled so that Clear and
                    // each Add do not call back into the setter and write a half-built list to
                    // MComponent3D.
                    m_SectionList.CollectionChanged -= SectionList_CollectionChanged;
                    m_SectionList.Clear();

                    // Each string in the collection holds one section's XML and becomes one
                    // PathSection, in the same order.
                    var strCollection = MComponent3D.GetPropertyCollection("sectionList", false);
                    foreach (var str in strCollection)
                    {
                        var pathSectionObj = new PathSection();
                        pathSectionObj.FromXmlString(str);
                        // Each section is hooked so that editing any of its properties writes the
                        // whole list back.
                        pathSectionObj.PropertyChanged += Section_PropertyChanged;
                        m_SectionList.Add(pathSectionObj);
                    }
                    m_SectionList.CollectionChanged += SectionList_CollectionChanged;
                }

                return m_SectionList;
            }
            set
            {
                // The field takes the value even when it is null or no MComponent3D is attached.
                // Only the push to MComponent3D and the change notification need both a non-null
                // value and an attached component.
                m_SectionList = value;
                if (MComponent3D != null)
                {
                    if (value != null)
                    {
                        MComponent3D.SetPropertyCollection("sectionList", value.Cast<object>(), false);
                        NotifyPropertyChanged("Sections");
                    }
                }
            }
        }

        /// <summary>
        /// Overridden only to hide the property from the property grid; get and set go straight to
        /// the base.
        /// </summary>
        [Browsable(false)]
        public override String OperationMode
        {
            get
            {
                return base.OperationMode;
            }
            set
            {
                base.OperationMode = value;
            }
        }

        private PathRenderMode m_PathRenderMode;
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Render Mode")]
        [Unmanaged("renderMode")]
        [Description("Path mode: quad or line")]
        [Sym3ExportImport]
        [Sym3Templatable(true)]
        public PathRenderMode RenderMode
        {
            // The field is read only when no MComponent3D exists. The setter updates both the
            // component and the field, so the field keeps the last value set.
            get
            {
                if (MComponent3D != null)
                {
                    return (PathRenderMode)MComponent3D.GetPropertyInteger("renderMode");
                }
                return m_PathRenderMode;
            }
            set
            {
                if (MComponent3D != null)
                {
                    // The enum is stored in MComponent3D as its integer value and cast back on
                    // read.
                    MComponent3D.SetPropertyInteger("renderMode", (Int32)value);
                }
                m_PathRenderMode = value;
                NotifyPropertyChanged("RenderMode");
            }
        }

        /// <summary>
        /// Held in metres. The getter converts it to the current unit and the setter converts back,
        /// so a value entered in the current unit reads back unchanged.
        /// </summary>
        double m_LineWidth = 0.1;
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("LineWidth")]
        [Unmanaged("lineWidth")]
        [Sym3ExportImport]
        [Sym3Templatable(true)]
        public double LineWidth
        {
            get
            {
                if (MComponent3D != null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("lineWidth"));
                }
                return Sym3DistanceUnit.ConvertToCurrentUnit(m_LineWidth);
            }
            set
            {
                // Zero or negative widths are passed to ThrowExceptionForUI. RailHeight and
                // DoubleRenderGap below accept zero and reject only negatives.
                if (value <= 0.0)
                    ThrowExceptionForUI("Line Width must > 0");

                // Converted to metres before storing, so MComponent3D and the field always hold
                // metres whatever unit the user works in.
                double newValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("lineWidth", newValue);
                }
                m_LineWidth = newValue;
                NotifyPropertyChanged("LineWidth");
            }
        }

        double m_RailWidth = 0.1;
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("RailWidth")]
        [Unmanaged("railWidth")]
        [Sym3ExportImport]
        [Sym3Templatable(true)]
        public double RailWidth
        {
            get
            {
                if (MComponent3D != null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("railWidth"));
                }
                return Sym3DistanceUnit.ConvertToCurrentUnit(m_RailWidth);
            }
            set
            {
                if (value <= 0.0)
                    ThrowExceptionForUI("Rail Width must > 0");

                double newValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("railWidth", newValue);
                }
                m_RailWidth = newValue;
                NotifyPropertyChanged("RailWidth");
            }
        }

        double m_RailHeight = 0.1;
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("RailHeight")]
        [Unmanaged("railHeight")]
        [Sym3ExportImport]
        [Sym3Templatable(true)]
        public double RailHeight
        {
            get
            {
                if (MComponent3D != null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("railHeight"));
                }
                return Sym3DistanceUnit.ConvertToCurrentUnit(m_RailHeight);
            }
            set
            {
                // Zero is allowed here, unlike the two widths.
                if (value < 0.0)
                    ThrowExceptionForUI("Rail Height must >= 0");

                double newValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("railHeight", newValue);
                }
                m_RailHeight = newValue;
                NotifyPropertyChanged("RailHeight");
            }
        }

        bool m_DoubleRender;
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Double Render")]
        [Unmanaged("doubleRender")]
        [Sym3ExportImport]
        [Sym3Templatable(true)]
        public bool DoubleRender
        {
            get
            {
                if (MComponent3D != null)
                {
                    return MComponent3D.GetPropertyBoolean("doubleRender");
                }
                return m_DoubleRender;
            }
            set
            {
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("doubleRender", value);
                }

                m_DoubleRender = value;
                NotifyPropertyChanged("DoubleRender");
            }
        }

        double m_DoubleRenderGap = 0.1;
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Double Render Gap")]
        [Unmanaged("doubleRenderGap")]
        [Sym3ExportImport]
        [Sym3Templatable(true)]
        public double DoubleRenderGap
        {
            get
            {
                if (MComponent3D != null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("doubleRenderGap"));
                }
                return Sym3DistanceUnit.ConvertToCurrentUnit(m_DoubleRenderGap);
            }
            set
            {
                if (value < 0.0)
                    ThrowExceptionForUI("Double Render Gap must >= 0");

                double newValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("doubleRenderGap", newValue);
                }
                m_DoubleRenderGap = newValue;
                NotifyPropertyChanged("DoubleRenderGap");
            }
        }


        /// <summary>
        /// Overridden only to add grid, binding, template and visual-state attributes; get and set
        /// go straight to the base.
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Color")]
        [Sym3Bindable()]
        [Sym3Templatable(true)]
        [VisualItemState("visualPartColourResourceId")]
        public override IResourceColor Color
        {
            get
            {
                return base.Color;
            }
            set
            {
                base.Color = value;
            }
        }

        /// <summary>
        /// Likewise adds attributes only, including export/import, binding and visual-state
        /// mapping.
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Visible")]
        [Sym3ExportImport]
        [Sym3Bindable()]
        [VisualItemState("visualPartVisible")]
        [Sym3Templatable(true)]
        public override bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                base.Visible = value;
            }
        }
        
        #region export and import xml

        public override string ToXmlString()
        {
            StringBuilder strBuilder = new StringBuilder();
            // Type and name are escaped for XML; the header also carries the current project
            // version.
            strBuilder.AppendFormat("<Component3D type=\"{0}\" name=\"{1}\" version=\"{2}\">\n",
                    System.Security.SecurityElement.Escape(TypeName), System.Security.SecurityElement.Escape(Name), Sym3Project.CurrentProjectVersion);
            strBuilder.Append(base.ToXmlString());

            var tool = new ToolXmlFormatterHelper();
            // The colour is stored by its Id, which import resolves through Sym3Project.Colors.
            if (Color != null)
            {
                tool.AddElement("Color", Color.Id);
            }

            // Visible is written only when it is false. On import an absent element leaves Visible
            // untouched, so the default of visible comes from the base.
            if (!Visible)
            {
                tool.AddElement("Visible", Visible);
            }

            // With an MComponent3D attached, the sections and visual properties are not written
            // here, and import leaves them to the component as well.
            if (MComponent3D == null)
            {
                // Sections - unit is double[]  , must be at metres
                strBuilder.AppendLine(SectionsToXml(m_SectionList));
                // The section XML goes straight into the builder, so it comes before every element
                // collected in tool; RenderMode is written as its integer value.
                tool.AddElement("RenderMode", (Int32)RenderMode);
                // Written straight from the field, which already holds metres.
                tool.AddElement("LineWidth", m_LineWidth);

                // Rail sizes are written only in Rail mode; other modes leave them out of the
                // file.
                if (RenderMode == PathRenderMode.Rail)
                {
                    // The getters return the current unit, so each value is converted back to
                    // metres. A field value of 0.1 m is therefore written as 0.1 whatever the
                    // current unit is.
                    tool.AddElement("RailHeight", Sym3DistanceUnit.ConvertCurrentUnitToMetres(RailHeight));
                    tool.AddElement("RailWidth", Sym3DistanceUnit.ConvertCurrentUnitToMetres(RailWidth));
                }
                tool.AddElement("DoubleRenderGap", Sym3DistanceUnit.ConvertCurrentUnitToMetres(DoubleRenderGap));
                // Stored as 1 or 0; import treats only 1 as true.
                tool.AddElement("DoubleRender", DoubleRender == true ? 1 : 0);
            }
            
            strBuilder.Append(tool.ToString());
            strBuilder.AppendLine("</Component3D>");

            return strBuilder.ToString();
        }

        /// <summary>
        /// Each section becomes one Item element under Sections, so two sections give an opening
        /// Sections line, two Item lines and a closing line. A null list gives an empty Sections
        /// element. Export and MakeUndoableEdit both use this format.
        /// </summary>
        public string SectionsToXml(ObservableCollection<IPathSection> sectionList)
        {
            var retXml = new StringBuilder();
            if (sectionList != null)
            {
                retXml.AppendLine("<Sections>");
                foreach (var pathSection in sectionList)
                {
                    retXml.Append("<Item>");
                    retXml.Append(pathSection.ToFileXmlString());
                    retXml.AppendLine("</Item>");
                }
                retXml.AppendLine("</Sections>");
            }
            else
            {
                retXml.AppendLine("<Sections></Sections>");
            }
            return retXml.ToString();
        }

        /// <summary>
        /// support for Sym3V10 file
        /// </summary>
        public override void FromXmlString(string xmlText)
        {
            var tool = new ToolXmlToObjectHelper(xmlText);
            FromXmlString(tool);
        }
        
        /// <summary>
        /// support for Sym3V11 file
        /// </summary>
        public override void FromXmlString(XElement rootElement)
        {
            var tool = new ToolXmlToObjectHelper(rootElement);
            FromXmlString(tool);   
        }

        /// <summary>
        /// Visible and Color are read first, then the base state. The path-specific values are read
        /// last, and only when no MComponent3D holds them.
        /// </summary>
        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            #region v10, v11

            if (helper.Exists("Visible"))
            {
                Visible = helper.GetBoolean("Visible");
            }

            // Color
            if (helper.Exists("Color"))
            {
                // If GetGuid yields no value, Color is set to null rather than left as it was.
                var colorGuid = helper.GetGuid("Color");
                IResourceColor ownColor = null;
                if (colorGuid.HasValue)
                    ownColor = (IResourceColor)Sym3Project.Colors.GetById(colorGuid.Value);
                Color = ownColor;
            }

            #endregion

            base.FromXmlString(helper);

            if (MComponent3D == null)
            {
                //in case of v12: sectionList and other properties will retrieve from SDK
                CompareFromXmlString(helper);
            }
        }

        public override void CompareFromXmlString(string xmlText)
        {
            var tool = new ToolXmlToObjectHelper(xmlText);
            CompareFromXmlString(tool);
        }

        /// <summary>
        /// Clear and Add run with the list's change handler attached. Each step therefore goes
        /// through SectionList_CollectionChanged, which hooks added sections and reassigns
        /// Sections.
        /// </summary>
        public override void CompareFromXmlString(IToolXmlToObjectHelper helper)
        {
            m_SectionList.Clear();
            // Every child element of Sections is read as one section, whatever its name.
            var usElement = helper.GetXElement("Sections");
            if (usElement != null)
            {
                var items = from c in usElement.Elements() select c;
                foreach (XElement item in items)
                {
                    PathSection pathSectionObj = new PathSection();
                    pathSectionObj.FromFileXmlString(item);
                    m_SectionList.Add(pathSectionObj);
                }
            }

            #region v12

            // File values are in metres. Each is converted to the current unit and passed through
            // the setter, which validates it and converts it back to metres.
            if (helper.Exists("DoubleRenderGap"))
            {
                DoubleRenderGap = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("DoubleRenderGap"));
            }

            if (helper.Exists("RenderMode"))
            {
                RenderMode = (PathRenderMode) helper.GetInteger("RenderMode");
            }

            if (helper.Exists("DoubleRender"))
            {
                // Any value other than 1 gives false.
                DoubleRender = helper.GetInteger("DoubleRender") == 1 ? true : false;
            }

            if (helper.Exists("RailHeight"))
            {
                RailHeight = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("RailHeight"));
            }

            if (helper.Exists("RailWidth"))
            {
                RailWidth = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("RailWidth"));
            }

            if (helper.Exists("LineWidth"))
            {
                // Assigned straight to the field in metres, bypassing the setter. No validation,
                // no write to MComponent3D and no change notification take place.
                m_LineWidth = helper.GetDouble("LineWidth");
            }

            #endregion

            // The base state is applied last, after all path-specific values.
            base.CompareFromXmlString(helper);
        }

        #endregion

        /// <summary>
        /// Reassigning the same list runs the setter, which writes every section to MComponent3D
        /// and raises a Sections change. A single section edit therefore rewrites the whole list.
        /// </summary>
        private void Section_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            Sections = m_SectionList;
        }

        private void SectionList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Add and Remove keep the section PropertyChanged hooks in step with list membership.
            // Other actions, such as the Reset raised by Clear, go straight to the write-back
            // below.
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    foreach (var item in e.NewItems)
                    {
                        // Items must be PathSection instances. For anything else the as-cast gives
                        // null and hooking the handler fails.
                        var section = item as IPathSection;
                        ((PathSection)section).PropertyChanged += Section_PropertyChanged;
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    foreach (var item in e.OldItems)
                    {
                        var section = item as IPathSection;
                        ((PathSection)section).PropertyChanged -= Section_PropertyChanged;
                    }
                    break;
                default:
                    break;
            }
            // Runs after every change, whatever the action, so MComponent3D always receives the
            // full list.
            Sections = m_SectionList;
        }

        public override void ApplyUndoableChange(IUndoableChange change, string propertyName, UndoEditMode mode)
        {
            // MakeUndoableEdit marks Sections edits as UndoableProperty2 with an XML snapshot as
            // their value, and this branch handles every such edit that way.
            if (change.EditType == UndoableEditType.UndoableProperty2)
            {
                // Undo restores the Before snapshot, and any other mode applies the After
                // snapshot.
                string xml = (string)(mode == UndoEditMode.Undo ? change.Before.PropertyValue : change.After.PropertyValue);
                SectionsFromXmlUndo(xml);

                // Reassigning pushes the rebuilt list to MComponent3D and notifies once, rather
                // than once per section.
                Sections = m_SectionList;
            }
            else
            {
                base.ApplyUndoableChange(change, propertyName, mode);
            }
        }

        public override IUndoableEdit MakeUndoableEdit(string propertyName, object value)
        {
            var undoableEdit = base.MakeUndoableEdit(propertyName, value);

            // The live collection is changed in place, so the edit stores its serialized XML
            // instead of the reference. This keeps the recorded state fixed.
            if (propertyName == "Sections")
            {
                undoableEdit.PropertyValue = SectionsToXml(value as ObservableCollection<IPathSection>);
                undoableEdit.EditType = UndoableEditType.UndoableProperty2;
            }

            return undoableEdit;
        }

        /// <summary>
        /// Rebuilds m_SectionList from a Sections snapshot without writing to MComponent3D, so the
        /// caller must assign Sections afterwards. Each child of the root, an Item element in
        /// SectionsToXml output, is passed whole to UndoFromXmlString. A null root leaves the list
        /// empty.
        /// </summary>
        public void SectionsFromXmlUndo(string xmlText)
        {
            // Detached so that Clear and the Adds below do not each trigger a write-back.
            m_SectionList.CollectionChanged -= SectionList_CollectionChanged;
            m_SectionList.Clear();
            var tool = new ToolXmlToObjectHelper(xmlText);

            if (tool.RootElement != null)
            {
                var items = from c in tool.RootElement.Elements() select c;
                foreach (var item in items)
                {
                    PathSection pathSectionObj = new PathSection();
                    pathSectionObj.UndoFromXmlString(item.ToString());
                    pathSectionObj.PropertyChanged += Section_PropertyChanged;
                    m_SectionList.Add(pathSectionObj);
                }
            }

            // Reattached only after the list is complete, matching the pattern in the Sections
            // getter.
            m_SectionList.CollectionChanged += SectionList_CollectionChanged;
        }
    }
}

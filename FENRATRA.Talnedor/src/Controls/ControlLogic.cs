/*
 * Holds the design-time model shared by the editor's controls: geometry, anchoring and docking,
 * visibility, alias, parent, and menu and template references, plus the child list that container
 * controls manage. Property setters raise change notifications, and the geometry and visibility
 * setters also touch the owning window so its preview refreshes. A template is applied by copying
 * its setter values onto this object through reflection and copying its bound properties as XML.
 * The object then listens to that template so later edits to it flow through. Child controls live
 * in an observable collection that exists only when the concrete type implements
 * IControlContainer, and lookups walk that tree depth first. XML goes through helper objects: base
 * class data is read after this class's fields and written before them.
 */
using FENRATRA.Attributes;
using FENRATRA.Undo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Linq;

namespace FENRATRA.Talnedor.Controls
{
    /// <summary>
    /// Derived controls extend this class through the virtual Clone, Template and InitContainer
    /// members and the TypeName override. A derived type becomes a container by implementing
    /// IControlContainer, which InitContainer checks during construction.
    /// </summary>
    public class ControlLogic : Sym3BaseObject, IControlLogic
    {
        /// <summary>
        /// AnimatorId and StyleId are filled only by FromXmlStringV0, for project files of version
        /// 1 or lower, and ToXmlString writes neither of them back.
        /// </summary>
        public Guid? AnimatorId;
        public Guid? StyleId;

        /// <summary>
        /// Builds an empty control tied to a window; its parent stays null until a container adds
        /// or attaches it. Removing project colors or images triggers a property refresh through
        /// Objects_OnObjectsRemoved, and each resource list is hooked only if it exists.
        /// </summary>
        public ControlLogic(IBaseProject project, IWindow window) : base(project)
        {
            m_parent = null;
            m_window = window;
            // Must run before any child is added, because it creates m_controls for container
            // types, and IsContainer and the child methods read that field.
            InitContainer();

            if (Sym3Project != null)
            {
                //Colors
                if (Sym3Project.Colors != null)
                {
                    Sym3Project.Colors.OnObjectsRemoved += Objects_OnObjectsRemoved;
                }

                //Images
                if (Sym3Project.Images != null)
                {
                    Sym3Project.Images.OnObjectsRemoved += Objects_OnObjectsRemoved;
                }
            }
        }

        /// <summary>
        /// Reads the two ids that older project files store; an absent element leaves its field as
        /// it was. FromXmlString calls this only when ProjectFileVersion is 1 or lower, before the
        /// current elements are read.
        /// </summary>
        protected void FromXmlStringV0(ref IToolXmlToObjectHelper helper)
        {
            if (helper.Exists("Animator"))
            {
                AnimatorId = helper.GetGuid("Animator");
            }

            if (helper.Exists("Style"))
            {
                StyleId = helper.GetGuid("Style");
            }
        }


        /// <summary>
        /// Same setup as the other constructor, except that the base class receives the XML text;
        /// m_window is assigned only after the base constructor has returned.
        /// </summary>
        public ControlLogic(IBaseProject project, string xml, IWindow window) : base(project, xml)
        {
            m_parent = null;
            m_window = window;
            InitContainer();

            if (Sym3Project != null)
            {
                //Colors
                if (Sym3Project.Colors != null)
                {
                    Sym3Project.Colors.OnObjectsRemoved += Objects_OnObjectsRemoved;
                }

                //Images
                if (Sym3Project.Images != null)
                {
                    Sym3Project.Images.OnObjectsRemoved += Objects_OnObjectsRemoved;
                }
            }
        }

        /// <summary>
        /// Unhooks the child collection before the base release runs.
        /// </summary>
        protected override void ReleaseManagedResources()
        {
            DisposeContainer();
            base.ReleaseManagedResources();
        }

        /// <summary>
        /// True only for types that implement IControlContainer, since InitContainer creates
        /// m_controls only for them.
        /// </summary>
        public bool IsContainer
        {
            get
            {
                return (m_controls != null);
            }
        }

        public IWindow Window
        {
            get
            {
                return m_window;
            }
            set
            {
                m_window = value;
            }
        }

        /// <summary>
        /// Plain flag with no change notification, and this class does not write it to XML.
        /// </summary>
        public bool IsLocked { get; set; }


        /// <summary>
        /// Copies settings from another control found anywhere in the project's windows. Returns
        /// false when there is no project or window list, when asked to copy from itself, or when
        /// the id matches no control; it returns true after the copy.
        /// </summary>
        public bool Clone(Guid sourceComponentId)
        {
            if (Sym3Project == null)
            {
                return false;
            }

            if (Sym3Project.Windows == null)
            {
                return false;
            }

            if (Id == sourceComponentId)
            {
                return false;
            }

            IControlLogic source = Sym3Project.Windows.GetControlById(sourceComponentId);

            if (source == null)
            {
                return false;
            }

            Clone(source);

            return true;
        }

        /// <summary>
        /// Derived classes override this to copy their own properties and call the base. Template
        /// is assigned last, so its setter values are applied after the copied Dock, Anchor and
        /// Visible.
        /// </summary>
        protected virtual void Clone(IControlLogic source)
        {
            //We clone the Bound Property in all the derived object.
            CloneBoundProperties(source as IBindableObject);



            // Dock is copied before Anchor because the Dock setter resets the anchor to Top and
            // Left whenever the dock changes; copying Anchor afterwards keeps the source's anchor.
            Dock = source.Dock;
            Anchor = source.Anchor;
            Visible = source.Visible;
            Template = source.Template;
        }

        /// <summary>
        /// Matched by GetAllControlsByTypeName, so a derived type that overrides this name is found
        /// under its own name.
        /// </summary>
        public override string TypeName
        {
            get
            {
                return "ControlBase";
            }
        }

        /// <summary>
        /// Finishes loading: it reconnects to the template whose id was read from XML, then lets
        /// each child finish its own loading, so the whole tree is completed from the root down.
        /// </summary>
        public override void EndSerialization()
        {
            base.EndSerialization();

            //The subscribe works differently: if you subscribe twice, you are not calling the events twice.
            SubscribeEvents(Template);

            // A non-container has no child list, so the loop is skipped.
            if (m_controls != null)
            {
                foreach(object control in m_controls)
                {
                    IControlLogic realControl = control as IControlLogic;
                    if (realControl != null)
                    {
                        realControl.EndSerialization();
                    }
                }
            }
        }

        #region naming

        /// <summary>
        /// Joins names from the window down to this control with dots. Example: button B1 inside
        /// panel P1 on window Main gives Main.P1.B1. A parent that is neither a window nor a
        /// control adds nothing, which leaves just the name.
        /// </summary>
        public string FullPathName
        {
            get
            {
                string res = "";
                if (Parent != null)
                {
                    if (Parent is IWindow)
                    {
                        res = Parent.Name + ".";
                    }
                    else if(Parent is IControlLogic)
                    {
                        res = ((IControlLogic)Parent).FullPathName + ".";
                    }
                }

                res = res + Name;

                return res;
            }
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Alias")]
        public string Alias
        {
            get
            {
                return m_alias;
            }
            // An equal value returns early, so no redundant change notification is raised.
            set
            {
                if (value == m_alias)
                {
                    return;
                }

                m_alias = value;
                NotifyPropertyChanged("Alias");
            }
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Parent")]
        [ReadOnly(true)]
        public IBaseObject Parent
        {
            get
            {
                return m_parent;
            }
            // ParentName is derived from Parent, so both notifications are raised on every set,
            // even when the value is unchanged.
            set
            {
                m_parent = value;
                NotifyPropertyChanged("Parent");
                NotifyPropertyChanged("ParentName");
            }
        }

        /// <summary>
        /// Display text such as P1(Panel) for a parent named P1 whose DisplayTypeName is Panel;
        /// null when there is no parent.
        /// </summary>
        public string ParentName
        {
            get
            {
                if (Parent == null)
                {
                    return null;
                }

                return Parent.Name + "(" + Parent.DisplayTypeName + ")";
            }
        }

        #endregion

        #region Template

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Template")]
        public virtual ITemplate Template
        {
            // Resolves the stored template id through the project on each read. It returns null
            // when no id is set, when the project has no template list, or when the id no longer
            // resolves to an ITemplate.
            get
            {
                if (m_templateId == null)
                {
                    return null;
                }

                if (Sym3Project.Templates == null)
                {
                    return null;
                }

                return Sym3Project.Templates.GetById(m_templateId.Value) as ITemplate;
            }
            // Order matters: the old template is unhooked first, then the new one's setters and
            // bound properties are applied, then the new one is hooked. When m_bLockTemplate is
            // true, the id is still stored but nothing is applied or hooked.
            set
            {
                // Reads the current template through the getter, which still uses the old
                // m_templateId because the id is replaced further down.
                UnsubscribeEvents(Template);

                ITemplate tp = value;
                if (value != null && (m_bLockTemplate == false))
                {
                    foreach (var setter in tp.Setters)
                    {
                        // Null setter values are skipped, so a template cannot clear a property;
                        // each non-null value is written by property name through reflection.
                        if (setter.Value != null)
                        {
                            var reflector = new ReflectionSupport(this);
                            reflector.SetPropertyValue(setter.PropertyName, setter.Value);
                        }
                    }

                    //Set the BoundProperties of this control
                    string str = ((Sym3BaseObject)(object)tp).ToXmlString_BoundProperties();
                    // The template's bound properties are serialized as a fragment and wrapped in
                    // a single root element, so they can be parsed as one document into this
                    // control.
                    FromXmlString_BoundProperties("<x>" + str + "</x>");

                    // Hooks the new template. This relies on UnsubscribeEvents above having
                    // cleared isSubscribed for the previous template.
                    SubscribeEvents(tp);
                }

                if (value == null)
                {
                    m_templateId = null;
                }
                else
                {
                    m_templateId = value.Id;
                }

                NotifyPropertyChanged("Template");
            }
        }

        /// <summary>
        /// Detaches both handlers and clears the flag; a null template leaves the flag untouched.
        /// </summary>
        private void UnsubscribeEvents(ITemplate template)
        {
            if (template != null)
            { 
                template.TemplateChanged -= compTemplate_TemplateChanged;
                template.BoundPropertyChanged -= compTemplate_BoundPropertyChanged;
                isSubscribed = false;
            }
        }

        /// <summary>
        /// Hooks both template events once; the isSubscribed flag keeps repeated calls, such as
        /// from EndSerialization after the setter, from adding a second pair of handlers.
        /// </summary>
        private void SubscribeEvents(ITemplate template)
        {
            if (isSubscribed)
            {
                return;
            }
            if (template != null)
            {
                template.TemplateChanged += compTemplate_TemplateChanged;
                template.BoundPropertyChanged += compTemplate_BoundPropertyChanged;
                isSubscribed = true;
            }
        }

        /// <summary>
        /// Whenever any bound property of the template changes, all of its bound properties are
        /// copied into this control again, with the same wrapping the Template setter uses.
        /// </summary>
        private void compTemplate_BoundPropertyChanged(IBaseObject sourceObject, BoundPropertyChangedType changeType, IBoundProperty boundProperty)
        {
            //In case the someone changes some BoundProperty of the template.
            string str = ((Sym3BaseObject)(object)sourceObject).ToXmlString_BoundProperties();
            FromXmlString_BoundProperties("<x>" + str + "</x>");
        }

        /// <summary>
        /// A single flag covers whichever template is currently hooked; SubscribeEvents and
        /// UnsubscribeEvents share it.
        /// </summary>
        private bool isSubscribed = false;
        /// <summary>
        /// Applies one changed setter by name and raises the change notification for that property.
        /// Any exception from setting the value is swallowed, so the template update goes on
        /// without it.
        /// </summary>
        private void compTemplate_TemplateChanged(ITemplate template, ITemplateSetter setter, string propertyName)
        {
            //When someone changes a Setter.
            if (setter.Value != null)
            {
                try
                {
                    var reflector = new ReflectionSupport(this);
                    reflector.SetPropertyValue(setter.PropertyName, setter.Value);
                    NotifyPropertyChanged(setter.PropertyName);
                }
                catch
                {
                    //ignored.
                }
            }
        }
        
        /// <summary>
        /// Write-only: stores the id directly and bypasses the Template setter, so no setter values
        /// are applied and no events are hooked until EndSerialization subscribes.
        /// </summary>
        [Browsable(false)]
        public Guid? TemplateId
        {
            set
            {
                m_templateId = value;
            }
        }

        #endregion

        #region Menu

        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Menu")]
        [Sym3ProductAttribute(Sym3SuiteProduct.MMI)]
        public IResourceMenu Menu
        {
            // Resolved on each read, as Template is. It returns null when no id is set, when the
            // project or its menu list is missing, or when the id no longer resolves to an
            // IResourceMenu.
            get
            {
                if (m_menuId == null)
                {
                    return null;
                }

                if (Sym3Project == null)
                {
                    return null;
                }

                if (Sym3Project.Menus == null)
                {
                    return null;
                }

                return Sym3Project.Menus.GetById(m_menuId.Value) as IResourceMenu;
            }
            // Stores only the id, so the menu object is looked up again on each read.
            set
            {
                if (value == null)
                {
                    m_menuId = null;
                }
                else
                {
                    m_menuId = value.Id;
                }

                NotifyPropertyChanged("Menu");
            }
        }

        #endregion

        #region Geometry

        /// <summary>
        /// X and Y are views over m_location; setting either one rebuilds the whole Point through
        /// Location.
        /// </summary>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("X Position")]
        [Sym3Templatable(false)]
        public int X
        {
            get
            {
                return m_location.X;
            }
            set
            {
                // Keeps the current Y. Example: with Location at (10, 20), setting X to 50 yields
                // (50, 20).
                Location = new Point(value, Location.Y);
            }
        }

        public Point Location
        {
            get
            {
                return m_location;
            }
            // There is no equality check here, so every assignment, including one made through X
            // or Y, raises the Location, X and Y notifications and touches the window.
            set
            {
                m_location = value;
                NotifyPropertyChanged("Location");
                NotifyPropertyChanged("X");
                NotifyPropertyChanged("Y");

                UpdatePreviewWindow();
            }
        }

        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Y Position")]
        [Sym3Templatable(false)]
        public int Y
        {
            get
            {
                return m_location.Y;
            }
            set
            {
                Location = new Point(Location.X, value);
            }
        }

        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Width")]
        [Sym3Templatable(true)]
        public int Width
        {
            get
            {
                return m_width;
            }
            // An unchanged value returns before any notification or window refresh. No lower bound
            // is enforced, so zero or negative sizes are stored as given.
            set
            {
                if (value == m_width)
                {
                    return;
                }

                m_width = value;
                NotifyPropertyChanged("Width");

                UpdatePreviewWindow();
            }
        }

        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Height")]
        [Sym3Templatable(true)]
        public int Height
        {
            get
            {
                return m_height;
            }
            // Same early return and window refresh as Width.
            set
            {
                if (value == m_height)
                {
                    return;
                }

                m_height = value;
                NotifyPropertyChanged("Height");

                UpdatePreviewWindow();
            }
        }

        [Browsable(true)]
        [Category("Layout")]
        [DisplayName("Anchor")]
        [Sym3Templatable(false)]
        public AnchorStyles Anchor
        {
            get
            {
                return m_anchor;
            }
            // The four IsAnchor flags are notified along with Anchor because all of them are
            // computed from this one value.
            set
            {
                if (value == m_anchor)
                {
                    return;
                }
                m_anchor = value;
                NotifyPropertyChanged("Anchor");

                NotifyPropertyChanged(("IsAnchorLeft"));
                NotifyPropertyChanged(("IsAnchorTop"));
                NotifyPropertyChanged(("IsAnchorRight"));
                NotifyPropertyChanged(("IsAnchorBottom"));
            }
        }

        /// <summary>
        /// Each assignment goes through the Anchor setter, so up to four Anchor changes and their
        /// notifications occur.
        /// </summary>
        public void SetAnchor(bool left, bool top, bool right, bool bottom)
        {
            IsAnchorLeft = left;
            IsAnchorTop = top;
            IsAnchorRight = right;
            IsAnchorBottom = bottom;
        }

        public bool IsAnchorLeft
        {
            get
            {
                return IsAnchor(AnchorStyles.Left);
            }
            // Sets or clears only the Left bit, and the other sides keep their state. The four
            // flag notifications are raised again here, after the Anchor setter has already raised
            // them.
            set
            {
                SetAnchor(value, AnchorStyles.Left);
                NotifyPropertyChanged(("IsAnchorLeft"));
                NotifyPropertyChanged(("IsAnchorTop"));
                NotifyPropertyChanged(("IsAnchorRight"));
                NotifyPropertyChanged(("IsAnchorBottom"));
            }
        }

        public bool IsAnchorRight
        {
            get
            {
                return IsAnchor(AnchorStyles.Right);
            }
            // Example: with Anchor set to Top|Left, setting this to true gives Top|Left|Right.
            set
            {
                SetAnchor(value, AnchorStyles.Right);
                NotifyPropertyChanged(("IsAnchorLeft"));
                NotifyPropertyChanged(("IsAnchorTop"));
                NotifyPropertyChanged(("IsAnchorRight"));
                NotifyPropertyChanged(("IsAnchorBottom"));
            }
        }

        public bool IsAnchorTop
        {
            get
            {
                return IsAnchor(AnchorStyles.Top);
            }
            // Example: with Anchor set to Top|Left|Right, setting this to false gives Left|Right.
            set
            {
                SetAnchor(value, AnchorStyles.Top);
                NotifyPropertyChanged(("IsAnchorLeft"));
                NotifyPropertyChanged(("IsAnchorTop"));
                NotifyPropertyChanged(("IsAnchorRight"));
                NotifyPropertyChanged(("IsAnchorBottom"));
            }
        }

        public bool IsAnchorBottom
        {
            get
            {
                return IsAnchor(AnchorStyles.Bottom);
            }
            set
            {
                SetAnchor(value, AnchorStyles.Bottom);
                NotifyPropertyChanged(("IsAnchorLeft"));
                NotifyPropertyChanged(("IsAnchorTop"));
                NotifyPropertyChanged(("IsAnchorRight"));
                NotifyPropertyChanged(("IsAnchorBottom"));
            }
        }

        /// <summary>
        /// Adds the bit with OR, or removes it with AND of its complement. It writes through the
        /// Anchor setter, so notifications fire only when the value really changes.
        /// </summary>
        private void SetAnchor(bool value, AnchorStyles anchorStyle)
        {
            if (value)
            {
                Anchor |= anchorStyle;
            }
            else
            {
                Anchor &= ~anchorStyle;
            }
        }

        /// <summary>
        /// True only when every bit of anchorStyle is set; for a single side this is a plain bit
        /// test.
        /// </summary>
        private bool IsAnchor(AnchorStyles anchorStyle)
        {
            return ((Anchor & anchorStyle) == anchorStyle);
        }

        [Browsable(true)]
        [Category("Layout")]
        [DisplayName("Dock")]
        [Sym3Templatable(false)]
        public DockStyle Dock
        {
            get
            {
                return m_dock;
            }
            // When the dock actually changes, the anchor is reset to Top and Left, whatever it was
            // before. Example: with Anchor at Left|Right, setting Dock to Fill leaves Anchor at
            // Top|Left. X, Y, Width and Height are notified too, although this setter leaves their
            // stored values unchanged.
            set
            {
                if (value == m_dock)
                {
                    return;
                }

                m_dock = value;

                IsAnchorLeft = true;
                IsAnchorTop = true;
                IsAnchorRight = false;
                IsAnchorBottom = false;
                NotifyPropertyChanged("Dock");
                NotifyPropertyChanged("X");
                NotifyPropertyChanged("Y");
                NotifyPropertyChanged("Width");
                NotifyPropertyChanged("Height");

                UpdatePreviewWindow();
            }
        }

        #endregion

        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Visible")]
        [Sym3Bindable]
        [Sym3Templatable(false)]
        public bool Visible
        {
            get
            {
                return m_visible;
            }
            // Same early return and window refresh as Width.
            set
            {
                if (value == m_visible)
                {
                    return;
                }

                m_visible = value;
                NotifyPropertyChanged("Visible");

                UpdatePreviewWindow();
            }
        }

        #region IXMLAccess

        /// <summary>
        /// The string and element overloads both wrap their input in a helper and share the helper
        /// overload below.
        /// </summary>
        public override void FromXmlString(string xmlText)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);

            FromXmlString(helper);
        }

        public override void FromXmlString(XElement rootElement)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);

            FromXmlString(helper);
        }

        /// <summary>
        /// Reads each known element only if it is present, so a missing element keeps the field's
        /// current or default value. Sym3Project must be set, because its file version decides
        /// whether the legacy ids are read.
        /// </summary>
        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            if(Sym3Project.ProjectFileVersion <= 1)
            {
                FromXmlStringV0(ref helper);
            }

            if (helper.Exists("ParentName"))
            {
                m_parentName = helper.GetString("ParentName");
            }

            if (helper.Exists("Alias"))
            {
                m_alias = helper.GetString("Alias");
            }

            // We're supporting the serialized strings from previous versions.
            var x = 10;
            // Missing coordinates fall back to 10, so a control loaded without an X element gets x
            // = 10, while a control made by the constructor starts at (0, 0).
            var y = 10;
            if (helper.Exists("X"))
            {
                x = helper.GetInteger("X");
            }
            if (helper.Exists("Y"))
            {
                y = helper.GetInteger("Y");
            }
            // m_location is set directly, so loading raises no notification and no window refresh.
            m_location = new Point(x, y);

            if (helper.Exists("Width"))
            {
                m_width = helper.GetInteger("Width");
            }

            if (helper.Exists("Height"))
            {
                m_height = helper.GetInteger("Height");
            }

            if (helper.Exists("Anchor"))
            {
                // Stored as the integer value of the AnchorStyles flags, which matches the cast in
                // ToXmlString.
                m_anchor = (AnchorStyles)helper.GetInteger("Anchor");
            }
            
            //This allows us to drag and drop the control (if this is a container control)
            m_dock = DockStyle.None;

            if (helper.Exists("Visible"))
            {
                m_visible = helper.GetBoolean("Visible");
            }

            // Menu and template are read only as ids. The template is not applied here, and its
            // events are hooked later in EndSerialization.
            if (helper.Exists("Menu"))
            {
                m_menuId = helper.GetGuid("Menu");
            }

            if (helper.Exists("Template"))
            {
                m_templateId = helper.GetGuid("Template");
            }

            // Base data is read last, after this class's fields.
            base.FromXmlString(helper);
        }

        /// <summary>
        /// Writes the base class XML first, then this class's elements. Menu and Template are left
        /// out when unset, so reading the XML back leaves them null.
        /// </summary>
        public override string ToXmlString()
        {
            ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper();

            helper.AddString(base.ToXmlString());

            helper.AddElement("Alias", Alias);

            helper.AddElement("X", X);
            helper.AddElement("Y", Y);

            helper.AddElement("Width", Width);
            helper.AddElement("Height", Height);

            helper.AddElement("Anchor", (Int32)Anchor);
            // Dock is written here, but FromXmlString does not read it and resets the dock to None
            // on every load.
            helper.AddElement("Dock", (Int32)Dock);

            helper.AddElement("Visible", Visible);

            if (m_menuId != null)
            {
                helper.AddElement("Menu", m_menuId);
            }
            if (m_templateId != null)
            {
                helper.AddElement("Template", m_templateId);
            }

            return helper.ToString();
        }
        #endregion












        /// <summary>
        /// Returns the resource's primary color, or defaultColor when the resource is null.
        /// </summary>
        public Color GetPrimaryColorFromResourceColor(IResourceColor resourceColor, Color defaultColor)
        {
            Color res = defaultColor;
            if (resourceColor != null)
            {
                res = resourceColor.PrimaryColor;
            }

            return res;
        }
        /// <summary>
        /// Marks the owning window as changed; a control without a window skips this. The geometry
        /// and visibility setters call it, and the child collection handler makes the same Touch
        /// call for containers.
        /// </summary>
        protected void UpdatePreviewWindow()
        {
            if (m_window == null)
            {
                return;
            }

            m_window.Touch();
        }



        #region Controls

        #region Events
        /// <summary>
        /// Raised with the control passed to SelectControl.
        /// </summary>
        public event ControlSelectionChangedEventHandler OnControlSelectionChanged;
        /// <summary>
        /// Raised only by AddControl; AttachControl and AddControls add children without raising
        /// it.
        /// </summary>
        public event ControlAddedEventHandler OnControlAdded;
        /// <summary>
        /// Raised only by RemoveControl.
        /// </summary>
        public event ControlRemovedEventHandler OnControlRemoved;
        /// <summary>
        /// Relays PropertyChanged from children hooked in AddControl, passing the child and the
        /// property name.
        /// </summary>
        public event ControlPropertyChangedEventHandler OnControlChanged;
        #endregion

        //Controls
        protected ObservableCollection<IControlLogic> m_controls;

        /// <summary>
        /// Get the controls tree
        /// </summary>
        public ObservableCollection<IControlLogic> Controls { get { return m_controls; } set { m_controls = value; } }

        /// <summary>
        /// Get a control by the Id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public IControlLogic GetControlById(Guid id)
        {
            // Depth-first search: each direct child is compared before its own subtree is
            // searched, and the first match in collection order wins. It needs a container, since
            // m_controls is null otherwise.
            foreach (IControlLogic control in Controls)
            {
                //Direct child control
                if (control.Id == id)
                {
                    return control;
                }

                //Indirect child control
                var subControlContainer = control as IControlContainer;
                if (subControlContainer != null)
                {
                    IControlLogic res = subControlContainer.GetControlById(id);
                    if (res != null)
                    {
                        return res;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Collects every control in the tree whose TypeName matches exactly, nested ones included;
        /// the cast requires this object to implement IControlContainer.
        /// </summary>
        public ObservableCollection<IControlLogic> GetAllControlsByTypeName(string typeName)
        {
            ObservableCollection<IControlLogic> res = new ObservableCollection<IControlLogic>();
            GetAllComponentsByTypeName(typeName, (IControlContainer)this, ref res);
            return res;
        }

        /// <summary>
        /// Adds matching children in depth-first order. A matching container's children are also
        /// searched, so nested matches appear after their parent.
        /// </summary>
        private void GetAllComponentsByTypeName(string typeName, IControlContainer container, ref ObservableCollection<IControlLogic> result)
        {
            foreach (IControlLogic control in container.Controls)
            {
                //Direct child control
                if (control.TypeName == typeName)
                {
                    result.Add(control);
                }

                //Indirect child control
                var subControlContainer = control as IControlContainer;
                if (subControlContainer != null)
                {
                    GetAllComponentsByTypeName(typeName, subControlContainer, ref result);
                }
            }
        }

        /// <summary>
        /// Get a control by its <c ref="Name"/>
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public IControlLogic Get(string name)
        {
            // Same depth-first order as GetControlById; when names are duplicated, the first one
            // found is returned.
            foreach (IControlLogic control in Controls)
            {
                //Direct child control
                if (control.Name == name)
                {
                    return control;
                }

                //Indirect child control
                var subControlContainer = control as IControlContainer;
                if (subControlContainer != null)
                {
                    IControlLogic res = subControlContainer.Get(name);
                    if (res != null)
                    {
                        return res;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Create a Control
        /// </summary>
        /// <param name="typeName"></param>
        public IControlLogic NewControl(string typeName)
        {
            // Create
            IControlLogic newOne = FactoryControls.CreateControl(baseProject, Window, typeName, "component");

            // Name
            newOne.Name = Window.GenerateNewControlName(newOne.DisplayTypeName);

            // Add it.
            AddControl(newOne);

            // The window names the new control from its display type name, and AddControl then
            // sets its parent and raises OnControlAdded, so Window must be set before this is
            // called.
            return newOne;
        }

        /// <summary>
        /// The name comes from the XML instead of being generated, and the control is added through
        /// AddControl.
        /// </summary>
        public IControlLogic NewControlFromXml(string typeName, string xml)
        {
            IControlLogic newOne = FactoryControls.CreateControlFromXml(baseProject, Window, typeName, xml);

            // Add it.
            AddControl(newOne);

            return newOne;
        }

        public IControlLogic NewControlFromXml(string typeName, XElement root)
        {
            IControlLogic newOne = FactoryControls.CreateControlFromXml(baseProject, Window, typeName, root);

            // Add it.
            AddControl(newOne);

            return newOne;
        }

        /// <summary>
        /// Moves a control into this container from whichever container holds it. When
        /// logUndoHistory is true, the move is recorded as a delete from the old parent and an add
        /// here. It makes no duplicate check, hooks no PropertyChanged handler and raises no
        /// OnControlAdded.
        /// </summary>
        public void AttachControl(IControlLogic componentToAttach, bool logUndoHistory)
        {
            if (componentToAttach == null)
            {
                return;
            }

            //If a parent has been assigned and it's not this,
            //the component is detached from the parent
            //so that they can be assigned together to the new parent.
            IControlContainer parentContainer = componentToAttach.Parent as IControlContainer;
            // A control already in this container is left unchanged. One with no container
            // parent is added without a detach.
            if (parentContainer == this)
            {
                return;
            }

            if (parentContainer != null)
            {
                // Detaching first keeps the control from sitting in two child lists at once.
                parentContainer.DetachControl(componentToAttach, logUndoHistory);
            }

            // Add
            m_controls.Add(componentToAttach);
            // Parent is set here explicitly because DetachControl leaves it unchanged.
            componentToAttach.Parent = this;
            if (logUndoHistory)
            {
                UndoManager.Instance.ObjectAdded(componentToAttach);
            }
        }

        /// <summary>
        /// Removes the control from the child list and, if asked, records the deletion for undo. It
        /// does not unhook PropertyChanged, raise OnControlRemoved or clear the control's Parent.
        /// </summary>
        public void DetachControl(IControlLogic componentToDetach, bool logUndoHistory)
        {
            if (componentToDetach == null)
            {
                return;
            }

            m_controls.Remove(componentToDetach);
            if (logUndoHistory)
            {
                UndoManager.Instance.ObjectDeleted(componentToDetach);
            }
        }

        /// <summary>
        /// Adds a control to the list of controls.
        /// </summary>
        /// <c>OnControlAdded</c> event is fired.
        /// <param name="component"></param>
        public void AddControl(IControlLogic component)
        {
            if (component == null)
            {
                return;
            }

            // A control already in the list is ignored, so neither the handler nor the event is
            // added twice.
            if (m_controls.Contains(component))
            {
                // Keep the contract. Do not add.
                return;
            }
            // Parent is set before the add, and PropertyChanged is then hooked so that
            // OnControlChanged relays the child's later edits.
            component.Parent = this;
            m_controls.Add(component);

            component.PropertyChanged += OnComponentPropertyChanged;

            if (OnControlAdded != null)
            {
                OnControlAdded(component);
            }
        }

        /// <summary>
        /// Adds each IControlLogic in the collection that is not already a child and sets its
        /// Parent; other objects are skipped. No PropertyChanged hook is made and no OnControlAdded
        /// event is raised here.
        /// </summary>
        public void AddControls(ICollection components)
        {
            if (components == null)
            {
                return;
            }

            List<IControlLogic> c = new List<IControlLogic>();
            foreach (object callingComponent in components)
            {
                var sym3component = callingComponent as IControlLogic;
                if (sym3component != null)
                {
                    // Keep the contract. Do not add.
                    if (m_controls.Contains(sym3component))
                    {
                        continue;
                    }

                    c.Add(sym3component);
                    m_controls.Add(sym3component);
                    sym3component.Parent = this;
                }
            }
        }

        /// <summary>
        /// Removes a control from the set of active controls.
        /// </summary>
        /// <c>OnControlRemoved</c> event is fired.
        /// <param name="component"></param>
        public void RemoveControl(IControlLogic component)
        {
            // Null controls and controls this container does not hold are ignored.
            if (component == null)
            {
                return;
            }

            //We accept only the component that the form currently contains
            if (!m_controls.Contains(component))
            {
                return;
            }

            // Unhooked before removal, so the removed control no longer reaches OnControlChanged.
            // The undo record, taken only when an UndoManager exists, is made before the list
            // changes.
            component.PropertyChanged -= OnComponentPropertyChanged;

            UndoManager.Instance?.ObjectDeleted(component);

            m_controls.Remove(component);            

            if (OnControlRemoved != null)
            {
                OnControlRemoved(component);
            }
        }

        /// <summary>
        /// Removes each listed control that this container holds and records it for undo, skipping
        /// all others. No PropertyChanged unhook and no OnControlRemoved event happen here.
        /// </summary>
        public void RemoveControls(ICollection components)
        {
            if (components == null)
            {
                return;
            }

            List<IControlLogic> c = new List<IControlLogic>();
            foreach (object callingComponent in components)
            {
                var sym3Component = callingComponent as IControlLogic;
                if (sym3Component != null)
                {
                    //We accept only the component that the form currently contains
                    if (m_controls.Contains(sym3Component))
                    {
                        c.Add(sym3Component);
                        UndoManager.Instance?.ObjectDeleted(sym3Component);
                        m_controls.Remove(sym3Component);
                    }
                }
            }
        }

        /// <summary>
        /// Mark a control as selected.
        /// </summary>
        /// <c>OnControlSelectedChanged</c> event is fired.
        /// <param name="component"></param>
        public void SelectControl(IControlLogic component)
        {
            // Only raises the event; this class keeps no selection state.
            if (OnControlSelectionChanged != null)
            {
                OnControlSelectionChanged(component);
            }
        }

        public void SelectControls(System.Collections.ICollection components)
        {
        }

        /// <summary>
        /// Indexes direct children only. An index out of range throws from the collection, and
        /// setting an index replaces the slot without changing Parent or any event hooks.
        /// </summary>
        public IControlLogic this[int i]
        {
            get
            {
                return Controls[i];
            }
            set
            {
                Controls[i] = value;
            }
        }

        /// <summary>
        /// Searches the whole tree by name through Get, and returns null when nothing matches.
        /// </summary>
        public IControlLogic this[string name]
        {
            get
            {
                return Get(name);
            }
        }

        #endregion

        #region Objects updated

        /// <summary>
        /// Any removal of colors or images raises one notification without naming a property; the
        /// handler does not check which objects were removed.
        /// </summary>
        private void Objects_OnObjectsRemoved(ICollection value)
        {
            NotifyPropertyChanged("");
        }

        #endregion

        #region Events

        private void OnComponentPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (OnControlChanged != null)
            {
                OnControlChanged(sender as IControlLogic, e.PropertyName);
            }
        }

        /// <summary>
        /// CallerMemberName supplies the calling member's name when no argument is given, and the
        /// value is passed on unchanged.
        /// </summary>
        protected override void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string info = null)
        {
            base.NotifyPropertyChanged(info);
        }

        #endregion

        #region Init container

        /// <summary>
        /// Called from both constructors, so an override runs before the derived constructor body.
        /// Only types that implement IControlContainer get a child list.
        /// </summary>
        protected virtual void InitContainer()
        {
            if (this is IControlContainer)
            {
                m_controls = new ObservableCollection<IControlLogic>();

                // Every add, remove or replace in the child list touches the window, so the
                // preview also refreshes for AttachControl and DetachControl.
                m_controls.CollectionChanged += m_components_CollectionChanged;
            }
        }

        /// <summary>
        /// Only unhooks the collection; the children themselves are not released here.
        /// </summary>
        protected void DisposeContainer()
        {
            if (m_controls != null)
            {
                m_controls.CollectionChanged -= m_components_CollectionChanged;
            }
        }

        private void m_components_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (m_window == null)
            {
                return;
            }

            m_window.Touch();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Filled from the ParentName XML element; this class never writes it.
        /// </summary>
        protected string m_parentName;
        protected IBaseObject m_parent;
        protected IWindow m_window;

        protected string m_alias;

        private Guid? m_templateId;

        /// <summary>
        /// The defaults of 100 by 23 apply to new controls and to loaded ones that lack Width or
        /// Height.
        /// </summary>
        protected int m_width = 100;
        protected int m_height = 23;

        protected DockStyle m_dock;
        /// <summary>
        /// New controls start anchored Top and Left, the same anchor the Dock setter resets to.
        /// </summary>
        protected AnchorStyles m_anchor = AnchorStyles.Top | AnchorStyles.Left;

        protected bool m_visible = true;

        /// <summary>
        /// When true, the Template setter only stores the id. This class never assigns the flag.
        /// </summary>
        protected bool m_bLockTemplate;

        private Guid? m_menuId;

        /// <summary>
        /// Starts at (0, 0); loading sets (10, 10) when the coordinates are missing.
        /// </summary>
        private Point m_location;

        #endregion
    }
}

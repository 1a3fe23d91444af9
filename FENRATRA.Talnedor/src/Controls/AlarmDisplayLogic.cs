/*
 * Holds the design-time logic for an alarm display control. It keeps behavior and visual settings
 * that raise change notifications, refresh a preview and round-trip through XML. Plain settings
 * live in backing fields. Each color is held only as a nullable Guid and is resolved on every read
 * through the project's color collection, and the control re-raises a change whenever a referenced
 * color resource changes. ToXmlString writes the base XML, then every setting, then an Actions
 * block with the optional selection-changed action; FromXmlString reads the same element names,
 * keeps current values for missing ones and runs the base loader last.
 */
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Attributes;
using FENRATRA.Talnedor.Interfaces;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Linq;

namespace FENRATRA.Talnedor.Controls
{
    /// <summary>
    /// The class draws no UI itself. Each setter records a value and raises NotifyPropertyChanged
    /// with the property name, and the visual setters also call UpdatePreviewWindow so a preview
    /// can redraw.
    /// </summary>
    [Sym3Control(
        TYPE_NAME,
        DISPLAY_NAME,
        "ImageComponentAlarmDisplay16",
        "ImageComponentAlarmDisplay32"),
        Sym3Toolbox,
        Sym3Templatable(false)]
    public class AlarmDisplayLogic : ControlLogic, IControlAlarmDisplay
    {
        /// <summary>
        /// This string is passed to the control attribute, returned by TypeName and used as the
        /// root element name in ToXmlString, so changing it also changes the root name of newly
        /// saved XML.
        /// </summary>
        public const string TYPE_NAME = "ControlAlarmDisplay";
        public const string DISPLAY_NAME = "Alarm Display";
        #region Private vars
        /// <summary>The resource menu instance.</summary>
        protected IResourceMenu m_menu;
        #endregion

        #region Constructors
        /// <summary>Constructor.</summary>
        /// <param name="project">Project.</param>
        /// <param name="window">Window.</param>
        public AlarmDisplayLogic(IBaseProject project, IWindow window)
            : base(project, window)
        {
            // The constructor assigns the backing field directly, so construction raises no
            // notification and no preview refresh. A CustomLayout element in loaded XML later
            // replaces this default layout.
            _CustomLayout = Properties.Resources.DefaultLayoutAlarmDisplay;
        }
        #endregion

        #region Overridden Properties
        public override String TypeName
        {
            get { return TYPE_NAME; }
        }

        public override String DisplayTypeName
        {
            get { return DISPLAY_NAME; }
        }

        public override object Image32
        {
            get { return Properties.Resources.ImageComponentAlarmDisplay32; }
        }

        /// <summary>Property to get a 16x16 thumbnail image.</summary>
        public override object Image16
        {
            get { return Properties.Resources.ImageComponentAlarmDisplay16; }
        }
        #endregion

        #region Dependent ids
        /// <summary>
        /// Colors are stored by id only, and the matching properties look up the resource in
        /// Sym3Project.Colors on every read. A null id means no color is chosen, and ToXmlString
        /// passes it to the helper as null.
        /// </summary>
        private Guid? BorderColorId { get; set; }
        private Guid? FontColorId { get; set; }
        private Guid? HeaderFontColorId { get; set; }
        private Guid? BackgroundColorId { get; set; }
        private Guid? HeaderBackgroundStartColorId { get; set; }
        private Guid? HeaderBackgroundEndColorId { get; set; }
        #endregion

        #region Backing store
        /// <summary>
        /// These starting values apply until a setter or FromXmlString replaces them. The date
        /// format uses .NET custom codes: two-digit day, month and year, then 24-hour hours,
        /// minutes and seconds, separated by colons.
        /// </summary>
        private string _DateTimeFormat = "dd/MM/yy HH:mm:ss";
        /// <summary>
        /// MaxRows and MaxDays have no range checks. 1000 and 7 are only starting values, and the
        /// setters store any int as given, including zero or negative values.
        /// </summary>
        private int _MaxRows = 1000;
        private int _MaxDays = 7;
        private uint m_borderWidth = 1;
        private uint m_FontSize = 11;
        private string m_FontFamily = "Microsoft Sans Serif";
        private uint m_HeaderFontSize = 11;
        private string m_HeaderFontFamily = "Microsoft Sans Serif";
        #endregion

        #region ICloneable Members

        /// <summary>
        /// The base state is copied first, then the alarm-display settings. The values are assigned
        /// through this class's public setters rather than the fields, so each value that differs
        /// raises its own notification, and visual values also refresh the preview.
        /// </summary>
        protected override void Clone(IControlLogic sourceComponent)
        {
            base.Clone(sourceComponent);

            // Make sure that this is an alarm display component and that it is valid
            IControlAlarmDisplay sourceAlarmDisplay = sourceComponent as IControlAlarmDisplay;
            // When the source is another control type, only the base state copied above applies,
            // and every alarm-display setting keeps its current value.
            if (sourceAlarmDisplay == null)
            {
                return;
            }

            // The values copied here are the filter, grouping and prefilter settings, the row and
            // day limits, the date format, the three border settings, and the font family and
            // size.
            CanUserFilter = sourceAlarmDisplay.CanUserFilter;
            Prefilter = sourceAlarmDisplay.Prefilter;
            CanUserGroup = sourceAlarmDisplay.CanUserGroup;
            MaxRows = sourceAlarmDisplay.MaxRows;
            MaxDays = sourceAlarmDisplay.MaxDays;
            DateTimeFormat = sourceAlarmDisplay.DateTimeFormat;
            // The getter hands over the resolved resource, and the setter stores its Id, so the
            // copy refers to the same project color. If the source resolves to null (no id, no
            // project or a missing color), the copy's border color id is cleared.
            BorderColor = sourceAlarmDisplay.BorderColor;
            BorderStyle = sourceAlarmDisplay.BorderStyle;
            BorderWidth = sourceAlarmDisplay.BorderWidth;
            FontSize = sourceAlarmDisplay.FontSize;
            FontFamily = sourceAlarmDisplay.FontFamily;

            // The action is rebuilt from the source action's XML through the project's action
            // service instead of assigning the same reference. A null source action leaves this
            // control's current action in place, and Sym3Project must be non-null when the source
            // has an action.
            if (sourceAlarmDisplay.OnSelectionChangedAction != null)
            {
                _OnSelectionChangedAction = Sym3Project.ActionService.NewActionInstanceFromXML(sourceAlarmDisplay.OnSelectionChangedAction.ToXmlString());
            }
        }

        #endregion

        #region IControlAlarmDisplay Interface

        /// <summary>
        /// The behavior settings in this group raise a notification but do not call
        /// UpdatePreviewWindow, unlike the visual settings further down. The equality check makes
        /// assigning the current value a no-op, so no notification fires.
        /// </summary>
        [Browsable(true), Category("Behavior"), DisplayName("Prefiltering")]
        public AlarmDisplayPrefilter Prefilter
        {
            get
            {
                return _Prefilter;
            }
            set
            {
                if (value == _Prefilter) return;
                _Prefilter = value;
                NotifyPropertyChanged("Prefilter");
            }
        }

        #region Backing store
        private AlarmDisplayPrefilter _Prefilter;
        #endregion

        /// <summary>
        /// This setter raises a notification only on a real change and does not refresh the
        /// preview.
        /// </summary>
        [Browsable(true), Category("Behavior"), DisplayName("User Filtering")]
        public bool CanUserFilter
        {
            get
            {
                return _CanUserFilter;
            }
            set
            {
                if (value == _CanUserFilter) return;
                _CanUserFilter = value;
                NotifyPropertyChanged("CanUserFilter");
            }
        }

        #region Backing store
        private bool _CanUserFilter;
        #endregion

        /// <summary>
        /// CanUserGroup follows the same change-only notification rule as CanUserFilter.
        /// </summary>
        [Browsable(true), Category("Behavior"), DisplayName("User Grouping")]
        public bool CanUserGroup
        {
            get
            {
                return _CanUserGroup;
            }
            set
            {
                if (value == _CanUserGroup) return;
                _CanUserGroup = value;
                NotifyPropertyChanged("CanUserGroup");
            }
        }

        #region Backing store
        private bool _CanUserGroup;
        #endregion

        /// <summary>
        /// MaxRows is saved and loaded as an int under the element name MaxRows.
        /// </summary>
        [Browsable(true), Category("Behavior"), DisplayName("Max Rows")]
        public int MaxRows
        {
            get
            {
                return _MaxRows;
            }
            set
            {	// Check to see if the data has changed
                if (value == _MaxRows) return;
                _MaxRows = value;
                NotifyPropertyChanged("MaxRows");
            }
        }

        /// <summary>
        /// MaxDays is saved and loaded as an int under the element name MaxDays.
        /// </summary>
        [Browsable(true), Category("Behavior"), DisplayName("Max Days")]
        public int MaxDays
        {
            get
            {
                return _MaxDays;
            }
            set
            {	// Check to see if the data has changed
                if (value == _MaxDays) return;
                _MaxDays = value;
                NotifyPropertyChanged("MaxDays");
            }
        }

        /// <summary>
        /// The comparison is ordinal string equality. Any new string, including null or an empty
        /// string, is stored and refreshes the preview without the pattern being validated.
        /// </summary>
        [Browsable(true), Category("Visual"), DisplayName("Date Time Format")]
        public string DateTimeFormat
        {
            get
            {
                return _DateTimeFormat;
            }
            set
            {	// Check to see if the data has changed
                if (value == _DateTimeFormat) return;
                _DateTimeFormat = value;
                NotifyPropertyChanged("DateTimeFormat");
                UpdatePreviewWindow();
            }
        }

        /// <summary>
        /// The getter returns null when no id is set, when Sym3Project or its Colors is missing, or
        /// when the id resolves to something that is not an IResourceColor.
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Border Color")]
        [Sym3Editor("ResourceColorEditor")]
        public IResourceColor BorderColor
        {
            get
            {
                if (!BorderColorId.HasValue) return null;
                if (Sym3Project == null) return null;
                if (Sym3Project.Colors == null) return null;
                return Sym3Project.Colors.GetById(BorderColorId.Value) as IResourceColor;
            }
            set
            {
                // The setter unsubscribes before the id changes, because afterwards the getter
                // resolves the new color and the old resource would keep calling
                // BorderColor_PropertyChanged. There is no equality check, so assigning the same
                // color still notifies and refreshes; unsubscribing and then resubscribing keeps
                // exactly one handler attached.
                if (BorderColor != null) BorderColor.PropertyChanged -= BorderColor_PropertyChanged;
                if (value == null) BorderColorId = null; else BorderColorId = value.Id;
                NotifyPropertyChanged("BorderColor");
                UpdatePreviewWindow();
                // The handler is attached to the color as resolved through the project, not to the
                // value passed in. If the value's Id is not in Sym3Project.Colors, the id is still
                // stored, but nothing is subscribed and the getter returns null.
                if (BorderColor != null) BorderColor.PropertyChanged += BorderColor_PropertyChanged;
            }
        }
        /// <summary>
        /// DefaultValue only informs designers such as the property grid; the field itself starts
        /// at the enum's zero value. The style is saved and loaded as an int.
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Border Style")]
        [DefaultValue(ControlBorderStyle.Solid)]
        public ControlBorderStyle BorderStyle
        {
            get
            {
                return m_borderStyle;
            }
            set
            {	// Check to see if the data has changed
                if (value == m_borderStyle) return;
                m_borderStyle = value;
                NotifyPropertyChanged("BorderStyle");
                UpdatePreviewWindow();
            }
        }

        /// <summary>
        /// Because the type is uint, a negative width cannot be stored. The width starts at 1 and
        /// is saved under BorderWidth.
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Border Width")]
        public uint BorderWidth
        {
            get
            {
                return m_borderWidth;
            }
            set
            {	// Check to see if the data has changed
                if (value == m_borderWidth) return;
                m_borderWidth = value;
                NotifyPropertyChanged("BorderWidth");
                UpdatePreviewWindow();
            }
        }

        // Used for the layout of the alarm display
        [Browsable(false)]
        public string CustomLayout
        {
            get
            {
                return _CustomLayout;
            }
            // The layout is hidden from the property grid but is still written by ToXmlString and
            // read back by FromXmlString, so layout changes persist with the control.
            set
            {	// Check to see if the data has changed
                if (value == _CustomLayout) return;
                _CustomLayout = value;
                NotifyPropertyChanged("CustomLayout");
                UpdatePreviewWindow();
            }
        }
        #region Backing store
        private string _CustomLayout;
        #endregion

        #region Visual properties
        /// <summary>
        /// Only the family name is stored. Nothing here checks that a font with this name exists.
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Font Family")]
        [Sym3Templatable(true)]
        public string FontFamily
        {
            get
            {
                return m_FontFamily;
            }
            set
            {	// Check to see if the data has changed
                if (value == m_FontFamily) return;
                m_FontFamily = value;
                NotifyPropertyChanged("FontFamily");
                UpdatePreviewWindow();
            }
        }

        /// <summary>
        /// FontSize is a uint starting at 11 and is saved as an unsigned integer under FontSize.
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Font Size")]
        [Sym3Templatable(true)]
        public uint FontSize
        {
            get
            {
                return m_FontSize;
            }
            set
            {	// Check to see if the data has changed
                if (value == m_FontSize) return;
                m_FontSize = value;
                NotifyPropertyChanged("FontSize");
                UpdatePreviewWindow();
            }
        }

        /// <summary>
        /// FontStyle is hidden from the property grid but is still saved and loaded. It is a flags
        /// enum stored as an int, so Bold (1) plus Italic (2) is written as 3 and cast back to Bold
        /// | Italic on load. The field starts at zero, which is Regular.
        /// </summary>
        [Browsable(false)]
        [Category("Visual")]
        [DisplayName("Font Style")]
        [Sym3Templatable(true)]
        public FontStyle FontStyle
        {
            get
            {
                return m_FontStyle;
            }
            set
            {	// Check to see if the data has changed
                if (value == m_FontStyle) return;
                m_FontStyle = value;
                NotifyPropertyChanged("FontStyle");
                UpdatePreviewWindow();
            }
        }

        /// <summary>
        /// The alignment is stored as an int. The field starts at zero, which for
        /// HorizontalAlignment is Left.
        /// </summary>
        [Browsable(false)]
        [Category("Visual")]
        [DisplayName("Font Alignment")]
        [Sym3Templatable(true)]
        public HorizontalAlignment FontAlignment
        {
            get
            {
                return m_FontAlignment;
            }
            set
            {	// Check to see if the data has changed
                if (value == m_FontAlignment) return;
                m_FontAlignment = value;
                NotifyPropertyChanged("FontAlignment");
                UpdatePreviewWindow();
            }
        }

        /// <summary>
        /// The property is declared virtual, and the setter reads the property's own getter to
        /// unhook and rehook the handler. An overriding getter therefore decides which resource
        /// receives FontColor_PropertyChanged.
        /// </summary>
        [Browsable(false)]
        [Category("Visual")]
        [DisplayName("Font Color")]
        [Sym3Bindable(false), Sym3Templatable(false)]
        public virtual IResourceColor FontColor
        {
            get
            {
                if (!FontColorId.HasValue) return null;
                if (Sym3Project == null) return null;
                if (Sym3Project.Colors == null) return null;
                return Sym3Project.Colors.GetById(FontColorId.Value) as IResourceColor;
            }
            set
            {
                if (FontColor != null) FontColor.PropertyChanged -= FontColor_PropertyChanged;
                if (value == null) FontColorId = null; else FontColorId = value.Id;
                NotifyPropertyChanged("FontColor");
                UpdatePreviewWindow();
                if (FontColor != null) FontColor.PropertyChanged += FontColor_PropertyChanged;
            }
        }

        /// <summary>
        /// The header settings mirror the body font settings but have their own backing fields and
        /// XML elements. Clone does not copy them.
        /// </summary>
        [Browsable(false)]
        [Category("Visual")]
        [DisplayName("Header Font Family")]
        [Sym3Templatable(false)]
        public string HeaderFontFamily
        {
            get
            {
                return m_HeaderFontFamily;
            }
            set
            {	// Check to see if the data has changed
                if (value == m_HeaderFontFamily) return;
                m_HeaderFontFamily = value;
                NotifyPropertyChanged("HeaderFontFamily");
                UpdatePreviewWindow();
            }
        }

        /// <summary>
        /// HeaderFontSize is a uint starting at 11 and is saved under HeaderFontSize.
        /// </summary>
        [Browsable(false)]
        [Category("Visual")]
        [DisplayName("Header Font Size")]
        [Sym3Templatable(false)]
        public uint HeaderFontSize
        {
            get
            {
                return m_HeaderFontSize;
            }
            set
            {	// Check to see if the data has changed
                if (value == m_HeaderFontSize) return;
                m_HeaderFontSize = value;
                NotifyPropertyChanged("FontSize");
                UpdatePreviewWindow();
            }
        }

        /// <summary>
        /// The header style is stored as an int like FontStyle, so combined flags survive a save
        /// and load.
        /// </summary>
        [Browsable(false)]
        [Category("Visual")]
        [DisplayName("Header Font Style")]
        [Sym3Templatable(false)]
        public FontStyle HeaderFontStyle
        {
            get
            {
                return m_HeaderFontStyle;
            }
            set
            {	// Check to see if the data has changed
                if (value == m_HeaderFontStyle) return;
                m_HeaderFontStyle = value;
                NotifyPropertyChanged("HeaderFontStyle");
                UpdatePreviewWindow();
            }
        }

        /// <summary>
        /// The header alignment also starts at Left (zero) and is saved as an int.
        /// </summary>
        [Browsable(false)]
        [Category("Visual")]
        [DisplayName("Header Font Alignment")]
        [Sym3Templatable(false)]
        public HorizontalAlignment HeaderFontAlignment
        {
            get
            {
                return m_HeaderFontAlignment;
            }
            set
            {	// Check to see if the data has changed
                if (value == m_HeaderFontAlignment) return;
                m_HeaderFontAlignment = value;
                NotifyPropertyChanged("HeaderFontAlignment");
                UpdatePreviewWindow();
            }
        }

        /// <summary>
        /// HeaderFontColor uses the same lookup-by-id and unsubscribe-then-resubscribe order as
        /// BorderColor, and it is virtual like FontColor.
        /// </summary>
        [Browsable(false)]
        [Category("Visual")]
        [DisplayName("Header Font Color")]
        [Sym3Bindable(false), Sym3Templatable(false)]
        public virtual IResourceColor HeaderFontColor
        {
            get
            {
                if (!HeaderFontColorId.HasValue) return null;
                if (Sym3Project == null) return null;
                if (Sym3Project.Colors == null) return null;
                return Sym3Project.Colors.GetById(HeaderFontColorId.Value) as IResourceColor;
            }
            set
            {
                if (HeaderFontColor != null) HeaderFontColor.PropertyChanged -= HeaderFontColor_PropertyChanged;
                if (value == null) HeaderFontColorId = null; else HeaderFontColorId = value.Id;
                NotifyPropertyChanged("HeaderFontColor");
                UpdatePreviewWindow();
                if (HeaderFontColor != null) HeaderFontColor.PropertyChanged += HeaderFontColor_PropertyChanged;
            }
        }

        /// <summary>
        /// BackgroundColor resolves its id through the project on every read, so it returns null
        /// until Sym3Project and its Colors are available.
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Background Color")]
        public IResourceColor BackgroundColor
        {

            get
            {
                if (!BackgroundColorId.HasValue) return null;
                if (Sym3Project == null) return null;
                if (Sym3Project.Colors == null) return null;
                return Sym3Project.Colors.GetById(BackgroundColorId.Value) as IResourceColor;
            }
            set
            {
                if (BackgroundColor != null) BackgroundColor.PropertyChanged -= BackgroundColor_PropertyChanged;
                if (value == null) BackgroundColorId = null; else BackgroundColorId = value.Id;
                NotifyPropertyChanged("BackgroundColor");
                UpdatePreviewWindow();
                if (BackgroundColor != null) BackgroundColor.PropertyChanged += BackgroundColor_PropertyChanged;
            }
        }

        /// <summary>
        /// The id is saved under the element name HeaderBackgroundColorStartId, which differs from
        /// the property name. ToXmlString and FromXmlString must keep using that same string, or
        /// saved start colors will not load.
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Header Background Start Color")]
        public IResourceColor HeaderBackgroundStartColor
        {
            get
            {
                if (!HeaderBackgroundStartColorId.HasValue) return null;
                if (Sym3Project == null) return null;
                if (Sym3Project.Colors == null) return null;
                return Sym3Project.Colors.GetById(HeaderBackgroundStartColorId.Value) as IResourceColor;
            }
            set
            {
                // The handler hooked here is named with Color before Start, but it raises the
                // HeaderBackgroundStartColor property name.
                if (HeaderBackgroundStartColor != null) HeaderBackgroundStartColor.PropertyChanged -= HeaderBackgroundColorStart_PropertyChanged;
                if (value == null) HeaderBackgroundStartColorId = null; else HeaderBackgroundStartColorId = value.Id;
                NotifyPropertyChanged("HeaderBackgroundStartColor");
                UpdatePreviewWindow();
                if (HeaderBackgroundStartColor != null) HeaderBackgroundStartColor.PropertyChanged += HeaderBackgroundColorStart_PropertyChanged;
            }
        }

        /// <summary>
        /// The end color is saved under HeaderBackgroundColorEndId and is paired with the start
        /// color above.
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Header Background End Color")]
        public IResourceColor HeaderBackgroundEndColor
        {
            get
            {
                if (!HeaderBackgroundEndColorId.HasValue) return null;
                if (Sym3Project == null) return null;
                if (Sym3Project.Colors == null) return null;
                return Sym3Project.Colors.GetById(HeaderBackgroundEndColorId.Value) as IResourceColor;
            }
            set
            {
                if (HeaderBackgroundEndColor != null) HeaderBackgroundEndColor.PropertyChanged -= HeaderBackgroundColorEnd_PropertyChanged;
                if (value == null) HeaderBackgroundEndColorId = null; else HeaderBackgroundEndColorId = value.Id;
                NotifyPropertyChanged("HeaderBackgroundEndColor");
                UpdatePreviewWindow();
                if (HeaderBackgroundEndColor != null) HeaderBackgroundEndColor.PropertyChanged += HeaderBackgroundColorEnd_PropertyChanged;
            }
        }

        #region Backing store
        /// <summary>
        /// These fields start at each enum's zero value until a setter or FromXmlString assigns
        /// them.
        /// </summary>
        private ControlBorderStyle m_borderStyle;
        private FontStyle m_FontStyle;
        private System.Windows.Forms.HorizontalAlignment m_FontAlignment;
        private FontStyle m_HeaderFontStyle;
        private System.Windows.Forms.HorizontalAlignment m_HeaderFontAlignment;
        #endregion
        #endregion
        #endregion

        #region Actions

        /// <summary>
        /// The comparison is by reference, because interfaces cannot overload ==. Assigning null
        /// clears the action, and ToXmlString then writes an empty OnSelectionChangedAction
        /// element.
        /// </summary>
        public IBaseAction OnSelectionChangedAction
        {
            get { return _OnSelectionChangedAction; }
            set
            {
                if (value == _OnSelectionChangedAction) return;
                if (value == null)
                {
                    _OnSelectionChangedAction = null;
                }
                else
                {
                    _OnSelectionChangedAction = value;
                }
                NotifyPropertyChanged("OnSelectionChangedAction");
            }
        }
        #region Backing store
        private IBaseAction _OnSelectionChangedAction;
        #endregion

        #endregion

        #region IStorable Members

        /// <summary>
        /// The raw XML text is wrapped in a helper and passed to the helper overload, so every
        /// entry point shares one loading path.
        /// </summary>
        public override void FromXmlString(string xmlText)
        {
            IToolXmlToObjectHelper helper =
              new ToolXmlToObjectHelper(xmlText);
            FromXmlString(helper);
        }

        /// <summary>
        /// An already parsed element takes the same route through the helper overload.
        /// </summary>
        public override void FromXmlString(XElement rootElement)
        {
            IToolXmlToObjectHelper helper =
              new ToolXmlToObjectHelper(rootElement);
            FromXmlString(helper);
        }

        /// <summary>
        /// Loading writes the backing fields directly, so it raises no notifications, no preview
        /// refreshes and no color subscriptions. Each element is optional and a missing one keeps
        /// the current value; for example, XML without MaxRows leaves the starting value of 1000.
        /// </summary>
        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            if (helper.Exists("Prefilter"))
            {
                // Enums are stored as ints and cast back without a range check, so an unknown
                // number becomes an unnamed enum value.
                _Prefilter = (AlarmDisplayPrefilter)helper.GetInteger("Prefilter");
            }
            if (helper.Exists("CanUserFilter"))
            {
                _CanUserFilter = helper.GetBoolean("CanUserFilter");
            }
            if (helper.Exists("CanUserGroup"))
            {
                _CanUserGroup = helper.GetBoolean("CanUserGroup");
            }
            if (helper.Exists("MaxRows"))
            {
                _MaxRows = helper.GetInteger("MaxRows");
            }
            if (helper.Exists("MaxDays"))
            {
                _MaxDays = helper.GetInteger("MaxDays");
            }
            if (helper.Exists("DateTimeFormat"))
            {
                _DateTimeFormat = helper.GetString("DateTimeFormat");
            }

            // Only the ids are restored. The colors are resolved later by the getters, so an id
            // whose resource is missing from the project reads as null.
            if (helper.Exists("BorderColorId")) BorderColorId = helper.GetGuid("BorderColorId");
            if (helper.Exists("BorderWidth")) m_borderWidth = helper.GetUInteger("BorderWidth");
            if (helper.Exists("BorderStyle")) m_borderStyle = (ControlBorderStyle)helper.GetInteger("BorderStyle");

            // FontFamily property
            if (helper.Exists("FontFamily"))
            {
                m_FontFamily = helper.GetString("FontFamily");
            }
            // FontSize property
            if (helper.Exists("FontSize"))
            {
                m_FontSize = helper.GetUInteger("FontSize");
            }
            // FontStyle property
            if (helper.Exists("FontStyle"))
            {
                m_FontStyle = (FontStyle)helper.GetInteger("FontStyle");
            }
            // FontAlignment property
            if (helper.Exists("FontAlignment"))
            {
                m_FontAlignment = (HorizontalAlignment)helper.GetInteger("FontAlignment");
            }
            // FontColorId property that associates an IResourceColor with this control
            if (helper.Exists("FontColorId")) FontColorId = helper.GetGuid("FontColorId");


            // FontFamily property
            if (helper.Exists("HeaderFontFamily"))
            {
                m_HeaderFontFamily = helper.GetString("HeaderFontFamily");
            }
            // FontSize property
            if (helper.Exists("HeaderFontSize"))
            {
                m_HeaderFontSize = helper.GetUInteger("HeaderFontSize");
            }
            // FontStyle property
            if (helper.Exists("HeaderFontStyle"))
            {
                m_HeaderFontStyle = (FontStyle)helper.GetInteger("HeaderFontStyle");
            }
            // FontAlignment property
            if (helper.Exists("HeaderFontAlignment"))
            {
                m_HeaderFontAlignment = (HorizontalAlignment)helper.GetInteger("HeaderFontAlignment");
            }
            // FontColorId property that associates an IResourceColor with this control
            if (helper.Exists("HeaderFontColorId")) HeaderFontColorId = helper.GetGuid("HeaderFontColorId");

            if (helper.Exists("BackgroundColorId")) BackgroundColorId = helper.GetGuid("BackgroundColorId");
            if (helper.Exists("HeaderBackgroundColorStartId")) HeaderBackgroundStartColorId = helper.GetGuid("HeaderBackgroundColorStartId");
            if (helper.Exists("HeaderBackgroundColorEndId")) HeaderBackgroundEndColorId = helper.GetGuid("HeaderBackgroundColorEndId");

            if (helper.Exists("CustomLayout"))
            {
                _CustomLayout = helper.GetString("CustomLayout");
            }

            // The Actions block carries only the selection-changed action here. An element with no
            // child node, which ToXmlString writes when no action is set, leaves the current
            // action untouched; otherwise Sym3Project must be non-null to rebuild the action.
            var xmllements = helper.GetXElement("Actions");

            if (xmllements != null)
            {
                XElement ActionOnSelectionChanged = xmllements.Element("OnSelectionChangedAction");

                if (ActionOnSelectionChanged != null && ActionOnSelectionChanged.FirstNode != null)
                    _OnSelectionChangedAction = Sym3Project.ActionService.NewActionInstanceFromXML(ActionOnSelectionChanged.FirstNode.ToString());
            }

            // The base loader runs after the alarm-display fields, while ToXmlString writes the
            // base XML first. Each value above is fetched by its element name rather than by
            // position.
            base.FromXmlString(helper);
        }

        public override string ToXmlString()
        {

            // The root element is named by TypeName. The base control's XML is appended first,
            // followed by this control's elements.
            ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper(TypeName);
            helper.AddString(base.ToXmlString());
            // Prefilter property
            helper.AddElement("Prefilter", (int)Prefilter);
            // CanUserFilter property
            helper.AddElement("CanUserFilter", CanUserFilter);
            // CanUserGroup property
            helper.AddElement("CanUserGroup", CanUserGroup);
            // MaxRows property
            helper.AddElement("MaxRows", MaxRows);
            // MaxDays property
            helper.AddElement("MaxDays", MaxDays);
            // DateTimeFormat property
            helper.AddElement("DateTimeFormat", DateTimeFormat);

            // The nullable ids are passed as they are, so an unset color reaches the helper as
            // null.
            helper.AddElement("BorderColorId", BorderColorId);
            helper.AddElement("BorderWidth", BorderWidth);
            helper.AddElement("BorderStyle", (int)BorderStyle);

            helper.AddElement("FontFamily", FontFamily);
            helper.AddElement("FontSize", FontSize);
            helper.AddElement("FontStyle", (int)FontStyle);
            helper.AddElement("FontAlignment", (int)FontAlignment);
            helper.AddElement("FontColorId", FontColorId);

            // HeaderFontFamily property
            helper.AddElement("HeaderFontFamily", HeaderFontFamily);
            // HeaderFontSize property
            helper.AddElement("HeaderFontSize", HeaderFontSize);
            // HeaderFontStyle property
            helper.AddElement("HeaderFontStyle", (int)HeaderFontStyle);
            // HeaderFontAlignment property
            helper.AddElement("HeaderFontAlignment", (int)HeaderFontAlignment);
            // HeaderFontColorId property that associates an IResourceColor with this control
            helper.AddElement("HeaderFontColorId", HeaderFontColorId);

            helper.AddElement("BackgroundColorId", BackgroundColorId);
            helper.AddElement("HeaderBackgroundColorStartId", HeaderBackgroundStartColorId);
            helper.AddElement("HeaderBackgroundColorEndId", HeaderBackgroundEndColorId);

            // CustomLayout goes through AddElementAsData rather than AddElement, unlike the other
            // settings; FromXmlString reads it back with GetString.
            helper.AddElementAsData("CustomLayout", CustomLayout);

            // The Actions block is built from raw strings and is always written, with an empty
            // OnSelectionChangedAction element when no action is set. FromXmlString takes the
            // action's XML from that element's first child node.
            helper.AddString("<Actions>");

            helper.AddString("<OnSelectionChangedAction>");
            if (OnSelectionChangedAction != null)
                helper.AddString(OnSelectionChangedAction.ToXmlString());
            helper.AddString("</OnSelectionChangedAction>");

            helper.AddString("</Actions>");

            return helper.ToString();
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// This handler re-raises a change inside the referenced color resource as a change of this
        /// control's BorderColor, so listeners on the control see edits made to the shared color.
        /// Like the other color handlers, it does not call UpdatePreviewWindow.
        /// </summary>
        private void BorderColor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("BorderColor");
        }

        /// <summary>Event handler for property changes on the font color.</summary>
        private void FontColor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("FontColor");
        }

        /// <summary>
        /// It forwards edits of the header font color resource as a HeaderFontColor change.
        /// </summary>
        private void HeaderFontColor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("HeaderFontColor");
        }

        /// <summary>
        /// It forwards edits of the background color resource as a BackgroundColor change.
        /// </summary>
        private void BackgroundColor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("BackgroundColor");
        }

        /// <summary>
        /// The name raised must match the property, HeaderBackgroundStartColor, even though this
        /// handler's name orders the words differently.
        /// </summary>
        private void HeaderBackgroundColorStart_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("HeaderBackgroundStartColor");
        }

        /// <summary>
        /// It forwards edits of the end color resource under the property name
        /// HeaderBackgroundEndColor.
        /// </summary>
        private void HeaderBackgroundColorEnd_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("HeaderBackgroundEndColor");
        }
        #endregion
    }
}

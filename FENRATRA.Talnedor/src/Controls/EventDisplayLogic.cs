/*
 * Holds a display control's settings: user filter and group flags, a date/time format, border,
 * body font, header font, background colours, a layout string and an action run on selection
 * change. It saves and loads them as XML through the helper types. Colours are kept only as Guid
 * ids and are looked up in the project's colour collection on every read. Each colour setter moves
 * a PropertyChanged subscription from the old colour to the new one, so edits to the colour
 * resource are reported as a change of this control's property. Property setters raise change
 * notifications and mostly refresh the preview, while Clone copies through those setters and
 * FromXmlString writes the backing fields directly.
 */
using FENRATRA.Attributes;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Attributes;
using FENRATRA.Talnedor.Controls;
using FENRATRA.Talnedor.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;

namespace FENRATRA.Talnedor.Controls
{
    using FENRATRA.Talnedor.Properties; // before the namespace FENRATRA.Resources
    /// <summary>
    /// Logic class for the EventDisplay component
    /// </summary>
    [Sym3Control("ControlEventDisplay", "Event Display", "ImageComponentEventDisplay16", "ImageComponentEventDisplay32")]
    [Sym3Templatable(false)]    
    [Sym3Toolbox]
    public class EventDisplayLogic : ControlLogic, IControlEventDisplay
    {
        /// <summary>
        /// Returned by TypeName, which ToXmlString uses as the name of the element it builds; it is
        /// the same text as the first argument of the Sym3Control attribute above.
        /// </summary>
        public const string TYPE_NAME = "ControlEventDisplay";
        public const string DISPLAY_NAME = "Event Display";


        public override string TypeName
        {
            get { return TYPE_NAME; }
        }

        public override string DisplayTypeName
        {
            get { return DISPLAY_NAME; }
        }
        
        /// <summary>
        /// Both images come from the project resources and are typed as object, so callers cast
        /// them to the image type they need.
        /// </summary>
        public override object Image32
        {
            get { return FENRATRA.Talnedor.Properties.Resources.ImageComponentEventDisplay32; }
        }

        public override object Image16
        {
            get { return FENRATRA.Talnedor.Properties.Resources.ImageComponentEventDisplay16; }
        }

        #region vars
        /// <summary>
        /// Set from the DefaultLayoutEventDisplay resource in the constructor, then replaced by the
        /// CustomLayout setter or by a CustomLayout element in loaded XML.
        /// </summary>
        string _CustomLayout;
        private bool _CanUserFilter;
        private bool _CanUserGroup;

        #region border variables
        /// <summary>
        /// Starts at the enum's zero value until it is set or loaded.
        /// </summary>
        ControlBorderStyle m_borderStyle;

        /// <summary>
        /// Only the Guid is kept. The BorderColor getter turns it back into a colour object on
        /// every read, so it sees the project's current colour for that id.
        /// </summary>
        private Guid? BorderColorId { get; set; }
        #endregion

        #region font variables

        private Guid? FontColorId { get; set; }
        private FontStyle m_FontStyle;
        private HorizontalAlignment m_FontAlignment;

        private Guid? HeaderFontColorId { get; set; }
        private FontStyle m_HeaderFontStyle;
        private HorizontalAlignment m_HeaderFontAlignment;

        #endregion
        #region colors

        private Guid? BackgroundColorId { get; set; }
        private Guid? HeaderBackgroundStartColorId { get; set; }
        private Guid? HeaderBackgroundEndColorId { get; set; }

        #endregion

        /// <summary>
        /// Custom .NET format giving a two-digit day, month and year, then the time on a 24-hour
        /// clock with seconds.
        /// </summary>
        private string _DateTimeFormat = "dd/MM/yy HH:mm:ss";

        #endregion

        #region default value variables
        /// <summary>
        /// These starting values stay in effect for any element that loaded XML does not contain,
        /// because FromXmlString only overwrites keys that exist.
        /// </summary>
        uint m_borderWidth = 1;
        uint m_FontSize = 11;
        string m_FontFamily = "Microsoft Sans Serif";
        uint m_HeaderFontSize = 11;
        string m_HeaderFontFamily = "Microsoft Sans Serif";
        
        #endregion

        /// <summary>
        /// Owned by this instance. Clone builds a separate instance from the source's XML, and
        /// FromXmlString builds one from the stored XML.
        /// </summary>
        IBaseAction _OnSelectionChangedAction;
        
        public EventDisplayLogic(IBaseProject project, IWindow window)
            : base(project, window)
        {
            // A new control starts with the layout from the resources, so CustomLayout is never
            // null unless code or XML sets it so.
            _CustomLayout = Resources.DefaultLayoutEventDisplay;
        }

        #region props

        /// <summary>
        /// Runs the base copy first, then copies this control's settings from any source that
        /// implements IControlEventDisplay. It copies the flags, the date format, the three border
        /// settings and the font size and family.
        /// </summary>
        protected override void Clone(IControlLogic sourceComponent)
        {
            base.Clone(sourceComponent);
            // When the source does not implement IControlEventDisplay, as yields null, and only
            // the base class state is copied.
            IControlEventDisplay source = sourceComponent as IControlEventDisplay;

            if (source == null)
                return;

            // Assigning through the properties means each value that differs raises its change
            // notification, and the visual ones also call UpdatePreviewWindow.
            this.CanUserFilter = source.CanUserFilter;
            this.CanUserGroup = source.CanUserGroup;
            this.DateTimeFormat = source.DateTimeFormat;

            // The source getter resolves its colour in the source's project. If that gives null,
            // the setter clears this control's BorderColorId, and otherwise it stores the colour's
            // Id and subscribes to it.
            this.BorderColor = source.BorderColor;
            this.BorderStyle = source.BorderStyle;
            this.BorderWidth = source.BorderWidth;

            this.FontSize = source.FontSize;
            this.FontFamily = source.FontFamily;

            // Writing the source action to XML and reading it back gives the clone its own action
            // object instead of sharing the source's. If the source has no action, the clone keeps
            // whatever action it already had.
            if (source.OnSelectionChangedAction != null)
            {
                this._OnSelectionChangedAction = Sym3Project.ActionService.NewActionInstanceFromXML(source.OnSelectionChangedAction.ToXmlString());
            }
        }
        [Category("Behavior")]
        [DisplayName("User Filtering")]
        [Browsable(true)]
        public bool CanUserFilter
        {
            get { return _CanUserFilter; }
            set
            {
                // Equal values return early, so assigning the current value raises no
                // notification. Unlike most settings, this flag and CanUserGroup do not call
                // UpdatePreviewWindow.
                if (value == _CanUserFilter)
                    return;

                _CanUserFilter = value;
                NotifyPropertyChanged("CanUserFilter");
            }
        }

        [Category("Behavior")]
        [DisplayName("User Grouping")]
        [Browsable(true)]
        public bool CanUserGroup
        {
            get { return _CanUserGroup; }
            set
            {
                if (value == _CanUserGroup)
                    return;

                _CanUserGroup = value;
                NotifyPropertyChanged("CanUserGroup");
            }
        }

        [Category("Visual")]
        [DisplayName("Date Time Format")]
        [Browsable(true)]
        public string DateTimeFormat
        {
            get { return _DateTimeFormat; }
            set
            {
                // String == compares by value, so assigning an equal but different string instance
                // is ignored.
                if (value == _DateTimeFormat)
                    return;

                _DateTimeFormat = value;
                this.NotifyPropertyChanged("DateTimeFormat");
                this.UpdatePreviewWindow();
            }
        }

        #region border props
        [Category("Visual")]
        [DisplayName("Border Color")]
        [Browsable(true)]
        [Sym3Editor("ResourceColorEditor")]
        public IResourceColor BorderColor
        {
            get
            {
                // The getter returns null in four cases: no id is stored, no project, no colour
                // collection, or the id resolves to an object that is not an IResourceColor.
                if (this.BorderColorId == null)
                    return null;

                if (Sym3Project == null)
                    return null;

                if (Sym3Project.Colors == null)
                    return null;

                return Sym3Project.Colors.GetById((Guid)this.BorderColorId) as IResourceColor;
            }
            set
            {
                // The old colour must be unsubscribed before BorderColorId changes, because the
                // getter finds the colour by the id. Once the id is replaced it would return the
                // new colour, and the old handler would stay attached.
                if (BorderColor != null)
                {
                    // Removing with a newly created delegate works because delegates compare equal
                    // when they have the same target and method.
                    BorderColor.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(BorderColor_PropertyChanged);
                }

                if (value == null)
                    this.BorderColorId = null;
                else
                    this.BorderColorId = value.Id;

                // No equality check is made, so assigning the same colour again still notifies and
                // refreshes the preview. Its handler is removed and re-added, leaving one
                // subscription.
                this.NotifyPropertyChanged("BorderColor");
                this.UpdatePreviewWindow();

                // The getter now resolves the new id. A subscription is made only when that colour
                // can be found, so a null value or an id that cannot be found leaves nothing
                // attached.
                if (BorderColor != null)
                {
                    BorderColor.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(BorderColor_PropertyChanged);
                }
            }
        }

        [Category("Visual")]
        [DisplayName("Border Style")]
        [Browsable(true)]
        [DefaultValue(ControlBorderStyle.Rounded)]
        public ControlBorderStyle BorderStyle
        {
            get { return m_borderStyle; }
            set
            {
                if (value == m_borderStyle)
                    return;

                // The value is only stored and reported. Drawing the chosen style is left to
                // whatever reads the property after UpdatePreviewWindow.
                m_borderStyle = value;
                NotifyPropertyChanged("BorderStyle");
                UpdatePreviewWindow();
            }
        }

        [Category("Visual")]
        [DisplayName("Border Width")]
        [Browsable(true)]
        public uint BorderWidth
        {
            get { return m_borderWidth; }
            set
            {
                if (value == m_borderWidth)
                    return;

                // Being a uint, the width cannot be negative, but zero is accepted without any
                // check.
                m_borderWidth = value;

                NotifyPropertyChanged("BorderWidth");
                UpdatePreviewWindow();
            }
        }
        #endregion

        /// <summary>
        /// Browsable(false) hides this from the property grid, so it changes only through code,
        /// Clone of a derived type, or loaded XML. ToXmlString writes it with AddElementAsData.
        /// </summary>
        [Browsable(false)]
        public string CustomLayout
        {
            get { return _CustomLayout; }
            set
            {
                if (value == _CustomLayout)
                    return;

                _CustomLayout = value;
                this.NotifyPropertyChanged("CustomLayout");
                this.UpdatePreviewWindow();
            }
        }

        #region font props
        [Category("Visual")]
        [DisplayName("Font Family")]
        [Sym3Templatable(true)]
        [Browsable(true)]
        public string FontFamily
        {
            // The family name is stored as given; nothing here checks that such a font exists.
            get { return m_FontFamily; }
            set
            {
                if (value == m_FontFamily)
                    return;

                m_FontFamily = value;
                
                this.NotifyPropertyChanged("FontFamily");
                this.UpdatePreviewWindow();
            }
        }

        [Category("Visual")]
        [DisplayName("Font Size")]
        [Sym3Templatable(true)]
        [Browsable(true)]
        public uint FontSize
        {
            get { return m_FontSize; }
            set
            {
                if (value == m_FontSize)
                    return;

                m_FontSize = value;
                NotifyPropertyChanged("FontSize");
                UpdatePreviewWindow();
            }
        }

        [Category("Visual")]
        [DisplayName("Font Style")]
        [Sym3Templatable(true)]
        [Browsable(false)]
        public FontStyle FontStyle
        {
            // Hidden from the property grid but still saved and loaded as an int. Clone does not
            // copy it.
            get { return m_FontStyle; }
            set
            {
                if (value == m_FontStyle)
                    return;

                m_FontStyle = value;
                NotifyPropertyChanged("FontStyle");
                UpdatePreviewWindow();
            }
        }

        [Category("Visual")]
        [DisplayName("Font Alignment")]
        [Sym3Templatable(true)]
        [Browsable(false)]
        public HorizontalAlignment FontAlignment
        {
            get { return m_FontAlignment; }
            set
            {
                if (value == m_FontAlignment)
                    return;

                m_FontAlignment = value;
                NotifyPropertyChanged("FontAlignment");
                UpdatePreviewWindow();
            }
        }

        /// <summary>
        /// Virtual, so a derived control can replace how the body font colour is resolved or
        /// stored. The accessors follow the same id lookup and subscription order as BorderColor.
        /// </summary>
        [Category("Visual")]
        [DisplayName("Font Color")]
        [Sym3Templatable(false)]
        [Sym3Bindable(false)]
        [Browsable(false)]
        public virtual IResourceColor FontColor
        {
            get
            {
                if (this.FontColorId == null)
                    return null;

                if (Sym3Project == null)
                    return null;

                if (Sym3Project.Colors == null)
                    return null;

                return Sym3Project.Colors.GetById((Guid)this.FontColorId) as IResourceColor;
            }
            set
            {
                // Detach from the colour the current FontColorId resolves to before the id
                // changes; see BorderColor for why this order matters.
                if (FontColor != null)
                {
                    FontColor.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(FontColor_PropertyChanged);
                }

                if (value == null)
                    this.FontColorId = null;
                else
                    this.FontColorId = value.Id;

                this.NotifyPropertyChanged("FontColor");
                this.UpdatePreviewWindow();

                if (FontColor != null)
                {
                    FontColor.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(FontColor_PropertyChanged);
                }
            }
        }

        /// <summary>
        /// The header font settings are hidden from the property grid and are not copied by Clone.
        /// They are set through code or loaded from XML.
        /// </summary>
        [Category("Visual")]
        [DisplayName("Header Font Family")]
        [Sym3Templatable(false)]
        [Browsable(false)]
        public string HeaderFontFamily
        {
            get { return m_HeaderFontFamily; }
            set
            {
                if (value == m_HeaderFontFamily)
                    return;

                m_HeaderFontFamily = value;

                this.NotifyPropertyChanged("HeaderFontFamily");
                this.UpdatePreviewWindow();
            }
        }

        [Category("Visual")]
        [DisplayName("Header Font Size")]
        [Sym3Templatable(false)]
        [Browsable(false)]
        public uint HeaderFontSize
        {
            get { return m_HeaderFontSize; }
            set
            {
                if (value == m_HeaderFontSize)
                    return;

                m_HeaderFontSize = value;
                NotifyPropertyChanged("HeaderFontSize");
                UpdatePreviewWindow();
            }
        }

        [Category("Visual")]
        [DisplayName("Header Font Style")]
        [Sym3Templatable(false)]
        [Browsable(false)]
        public FontStyle HeaderFontStyle
        {
            get { return m_HeaderFontStyle; }
            set
            {
                if (value == m_HeaderFontStyle)
                    return;

                m_HeaderFontStyle = value;
                NotifyPropertyChanged("HeaderFontStyle");
                UpdatePreviewWindow();
            }
        }

        [Category("Visual")]
        [DisplayName("Header Font Alignment")]
        [Sym3Templatable(false)]
        [Browsable(false)]
        public HorizontalAlignment HeaderFontAlignment
        {
            get { return m_HeaderFontAlignment; }
            set
            {
                if (value == m_HeaderFontAlignment)
                    return;

                m_HeaderFontAlignment = value;
                NotifyPropertyChanged("HeaderFontAlignment");
                UpdatePreviewWindow();
            }
        }

        [Category("Visual")]
        [DisplayName("Header Font Color")]
        [Sym3Templatable(false)]
        [Sym3Bindable(false)]
        [Browsable(false)]
        public virtual IResourceColor HeaderFontColor
        {
            get
            {
                if (this.HeaderFontColorId == null)
                    return null;

                if (Sym3Project == null)
                    return null;

                if (Sym3Project.Colors == null)
                    return null;

                return Sym3Project.Colors.GetById((Guid)this.HeaderFontColorId) as IResourceColor;
            }
            set
            {
                // As with the other colours, the handler is detached from the old resolved colour
                // before HeaderFontColorId is replaced.
                if (HeaderFontColor != null)
                {
                    HeaderFontColor.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(HeaderFontColor_PropertyChanged);
                }

                if (value == null)
                    this.HeaderFontColorId = null;
                else
                    this.HeaderFontColorId = value.Id;

                this.NotifyPropertyChanged("HeaderFontColor");
                this.UpdatePreviewWindow();

                if (HeaderFontColor != null)
                {
                    HeaderFontColor.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(HeaderFontColor_PropertyChanged);
                }
            }
        }
        #endregion

        #region colors
        /// <summary>
        /// Shown in the property grid, unlike the font colours. It uses the same id lookup and
        /// subscription order as BorderColor.
        /// </summary>
        [Category("Visual")]
        [DisplayName("Background Color")]
        [Browsable(true)]
        public IResourceColor BackgroundColor
        {
            get
            {
                if (this.BackgroundColorId == null)
                    return null;

                if (Sym3Project == null)
                    return null;

                if (Sym3Project.Colors == null)
                    return null;

                return Sym3Project.Colors.GetById((Guid)this.BackgroundColorId) as IResourceColor;
            }
            set
            {
                if (BackgroundColor != null)
                {
                    BackgroundColor.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(BackgroundColor_PropertyChanged);
                }

                if (value == null)
                    this.BackgroundColorId = null;
                else
                    this.BackgroundColorId = value.Id;

                this.NotifyPropertyChanged("BackgroundColor");
                this.UpdatePreviewWindow();

                if (BackgroundColor != null)
                {
                    BackgroundColor.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(BackgroundColor_PropertyChanged);
                }
            }
        }

        [Category("Visual")]
        [DisplayName("Header Background Start Color")]
        [Browsable(true)]
        public IResourceColor HeaderBackgroundStartColor
        {
            get
            {
                if (this.HeaderBackgroundStartColorId == null)
                    return null;

                if (Sym3Project == null)
                    return null;

                if (Sym3Project.Colors == null)
                    return null;

                return Sym3Project.Colors.GetById((Guid)this.HeaderBackgroundStartColorId) as IResourceColor;
            }
            set
            {
                if (HeaderBackgroundStartColor != null)
                {
                    // The handler's name differs from the property's, but it raises
                    // HeaderBackgroundStartColor, so listeners see the property name.
                    HeaderBackgroundStartColor.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(HeaderBackgroundColorStart_PropertyChanged);
                }

                if (value == null)
                    this.HeaderBackgroundStartColorId = null;
                else
                    this.HeaderBackgroundStartColorId = value.Id;

                this.NotifyPropertyChanged("HeaderBackgroundStartColor");
                this.UpdatePreviewWindow();

                if (HeaderBackgroundStartColor != null)
                {
                    HeaderBackgroundStartColor.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(HeaderBackgroundColorStart_PropertyChanged);
                }
            }
        }

        [Category("Visual")]
        [DisplayName("Header Background End Color")]
        [Browsable(true)]
        public IResourceColor HeaderBackgroundEndColor
        {
            get
            {
                if (this.HeaderBackgroundEndColorId == null)
                    return null;

                if (Sym3Project == null)
                    return null;

                if (Sym3Project.Colors == null)
                    return null;

                return Sym3Project.Colors.GetById((Guid)this.HeaderBackgroundEndColorId) as IResourceColor;
            }
            set
            {
                if (HeaderBackgroundEndColor != null)
                {
                    // The end colour follows the same pattern: detach from the old colour, replace
                    // the id, notify, then attach to the newly resolved colour.
                    HeaderBackgroundEndColor.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(HeaderBackgroundColorEnd_PropertyChanged);
                }

                if (value == null)
                    this.HeaderBackgroundEndColorId = null;
                else
                    this.HeaderBackgroundEndColorId = value.Id;

                this.NotifyPropertyChanged("HeaderBackgroundEndColor");
                this.UpdatePreviewWindow();

                if (HeaderBackgroundEndColor != null)
                {
                    HeaderBackgroundEndColor.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(HeaderBackgroundColorEnd_PropertyChanged);
                }
            }
        }
        #endregion
        #region actions
        /// <summary>
        /// Compares by reference only. It raises a notification but does not call
        /// UpdatePreviewWindow. Clone and FromXmlString set the backing field directly and skip
        /// this setter and its notification.
        /// </summary>
        public IBaseAction OnSelectionChangedAction
        {
            get { return _OnSelectionChangedAction; }
            set
            {
                if (value == _OnSelectionChangedAction)
                    return;

                if (value == null)
                {
                    _OnSelectionChangedAction = null;
                }
                else
                {
                    _OnSelectionChangedAction = (IBaseAction)value;
                }

                NotifyPropertyChanged("OnSelectionChangedAction");
            }
        }

        #endregion
        #endregion

        #region methods

        #region read/write
        /// <summary>
        /// Wraps the raw text in a helper and passes it to the helper overload, which does the
        /// actual reading.
        /// </summary>
        public override void FromXmlString(string xmlText)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            this.FromXmlString(helper);
        }

        /// <summary>
        /// Same as the string overload, but it starts from an element that has already been parsed.
        /// </summary>
        public override void FromXmlString(XElement rootElement)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);
            this.FromXmlString(helper);
        }

        /// <summary>
        /// Each key is read only when it is present, so older or partial XML keeps the defaults or
        /// current values for the rest. Values go straight into the backing fields, so no change
        /// notifications or preview refreshes happen during loading.
        /// </summary>
        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            if (helper.Exists("CanUserFilter"))
            {
                _CanUserFilter = helper.GetBoolean("CanUserFilter");
            }
            if (helper.Exists("CanUserGroup"))
            {
                _CanUserGroup = helper.GetBoolean("CanUserGroup");
            }
            if (helper.Exists("DateTimeFormat"))
            {
                _DateTimeFormat = helper.GetString("DateTimeFormat");
            }
            #region border
            // Only the id is restored, and no PropertyChanged handler is attached to the colour
            // here. Forwarding of colour edits starts once the BorderColor setter is used.
            if (helper.Exists("BorderColorId"))
            {
                this.BorderColorId = helper.GetGuid("BorderColorId");
            }
            if (helper.Exists("BorderWidth"))
            {
                m_borderWidth = helper.GetUInteger("BorderWidth");
            }
            if (helper.Exists("BorderStyle"))
            {
                // Enums are stored as their int values, matching the int casts in ToXmlString. An
                // int with no named member is still cast without a check.
                m_borderStyle = (ControlBorderStyle)helper.GetInteger("BorderStyle");
            }
            #endregion
            #region font
            if (helper.Exists("FontFamily"))
            {
                m_FontFamily = helper.GetString("FontFamily");
            }
            if (helper.Exists("FontSize"))
            {
                m_FontSize = helper.GetUInteger("FontSize");
            }
            if (helper.Exists("FontStyle"))
            {
                m_FontStyle = (FontStyle)helper.GetInteger("FontStyle");
            }
            if (helper.Exists("FontAlignment"))
            {
                m_FontAlignment = (HorizontalAlignment)helper.GetInteger("FontAlignment");
            }
            if (helper.Exists("FontColorId"))
            {
                this.FontColorId = helper.GetGuid("FontColorId");
            }
            
            if (helper.Exists("HeaderFontFamily"))
            {
                m_HeaderFontFamily = helper.GetString("HeaderFontFamily");
            }
            if (helper.Exists("HeaderFontSize"))
            {
                m_HeaderFontSize = helper.GetUInteger("HeaderFontSize");
            }
            if (helper.Exists("HeaderFontStyle"))
            {
                m_HeaderFontStyle = (FontStyle)helper.GetInteger("HeaderFontStyle");
            }
            if (helper.Exists("HeaderFontAlignment"))
            {
                m_HeaderFontAlignment = (HorizontalAlignment)helper.GetInteger("HeaderFontAlignment");
            }
            if (helper.Exists("HeaderFontColorId"))
            {
                this.HeaderFontColorId = helper.GetGuid("HeaderFontColorId");
            }
            #endregion
            #region colors
            if (helper.Exists("BackgroundColorId"))
            {
                this.BackgroundColorId = helper.GetGuid("BackgroundColorId");
            }
            // The XML key is HeaderBackgroundColorStartId, not the property's name; it must stay
            // in step with the key ToXmlString writes.
            if (helper.Exists("HeaderBackgroundColorStartId"))
            {
                this.HeaderBackgroundStartColorId = helper.GetGuid("HeaderBackgroundColorStartId");
            }
            if (helper.Exists("HeaderBackgroundColorEndId"))
            {
                this.HeaderBackgroundEndColorId = helper.GetGuid("HeaderBackgroundColorEndId");
            }
            #endregion
            if (helper.Exists("CustomLayout"))
            {
                _CustomLayout = helper.GetString("CustomLayout");
            }

            // ToXmlString always writes an Actions element. The selection action's XML is the
            // first child node of its OnSelectionChangedAction element.
            XElement actionsElement = helper.GetXElement("Actions");

            if (actionsElement != null)
            {
                XElement onCheckElement = actionsElement.Element("OnSelectionChangedAction");
              
                // When no action was saved, the element is empty, FirstNode is null, and the
                // current action is left unchanged. Building an action needs Sym3Project and its
                // ActionService.
                if (onCheckElement.FirstNode != null)
                    _OnSelectionChangedAction = Sym3Project.ActionService.NewActionInstanceFromXML(onCheckElement.FirstNode.ToString());

            }
            // The base class reads its own settings last, from the same helper.
            base.FromXmlString(helper);
        }

        /// <summary>
        /// Builds one element named after TypeName. It holds the base class XML first, then every
        /// setting under the same keys FromXmlString reads.
        /// </summary>
        public override string ToXmlString()
        {
            var returnText = new ToolXmlFormatterHelper(this.TypeName);
            // The base XML is embedded as text, so base and derived elements share one root
            // element.
            returnText.AddString(base.ToXmlString());

            returnText.AddElement("CanUserFilter", CanUserFilter);
            returnText.AddElement("CanUserGroup", CanUserGroup);
            returnText.AddElement("DateTimeFormat", DateTimeFormat);
            #region border
            // The nullable id is passed as is, which matches FromXmlString reading it back with
            // GetGuid.
            returnText.AddElement("BorderColorId", BorderColorId);
            returnText.AddElement("BorderWidth", BorderWidth);
            // Enums are written as ints so FromXmlString can restore them with GetInteger and a
            // cast.
            returnText.AddElement("BorderStyle", (int)BorderStyle);
            #endregion
            #region font
            returnText.AddElement("FontFamily", FontFamily);
            returnText.AddElement("FontSize", FontSize);
            returnText.AddElement("FontStyle", (int)FontStyle);
            returnText.AddElement("FontAlignment", (int)FontAlignment);
            returnText.AddElement("FontColorId", FontColorId);

            returnText.AddElement("HeaderFontFamily", HeaderFontFamily);
            returnText.AddElement("HeaderFontSize", HeaderFontSize);
            returnText.AddElement("HeaderFontStyle", (int)HeaderFontStyle);
            returnText.AddElement("HeaderFontAlignment", (int)HeaderFontAlignment);
            returnText.AddElement("HeaderFontColorId", HeaderFontColorId);
            #endregion
            #region colors
            returnText.AddElement("BackgroundColorId", BackgroundColorId);
            returnText.AddElement("HeaderBackgroundColorStartId", HeaderBackgroundStartColorId);
            returnText.AddElement("HeaderBackgroundColorEndId", HeaderBackgroundEndColorId);
            #endregion
            // The layout is the only value written with AddElementAsData, and FromXmlString reads
            // it back with GetString.
            returnText.AddElementAsData("CustomLayout", CustomLayout);

            // The Actions block is built from raw strings. The action's own XML is nested inside
            // OnSelectionChangedAction, and the element is left empty when there is no action.
            returnText.AddString("<Actions>");
            returnText.AddString("<OnSelectionChangedAction>");
            if (OnSelectionChangedAction != null)
            returnText.AddString(OnSelectionChangedAction.ToXmlString());
            returnText.AddString("</OnSelectionChangedAction>");
            returnText.AddString("</Actions>");
           
            return returnText.ToString();
        }
        #endregion

        #region event handling

        /// <summary>
        /// Each handler reports a change in the linked colour resource as a change of this
        /// control's property. None of the handlers calls UpdatePreviewWindow.
        /// </summary>
        void BorderColor_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.NotifyPropertyChanged("BorderColor");
        }

        void FontColor_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.NotifyPropertyChanged("FontColor");
        }

        void HeaderFontColor_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.NotifyPropertyChanged("HeaderFontColor");
        }

        void BackgroundColor_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.NotifyPropertyChanged("BackgroundColor");
        }

        /// <summary>
        /// Raises the property name HeaderBackgroundStartColor, which is not this handler's name,
        /// so listeners matching by property name react.
        /// </summary>
        void HeaderBackgroundColorStart_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.NotifyPropertyChanged("HeaderBackgroundStartColor");
        }

        void HeaderBackgroundColorEnd_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.NotifyPropertyChanged("HeaderBackgroundEndColor");
        }
        #endregion

        #endregion
    }
}

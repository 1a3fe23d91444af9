/*
 * Holds the designer-side model of a two-state button control: a type, an Active flag, two
 * parallel sets of appearance settings (Active and Inactive), one action per state, click-log
 * settings and a permission list. Colour and image settings are stored only as nullable Guids and
 * resolved against the project's Colors and Images collections on every read. The colour and image
 * setters attach a handler to the resolved resource, so edits to that resource re-raise this
 * control's notification. Most setters skip unchanged values and otherwise raise
 * NotifyPropertyChanged, then UpdatePreviewWindow. ToXmlString and the three FromXmlString
 * overloads write and read the same element names, and the string overload first rewrites files of
 * project version 1 or lower through FromXmlStringV0 and its converters. Clone copies the type,
 * both appearance sets, the permissions and the actions from another IControlButton.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Attributes;
using FENRATRA.Talnedor.Converters;
using FENRATRA.Talnedor.Properties;


namespace FENRATRA.Talnedor.Controls
{
    using FENRATRA.Talnedor.Properties; // before the namespace FENRATRA.Resources
    /// <summary>
    /// Registers the class under TYPE_NAME and DISPLAY_NAME with two toolbox image resource names.
    /// Image16 and Image32 below use the same resources, so renaming one of them means changing
    /// both places.
    /// </summary>
    [Sym3Control(TYPE_NAME, DISPLAY_NAME, "ImageComponentButton16", "ImageComponentButton32")]
    [Sym3Templatable]
    [Sym3Toolbox]
    public class ButtonLogic : ControlLogic, IControlButton
    {

        #region PUBLICS

        /// <summary>
        /// The name of the type, jsut like the tool type is added to tool in the xml whne the WindowName is written.
        /// </summary>
        public const string TYPE_NAME = "ControlButton";

        /// <summary>
        /// The human name of the type. This will be displayed in the title bar of the designer and in the tool box.
        /// </summary>
        public const string DISPLAY_NAME = "Button";

        /// <summary>
        /// Gets the type name.
        /// </summary>
        /// <returns>TypeName</returns>
        public override string TypeName => TYPE_NAME;

        /// <summary>
        /// Gets the display type name.
        /// </summary>
        /// <returns>DisplayTypeName</returns>
        public override string DisplayTypeName => DISPLAY_NAME;

        /// <summary>
        /// Gets the image 32.
        /// </summary>
        /// <returns>The image that will be displayed in the toolbox</returns>
        public override object Image32 => Resources.ImageComponentButton32;

        /// <summary>
        /// Gets the image 16.
        /// </summary>
        /// <returns>The image that will be displayed in the "Add Tool to Window" dialog</returns>
        public override object Image16 => Resources.ImageComponentButton16;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ButtonLogic"/> class.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="window">The window.</param>
        public ButtonLogic(IBaseProject project, IWindow window)
            : base(project, window)
        {
            // The permission set is created here, before anything else runs, because the
            // Permissions property, FromXmlString and FromXmlStringV0 all go through
            // PermissionSet.Permissions and would throw on a null set. Clone later replaces this
            // instance instead of filling it.
            PermissionSet = new PermissionSet();

        }


        /// <summary>
        /// Clones the specified source component into this component, without copying the BaseObject attributes.
        /// BaseObject attributes must be changed manually or copied from the source.
        /// </summary>
        /// <param name="sourceComponent">The source.</param>
        protected override void Clone(IControlLogic sourceComponent)
        {
            //Clone all properties in the base component.
            base.Clone(sourceComponent);

            // A source that is not an IControlButton is cloned only through base.Clone. The
            // as-cast then gives null and every button-specific setting keeps its current value.
            var sourceButton = sourceComponent as IControlButton;
            if (sourceButton == null) return;
                
            // Each assignment goes through the public setter. For the value-type settings this
            // means an unchanged value is skipped, and a changed one raises a notification and
            // refreshes the preview, once per property copied.
            ButtonType = sourceButton.ButtonType;
            ActiveText = sourceButton.ActiveText;
            ActiveRadius = sourceButton.ActiveRadius;
            ActiveBorderColor = sourceButton.ActiveBorderColor;
            ActiveBorderWidth = sourceButton.ActiveBorderWidth;
            ActiveBorderStyle = sourceButton.ActiveBorderStyle;
            ActiveShadowColor = sourceButton.ActiveShadowColor;
            ActiveShadowDistance = sourceButton.ActiveShadowDistance;
            // Colours and images are copied as resolved resources. The source getter looks its
            // Guid up in its own project, and the target setter stores that resource's Id. If the
            // source lookup gives null, for example because its Id no longer resolves, the
            // target's Id is cleared as well.
            ActiveBackgroundColorStart = sourceButton.ActiveBackgroundColorStart;
            ActiveBackgroundColorEnd = sourceButton.ActiveBackgroundColorEnd;
            ActiveGradientMode = sourceButton.ActiveGradientMode;
            ActiveBackgroundImage = sourceButton.ActiveBackgroundImage;
            ActiveBackgroundImageWrapMode = sourceButton.ActiveBackgroundImageWrapMode;
            ActiveFontFamily = sourceButton.ActiveFontFamily;
            ActiveFontSize = sourceButton.ActiveFontSize;
            ActiveFontStyle = sourceButton.ActiveFontStyle;
            ActiveFontAlignment = sourceButton.ActiveFontAlignment;
            ActiveFontColor = sourceButton.ActiveFontColor;

            // The Inactive block mirrors the Active block one line for one line. A setting added
            // to one state needs matching lines here, in ToXmlString and in FromXmlString.
            InactiveText = sourceButton.InactiveText;               
            InactiveRadius = sourceButton.InactiveRadius;
            InactiveBorderColor = sourceButton.InactiveBorderColor;
            InactiveBorderWidth = sourceButton.InactiveBorderWidth;
            InactiveBorderStyle = sourceButton.InactiveBorderStyle;
            InactiveShadowColor = sourceButton.InactiveShadowColor;
            InactiveShadowDistance = sourceButton.InactiveShadowDistance;
            InactiveBackgroundColorStart = sourceButton.InactiveBackgroundColorStart;
            InactiveBackgroundColorEnd = sourceButton.InactiveBackgroundColorEnd;
            InactiveGradientMode = sourceButton.InactiveGradientMode;
            InactiveBackgroundImage = sourceButton.InactiveBackgroundImage;
            InactiveBackgroundImageWrapMode = sourceButton.InactiveBackgroundImageWrapMode;
            InactiveFontFamily = sourceButton.InactiveFontFamily;
            InactiveFontSize = sourceButton.InactiveFontSize;
            InactiveFontStyle = sourceButton.InactiveFontStyle;
            InactiveFontAlignment = sourceButton.InactiveFontAlignment;
            InactiveFontColor = sourceButton.InactiveFontColor;

            // Replaces the set created in the constructor with a new one built from the source's
            // Permissions. The target therefore does not keep its earlier permissions alongside
            // the source's.
            PermissionSet = new PermissionSet(sourceButton.Permissions);

            // Actions are not assigned by reference. Each one is serialised with ToXmlString and
            // passed through a separate NewActionInstanceFromXML call, so the clone's action is
            // built from the same XML. A null source action leaves the target's current action as
            // it was.
            if (sourceButton.OnActiveAction != null)
                OnActiveAction = Sym3Project.ActionService.NewActionInstanceFromXML(sourceButton.OnActiveAction.ToXmlString());
            if (sourceButton.OnInactiveAction != null)
                OnInactiveAction = Sym3Project.ActionService.NewActionInstanceFromXML(sourceButton.OnInactiveAction.ToXmlString());

        }
        #region PROPERTIES        
        #region GENERAL PROPERTIES Group        
        /// <summary>
        /// Gets or sets the ctrl type.
        /// </summary>
        /// <returns>The CtrlType.</returns>
        [Browsable(true), Category("General"), DisplayName("Type")]
        [Sym3Templatable(true)]
        public ButtonType ButtonType
        {
            get
            {
                return m_buttonType;
            }

            // Setters of this shape compare first, so assigning the current value raises nothing.
            // A new value raises the notification before the preview refresh, so listeners already
            // see the new value when the preview redraws.
            set
            {
                // no change then return nothing
                if (value == m_buttonType) return;

                m_buttonType = value;              
                NotifyPropertyChanged("ButtonType");
                UpdatePreviewWindow();
            }
        }

        /// <summary>
        /// Backing field for Active. Its default is false, and no setter other than Active writes
        /// it.
        /// </summary>
        private bool _Active;

        /// <summary>
        ///  Gets or sets the Active.
        /// </summary>
        [Browsable(true), Category("General"), DisplayName("Active")]
        [Sym3Bindable()]
        public bool Active 
        {
            get { return _Active; }
            // Unlike the appearance setters, this one has no equality check and does not refresh
            // the preview. Every assignment, even of the value already held, raises a
            // notification.
            set { 
                _Active = value;
                NotifyPropertyChanged("Active");
            }
        }

        #region Active         

        /// <summary>
        /// Gets or sets the Active text.
        /// </summary>
        /// <returns>The ActiveText.</returns>
        [Browsable(true), Category("General"), DisplayName("Active Text")]
        [Sym3Bindable(true), Sym3Templatable(true)]
        public string ActiveText
        {
            get
            {
                return m_activeText;
            }

            // String equality is by value, so an equal string from another source counts as no
            // change. Null and the empty string are different values here, and switching between
            // them notifies.
            set
            {
                // no change then return nothing
                if (value == m_activeText) return;

                m_activeText = value;
                NotifyPropertyChanged("ActiveText");
                UpdatePreviewWindow();
            }
        }

        /// <summary>
        /// Gets or sets the Active radius.
        /// </summary>
        /// <returns>The ActiveRadius.</returns>
        [Browsable(true), Category("Visual"), DisplayName("Active Radius")]
        [Sym3Templatable(true)]
        public uint ActiveRadius
        {
            get
            {
                return m_activeRadius;
            }

            // The uint type keeps the radius non-negative. A new button starts at 2 from
            // m_activeRadius.
            set
            {
                // no change then return nothing
                if (value == m_activeRadius) return;

                m_activeRadius = value;                
                NotifyPropertyChanged("ActiveRadius");
                UpdatePreviewWindow();
            }
        }


        /// <summary>
        /// Gets or sets the Active back color start.
        /// </summary>
        /// <returns>The ActiveBackgroundColorStart.</returns>
        [Browsable(true), Category("Visual"), DisplayName("Active Background Color Start")]
        [Sym3Bindable(true), Sym3Templatable(true)]
        public IResourceColor ActiveBackgroundColorStart
        {
            // The Guid is resolved on every read rather than cached. The getter returns null when
            // there is no Id, no project, no colour collection, or when GetById returns something
            // that is not an IResourceColor. An Id that cannot be resolved still reads as null
            // while the Id itself stays stored and is saved again.
            get {
                if (!ActiveBackgroundColorStartId.HasValue)
                    return null;

                if (Sym3Project == null)
                    return null;

                if (Sym3Project.Colors == null)
                    return null;

                return Sym3Project.Colors.GetById(ActiveBackgroundColorStartId.Value) as IResourceColor;
            }
            // Order matters: the handler is detached from the resource the old Id resolves to
            // before the Id changes, because afterwards the getter would resolve the new resource.
            // It is then attached to the new resource, so edits to that project colour re-raise
            // ActiveBackgroundColorStart. With no equality check, assigning the same colour
            // detaches, re-attaches and still notifies.
            set
            {
                if (ActiveBackgroundColorStart != null)
                    ActiveBackgroundColorStart.PropertyChanged -= ActiveBackgroundColorStart_PropertyChanged;
                // Assigning null clears the Id, after which the getter returns null and no handler
                // is attached.
                if (value == null)
                    ActiveBackgroundColorStartId = null;
                else
                    ActiveBackgroundColorStartId = value.Id;
                NotifyPropertyChanged("ActiveBackgroundColorStart");
                UpdatePreviewWindow();
                if (ActiveBackgroundColorStart != null)
                    ActiveBackgroundColorStart.PropertyChanged += ActiveBackgroundColorStart_PropertyChanged;
            }
        }

        /// <summary>
        /// Gets or sets the Active background color end.
        /// </summary>
        /// <returns>The ActiveBackgroundColorEnd.</returns>
        [Browsable(true), Category("Visual"), DisplayName("Active Background Color End")]
        [Sym3Bindable(true), Sym3Templatable(true)]
        public IResourceColor ActiveBackgroundColorEnd
        {
            // Same four-step lookup as the start colour, keyed by ActiveBackgroundColorEndId.
            get {
                if (!ActiveBackgroundColorEndId.HasValue)
                    return null;

                if (Sym3Project == null)
                    return null;

                if (Sym3Project.Colors == null)
                    return null;

                return Sym3Project.Colors.GetById(ActiveBackgroundColorEndId.Value) as IResourceColor;
            }
            set
            {
                // Detach, store the Id, notify, refresh the preview, then attach to the newly
                // resolved colour, in the same order as the start-colour setter.
                if (ActiveBackgroundColorEnd != null)
                    ActiveBackgroundColorEnd.PropertyChanged -= ActiveBackgroundColorEnd_PropertyChanged;
                if (value == null)
                    ActiveBackgroundColorEndId = null;
                else
                    ActiveBackgroundColorEndId = value.Id;
                NotifyPropertyChanged("ActiveBackgroundColorEnd");
                UpdatePreviewWindow();
                if (ActiveBackgroundColorEnd != null)
                    ActiveBackgroundColorEnd.PropertyChanged += ActiveBackgroundColorEnd_PropertyChanged;
            }
        }

        /// <summary>
        /// Gets or sets the Active background image.
        /// </summary>
        /// <returns>The ActiveBackgroundImage.</returns>
        [Browsable(true), Category("Visual"), DisplayName("Active Background Image")]
        [Sym3Bindable(true), Sym3Templatable(true)]
        public IResourceImage ActiveBackgroundImage
        {
            // Resolves through the project's Images collection instead of Colors, and yields null
            // in the same four cases.
            get {
                if (!ActiveBackgroundImageId.HasValue)
                    return null;

                if (Sym3Project == null)
                    return null;

                if (Sym3Project.Images == null)
                    return null;

                return Sym3Project.Images.GetById(ActiveBackgroundImageId.Value) as IResourceImage;
            }
            set
            {
                // Only the resource's Id is kept, so the image object itself is not held by this
                // control between reads.
                if (value == null)
                    ActiveBackgroundImageId = null;
                else
                    ActiveBackgroundImageId = value.Id;
                NotifyPropertyChanged("ActiveBackgroundImage");
                UpdatePreviewWindow();
                // After the notification and preview refresh, an anonymous handler is attached to
                // the resolved image so its own changes re-raise ActiveBackgroundImage. That
                // handler only notifies and does not call UpdatePreviewWindow.
                if (ActiveBackgroundImage != null)
                    ActiveBackgroundImage.PropertyChanged +=
                        (s, e) => { NotifyPropertyChanged("ActiveBackgroundImage"); };
            }
        }

        /// <summary>
        /// Gets or sets the active background image layout.
        /// </summary>
        /// <returns>The ActiveBackgroundImageWrapMode.</returns>
        [Browsable(true), Category("Visual"), DisplayName("Active Background Image Layout")]
        [Sym3Templatable(true)]
        public ControlImageWrapMode ActiveBackgroundImageWrapMode
        {
            get
            {
                return m_activeBackImageWrapMode;
            }

            // Saved and loaded under the element name ActiveBackgroundImageLayout rather than the
            // property name, in both ToXmlString and FromXmlString.
            set
            {
                // no change then return nothing
                if (value == m_activeBackImageWrapMode) return;

                m_activeBackImageWrapMode = value;
                NotifyPropertyChanged("ActiveBackgroundImageWrapMode");
                UpdatePreviewWindow();
            }
        }

        /// <summary>
        /// Gets or sets the active gradient direction.
        /// </summary>
        /// <returns>The m_activeGradientMode.</returns>
        [Browsable(true), Category("Visual"), DisplayName("Active Gradient Mode")]
        [Sym3Templatable(true)]
        public ControlGradientStyle ActiveGradientMode
        {
            get
            {
                return m_activeGradientMode;
            }

            // A new button starts with ControlGradientStyle.Vertical through the field
            // initializer.
            set
            {
                // no change then return nothing
                if (value == m_activeGradientMode) return;

                m_activeGradientMode = value;
                NotifyPropertyChanged("ActiveGradientMode");
                UpdatePreviewWindow();
            }
        }

        /// <summary>
        /// Gets or sets the Active border color.
        /// </summary>
        /// <returns>The m_activeBorderColor.</returns>
        [Browsable(true), Category("Visual"), DisplayName("Active Border Color")]
        [Sym3Bindable(true), Sym3Templatable(true)]
        public IResourceColor ActiveBorderColor
        {
            // Border colour resolution works like the background colours, keyed by
            // ActiveBorderColorId.
            get {
                if (!ActiveBorderColorId.HasValue)
                    return null;

                if (Sym3Project == null)
                    return null;

                if (Sym3Project.Colors == null)
                    return null;

                return Sym3Project.Colors.GetById(ActiveBorderColorId.Value) as IResourceColor;
            }
            set
            {
                // The detach has to run while ActiveBorderColorId still holds the old Id, so that
                // the handler is removed from the same resource it was added to.
                if (ActiveBorderColor != null)
                    ActiveBorderColor.PropertyChanged -= ActiveBorderColor_PropertyChanged;
                if (value == null)
                    ActiveBorderColorId = null;
                else
                    ActiveBorderColorId = value.Id;
                NotifyPropertyChanged("ActiveBorderColor");
                UpdatePreviewWindow();
                if (ActiveBorderColor != null)
                    ActiveBorderColor.PropertyChanged += ActiveBorderColor_PropertyChanged;
            }
        }

        /// <summary>
        /// Gets or sets the Active border type.
        /// </summary>
        /// <returns>The m_activeBorderType.</returns>
        [Browsable(true), Category("Visual"), DisplayName("Active Border Style")]
        [Sym3Templatable(true)]
        public ControlBorderStyle ActiveBorderStyle
        {
            get
            {
                return m_activeBorderStyle;
            }

            // An unnamed integer cast to ControlBorderStyle by the loader passes through here
            // unchanged, because the setter compares values and performs no range check.
            set
            {
                // no change then return nothing
                if (value == m_activeBorderStyle) return;

                m_activeBorderStyle = value;
                
                NotifyPropertyChanged("ActiveBorderStyle");
                UpdatePreviewWindow();
            }
        }

        /// <summary>
        /// Gets or sets the Active border width.
        /// </summary>
        /// <returns>The m_activeBorderWidth.</returns>
        [Browsable(true), Category("Visual"), DisplayName("Active Border Width")]
        [Sym3Templatable(true)]
        public uint ActiveBorderWidth
        {
            get
            {
                return m_activeBorderWidth;
            }

            // Saved as the raw uint and read back with GetUInteger, then cast to uint. A new
            // button starts at 1.
            set
            {
                // no change then return nothing
                if (value == m_activeBorderWidth) return;

                m_activeBorderWidth = value;
               
                NotifyPropertyChanged("ActiveBorderWidth");
                UpdatePreviewWindow();
            }
        }

        /// <summary>
        /// Gets or sets the Active shadow color.
        /// </summary>
        /// <returns>The m_activeShadowColor.</returns>
        [Browsable(true), Category("Visual"), DisplayName("Active Shadow Color")]
        [Sym3Bindable(true), Sym3Templatable(true)]
        public IResourceColor ActiveShadowColor
        {
            // Shadow colour resolution works like the other colours, keyed by ActiveShadowColorId.
            get {
                if (!ActiveShadowColorId.HasValue)
                    return null;

                if (Sym3Project == null)
                    return null;

                if (Sym3Project.Colors == null)
                    return null;

                return Sym3Project.Colors.GetById(ActiveShadowColorId.Value) as IResourceColor;
            }
            set
            {
                // Same detach, store, notify, refresh, attach order as the other colour setters.
                if (ActiveShadowColor != null)
                    ActiveShadowColor.PropertyChanged -= ActiveShadowColor_PropertyChanged;
                if (value == null)
                    ActiveShadowColorId = null;
                else
                    ActiveShadowColorId = value.Id;
                NotifyPropertyChanged("ActiveShadowColor");
                UpdatePreviewWindow();
                if (ActiveShadowColor != null)
                    ActiveShadowColor.PropertyChanged += ActiveShadowColor_PropertyChanged;
            }
        }

        /// <summary>
        /// Gets or sets the Active shadow distance.
        /// </summary>
        /// <returns>The m_activeShadowType.</returns>
        [Browsable(true), Category("Visual"), DisplayName("Active Shadow Distance")]
        [Sym3Templatable(true)]
        public uint ActiveShadowDistance
        {
            get
            {
                return m_activeShadowDistance;
            }

            // The default distance is 0 from m_activeShadowDistance. The value is compared as a
            // uint, so any change, however small, notifies.
            set
            {
                // no change then return nothing
                if (value == m_activeShadowDistance) return;

                m_activeShadowDistance = value;                
                NotifyPropertyChanged("ActiveShadowDistance");
                UpdatePreviewWindow();
            }
        }


        /// <summary>
        /// Gets or sets the Active font family.
        /// </summary>
        /// <returns>The m_activeFontFamily.</returns>
        [Browsable(true), Category("Visual"), DisplayName("Active Font Family")]
        [Sym3Templatable(true)]
        public string ActiveFontFamily
        {
            get
            {
                return m_activeFontFamily;
            }

            // Stored as a plain family-name string, Arial by default. Nothing here checks that the
            // family is installed.
            set
            {
                // no change then return nothing
                if (value == m_activeFontFamily) return;

                m_activeFontFamily = value;
               
                NotifyPropertyChanged("ActiveFontFamily");
                UpdatePreviewWindow();
            }
        }

        /// <summary>
        /// Gets or sets the Active font size.
        /// </summary>
        /// <returns>The m_activeFontSize.</returns>
        [Browsable(true), Category("Visual"), DisplayName("Active Font Size")]
        [Sym3Templatable(true)]
        public uint ActiveFontSize
        {
            get
            {
                return m_activeFontSize;
            }

            set
            {
                // no change then return nothing
                if (value == m_activeFontSize) return;

                m_activeFontSize = value;               
                NotifyPropertyChanged("ActiveFontSize");
                UpdatePreviewWindow();
            }
        }

        /// <summary>
        /// Gets or sets the Active font style.
        /// </summary>
        /// <returns>The m_activeFontStyle.</returns>
        [Browsable(true), Category("Visual"), DisplayName("Active Font Style")]
        [Sym3Templatable(true)]
        public FontStyle ActiveFontStyle
        {
            get
            {
                return m_activeFontStyle;
            }

            // FontStyle is a flags enum, so combinations are one value. For example, Bold | Italic
            // is 3, and assigning it while 3 is already stored raises nothing.
            set
            {
                // no change then return nothing
                if (value == m_activeFontStyle) return;

                m_activeFontStyle = value;
                
                NotifyPropertyChanged("ActiveFontStyle");
                UpdatePreviewWindow();
            }
        }

        /// <summary>
        /// Gets or sets the Active Font alignment.
        /// </summary>
        /// <returns>The m_activeFontAlignment.</returns>
        [Browsable(true), Category("Visual"), DisplayName("Active Font Alignment")]
        [Sym3Templatable(true)]
        public HorizontalAlignment ActiveFontAlignment
        {
            get
            {
                return m_activeFontAlignment;
            }

            // The values compared here are the WinForms HorizontalAlignment members. Left is 0,
            // Right is 1 and Center, the default, is 2.
            set
            {
                // no change then return nothing
                if (value == m_activeFontAlignment) return;

                m_activeFontAlignment = value;
                NotifyPropertyChanged("ActiveFontAlignment");
                UpdatePreviewWindow();
            }
        }


        /// <summary>
        /// Gets or sets the Active font color.
        /// </summary>
        /// <returns>The ActiveFontColor.</returns>
        [Browsable(true), Category("Visual"), DisplayName("Active Font Color")]
        [Sym3Bindable(true), Sym3Templatable(true)]
        public IResourceColor ActiveFontColor
        {
            // Font colour resolution works like the other colours, keyed by ActiveFontColorId.
            get {
                if (!ActiveFontColorId.HasValue)
                    return null;

                if (Sym3Project == null)
                    return null;

                if (Sym3Project.Colors == null)
                    return null;

                return Sym3Project.Colors.GetById(ActiveFontColorId.Value) as IResourceColor;
            }
            set
            {
                // Same detach-before-change order. Edits to the project colour afterwards reach
                // listeners through ActiveFontColor_PropertyChanged.
                if (ActiveFontColor != null)
                    ActiveFontColor.PropertyChanged -= ActiveFontColor_PropertyChanged;
                if (value == null)
                    ActiveFontColorId = null;
                else
                    ActiveFontColorId = value.Id;
                NotifyPropertyChanged("ActiveFontColor");
                UpdatePreviewWindow();
                if (ActiveFontColor != null)
                    ActiveFontColor.PropertyChanged += ActiveFontColor_PropertyChanged;
            }
        }


        #endregion
        
        #region Inactive 
        /// <summary>
        /// Gets or sets the Inactive text.
        /// </summary>
        /// <returns>The InactiveText.</returns>
        [Browsable(true), Category("General"), DisplayName("Inactive Text")]
        [DefaultValue("Inactive"), Sym3Bindable(true), Sym3Templatable(true)]
        public string InactiveText
        {
            get
            {
                return m_inactiveText;
            }

            // The DefaultValue attribute above and the m_inactiveText initializer both say
            // Inactive. If one of them changes, the property grid's notion of the default no
            // longer matches the real starting value.
            set
            {
                // no change then return nothing
                if (value == m_inactiveText) return;

                m_inactiveText = value;

                NotifyPropertyChanged("InactiveText");
                UpdatePreviewWindow();
            }
        }

        /// <summary>
        /// Gets or sets the Inactive radius.
        /// </summary>
        /// <returns>The InactiveRadius.</returns>
        [Browsable(true), Category("Visual"), DisplayName("Inactive Radius")]
        [Sym3Templatable(true)]
        public uint InactiveRadius
        {
            get
            {
                return m_inactiveRadius;
            }

            // Mirrors ActiveRadius with its own field. A new button also starts at 2 here.
            set
            {
                // no change then return nothing
                if (value == m_inactiveRadius) return;

                m_inactiveRadius = value;
                
                NotifyPropertyChanged("InactiveRadius");
                UpdatePreviewWindow();
            }
        }


        /// <summary>
        /// Gets or sets the Inactive back color start.
        /// </summary>
        /// <returns>The InactiveBackgroundColorStart.</returns>
        [Browsable(true), Category("Visual"), DisplayName("Inactive Background Color Start")]
        [Sym3Bindable(true), Sym3Templatable(true)]
        public IResourceColor InactiveBackgroundColorStart
        {
            // Resolves InactiveBackgroundColorStartId against the project's colours, and yields
            // null when the Id, the project or the colour collection is absent, or the item is not
            // a colour.
            get {
                if (!InactiveBackgroundColorStartId.HasValue)
                    return null;

                if (Sym3Project == null)
                    return null;

                if (Sym3Project.Colors == null)
                    return null;

                return Sym3Project.Colors.GetById(InactiveBackgroundColorStartId.Value) as IResourceColor;
            }
            set
            {
                // Detach from the old resource first, then store the new Id, notify, refresh and
                // attach, in the same order as the Active colour setters.
                if (InactiveBackgroundColorStart != null)
                    InactiveBackgroundColorStart.PropertyChanged -= InactiveBackgroundColorStart_PropertyChanged;
                if (value == null)
                    InactiveBackgroundColorStartId = null;
                else
                    InactiveBackgroundColorStartId = value.Id;
                NotifyPropertyChanged("InactiveBackgroundColorStart");
                UpdatePreviewWindow();
                if (InactiveBackgroundColorStart != null)
                    InactiveBackgroundColorStart.PropertyChanged += InactiveBackgroundColorStart_PropertyChanged;
            }
        }

        /// <summary>
        /// Gets or sets the Inactive background color end.
        /// </summary>
        /// <returns>The InactiveBackgroundColorEnd.</returns>
        [Browsable(true), Category("Visual"), DisplayName("Inactive Background Color End")]
        [Sym3Bindable(true), Sym3Templatable(true)]
        public IResourceColor InactiveBackgroundColorEnd
        {
            // Same lookup, keyed by InactiveBackgroundColorEndId.
            get {
                if (!InactiveBackgroundColorEndId.HasValue)
                    return null;

                if (Sym3Project == null)
                    return null;

                if (Sym3Project.Colors == null)
                    return null;

                return Sym3Project.Colors.GetById(InactiveBackgroundColorEndId.Value) as IResourceColor;
            }
            set
            {
                // The same ordering rule applies: the handler must be detached before
                // InactiveBackgroundColorEndId changes.
                if (InactiveBackgroundColorEnd != null)
                    InactiveBackgroundColorEnd.PropertyChanged -= InactiveBackgroundColorEnd_PropertyChanged;
                if (value == null)
                    InactiveBackgroundColorEndId = null;
                else
                    InactiveBackgroundColorEndId = value.Id;
                NotifyPropertyChanged("InactiveBackgroundColorEnd");
                UpdatePreviewWindow();
                if (InactiveBackgroundColorEnd != null)
                    InactiveBackgroundColorEnd.PropertyChanged += InactiveBackgroundColorEnd_PropertyChanged;
            }
        }

        /// <summary>
        /// Gets or sets the Inactive background image.
        /// </summary>
        /// <returns>The InactiveBackgroundImage.</returns>
        [Browsable(true), Category("Visual"), DisplayName("Inactive Background Image")]
        [Sym3Bindable(true), Sym3Templatable(true)]
        public IResourceImage InactiveBackgroundImage
        {
            // Image lookup goes through Sym3Project.Images, in the same way as the Active image.
            get {
                if (!InactiveBackgroundImageId.HasValue)
                    return null;

                if (Sym3Project == null)
                    return null;

                if (Sym3Project.Images == null)
                    return null;

                return Sym3Project.Images.GetById(InactiveBackgroundImageId.Value) as IResourceImage;
            }
            set
            {
                // Stores only the Id, then notifies and refreshes before attaching a notifying
                // handler to the resolved image.
                if (value == null)
                    InactiveBackgroundImageId = null;
                else
                    InactiveBackgroundImageId = value.Id;
                NotifyPropertyChanged("InactiveBackgroundImage");
                UpdatePreviewWindow();
                if (InactiveBackgroundImage != null)
                    InactiveBackgroundImage.PropertyChanged +=
                        (s, e) => { NotifyPropertyChanged("InactiveBackgroundImage"); };
            }
        }

        /// <summary>
        /// Gets or sets the Inactive background image layout.
        /// </summary>
        /// <returns>The InactiveBackgroundImageWrapMode.</returns>
        [Browsable(true), Category("Visual"), DisplayName("Inactive Background Image Layout")]
        [Sym3Templatable(true)]
        public ControlImageWrapMode InactiveBackgroundImageWrapMode
        {
            get
            {
                return m_inactiveBackImageWrapMode;
            }

            // Persisted as InactiveBackgroundImageLayout, matching the Active naming.
            set
            {
                // no change then return nothing
                if (value == m_inactiveBackImageWrapMode) return;

                m_inactiveBackImageWrapMode = value;
              
                NotifyPropertyChanged("InactiveBackgroundImageWrapMode");
                UpdatePreviewWindow();
            }
        }

        /// <summary>
        /// Gets or sets the Inactive gradient direction.
        /// </summary>
        /// <returns>The m_inactiveGradientMode.</returns>
        [Browsable(true), Category("Visual"), DisplayName("Inactive Gradient Mode")]
        [Sym3Templatable(true)]
        public ControlGradientStyle InactiveGradientMode
        {
            get
            {
                return m_inactiveGradientMode;
            }

            // Vertical by default, from m_inactiveGradientMode.
            set
            {
                // no change then return nothing
                if (value == m_inactiveGradientMode) return;

                m_inactiveGradientMode = value;
                NotifyPropertyChanged("InactiveGradientMode");
                UpdatePreviewWindow();
            }
        }

        /// <summary>
        /// Gets or sets the Inactive border color.
        /// </summary>
        /// <returns>The InactiveBorderColor.</returns>
        [Browsable(true), Category("Visual"), DisplayName("Inactive Border Color")]
        [Sym3Bindable(true), Sym3Templatable(true)]
        public IResourceColor InactiveBorderColor
        {
            // Keyed by InactiveBorderColorId, with the same null cases as the other colour
            // getters.
            get {
                if (!InactiveBorderColorId.HasValue)
                    return null;

                if (Sym3Project == null)
                    return null;

                if (Sym3Project.Colors == null)
                    return null;

                return Sym3Project.Colors.GetById(InactiveBorderColorId.Value) as IResourceColor;
            }
            set
            {
                // Same detach, store, notify, refresh, attach sequence.
                if (InactiveBorderColor != null)
                    InactiveBorderColor.PropertyChanged -= InactiveBorderColor_PropertyChanged;
                if (value == null)
                    InactiveBorderColorId = null;
                else
                    InactiveBorderColorId = value.Id;
                NotifyPropertyChanged("InactiveBorderColor");
                UpdatePreviewWindow();
                if (InactiveBorderColor != null)
                    InactiveBorderColor.PropertyChanged += InactiveBorderColor_PropertyChanged;
            }
        }

        /// <summary>
        /// Gets or sets the Inactive border type.
        /// </summary>
        /// <returns>The InactiveBorderType.</returns>
        [Browsable(true), Category("Visual"), DisplayName("Inactive Border Style")]
        [Sym3Templatable(true)]
        public ControlBorderStyle InactiveBorderStyle
        {
            get
            {
                return m_inactiveBorderStyle;
            }

            // Compared as an enum value. A loaded integer with no named member is stored and
            // compared like any other value.
            set
            {
                // no change then return nothing
                if (value == m_inactiveBorderStyle) return;

                m_inactiveBorderStyle = value;
                
                NotifyPropertyChanged("InactiveBorderStyle");
                UpdatePreviewWindow();
            }
        }

        /// <summary>
        /// Gets or sets the Inactive border width.
        /// </summary>
        /// <returns>The InactiveBorderWidth.</returns>
        [Browsable(true), Category("Visual"), DisplayName("Inactive Border Width")]
        [Sym3Templatable(true)]
        public uint InactiveBorderWidth
        {
            get
            {
                return m_inactiveBorderWidth;
            }

            // Starts at 1, and goes through the same GetUInteger round trip as the Active width.
            set
            {
                // no change then return nothing
                if (value == m_inactiveBorderWidth) return;

                m_inactiveBorderWidth = value;
                
                NotifyPropertyChanged("InactiveBorderWidth");
                UpdatePreviewWindow();
            }
        }

        /// <summary>
        /// Gets or sets the Inactive shadow color.
        /// </summary>
        /// <returns>The m_inactiveShadowColor.</returns>
        [Browsable(true), Category("Visual"), DisplayName("Inactive Shadow Color")]
        [Sym3Editor("ResourceColorEditor")]
        [Sym3Bindable(true), Sym3Templatable(true)]
        public IResourceColor InactiveShadowColor
        {
            // Keyed by InactiveShadowColorId. This property also carries a ResourceColorEditor
            // attribute for the designer.
            get {
                if (!InactiveShadowColorId.HasValue)
                    return null;

                if (Sym3Project == null)
                    return null;

                if (Sym3Project.Colors == null)
                    return null;

                return Sym3Project.Colors.GetById(InactiveShadowColorId.Value) as IResourceColor;
            }
            set
            {
                // Same detach, store, notify, refresh, attach sequence.
                if (InactiveShadowColor != null)
                    InactiveShadowColor.PropertyChanged -= InactiveShadowColor_PropertyChanged;
                if (value == null)
                    InactiveShadowColorId = null;
                else
                    InactiveShadowColorId = value.Id;
                NotifyPropertyChanged("InactiveShadowColor");
                UpdatePreviewWindow();
                if (InactiveShadowColor != null)
                    InactiveShadowColor.PropertyChanged += InactiveShadowColor_PropertyChanged;
            }
        }

        /// <summary>
        /// Gets or sets the Inactive shadow distance.
        /// </summary>
        /// <returns>The m_inactiveShadowType.</returns>
        [Browsable(true), Category("Visual"), DisplayName("Inactive Shadow Distance")]
        [Sym3Templatable(true)]
        public uint InactiveShadowDistance
        {
            get
            {
                return m_inactiveShadowDistance;
            }

            // Starts at 0, like the Active shadow distance.
            set
            {
                // no change then return nothing
                if (value == m_inactiveShadowDistance) return;

                m_inactiveShadowDistance = value;
                
                NotifyPropertyChanged("InactiveShadowDistance");
                UpdatePreviewWindow();
            }
        }

        /// <summary>
        /// Gets or sets the Inactive font family.
        /// </summary>
        /// <returns>The m_inactiveFontFamily.</returns>
        [Browsable(true), Category("Visual"), DisplayName("Inactive Font Family")]
        [Sym3Templatable(true)]
        public string InactiveFontFamily
        {
            get
            {
                return m_inactiveFontFamily;
            }

            // Arial by default, and not checked against installed fonts.
            set
            {
                // no change then return nothing
                if (value == m_inactiveFontFamily) return;

                m_inactiveFontFamily = value;
                
                NotifyPropertyChanged("InactiveFontFamily");
                UpdatePreviewWindow();
            }
        }

        /// <summary>
        /// Gets or sets the Inactive font size.
        /// </summary>
        /// <returns>The m_inactiveFontSize.</returns>
        [Browsable(true), Category("Visual"), DisplayName("Inactive Font Size")]
        [Sym3Templatable(true)]
        public uint InactiveFontSize
        {
            get
            {
                return m_inactiveFontSize;
            }

            // Starts at 10. A uint, so it cannot be set below zero.
            set
            {
                // no change then return nothing
                if (value == m_inactiveFontSize) return;

                m_inactiveFontSize = value;
                NotifyPropertyChanged("InactiveFontSize");
                UpdatePreviewWindow();
            }
        }

        /// <summary>
        /// Gets or sets the Inactive font style.
        /// </summary>
        /// <returns>The m_inactiveFontStyle.</returns>
        [Browsable(true), Category("Visual"), DisplayName("Inactive Font Style")]
        [Sym3Templatable(true)]
        public FontStyle InactiveFontStyle
        {
            get
            {
                return m_inactiveFontStyle;
            }

            // Flags value, Regular (0) by default. Combinations such as Bold | Underline (5) are
            // single values here.
            set
            {
                // no change then return nothing
                if (value == m_inactiveFontStyle) return;

                m_inactiveFontStyle = value;
                NotifyPropertyChanged("InactiveFontStyle");
                UpdatePreviewWindow();
            }
        }

        /// <summary>
        /// Gets or sets the Inactive Font alignment.
        /// </summary>
        /// <returns>The m_inactiveFontAlignment.</returns>
        [Browsable(true), Category("Visual"), DisplayName("Inactive Font Alignment")]
        [Sym3Templatable(true)]
        public HorizontalAlignment InactiveFontAlignment
        {
            get
            {
                return m_inactiveFontAlignment;
            }

            // Center (2) by default, from m_inactiveFontAlignment.
            set
            {
                // no change then return nothing
                if (value == m_inactiveFontAlignment) return;

                m_inactiveFontAlignment = value;
                NotifyPropertyChanged("InactiveFontAlignment");
                UpdatePreviewWindow();
            }
        }


        /// <summary>
        /// Gets or sets the Inactive font color.
        /// </summary>
        /// <returns>The InactiveFontColor.</returns>
        [Browsable(true), Category("Visual"), DisplayName("Inactive Font Color")]
        [Sym3Bindable(true), Sym3Templatable(true)]
        public IResourceColor InactiveFontColor
        {
            // Keyed by InactiveFontColorId. Reads null when the colour cannot be resolved.
            get {
                if (!InactiveFontColorId.HasValue)
                    return null;

                if (Sym3Project == null)
                    return null;

                if (Sym3Project.Colors == null)
                    return null;

                return Sym3Project.Colors.GetById(InactiveFontColorId.Value) as IResourceColor;
            }
            set
            {
                // Same detach-before-change order, so InactiveFontColor_PropertyChanged stays
                // attached to only the current font colour.
                if (InactiveFontColor != null)
                    InactiveFontColor.PropertyChanged -= InactiveFontColor_PropertyChanged;
                if (value == null)
                    InactiveFontColorId = null;
                else
                    InactiveFontColorId = value.Id;
                NotifyPropertyChanged("InactiveFontColor");
                UpdatePreviewWindow();
                if (InactiveFontColor != null)
                    InactiveFontColor.PropertyChanged += InactiveFontColor_PropertyChanged;
            }
        }
        #endregion

        #endregion

        #region ACTIONS/PROGRAM PROPERTIES GROUP



        
        /// <summary>
        /// Gets or sets the on active action.
        /// </summary>
        /// <returns>The OnActiveAction.</returns>
        public IBaseAction OnActiveAction
        {
            get 
            {
                return _OnActiveAction;
            }

            set
            {                
                // The comparison is by reference, so a different action instance with identical
                // XML still counts as a change. Both branches below store value, so assigning null
                // simply clears the action.
                if (value == _OnActiveAction) return;
                if (value == null)
                    _OnActiveAction = null;
                else
                    _OnActiveAction = value;                
                
                // Only a notification is raised here. The preview is not refreshed when the action
                // changes.
                NotifyPropertyChanged("OnActiveAction");
            }
        }

        /// <summary>
        /// Gets or sets the on inactive action.
        /// </summary>
        /// <returns>The OnInactiveAction.</returns>
        public IBaseAction OnInactiveAction
        {
            get
            {
                return _OnInactiveAction;
            }

            set
            {                
                // Same reference comparison and null handling as OnActiveAction.
                if (value == _OnInactiveAction) return;

                if (value == null)
                    _OnInactiveAction = null;
                else
                    _OnInactiveAction = value;
                
                NotifyPropertyChanged("OnInactiveAction");
            }
        }

        /// <summary>
        /// Gets or sets the _OnButtonClickedEventLogEnabled.
        /// </summary>   
        public bool OnButtonClickedEventLogEnabled
        {
            get
            {
                return _OnButtonClickedEventLogEnabled;
            }

            set
            {
                // no change then return nothing
                if (_OnButtonClickedEventLogEnabled == value) return;

                _OnButtonClickedEventLogEnabled = value;
                NotifyPropertyChanged("OnButtonClickedEventLogEnabled");
            }
        }

        /// <summary>
        /// Gets or sets the OnButtonClickedEventLogText.
        /// </summary>		
        public string OnButtonClickedEventLogText
        {
            get
            {
                return _OnButtonClickedEventLogText;
            }

            set
            {
                // no change then return nothing
                if (_OnButtonClickedEventLogText == value) return;

                _OnButtonClickedEventLogText = value;
                NotifyPropertyChanged("OnButtonClickedEventLogText");
            }
        }


        #endregion
        #region SECURITY PROPERTIES GROUP



        #region PERMISSIONS


        /// <summary>
        /// Gets the permission set.
        /// </summary>
        public IPermissionSet PermissionSet { get; protected set; }

        /// <summary>
        /// Gets or sets the permissions.
        /// </summary>		
        public System.Collections.ObjectModel.ObservableCollection<IPermission> Permissions
        {
            // Returns the collection owned by PermissionSet, so anything added through this
            // getter, as the loaders do, changes that set directly.
            get { return PermissionSet.Permissions; }
            set
            {
                // The setter never replaces the collection. It copies the given items into the
                // existing one, so anyone subscribed to the collection keeps receiving its change
                // events. A null value is ignored.
                UpdatePermission(value);
            }
        }
        private void UpdatePermission(System.Collections.ObjectModel.ObservableCollection<IPermission> permissionsToFill)
        {
            // Null input leaves the current permissions untouched instead of clearing them.
            if (permissionsToFill == null) return;
            // Clears first, so the result holds exactly the given items. Passing this.Permissions
            // itself would be emptied by this Clear before the loop reads it.
            this.Permissions.Clear();
            foreach (IPermission p in permissionsToFill)
            {
                this.Permissions.Add(p);
            }

        }
        #endregion

        #endregion

        #region Persistent IDs
        /// <summary>
        /// These nullable Guids are what gets saved and loaded for colours and images, and null
        /// means no resource. Setting one directly bypasses the resource setters: no notification,
        /// no preview refresh, and no handler is attached or detached.
        /// </summary>
        public Guid? ActiveBackgroundImageId { get; set; }            
        public Guid? ActiveBackgroundColorStartId { get; set; }
        public Guid? ActiveBackgroundColorEndId { get; set; }               
        public Guid? ActiveBorderColorId { get; set; }          
        public Guid? ActiveShadowColorId { get; set; }
        public Guid? ActiveFontColorId { get; set; }

        /// <summary>
        /// Inactive counterparts of the Ids above. Each pairs with the Inactive resource property
        /// of the same stem.
        /// </summary>
        public Guid? InactiveBackgroundImageId { get; set; }            
        public Guid? InactiveBackgroundColorStartId { get; set; }
        public Guid? InactiveBackgroundColorEndId { get; set; }
        public Guid? InactiveBorderColorId { get; set; }
        public Guid? InactiveShadowColorId { get; set; }
        public Guid? InactiveFontColorId { get; set; }
        #endregion
        #endregion

        #region FUNCTIONS
        /// <summary>
        /// Getting the tools information from a string in XML format.
        /// </summary>
        /// <param name="xmlText">The XML string to get the information from.</param>
        public override void FromXmlString(string xmlText)
        {
            // Project files of version 1 or lower are converted first. FromXmlStringV0 sets some
            // fields directly and renames legacy element names in xmlText through the ref
            // parameter, so the helper below parses the converted text.
            if (baseProject.ProjectFileVersion <= 1)
                FromXmlStringV0(ref xmlText);

            // The string and XElement overloads both end in the helper overload, which is the
            // single place that maps elements to fields.
            var helper = new ToolXmlToObjectHelper(xmlText);
            FromXmlString(helper);
        }


        /// <summary>
        /// Getting the tools information from a XElement.
        /// </summary>
        public override void FromXmlString(System.Xml.Linq.XElement rootElement)
        {
            // This path skips the version check, so the element is read with current names only.
            var helper = new ToolXmlToObjectHelper(rootElement);
            FromXmlString(helper);
        }

        /// <summary>
        /// Getting the tools information from a ToolXmlToObjectHelper.
        /// </summary>
        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            
            // General 
            
            if (helper.Exists("ButtonType"))         m_buttonType = (ButtonType)helper.GetInteger("ButtonType");             

            // Active
            if (helper.Exists("ActiveText"))               m_activeText = helper.GetString("ActiveText");
            // Fields are assigned directly rather than through the setters, so loading raises no
            // notifications and no preview refreshes. An absent element leaves its field at the
            // initializer or at the value FromXmlStringV0 set. Enum values are cast straight from
            // the stored integers.
            if (helper.Exists("ActiveRadius"))             m_activeRadius = (uint)helper.GetUInteger("ActiveRadius");
            // Ids go into the auto-properties only. No handler is attached to the resources at
            // load time, so edits to a loaded colour are forwarded only after its setter has run
            // once.
            if (helper.Exists("ActiveBackgroundColorStartId"))         ActiveBackgroundColorStartId = helper.GetGuid("ActiveBackgroundColorStartId");
            if (helper.Exists("ActiveBackgroundColorEndId"))           ActiveBackgroundColorEndId = helper.GetGuid("ActiveBackgroundColorEndId");
            if (helper.Exists("ActiveBackgroundImageId"))              ActiveBackgroundImageId = helper.GetGuid("ActiveBackgroundImageId");
            if (helper.Exists("ActiveGradientMode"))       m_activeGradientMode = (ControlGradientStyle)helper.GetInteger("ActiveGradientMode");
            // The element name is ActiveBackgroundImageLayout, written that way by ToXmlString.
            if (helper.Exists("ActiveBackgroundImageLayout"))     m_activeBackImageWrapMode = (ControlImageWrapMode)helper.GetInteger("ActiveBackgroundImageLayout");
            if (helper.Exists("ActiveBorderColorId"))                ActiveBorderColorId = helper.GetGuid("ActiveBorderColorId");
            if (helper.Exists("ActiveBorderWidth"))        m_activeBorderWidth = (uint)helper.GetUInteger("ActiveBorderWidth");
            if (helper.Exists("ActiveBorderStyle"))         m_activeBorderStyle = (ControlBorderStyle)helper.GetInteger("ActiveBorderStyle");
            if (helper.Exists("ActiveShadowColorId"))                ActiveShadowColorId = helper.GetGuid("ActiveShadowColorId");
            if (helper.Exists("ActiveShadowDistance"))     m_activeShadowDistance = (uint)helper.GetUInteger("ActiveShadowDistance");
            if (helper.Exists("ActiveFontFamily"))                 m_activeFontFamily = helper.GetString("ActiveFontFamily");
            if (helper.Exists("ActiveFontSize"))                   m_activeFontSize = (uint)helper.GetUInteger("ActiveFontSize");
            // A stored 3 comes back as FontStyle.Bold | FontStyle.Italic.
            if (helper.Exists("ActiveFontStyle"))          m_activeFontStyle = (FontStyle)helper.GetInteger("ActiveFontStyle");
            if (helper.Exists("ActiveFontAlignment"))     m_activeFontAlignment = (HorizontalAlignment)helper.GetInteger("ActiveFontAlignment");
            if (helper.Exists("ActiveFontColorId"))                  ActiveFontColorId = helper.GetGuid("ActiveFontColorId");
            // Inactive

            if (helper.Exists("InactiveText"))             m_inactiveText = helper.GetString("InactiveText");           
            // The Inactive block reads the same element stems with an Inactive prefix, one line
            // per field.
            if (helper.Exists("InactiveRadius"))           m_inactiveRadius = (uint)helper.GetUInteger("InactiveRadius");            
            if (helper.Exists("InactiveBackgroundColorStartId"))       InactiveBackgroundColorStartId = helper.GetGuid("InactiveBackgroundColorStartId");
            if (helper.Exists("InactiveBackgroundColorEndId"))         InactiveBackgroundColorEndId = helper.GetGuid("InactiveBackgroundColorEndId");
            if (helper.Exists("InactiveBackgroundImageId"))            InactiveBackgroundImageId = helper.GetGuid("InactiveBackgroundImageId");
            if (helper.Exists("InactiveGradientMode"))     m_inactiveGradientMode = (ControlGradientStyle)helper.GetInteger("InactiveGradientMode");
            if (helper.Exists("InactiveBackgroundImageLayout"))   m_inactiveBackImageWrapMode = (ControlImageWrapMode)helper.GetInteger("InactiveBackgroundImageLayout");
            if (helper.Exists("InactiveBorderColorId"))              InactiveBorderColorId = helper.GetGuid("InactiveBorderColorId");
            if (helper.Exists("InactiveBorderWidth"))      m_inactiveBorderWidth = (uint)helper.GetUInteger("InactiveBorderWidth");
            if (helper.Exists("InactiveBorderStyle"))       m_inactiveBorderStyle = (ControlBorderStyle)helper.GetInteger("InactiveBorderStyle");
            if (helper.Exists("InactiveShadowColorId"))              InactiveShadowColorId = helper.GetGuid("InactiveShadowColorId");
            if (helper.Exists("InactiveShadowDistance"))   m_inactiveShadowDistance = (uint)helper.GetUInteger("InactiveShadowDistance");
            if (helper.Exists("InactiveFontFamily"))               m_inactiveFontFamily = helper.GetString("InactiveFontFamily");
            if (helper.Exists("InactiveFontSize"))                 m_inactiveFontSize = (uint)helper.GetUInteger("InactiveFontSize");
            if (helper.Exists("InactiveFontStyle"))        m_inactiveFontStyle = (FontStyle)helper.GetInteger("InactiveFontStyle");
            if (helper.Exists("InactiveFontAlignment"))   m_inactiveFontAlignment = (HorizontalAlignment)helper.GetInteger("InactiveFontAlignment");
            if (helper.Exists("InactiveFontColorId"))                InactiveFontColorId = helper.GetGuid("InactiveFontColorId");

           
            
            // ACTIONS/PROGRAM
            var actions = helper.GetXElement("Actions");
            // The Actions element is optional. Each wrapper's first child node is passed to the
            // ActionService as XML. An empty wrapper, which ToXmlString writes for a null action,
            // has no first node and leaves the current action unchanged.
            if (actions != null)
            {
                
                var onDown = (actions.Element("OnActiveAction"));
                if (onDown.FirstNode != null) _OnActiveAction = Sym3Project.ActionService.NewActionInstanceFromXML(onDown.FirstNode.ToString());

                var onUp = (actions.Element("OnInactiveAction"));
                if (onUp.FirstNode != null) _OnInactiveAction = Sym3Project.ActionService.NewActionInstanceFromXML(onUp.FirstNode.ToString());
            }
            // SECURITY
            var permissionXml = helper.GetXElement("Permissions");
            if (permissionXml != null)
            {
                // Every child element's text is read as a Guid, whatever the element is called.
                // Empty or unparsable text is skipped, as is an Id the project's Permissions
                // cannot resolve. Matches are appended to the current collection without clearing
                // it or checking for duplicates.
                foreach (var permElement in permissionXml.Elements().Select(t => t))
                {
                    Guid permissionId;
                    if (!string.IsNullOrEmpty(permElement.Value) && Guid.TryParse(permElement.Value, out permissionId))
                    {
                        var permission = Sym3Project.Permissions.GetById(permissionId) as IPermission;
                        if (permission != null) this.Permissions.Add(permission);
                    }
                }
            }

            // The click-log settings go straight into their backing fields, like the other loaded
            // values.
            if (helper.Exists("OnButtonClickedEventLogEnabled"))     _OnButtonClickedEventLogEnabled = helper.GetBoolean("OnButtonClickedEventLogEnabled");
            if (helper.Exists("OnButtonClickedEventLogText"))        _OnButtonClickedEventLogText = helper.GetString("OnButtonClickedEventLogText");


            // The base class reads its own elements last, after all button fields are set.
            base.FromXmlString(helper);
        }


        /// <summary>
        /// Converting tools information to a string in XML format.
        /// </summary>
        /// <returns>The result in a string.</returns>
        public override string ToXmlString()
        {

            // The helper is created with TypeName, and the base control's XML is added first,
            // followed by the button's own elements. The reader looks each element up by name, so
            // the order here need not match FromXmlString.
            var helper = new ToolXmlFormatterHelper(TypeName);
            helper.AddString(base.ToXmlString());
                                  
            // General

            helper.AddElement("ButtonType", (int)ButtonType);
            
            // Active            
            helper.AddElement("ActiveRadius", ActiveRadius);
            // The text values use AddElementAsData while the other settings use AddElement.
            // FromXmlString reads both kinds back with GetString.
            helper.AddElementAsData("ActiveText", ActiveText);
            // Only Ids are written, not the resources. Loading into a project that lacks the
            // matching colour keeps the Id, but the property then reads as null.
            helper.AddElement("ActiveBackgroundColorStartId", ActiveBackgroundColorStartId);            
            helper.AddElement("ActiveBackgroundColorEndId", ActiveBackgroundColorEndId);
            helper.AddElement("ActiveBackgroundImageId", ActiveBackgroundImageId);
            // Enums are written as integers and cast back on load. For example, a vertical
            // gradient is written as (int)ControlGradientStyle.Vertical, and
            // HorizontalAlignment.Center as 2.
            helper.AddElement("ActiveGradientMode", (int)ActiveGradientMode);
            helper.AddElement("ActiveBackgroundImageLayout", (int)ActiveBackgroundImageWrapMode);            
            helper.AddElement("ActiveBorderColorId", ActiveBorderColorId);           
            helper.AddElement("ActiveBorderWidth", ActiveBorderWidth);
            helper.AddElement("ActiveBorderStyle", (int)ActiveBorderStyle);
            helper.AddElement("ActiveShadowColorId", ActiveShadowColorId);
            helper.AddElement("ActiveShadowDistance", ActiveShadowDistance);            
            helper.AddElement("ActiveFontFamily", ActiveFontFamily);
            helper.AddElement("ActiveFontSize", ActiveFontSize);
            helper.AddElement("ActiveFontStyle", (int)ActiveFontStyle);
            helper.AddElement("ActiveFontAlignment", (int)ActiveFontAlignment);
            // The last Active element. Keep the element names below in step with the Inactive
            // reads in FromXmlString.
            helper.AddElement("ActiveFontColorId", ActiveFontColorId);
            
            // Inactive            
            helper.AddElement("InactiveRadius", InactiveRadius);            
            helper.AddElementAsData("InactiveText", InactiveText);
            helper.AddElement("InactiveBackgroundColorStartId", InactiveBackgroundColorStartId);            
            helper.AddElement("InactiveBackgroundColorEndId", InactiveBackgroundColorEndId);
            helper.AddElement("InactiveBackgroundImageId", InactiveBackgroundImageId);
            helper.AddElement("InactiveGradientMode", (int)InactiveGradientMode);
            helper.AddElement("InactiveBackgroundImageLayout", (int)InactiveBackgroundImageWrapMode);
            helper.AddElement("InactiveBorderColorId", InactiveBorderColorId);            
            helper.AddElement("InactiveBorderWidth", InactiveBorderWidth);
            helper.AddElement("InactiveBorderStyle", (int)InactiveBorderStyle);
            helper.AddElement("InactiveShadowColorId", InactiveShadowColorId);
            helper.AddElement("InactiveShadowDistance", InactiveShadowDistance);
            helper.AddElement("InactiveFontFamily", InactiveFontFamily);
            helper.AddElement("InactiveFontSize", InactiveFontSize);
            helper.AddElement("InactiveFontStyle", (int)InactiveFontStyle);
            helper.AddElement("InactiveFontAlignment", (int)InactiveFontAlignment);
            helper.AddElement("InactiveFontColorId", InactiveFontColorId);

            
            #region ACTIONS/PROGRAM Group

            // Action XML is inserted as raw text between hand-written wrapper tags. A null action
            // produces an empty wrapper, which the reader treats as no action.
            helper.AddString("<Actions>");
            helper.AddString("<OnActiveAction>");
            if (OnActiveAction != null) helper.AddString(OnActiveAction.ToXmlString());
            helper.AddString("</OnActiveAction>");
            helper.AddString("<OnInactiveAction>");
            if (OnInactiveAction != null) helper.AddString(OnInactiveAction.ToXmlString());
            helper.AddString("</OnInactiveAction>");
            helper.AddString("</Actions>");

            #endregion
            #region SECURITY Group

            // One Permission element is written per entry. The reader expects each child's text to
            // be the permission's Guid.
            helper.AddString("<Permissions>");
            foreach (var permission in this.Permissions)
                helper.AddElement("Permission", permission);
            helper.AddString("</Permissions>");

            #endregion


            // The click-log pair comes after the security block; the reader finds them by name.
            helper.AddElement("OnButtonClickedEventLogEnabled", OnButtonClickedEventLogEnabled);
            helper.AddElement("OnButtonClickedEventLogText", OnButtonClickedEventLogText);
            

            // Returns the text the helper has assembled, which starts with the base control's XML.
            return helper.ToString();
        }        
                

        /// <summary>
        /// Forwards a change inside the shared colour resource as a change of this property. It is
        /// attached and detached only by the ActiveBackgroundColorStart setter, and it does not
        /// refresh the preview.
        /// </summary>
        private void ActiveBackgroundColorStart_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("ActiveBackgroundColorStart");
        }

        /// <summary>
        /// Attached and detached by the ActiveBackgroundColorEnd setter, and re-raises only that
        /// property.
        /// </summary>
        private void ActiveBackgroundColorEnd_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("ActiveBackgroundColorEnd");
        }

        /// <summary>
        /// Attached and detached by the ActiveBorderColor setter.
        /// </summary>
        private void ActiveBorderColor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("ActiveBorderColor");
        }

        /// <summary>
        /// Attached and detached by the ActiveShadowColor setter.
        /// </summary>
        private void ActiveShadowColor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("ActiveShadowColor");
        }

        /// <summary>
        /// Attached and detached by the ActiveFontColor setter.
        /// </summary>
        private void ActiveFontColor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("ActiveFontColor");
        }



        /// <summary>
        /// Inactive counterpart of ActiveBackgroundColorStart_PropertyChanged, driven by its own
        /// setter.
        /// </summary>
        private void InactiveBackgroundColorStart_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("InactiveBackgroundColorStart");
        }

        /// <summary>
        /// Attached and detached by the InactiveBackgroundColorEnd setter.
        /// </summary>
        private void InactiveBackgroundColorEnd_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("InactiveBackgroundColorEnd");
        }

        /// <summary>
        /// Attached and detached by the InactiveBorderColor setter.
        /// </summary>
        private void InactiveBorderColor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("InactiveBorderColor");
        }

        /// <summary>
        /// Attached and detached by the InactiveShadowColor setter.
        /// </summary>
        private void InactiveShadowColor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("InactiveShadowColor");
        }

        /// <summary>
        /// Attached and detached by the InactiveFontColor setter. Like the others, it only
        /// notifies.
        /// </summary>
        private void InactiveFontColor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("InactiveFontColor");
        }
        /// <summary>
        /// Converts the older button format in place. It reads the legacy elements into locals,
        /// builds an action and possibly a hot key, copies font settings from CompatibilityFonts,
        /// adds the single legacy permission, and finally renames legacy element names in xmlText
        /// so that the regular parser can load the rest.
        /// </summary>
        private void FromXmlStringV0(ref string xmlText)
        {
            // Parses the original, unrenamed text. The renaming at the end affects only what
            // FromXmlString parses afterwards.
            var helper = new ToolXmlToObjectHelper(xmlText);

            string mode = null, state = null, stateTag = null;
            string value = null, valueTag = null;
            string action = null;
            string window = null, windowTag = null;
            string externalProgram = null, externalProgramTag = null;
            string textInactive = null, textInactiveTag = null;
            string textActive = null, textActiveTag = null;
            string backgroundImageInactiveId = null, backgroundImageInactiveIdTag = null;
            string backgroundImageActiveId = null, backgroundImageActiveIdTag = null;
            string backgroundColorInactiveId = null, backgroundColorInactiveIdTag = null;
            string backgroundColorActiveId = null, backgroundColorActiveIdTag = null;
            string fontInactiveId = null, fontInactiveIdTag = null;
            string fontActiveId = null, fontActiveIdTag = null;
            string view3D = null, view3DTag = null, camera = null, cameraTag = null;

            // Each local receives its value only when its element exists; the others stay null.
            if (helper.Exists("Mode")) helper.GetString("Mode", ref mode);
            if (helper.Exists("State")) helper.GetString("State", ref state);
            if (helper.Exists("StateTag")) helper.GetString("StateTag", ref stateTag);
            if (helper.Exists("Value")) helper.GetString("Value", ref value);
            if (helper.Exists("ValueTag")) helper.GetString("ValueTag", ref valueTag);
            if (helper.Exists("Action")) helper.GetString("Action", ref action);
            if (helper.Exists("Window")) helper.GetString("Window", ref window);
            if (helper.Exists("WindowTag")) helper.GetString("WindowTag", ref windowTag);
            if (helper.Exists("ExternalProgram")) helper.GetString("ExternalProgram", ref externalProgram);
            if (helper.Exists("ExternalProgramTag")) helper.GetString("ExternalProgramTag", ref externalProgramTag);
            if (helper.Exists("TextInactive")) helper.GetString("TextInactive", ref textInactive);
            if (helper.Exists("TextInactiveTag")) helper.GetString("TextInactiveTag", ref textInactiveTag);
            if (helper.Exists("TextActive")) helper.GetString("TextActive", ref textActive);
            if (helper.Exists("TextActiveTag")) helper.GetString("TextActiveTag", ref textActiveTag);

            if (helper.Exists("BackgroundImageInactiveId")) helper.GetString("BackgroundImageInactiveId", ref backgroundImageInactiveId);
            if (helper.Exists("BackgroundImageInactiveIdTag")) helper.GetString("BackgroundImageInactiveIdTag", ref backgroundImageInactiveIdTag);
            if (helper.Exists("BackgroundImageActiveId")) helper.GetString("BackgroundImageActiveId", ref backgroundImageActiveId);
            if (helper.Exists("BackgroundImageActiveIdTag")) helper.GetString("BackgroundImageActiveIdTag", ref backgroundImageActiveIdTag);
            if (helper.Exists("BackgroundColorInactiveIdTag")) helper.GetString("BackgroundColorInactiveIdTag", ref backgroundColorInactiveIdTag);
            if (helper.Exists("BackgroundColorActiveIdTag")) helper.GetString("BackgroundColorActiveIdTag", ref backgroundColorActiveIdTag);
            if (helper.Exists("FontInactiveId")) helper.GetString("FontInactiveId", ref fontInactiveId);
            if (helper.Exists("FontInactiveIdTag")) helper.GetString("FontInactiveIdTag", ref fontInactiveIdTag);
            if (helper.Exists("FontActiveId")) helper.GetString("FontActiveId", ref fontActiveId);
            if (helper.Exists("FontActiveIdTag")) helper.GetString("FontActiveIdTag", ref fontActiveIdTag);
            if (helper.Exists("View3D")) helper.GetString("View3D", ref view3D);
            if (helper.Exists("View3DTag")) helper.GetString("View3DTag", ref view3DTag);
            if (helper.Exists("Camera")) helper.GetString("Camera", ref camera);
            if (helper.Exists("CameraTag")) helper.GetString("CameraTag", ref cameraTag);            

            // ConvertAction both returns the action XML and, for known codes, sets
            // _OnInactiveAction. The returned XML is reused for the hot key, which therefore gets
            // an action built from the same text.
            var newAction = ConvertAction(action, window, view3D, camera, externalProgram);
            // A FunctionKey element turns the old per-button key into a project-level hot key
            // carrying this action and the legacy Permission value.
            if (helper.Exists("FunctionKey"))
            {
                var functionKey = helper.GetString("FunctionKey");
                ConvertFunctionKey(functionKey, newAction, helper.GetString("Permission"));

            }

            // Legacy fonts are an Id into CompatibilityFonts. A null result (no element, empty
            // text or an unknown Id) leaves the Active font fields at their defaults.
            var fontProperties = ConvertFontProperties(helper, "FontActiveId");
            if (fontProperties != null)
            {
                m_activeFontFamily = fontProperties.FontFamily;
                m_activeFontSize = fontProperties.FontSize;
                m_activeFontStyle = (FontStyle)fontProperties.FontStyle;
                m_activeFontAlignment = (HorizontalAlignment)fontProperties.FontAlignment;
                // Guid.Parse throws a FormatException when FontColorId is not GUID text, and this
                // method does not catch it.
                this.ActiveFontColorId = Guid.Parse(fontProperties.FontColorId);
            }

            // Same conversion for the Inactive font, read from FontInactiveId.
            fontProperties = ConvertFontProperties(helper, "FontInactiveId");
            if (fontProperties != null)
            {
                m_inactiveFontFamily = fontProperties.FontFamily;
                m_inactiveFontSize = fontProperties.FontSize;
                m_inactiveFontStyle = (FontStyle)fontProperties.FontStyle;
                m_inactiveFontAlignment = (HorizontalAlignment)fontProperties.FontAlignment;
                InactiveFontColorId = Guid.Parse(fontProperties.FontColorId);
            }

            // The old format held one permission, looked up by its string with Permissions.Get,
            // while the current format stores Guids resolved with GetById.
            if (helper.Exists("Permission"))
            {
                var permissionId = helper.GetString("Permission");
                if (!string.IsNullOrEmpty(permissionId))
                {
                    var permission = Sym3Project.Permissions.Get(permissionId) as IPermission;
                    if (permission != null) this.Permissions.Add(permission);
                }
            }

            // The renames are plain substring replacements over the whole text, applied in this
            // order. Because TextActive is also part of TextActiveTag, that element becomes
            // ActiveTextTag too. Example: <TextActive>Start</TextActive> becomes
            // <ActiveText>Start</ActiveText>, which the helper overload then loads into
            // m_activeText.
            xmlText = xmlText.Replace("BackgroundImageActiveId", "ActiveBackgroundImageId");
            xmlText = xmlText.Replace("BackgroundImageInactiveId", "InactiveBackgroundImageId");
            xmlText = xmlText.Replace("TextActive", "ActiveText");
            xmlText = xmlText.Replace("TextInactive", "InactiveText");
            // Value is matched only with its angle brackets, so <Value> and <Value.Tag> become
            // <Active> and <Active.Tag>, while tags such as <ValueTag> are left as they are.
            xmlText = xmlText.Replace("<Value>", "<Active>");
            xmlText = xmlText.Replace("</Value>", "</Active>");
            xmlText = xmlText.Replace("<Value.Tag>", "<Active.Tag>");
            xmlText = xmlText.Replace("</Value.Tag>", "</Active.Tag>");
        }

        /// <summary>
        /// Maps a stored WinForms Keys value to HotKeyType. For example, the text 112 equals
        /// (int)Keys.F1 and produces a hot key named HotKeyF1. Codes outside F1 to F12 return
        /// without any change.
        /// </summary>
        private void ConvertFunctionKey(string strFunctionKey, string actionXml, string permission)
        {
            try
            {
                var functionKey = HotKeyType.F1;
                // int.Parse throws on null or non-numeric text. The catch below absorbs that and
                // any failure while the hot key is created, so conversion of the rest of the
                // button continues.
                switch (int.Parse(strFunctionKey))
                {
                    case ((int)Keys.F1):
                        functionKey = HotKeyType.F1;
                        break;
                    case ((int)Keys.F2):
                        functionKey = HotKeyType.F2;
                        break;
                    case ((int)Keys.F3):
                        functionKey = HotKeyType.F3;
                        break;
                    case ((int)Keys.F4):
                        functionKey = HotKeyType.F4;
                        break;
                    case ((int)Keys.F5):
                        functionKey = HotKeyType.F5;
                        break;
                    case ((int)Keys.F6):
                        functionKey = HotKeyType.F6;
                        break;
                    case ((int)Keys.F7):
                        functionKey = HotKeyType.F7;
                        break;
                    case ((int)Keys.F8):
                        functionKey = HotKeyType.F8;
                        break;
                    case ((int)Keys.F9):
                        functionKey = HotKeyType.F9;
                        break;
                    case ((int)Keys.F10):
                        functionKey = HotKeyType.F10;
                        break;
                    case ((int)Keys.F11):
                        functionKey = HotKeyType.F11;
                        break;
                    case ((int)Keys.F12):
                        functionKey = HotKeyType.F12;
                        break;
                    default:
                        return;
                }


                // An existing hot key with that name takes precedence: nothing is created or
                // overwritten. Two old buttons on the same key therefore yield one hot key holding
                // the first converted button's action.
                if (Sym3Project.HotKeys.Get("HotKey" + functionKey.ToString()) == null)
                {
                    // The new hot key receives its name, its key, the legacy permission when that
                    // resolves, and an ActionDown built from the button's action XML.
                    var hotKey = Sym3Project.HotKeys.New() as IHotKey;
                    hotKey.Name = "HotKey" + functionKey.ToString();
                    hotKey.Key = functionKey;
                    var permitionLogic = Sym3Project.Permissions.Get(permission) as IPermission;
                    if (permitionLogic != null) hotKey.Permissions.Add(permitionLogic);

                    hotKey.ActionDown = Sym3Project.ActionService.NewActionInstanceFromXML(actionXml);
                }

            }
            catch (Exception)
            {
            }                        
        }

        /// <summary>
        /// Returns the CompatibilityFont entry for the legacy font Id held in the named element. It
        /// returns null when the element is absent, its text is empty, or CompatibilityFonts has no
        /// such entry.
        /// </summary>
        private Talnedor.Converters.CompatibilityFont ConvertFontProperties(IToolXmlToObjectHelper helper, string xmlTagName)
        {
            String str = null;
            if (helper.Exists(xmlTagName))
                str = helper.GetString(xmlTagName);

            if (String.IsNullOrEmpty(str))
                return null;

            var fontConverter = CompatibilityFonts.Instance.GetById(str);
            if (fontConverter == null)
                return null;

            return fontConverter;


        }
        /// <summary>
        /// Turns a legacy numeric action code into current action XML. Codes 2, 3, 4, 5, 8, 11, 12,
        /// 13 and 14 each build one element. Code 1, a null code and any other code return null and
        /// leave _OnInactiveAction untouched.
        /// </summary>
        private string ConvertAction(string strAction, string windowName, string strView3D, string strCamera, string externalProgram)
        {
            string action = null;
            switch (strAction)
            {
                case "2":
                    {

                        var xml = new StringBuilder();
                        xml.Append("<ActionOpenWindow>");
                        // AppendFormat writes false as False. With the window name Main, code 2
                        // gives
                        // <ActionOpenWindow><IsModal>False</IsModal><WindowName>Main</WindowName><DisplayAtMousePosition>true</DisplayAtMousePosition></ActionOpenWindow>.
                        xml.AppendFormat("<IsModal>{0}</IsModal>", false);
                        xml.AppendFormat("<WindowName>{0}</WindowName>", windowName);
                        xml.AppendFormat("<DisplayAtMousePosition>true</DisplayAtMousePosition>");
                        xml.Append("</ActionOpenWindow>");
                        action = xml.ToString();
                        // Each branch also assigns _OnInactiveAction directly, so a converted
                        // button holds the old action in its Inactive slot. An <Actions> element
                        // read later by the helper overload would replace it.
                        _OnInactiveAction = Sym3Project.ActionService.NewActionInstanceFromXML(action);
                        break;
                    }
                case "3":
                    {

                        var xml = new StringBuilder();
                        // The close, acknowledge, login, exit, macro and speed-tuning codes
                        // produce empty elements with no parameters.
                        xml.Append("<ActionCloseWindow>");
                        xml.Append("</ActionCloseWindow>");
                        action = xml.ToString();
                        _OnInactiveAction = Sym3Project.ActionService.NewActionInstanceFromXML(action);
                        break;
                    }
                case "4":
                    {

                        var xml = new StringBuilder();
                        xml.Append("<ActionExecuteExternalProgram>");
                        // The program path goes into a CDATA section, so characters such as & or <
                        // in it do not break the XML.
                        xml.AppendFormat("<ExternalProgram><![CDATA[{0}]]></ExternalProgram>", externalProgram);
                        xml.Append("</ActionExecuteExternalProgram>");
                        action = xml.ToString();
                        _OnInactiveAction = Sym3Project.ActionService.NewActionInstanceFromXML(action);
                        break;
                    }
                case "5":
                    {

                        var xml = new StringBuilder();
                        xml.Append("<AcknowledgeAlarmsAction>");
                        xml.Append("</AcknowledgeAlarmsAction>");
                        action = xml.ToString();
                        _OnInactiveAction = Sym3Project.ActionService.NewActionInstanceFromXML(action);
                        break;
                    }
                case "8":
                    {
                        var xml = new StringBuilder();
                        xml.Append("<ActionOpenLoginForm>");
                        xml.Append("</ActionOpenLoginForm>");
                        action = xml.ToString();
                        _OnInactiveAction = Sym3Project.ActionService.NewActionInstanceFromXML(action);
                        break;
                    }
                case "11":
                    {
                        var xml = new StringBuilder();
                        xml.Append("<ExitApplicationAction>");
                        xml.Append("</ExitApplicationAction>");
                        action = xml.ToString();
                        _OnInactiveAction = Sym3Project.ActionService.NewActionInstanceFromXML(action);
                        break;
                    }
                case "12":
                    {
                        var xml = new StringBuilder();
                        xml.Append("<ActionExecuteMacro>");
                        xml.Append("</ActionExecuteMacro>");
                        action = xml.ToString();
                        _OnInactiveAction = Sym3Project.ActionService.NewActionInstanceFromXML(action);
                        break;
                    }
                case "13":
                    {
                        var xml = new StringBuilder();
                        xml.Append("<ActionOpenSpeedTuningDialog>");
                        xml.Append("</ActionOpenSpeedTuningDialog>");
                        action = xml.ToString();
                        _OnInactiveAction = Sym3Project.ActionService.NewActionInstanceFromXML(action);
                        break;
                    }
                case "14":
                    {
                        var xml = new StringBuilder();
                        xml.Append("<ActionChangeCamera>");
                        // Camera and view Ids are inserted as the raw legacy strings. Null
                        // arguments format as empty text, giving empty elements.
                        xml.AppendFormat("<CameraId>{0}</CameraId>", strCamera);
                        xml.AppendFormat("<View3dId>{0}</View3dId>", strView3D);
                        xml.Append("</ActionChangeCamera>");
                        action = xml.ToString();
                        _OnInactiveAction = Sym3Project.ActionService.NewActionInstanceFromXML(action);
                        break;
                    }
                // Code 1 is listed but builds nothing, so it returns null like an unknown code.
                case "1":
                    break;
            }

            return action;
        }
        
        #endregion

        /// <summary>
        /// Starts at the zero value of ButtonType until a setter, Clone or the loader changes it.
        /// </summary>
        private ButtonType m_buttonType;
                             
        /// <summary>
        /// These initializers are what a new button shows and what any element absent from saved
        /// XML falls back to. Text Active, radius 2, border width 1, shadow distance 0, a vertical
        /// gradient, and Arial 10 regular, centred.
        /// </summary>
        private string m_activeText = "Active";
        private uint m_activeRadius = 2;
        private uint m_activeBorderWidth = 1;
        private ControlBorderStyle m_activeBorderStyle;
        private uint m_activeShadowDistance = 0;
        private ControlImageWrapMode m_activeBackImageWrapMode;
        private ControlGradientStyle m_activeGradientMode = ControlGradientStyle.Vertical;
        private string m_activeFontFamily = "Arial";
        private uint m_activeFontSize = 10;
        private FontStyle m_activeFontStyle = FontStyle.Regular;
        private HorizontalAlignment m_activeFontAlignment = HorizontalAlignment.Center;

        /// <summary>
        /// The Inactive defaults equal the Active ones except for the text, which is Inactive.
        /// </summary>
        private string m_inactiveText = "Inactive";
        private uint m_inactiveRadius = 2;
        private uint m_inactiveBorderWidth = 1;
        private ControlBorderStyle m_inactiveBorderStyle;
        private uint m_inactiveShadowDistance = 0;
        private ControlImageWrapMode m_inactiveBackImageWrapMode;
        private ControlGradientStyle m_inactiveGradientMode = ControlGradientStyle.Vertical;
        private string m_inactiveFontFamily = "Arial";
        private uint m_inactiveFontSize = 10;
        private FontStyle m_inactiveFontStyle = FontStyle.Regular;
        private HorizontalAlignment m_inactiveFontAlignment = HorizontalAlignment.Center;


        /// <summary>
        /// Click logging is off by default, and the text below is its default message.
        /// </summary>
        private bool _OnButtonClickedEventLogEnabled = false;
        private string _OnButtonClickedEventLogText = "%This.FullName% clicked";
        
        /// <summary>
        /// The action backing fields are also assigned directly by FromXmlString and ConvertAction,
        /// which bypasses the setters' notifications.
        /// </summary>
        private IBaseAction _OnActiveAction;
        private IBaseAction _OnInactiveAction;        
    }
}

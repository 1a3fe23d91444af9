/*
 * Holds the font settings of a user control: family, size, style, alignment and a colour held as a
 * resource id. The family, size, style and alignment setters skip unchanged values; otherwise they
 * raise a property-changed notice and refresh the preview. FontColor resolves its Guid through the
 * project's colour collection on each read and moves a forwarding handler when set, so changes
 * inside the chosen colour resource surface as FontColor notices. Clone copies values through the
 * setters from any IControlUser. FromXmlString fills the backing fields directly, and ToXmlString
 * writes matching elements after the base data.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Linq;

using FENRATRA.Attributes;
using FENRATRA.Talnedor.Reports;
using FENRATRA.Talnedor.Attributes;

namespace FENRATRA.Talnedor.Controls
{
    /// <summary>
    /// The attributes carry the TYPE_NAME and DISPLAY_NAME constants and image names that match the
    /// Image16 and Image32 resources.
    /// </summary>
    [Sym3Control(typeName: TYPE_NAME, displayName: DISPLAY_NAME, image16Name: "ImageComponentUser16", image32Name: "ImageComponentUser32")]
    [Sym3Templatable()]
    [Sym3Toolbox()]
    public class UserLogic : ControlLogic, IControlUser
    {

        #region constants

        /// <summary>
        /// Lower-cased this is "controluser", one of the two aliases FactoryControls.CreateControl
        /// maps to this class.
        /// </summary>
        public const string TYPE_NAME = "ControlUser";
        public const string DISPLAY_NAME = "User";

        #endregion

        #region members

        // these members are required to be protected because they are being overridden in another class
        protected System.Drawing.FontStyle m_FontStyle;
        /// <summary>
        /// This field and m_FontStyle start at their enum zero values, HorizontalAlignment.Left and
        /// FontStyle.Regular. Family and size default to Arial and 10, and FromXmlString keeps
        /// these values when their elements are absent.
        /// </summary>
        protected System.Windows.Forms.HorizontalAlignment m_FontAlignment;
        protected string m_FontFamily = "Arial";
        protected UInt32 m_FontSize = 10;

        #endregion


        #region constructor

        public UserLogic(IBaseProject project, IWindow window)
            : base(project, window)
        {
        }

        #endregion


        #region ILogic Interface

        public override string TypeName { get { return UserLogic.TYPE_NAME; } }

        public override string DisplayTypeName { get { return UserLogic.DISPLAY_NAME; } }

        #endregion


        #region IComponent Interface

        public override object Image32 { get { return FENRATRA.Talnedor.Properties.Resources.ImageComponentUser32; } }

        public override object Image16 { get { return FENRATRA.Talnedor.Properties.Resources.ImageComponentUser16; } }

        #endregion


        #region ICloneable Interface

        /// <summary>
        /// Base state is copied first; if the source is not an IControlUser, nothing else is
        /// copied.
        /// </summary>
        protected override void Clone(IControlLogic sourceComponent)
        {
            base.Clone(sourceComponent);

            IControlUser user = sourceComponent as IControlUser;
            if (user == null) return;

            this.FontFamily = user.FontFamily;
            this.FontSize = user.FontSize;
            this.FontStyle = user.FontStyle;
            this.FontAlignment = user.FontAlignment;
            // The colour is copied as the resolved resource. If the source's id does not resolve
            // in its project, this control's FontColorId becomes null.
            this.FontColor = user.FontColor;
        }

        #endregion



        #region public properties

        [DisplayName("Font Family"), Category("Visual"), Sym3Templatable(true), Browsable(true)]
        public string FontFamily
        {
            get { return m_FontFamily; }
            set
            {
                // The comparison is ordinal and case-sensitive, so changing "arial" to "Arial"
                // counts as a change and raises a notice.
                if (value == m_FontFamily) return;

                m_FontFamily = value;

                NotifyPropertyChanged("FontFamily");
                UpdatePreviewWindow();
            }
        }

        [DisplayName("Font Size"), Category("Visual"), Sym3Templatable(true), Browsable(true)]
        public UInt32 FontSize
        {
            get { return m_FontSize; }
            set
            {
                if (value == m_FontSize) return;

                m_FontSize = value;

                NotifyPropertyChanged("FontSize");
                UpdatePreviewWindow();
            }
        }

        [DisplayName("Font Style"), Category("Visual"), Sym3Templatable(true), Browsable(true)]
        public FontStyle FontStyle
        {
            get { return m_FontStyle; }
            set
            {
                if (value == m_FontStyle) return;

                m_FontStyle = value;

                NotifyPropertyChanged("FontStyle");
                UpdatePreviewWindow();
            }
        }

        [DisplayName("Font Alignment"), Category("Visual"), Sym3Templatable(true), Browsable(true)]
        public System.Windows.Forms.HorizontalAlignment FontAlignment
        {
            get { return m_FontAlignment; }
            set
            {
                if (value == m_FontAlignment) return;

                m_FontAlignment = value;

                NotifyPropertyChanged("FontAlignment");
                UpdatePreviewWindow();
            }
        }

        [DisplayName("Font Color"), Category("Visual"), Sym3Bindable(true), Sym3Templatable(true), Browsable(true)]
        public IResourceColor FontColor
        {
            // The colour is looked up on every read. It is null when there is no id, no project,
            // no colour collection, or when the lookup result is not an IResourceColor.
            get
            {
                if (this.FontColorId == null) return null;
                if (this.Sym3Project == null) return null;
                if (this.Sym3Project.Colors == null) return null;
                return this.Sym3Project.Colors.GetById(FontColorId.Value) as IResourceColor;
            }
            set
            {
                // Detaching from the current colour before the id changes keeps at most one
                // handler on the referenced colour; setting the same colour removes the handler
                // and then re-adds it.
                if (FontColor != null)
                {
                    FontColor.PropertyChanged -= FontColor_PropertyChanged;
                }

                if (value == null)
                {
                    FontColorId = null;
                }
                else
                {
                    FontColorId = value.Id;
                }

                // The notice and preview refresh happen even when the new id equals the old one,
                // since this setter has no equality check.
                NotifyPropertyChanged("FontColor");
                UpdatePreviewWindow();

                if (FontColor != null)
                {
                    FontColor.PropertyChanged += FontColor_PropertyChanged;
                }
            }
        }
        /// <summary>
        /// A plain auto-property: setting it raises no notice and attaches no handler, which is how
        /// FromXmlString restores the colour.
        /// </summary>
        public Guid? FontColorId { get; set; }
        #endregion


        #region IStorage Interface

        public override void FromXmlString(string xmlText)
        {
            IToolXmlToObjectHelper xml = new FENRATRA.ToolXmlToObjectHelper(xmlText);
            FromXmlString(xml);
        }

        public override void FromXmlString(XElement rootElement)
        {
            IToolXmlToObjectHelper xml = new FENRATRA.ToolXmlToObjectHelper(rootElement);
            FromXmlString(xml);
        }

        /// <summary>
        /// Only elements that are present overwrite the backing fields, so no notices are raised
        /// during load. Base data is read after this class's fields.
        /// </summary>
        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            //     <FontFamily>Arial</FontFamily>
            //     <FontSize>10</FontSize>
            //     <FontStyle>0</FontStyle>
            //     <FontAlignment>0</FontAlignment>
            //     <FontColorId>5f4c29ee-2d5a-4261-aeb5-e886cd2f8ed1</FontColorId>

            if (helper.Exists("FontFamily")) m_FontFamily = helper.GetString("FontFamily");
            if (helper.Exists("FontSize")) m_FontSize = (UInt32)helper.GetUInteger("FontSize");
            // Integers are cast back to the enums without checks; for example, 5 gives
            // FontStyle.Bold | FontStyle.Underline.
            if (helper.Exists("FontStyle")) m_FontStyle = (System.Drawing.FontStyle)helper.GetInteger("FontStyle");
            if (helper.Exists("FontAlignment")) m_FontAlignment = (System.Windows.Forms.HorizontalAlignment)helper.GetInteger("FontAlignment");
            if (helper.Exists("FontColorId")) FontColorId = helper.GetGuid("FontColorId");

            base.FromXmlString(helper);
        }

        /// <summary>
        /// The base class's XML string is added first, then the font elements, all under a
        /// formatter created with TypeName.
        /// </summary>
        public override string ToXmlString()
        {
            FENRATRA.ToolXmlFormatterHelper xml = new FENRATRA.ToolXmlFormatterHelper(this.TypeName);

            xml.AddString(base.ToXmlString());

            xml.AddElement("FontFamily", this.FontFamily);
            xml.AddElement("FontSize", this.FontSize);
            // Enums are written as integers so that FromXmlString's integer reads round-trip them.
            xml.AddElement("FontStyle", (int)FontStyle);
            xml.AddElement("FontAlignment", (int)FontAlignment);
            xml.AddElement("FontColorId", this.FontColorId);

            return xml.ToString();
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Re-raises any change inside the referenced colour resource as a FontColor change,
        /// without refreshing the preview.
        /// </summary>
        private void FontColor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("FontColor");
        }

        #endregion
    }
}

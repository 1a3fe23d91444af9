/*
 * Holds the designer-side settings of a clock control: a date/time format string plus font family,
 * size, style, alignment and colour. Setting any of these raises a property-changed notice and
 * refreshes the preview. The colour is kept only as a Guid and is looked up in the project's
 * colour resources on every read; its setter moves the handler that forwards the colour's own
 * changes. Clone copies values from any IControlClock through the setters. FromXmlString writes
 * the backing fields directly, so loading raises no notices, and it reads the same element names
 * that ToXmlString writes, with the base class handling the common data in both.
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
    /// The class-level attributes carry the same TYPE_NAME and DISPLAY_NAME constants that TypeName
    /// and DisplayTypeName return, plus the names of the 16 and 32 pixel images that Image16 and
    /// Image32 load.
    /// </summary>
    [Sym3Control(typeName: TYPE_NAME, displayName: DISPLAY_NAME, image16Name: "ImageComponentClock16", image32Name: "ImageComponentClock32")]
    [Sym3Templatable()]
    [Sym3Toolbox()]
    public class ClockLogic : ControlLogic, IControlClock
    {

        #region constants

        /// <summary>
        /// ToXmlString uses this as the formatter's name. Lower-cased it becomes "controlclock",
        /// which FactoryControls.CreateControl maps to this class along with "clock".
        /// </summary>
        public const string TYPE_NAME = "ControlClock";
        public const string DISPLAY_NAME = "Clock";

        #endregion


        #region members

        /// <summary>
        /// "g" is the standard .NET general date/time pattern: short date followed by short time.
        /// </summary>
        private string m_DateTimeFormat = "g";

        // these members are required to be protected because they are being overridden in another class
        protected System.Drawing.FontStyle m_FontStyle;
        /// <summary>
        /// Like m_FontStyle above, this field has no initializer and starts at its enum's zero
        /// value: HorizontalAlignment.Left here and FontStyle.Regular for the style.
        /// </summary>
        protected System.Windows.Forms.HorizontalAlignment m_FontAlignment;
        protected string m_FontFamily = "Arial";
        /// <summary>
        /// Unsigned, so a negative size cannot be stored; the setter places no lower bound, so zero
        /// is accepted.
        /// </summary>
        protected UInt32 m_FontSize = 10;

        #endregion


        #region constructor

        public ClockLogic(IBaseProject project, IWindow window)
            : base(project, window)
        {
        }

        #endregion


        #region ILogic Interface

        public override string TypeName { get { return ClockLogic.TYPE_NAME; } }

        public override string DisplayTypeName { get { return ClockLogic.DISPLAY_NAME; } }

        #endregion


        #region IComponent Interface

        public override object Image32 { get { return FENRATRA.Talnedor.Properties.Resources.ImageComponentClock32; } }

        public override object Image16 { get { return FENRATRA.Talnedor.Properties.Resources.ImageComponentClock16; } }

        #endregion


        #region ICloneable Interface

        /// <summary>
        /// Base state is copied first. The clock-specific values are copied only when the source
        /// implements IControlClock, and they go through the public setters, so each changed value
        /// raises a notice and refreshes the preview.
        /// </summary>
        protected override void Clone(IControlLogic sourceComponent)
        {
            base.Clone(sourceComponent);

            IControlClock clock = sourceComponent as IControlClock;
            if (clock == null) return;

            this.DateTimeFormat = clock.DateTimeFormat;

            this.FontFamily = clock.FontFamily;
            this.FontSize = clock.FontSize;
            this.FontStyle = clock.FontStyle;
            this.FontAlignment = clock.FontAlignment;
            // The colour is copied as the resolved resource, not the raw id. If the source's id
            // does not resolve in its project, its getter returns null and this control's
            // FontColorId becomes null.
            this.FontColor = clock.FontColor;
        }

        #endregion


        #region public properties

        [DisplayName("DateTimeFormat"), Category("Visual"), Sym3Templatable(true), Browsable(true)]
        public string DateTimeFormat 
        { 
            get { return m_DateTimeFormat; } 
            // Unlike the font setters, this one has no equality check, so assigning the same
            // format still raises a notice and refreshes the preview.
            set 
            {
                m_DateTimeFormat = value; 

                NotifyPropertyChanged("DateTimeFormat");
                UpdatePreviewWindow();
            }
        }
        
        [DisplayName("Font Family"), Category("Visual"), Sym3Templatable(true), Browsable(true)]
        public string FontFamily
        {
            get { return m_FontFamily; }
            set
            {
                // Returning early on an unchanged value avoids a redundant notice and preview
                // refresh. The string comparison is ordinal and case-sensitive, so "arial" to
                // "Arial" counts as a change.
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
            // The colour is resolved from FontColorId on every read. It is null when there is no
            // id, no project, no colour collection, or when the lookup result is not an
            // IResourceColor.
            get
            {
                if (this.FontColorId == null) return null;
                if (this.Sym3Project == null) return null;
                if (this.Sym3Project.Colors == null) return null;
                return this.Sym3Project.Colors.GetById(FontColorId.Value) as IResourceColor;
            }
            set
            {
                // The handler is detached from the currently referenced colour before the id
                // changes, so a replaced colour stops forwarding its changes to this control.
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

                NotifyPropertyChanged("FontColor");
                UpdatePreviewWindow();

                // Reading FontColor again resolves the new id, and only a resolved colour is
                // subscribed. Because the old handler is always removed first, setting the same
                // colour twice leaves a single subscription.
                if (FontColor != null)
                {
                    FontColor.PropertyChanged += FontColor_PropertyChanged;
                }
            }
        }
        /// <summary>
        /// Setting the id directly raises no notice and attaches no colour handler; FromXmlString
        /// restores the colour this way.
        /// </summary>
        public Guid? FontColorId { get; set; }
        #endregion



        #region IStorage Interface

        /// <summary>
        /// Both the string and the XElement overloads wrap their input in a helper and funnel into
        /// the helper overload, so all parsing lives in one place.
        /// </summary>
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
        /// Only elements that are present overwrite fields; absent ones keep their current values,
        /// which are the defaults on a new instance. This class's fields are read before the base
        /// data.
        /// </summary>
        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            //     <DateTimeFormat>g</DateTimeFormat>
            //     <FontFamily>Arial</FontFamily>
            //     <FontSize>10</FontSize>
            //     <FontStyle>0</FontStyle>
            //     <FontAlignment>0</FontAlignment>
            //     <FontColorId>5f4c29ee-2d5a-4261-aeb5-e886cd2f8ed1</FontColorId>

            if (helper.Exists("DateTimeFormat")) m_DateTimeFormat = helper.GetString("DateTimeFormat");
            if (helper.Exists("FontFamily")) m_FontFamily = helper.GetString("FontFamily");
            if (helper.Exists("FontSize")) m_FontSize = (UInt32)helper.GetUInteger("FontSize");
            // Stored integers are cast back to the enum without checks. For example, 3 becomes
            // FontStyle.Bold | FontStyle.Italic.
            if (helper.Exists("FontStyle")) m_FontStyle = (System.Drawing.FontStyle)helper.GetInteger("FontStyle");
            if (helper.Exists("FontAlignment")) m_FontAlignment = (System.Windows.Forms.HorizontalAlignment)helper.GetInteger("FontAlignment");
            // The colour is restored by id only, so no PropertyChanged handler is attached to the
            // colour resource here.
            if (helper.Exists("FontColorId")) FontColorId = helper.GetGuid("FontColorId");

            base.FromXmlString(helper);
        }

        /// <summary>
        /// The base class's XML string is added first, then this class's elements, all under a
        /// formatter created with TypeName.
        /// </summary>
        public override string ToXmlString()
        {
            FENRATRA.ToolXmlFormatterHelper xml = new FENRATRA.ToolXmlFormatterHelper(this.TypeName);

            xml.AddString(base.ToXmlString());

            // Only the format string is written with AddElementAsData; the font values use
            // AddElement.
            xml.AddElementAsData("DateTimeFormat", this.DateTimeFormat);

            xml.AddElement("FontFamily", this.FontFamily);
            xml.AddElement("FontSize", this.FontSize);
            // Enums are written as their integer values, matching the integer reads in
            // FromXmlString.
            xml.AddElement("FontStyle", (int)FontStyle);
            xml.AddElement("FontAlignment", (int)FontAlignment);
            xml.AddElement("FontColorId", this.FontColorId);

            return xml.ToString();
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Forwards any change inside the referenced colour resource as a FontColor change. No
        /// preview refresh is triggered here.
        /// </summary>
        private void FontColor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("FontColor");
        }

        #endregion
    }
}

/*
 * Holds the editable state of a bar control that shows a numeric Value between Minimum and
 * Maximum, with a value color, a background color and an orientation. The limit setters refuse a
 * limit that would cross the other one, and an accepted limit moves Value to the midpoint; the
 * Value setter clamps into the limits. Colors are stored only as Guid ids and looked up in the
 * project's color collection on every read. Each color setter moves a PropertyChanged subscription
 * from the old color to the new one, so edits made to a color object are reported as changes of
 * this control. XML loading writes the fields directly, skipping the clamping and notifications,
 * and XML saving writes the base XML first and then the bar's own elements.
 */
namespace FENRATRA.Talnedor.Controls
{
    using System;
    using System.ComponentModel;
    using System.Xml.Linq;
    using FENRATRA;
    using FENRATRA.Attributes;
    using FENRATRA.Talnedor;
    using FENRATRA.Talnedor.Attributes;
    using FENRATRA.Talnedor.Properties;

    [Sym3ControlAttribute("ControlBar", "Bar", nameof(Resources.ImageComponentBar16), nameof(Resources.ImageComponentBar32))]
    [Sym3Templatable]
    [Sym3Toolbox]
    public class BarLogic : ControlLogic, IControlBar
    {
        #region Private Fields

        private double m_Minimum;
        private Orientations m_Orientation;
        /// <summary>
        /// With the default Minimum of 0, a Value of 50 sits at the midpoint of the default 0..100
        /// range.
        /// </summary>
        private double m_Value = 50.0;
        private double m_Maximum = 100;

        #endregion Private Fields

        #region Public Constructors

        public BarLogic(IBaseProject project, IWindow window) : base(project, window)
        {
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Also passed as the root name to ToolXmlFormatterHelper in ToXmlString.
        /// </summary>
        public const string TYPE_NAME = "ControlBar";
        public const string DISPLAY_NAME = "Bar";

        public override string TypeName
        {
            get
            {
                return TYPE_NAME;
            }
        }

        public override string DisplayTypeName
        {
            get
            {
                return DISPLAY_NAME;
            }
        }

        public override object Image32 => Resources.ImageComponentBar32;

        public override object Image16 => Resources.ImageComponentBar16;

        protected override void Clone(IControlLogic sourceComponent)
        {
            base.Clone(sourceComponent);
            // A source that is not a bar contributes only the state copied by base.Clone.
            if (!(sourceComponent is IControlBar logic))
                return;

            // Order matters: each limit setter re-centres Value and the Value setter clamps it, so
            // Value is copied after Maximum and Minimum. Maximum is copied again after Minimum, as a
            // limit is refused if it crosses the current opposite limit.
            ValueColor = logic.ValueColor;
            BackColor = logic.BackColor;
            Maximum = logic.Maximum;
            Minimum = logic.Minimum;
            // Example: copying a source range of -10..-5 into a bar at 0..100 first refuses
            // Maximum = -5 because it is not above 0, then accepts Minimum = -10, and only this
            // second assignment sets Maximum to -5.
            Maximum = logic.Maximum;
            Value = logic.Value;
            Orientation = logic.Orientation;
        }

        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Value")]
        [Sym3Bindable(true)]
        [Sym3Templatable(true)]
        public double Value
        {
            get
            {
                return this.m_Value;
            }
            set
            {
                // Example with limits 0..100: setting 150 stores 100, setting -3 stores 0.
                // PropertyChanged is raised even when the stored value does not change.
                if (value > Maximum)
                    this.m_Value = Maximum;
                else if (value < Minimum)
                    this.m_Value = Minimum;
                else
                    this.m_Value = value;

                NotifyPropertyChanged(nameof(Value));
                UpdatePreviewWindow();
            }
        }

        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Value Color")]
        [Sym3Bindable(true)]
        [Sym3Templatable(true)]
        public IResourceColor ValueColor
        {
            get
            {
                // Returns null when no id is stored, when there is no project or color collection,
                // or when the id finds no IResourceColor.
                if (!this.ValueColorId.HasValue)
                    return null;

                if (this.Sym3Project == null)
                    return null;

                if (this.Sym3Project.Colors == null)
                    return null;

                return this.Sym3Project.Colors.GetById(this.ValueColorId.Value) as IResourceColor;
            }
            set
            {
                // Unsubscribes before the id changes, because the getter resolves the color
                // through the current id and afterwards would return the new color.
                if (this.ValueColor != null)
                    this.ValueColor.PropertyChanged -= this.ValueColor_PropertyChanged;

                if (value == null)
                    this.ValueColorId = null;
                else
                    this.ValueColorId = value.Id;

                NotifyPropertyChanged(nameof(ValueColor));
                UpdatePreviewWindow();

                // Reads the getter again, so a new id that resolves to no color leaves no
                // subscription in place.
                if (this.ValueColor != null)
                    this.ValueColor.PropertyChanged += this.ValueColor_PropertyChanged;
            }
        }

        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Background Color")]
        [Sym3Bindable(true)]
        [Sym3Templatable(true)]
        public IResourceColor BackColor
        {
            get
            {
                if (!this.BackColorId.HasValue)
                    return null;

                if (this.Sym3Project == null)
                    return null;

                if (this.Sym3Project.Colors == null)
                    return null;

                return this.Sym3Project.Colors.GetById(this.BackColorId.Value) as IResourceColor;
            }
            set
            {
                // Same sequence as ValueColor: detach from the color the old id resolves to, store
                // the new id, notify, then attach to the color the new id resolves to.
                if (this.BackColor != null)
                    this.BackColor.PropertyChanged -= this.BackColor_PropertyChanged;

                if (value == null)
                    this.BackColorId = null;
                else
                    this.BackColorId = value.Id;

                NotifyPropertyChanged(nameof(BackColor));
                UpdatePreviewWindow();

                if (this.BackColor != null)
                    this.BackColor.PropertyChanged += this.BackColor_PropertyChanged;
            }
        }

        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Maximum Value")]
        [Sym3Templatable(true)]
        public double Maximum
        {
            get { return this.m_Maximum; }
            set
            {
                // A refused limit is left unchanged, but PropertyChanged is still raised.
                if (value <= Minimum)
                {
                    NotifyPropertyChanged(nameof(Maximum));
                    return;
                }

                this.m_Maximum = value;
                // Each accepted limit resets Value to the midpoint, e.g. limits 0..100 with
                // Maximum set to 200 give Value = 200 / 2 + 0 = 100. The setters keep Maximum
                // above Minimum, so Math.Abs has no effect here.
                Value = (Math.Abs(this.m_Maximum - this.m_Minimum) / 2) + this.m_Minimum;
                NotifyPropertyChanged(nameof(Maximum));
                UpdatePreviewWindow();
            }
        }

        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Minimum Value")]
        [Sym3Templatable(true)]
        public double Minimum
        {
            get { return this.m_Minimum; }
            set
            {
                if (value >= Maximum)
                {
                    NotifyPropertyChanged(nameof(Minimum));
                    return;
                }

                this.m_Minimum = value;
                // Example: limits 0..100 with Minimum set to 40 give Value = 60 / 2 + 40 = 70,
                // overwriting any Value set earlier.
                Value = (Math.Abs(this.m_Maximum - this.m_Minimum) / 2) + this.m_Minimum;
                NotifyPropertyChanged(nameof(Minimum));
                UpdatePreviewWindow();
            }
        }

        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Orientation")]
        [Sym3Templatable(true)]
        public Orientations Orientation
        {
            get { return this.m_Orientation; }
            set
            {
                this.m_Orientation = value;
                NotifyPropertyChanged(nameof(Orientation));
                UpdatePreviewWindow();
            }
        }

        /// <summary>
        /// Setting the id directly, as FromXmlString does, raises no notification and does not
        /// change the color subscription.
        /// </summary>
        public Guid? ValueColorId { get; set; }

        public Guid? BackColorId { get; set; }


        #endregion Public Properties

        #region Public Methods

        public override void FromXmlString(string xmlText)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);

            // Both overloads wrap their input in a ToolXmlToObjectHelper and pass it to the helper
            // overload.
            FromXmlString(helper);
        }

        public override void FromXmlString(XElement rootElement)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);

            FromXmlString(helper);
        }

        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            // Fields are assigned directly, so a saved Value outside the saved limits is not
            // clamped, and the order of the elements does not matter. An absent element leaves the
            // current field value unchanged.
            if (helper.Exists(nameof(Value)))
                this.m_Value = helper.GetDouble(nameof(Value));
            if (helper.Exists(nameof(Maximum)))
                this.m_Maximum = helper.GetDouble(nameof(Maximum));
            if (helper.Exists(nameof(Minimum)))
                this.m_Minimum = helper.GetDouble(nameof(Minimum));
            if (helper.Exists(nameof(Orientation)))
                this.m_Orientation = (Orientations)helper.GetInteger(nameof(Orientation));
            if (helper.Exists(nameof(ValueColorId)))
                this.ValueColorId = helper.GetGuid(nameof(ValueColorId));
            if (helper.Exists(nameof(BackColorId)))
                this.BackColorId = helper.GetGuid(nameof(BackColorId));

            base.FromXmlString(helper);
        }

        public override string ToXmlString()
        {
            var formatter = new ToolXmlFormatterHelper(this.TypeName);

            // The base XML goes first, inside an element named by TypeName.
            formatter.AddString(base.ToXmlString());

            // These literal names must stay equal to the nameof names read in FromXmlString.
            formatter.AddElement("Value", Value);
            formatter.AddElement("Maximum", Maximum);
            formatter.AddElement("Minimum", Minimum);
            formatter.AddElement("Orientation", (int)Orientation);
            formatter.AddElement(nameof(ValueColorId), ValueColorId);
            formatter.AddElement(nameof(BackColorId), BackColorId);
            return formatter.ToString();
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Both handlers report any change inside a color object as a change of this control's
        /// color property.
        /// </summary>
        private void ValueColor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged(nameof(ValueColor));
        }

        private void BackColor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged(nameof(BackColor));
        }

        #endregion Private Methods
    }
}

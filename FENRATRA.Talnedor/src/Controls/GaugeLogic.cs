/*
 * Holds the settings of a dial gauge control: a base arc, major, minor and in-between scale lines,
 * scale numbers and a needle, plus the value the needle shows within a minimum-to-maximum range.
 * Numeric setters store a value and, only when it changes, raise a property-change notification
 * and refresh the preview. Colour setters notify on every assignment and also forward change
 * events from the colour objects they hold. Defaults come from named project colours, created on
 * first use. Clone copies settings from another gauge, and the XML methods write and read the arc,
 * range, step and colour settings, handing the rest to the base class.
 */
using FENRATRA.Attributes;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Attributes;
using FENRATRA.Talnedor.Interfaces;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace FENRATRA.Talnedor.Controls
{
	/// <summary>
	/// Implements IControlGauge on top of ControlLogic. All state lives in the private fields below
	/// and is changed through the property setters, except in SetDefaultColors and FromXmlString,
	/// which write the fields directly.
	/// </summary>
	[Sym3ControlAttribute(TYPE_NAME, DISPLAY_NAME, "ImageComponentGauge16", "ImageComponentGauge32")]
	[FENRATRA.Attributes.Sym3TemplatableAttribute]
	[Sym3ToolboxAttribute()]
	public class GaugeLogic : ControlLogic, IControlGauge
	{
		#region Public Constants
		/// <summary>
		/// Returned by TypeName, which ToXmlString passes to the XML formatter.
		/// </summary>
		public const string TYPE_NAME = "ControlGauge";
		public const string DISPLAY_NAME = "Gauge";
		#endregion

		#region Private Constants
		// Don't change these values
		private const Byte ZERO = 0;
		private const Byte NUMOFCAPS = 5;
		private const Byte NUMOFRANGES = 5;
		#endregion

		#region Private Fields
		/// <summary>
		/// Set to true by the Value setter whenever the value changes; nothing in this class sets
		/// it back to false.
		/// </summary>
		private bool m_DrawNeedleOnly;

		/// <summary>
		/// Kept within m_MinValue..m_MaxValue by the Value, MinValue and MaxValue setters; it
		/// starts at 0, as does m_MinValue, so a new gauge covers 0 to 100 with the needle at 0.
		/// </summary>
		private double m_Value;
		private double m_MinValue;
		private IResourceColor m_BackColor;
		private IResourceColor m_LineColor;
		private IResourceColor m_NumberColor;
		private IResourceColor m_ScaleColor;
		private string m_ScaleNumbersFormat;
		/// <summary>
		/// Starts at 0, a value the ScaleNumbersStartScaleLine setter never stores because it
		/// raises anything below 1 to 1.
		/// </summary>
		private int m_ScaleNumbersStartScaleLine;
		private int m_ScaleNumbersRotation;
		private IResourceColor m_NeedleColor;

		/// <summary>
		/// Matches the DefaultValue attribute on Center, "100, 100".
		/// </summary>
		private Point m_Center = new Point(100, 100);
		
		private double m_MaxValue = 100;
		private int m_Radius = 80;

		private int m_BaseArcStart = 135; // start angle of base arc measured in degrees counterclockwise from three o'clock
		private int m_BaseArcLength = 270; // length of arc measured counterclockwise from start angle
		private int m_BaseArcWidth = 2; // line width of base arc
		private int m_ScaleLinesInterInnerRadius = 73; // inner radius of scale lines which are in between major and minor ones
		private int m_ScaleLinesInterWidth = 1; // line width of scale lines which are in between major and minor ones
		private int m_ScaleLinesMinorTicks = 9; // number of minor (and therefor also middle if there is a middle) tick marks on a circle
		private int m_ScaleLinesMinorInnerRadius = 75; // inner radius of minor scale lines
		private int m_ScaleLinesMinorWidth = 1; // line width of minor scale lines
		private double m_ScaleLinesMajorStepValue = 10; // step width of major scale lines (in original gauge units)
		private int m_ScaleLinesMajorInnerRadius = 70; // inner radius of major scale lines
		private int m_ScaleLinesMajorWidth = 2; // line width of major scale lines
		private int m_ScaleNumbersRadius = 95; // average radius for writing the scale numbers around
		private int m_ScaleNumbersStepScaleLines = 1; // write number every nth scale line
		private int m_NeedleWidth = 2; // needle width
		#endregion

		#region Constructors
		// This constructor is for creating a new object at design time.
		public GaugeLogic(IBaseProject project, IWindow window) : base(project, window)
		{
			// Default colours are looked up or created in the project colour list as soon as the
			// object is built.
			SetDefaultColors();
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// For each named colour, looks it up in the project and creates it with a fixed RGB value
		/// only if the lookup gives null, so gauges share one project colour instead of each adding
		/// its own. Fields are written directly, so no change handlers are attached here. The
		/// background has no creation step and stays null if the project has no colour by that
		/// name.
		/// </summary>
		private void SetDefaultColors()
		{
			m_BackColor = Sym3Project.Colors.Get("Talnedor Transparent") as IResourceColor;
			
			m_LineColor = Sym3Project.Colors.Get("GaugeArcDefaultColor") as IResourceColor;
			if (m_LineColor == null)
			{
				m_LineColor = Sym3Project.Colors.New("GaugeArcDefaultColor") as IResourceColor;
				m_LineColor.PrimaryColor = System.Drawing.Color.FromArgb(118, 71, 159);
			}

			m_NumberColor = Sym3Project.Colors.Get("GaugeTextDefaultColor") as IResourceColor;
			if (m_NumberColor == null)
			{
				m_NumberColor = Sym3Project.Colors.New("GaugeTextDefaultColor") as IResourceColor;
				m_NumberColor.PrimaryColor = System.Drawing.Color.FromArgb(146, 146, 146);
			}

			// The scale lines start with the very same colour object as the arc line, so a change
			// to that object shows in both.
			m_ScaleColor = m_LineColor;

			m_NeedleColor = Sym3Project.Colors.Get("GaugeNeedleDefaultColor") as IResourceColor;
			if (m_NeedleColor == null)
			{
				m_NeedleColor = Sym3Project.Colors.New("GaugeNeedleDefaultColor") as IResourceColor;
				m_NeedleColor.PrimaryColor = System.Drawing.Color.FromArgb(0, 0, 230);
			}

		}
		#endregion

		#region Public Properties
		public override string TypeName
		{
			get { return TYPE_NAME; }
		}

		public override string DisplayTypeName
		{
			get { return DISPLAY_NAME; }
		}

		public override object Image32
		{
			get { return Properties.Resources.ImageComponentClock32; }
		}

		public override object Image16
		{
			get { return Properties.Resources.ImageComponentClock16; }
		}

		/// <summary>
		/// Copies the base state first, then each gauge property through its setter, so every copy
		/// runs that setter's checks, clamps and notifications. A source that isn't an
		/// IControlGauge gets only the base copy.
		/// </summary>
		protected override void Clone(IControlLogic sourceComponent)
		{
			base.Clone(sourceComponent);

			IControlGauge sourceGauge = sourceComponent as IControlGauge;
			if (sourceGauge == null)
				return;

			this.Radius = sourceGauge.Radius;
			this.BaseArcLength = sourceGauge.BaseArcLength;
			this.BaseArcStart = sourceGauge.BaseArcStart;
			this.BaseArcWidth = sourceGauge.BaseArcWidth;
			this.Center = sourceGauge.Center;
			this.LineColor = sourceGauge.LineColor;
			this.BackColor = sourceGauge.BackColor;
			this.NumberColor = sourceGauge.NumberColor;
			this.ScaleColor = sourceGauge.ScaleColor;
			this.NeedleColor = sourceGauge.NeedleColor;
			this.NeedleWidth = sourceGauge.NeedleWidth;
			this.ScaleLinesInterInnerRadius = sourceGauge.ScaleLinesInterInnerRadius;
			this.ScaleLinesInterWidth = sourceGauge.ScaleLinesInterWidth;
			this.ScaleLinesMajorInnerRadius = sourceGauge.ScaleLinesMajorInnerRadius;
			this.ScaleLinesMajorStepValue = sourceGauge.ScaleLinesMajorStepValue;
			this.ScaleLinesMajorWidth = sourceGauge.ScaleLinesMajorWidth;
			this.ScaleLinesMinorInnerRadius = sourceGauge.ScaleLinesMinorInnerRadius;
			this.ScaleLinesMinorTicks = sourceGauge.ScaleLinesMinorTicks;
			this.ScaleLinesMinorWidth = sourceGauge.ScaleLinesMinorWidth;
			this.ScaleNumbersFormat = sourceGauge.ScaleNumbersFormat;
			this.ScaleNumbersRadius = sourceGauge.ScaleNumbersRadius;
			this.ScaleNumbersRotation = sourceGauge.ScaleNumbersRotation;
			this.ScaleNumbersStartScaleLine = sourceGauge.ScaleNumbersStartScaleLine;
			this.ScaleNumbersStepScaleLines = sourceGauge.ScaleNumbersStepScaleLines;
			// The range goes in before Value because the Value setter clamps to whatever range is
			// current at that moment. Each range setter also checks against the other bound's
			// current value, so MinValue is set again once MaxValue is in place.
			this.MinValue = sourceGauge.MinValue;
			// For example, with this gauge at 0 to 100 and a source at 150 to 200: the first
			// MinValue = 150 is rejected because 150 is not below 100, MaxValue = 200 is accepted
			// because 200 is above 0, and the second MinValue = 150 is then accepted.
			this.MaxValue = sourceGauge.MaxValue;
			this.MinValue = sourceGauge.MinValue;
			this.Value = sourceGauge.Value;
		}

		/// <summary>
		/// Only the Value setter in this class writes it.
		/// </summary>
		public bool DrawNeedleOnly
		{
			get { return m_DrawNeedleOnly; }
			set { m_DrawNeedleOnly = value; }
		}

		[Browsable(true)]
		[Category("Geometry")]
		[Description("Gauge value.")]
		[DisplayName("Value")]
		[FENRATRA.Attributes.Sym3BindableAttribute(true)]
		public double Value
		{
			get { return m_Value; }
			set
			{
				// Clamps first, then compares: with a range of 0 to 100, assigning 150 stores 100,
				// and assigning 150 again does nothing because 100 already equals the clamped
				// result.
				var reducedValue = Math.Min(Math.Max(value, m_MinValue), m_MaxValue);
				if (m_Value != reducedValue)
				{
					m_Value = reducedValue;
					this.DrawNeedleOnly = true;
					this.NotifyPropertyChanged("Value");
					this.UpdatePreviewWindow();
				}
			}
		}

		[Browsable(true)]
		[Category("Geometry")]
		[Description("The center of the gauge (in the control's client area).")]
		[DefaultValue(typeof(Point), "100, 100")]
		public Point Center
		{
			get { return m_Center; }
			set
			{
				// Point compares by X and Y, so assigning an equal point raises no notification.
				if (m_Center != value)
				{
					m_Center = value;
					this.NotifyPropertyChanged("Center");
					this.UpdatePreviewWindow();
				}
			}
		}

		[Browsable(true)]
		[DisplayName("Background Color")]
		[Category("Visual")]
		[Description("The gauge's background color.")]
		[Sym3Templatable(true)]
		public IResourceColor BackColor
		{
			get { return m_BackColor; }
			set
			{

				// Detaches from the old colour before replacing it, so the gauge stops echoing
				// that object's changes; a freshly built handler delegate removes the earlier one
				// because delegates with the same target and method compare equal.
				if (m_BackColor != null)
					((INotifyPropertyChanged)m_BackColor).PropertyChanged -= new PropertyChangedEventHandler(BackColor_PropertyChanged);

				// Null falls back to the project's "Talnedor Transparent". That lookup can itself give
				// null, which is why the subscription below is guarded.
				m_BackColor = value == null ? Sym3Project.Colors.Get("Talnedor Transparent") as IResourceColor : value;

				// There is no equality check here, so assigning the same colour still notifies and
				// refreshes, and the detach-then-attach leaves a single handler on the new colour.
				NotifyPropertyChanged("BackColor");
				UpdatePreviewWindow();

				if (m_BackColor != null)
					((INotifyPropertyChanged)m_BackColor).PropertyChanged += new PropertyChangedEventHandler(BackColor_PropertyChanged);
			}
		}

		[Browsable(true)]
		[DisplayName("Arck Line Color")]
		[Category("Visual")]
		[Description("The color of the arc line.")]
		[Sym3Templatable(true)]
		public IResourceColor LineColor
		{
			get { return m_LineColor; }
			set
			{
				// Same detach, replace, notify, attach sequence as BackColor, here with the arc
				// line's handler.
				if (m_LineColor != null)
					((INotifyPropertyChanged)m_LineColor).PropertyChanged -= new PropertyChangedEventHandler(LineColor_PropertyChanged);

				// Null falls back to "Talnedor Black" for the arc line, as it does for the number and
				// scale colours.
				m_LineColor = value == null ? Sym3Project.Colors.Get("Talnedor Black") as IResourceColor : value;
				
				NotifyPropertyChanged("LineColor");
				UpdatePreviewWindow();

				if (m_LineColor != null)
					((INotifyPropertyChanged)m_LineColor).PropertyChanged += new PropertyChangedEventHandler(LineColor_PropertyChanged);
			}
		}

		[Browsable(true)]
		[DisplayName("Scale Numbers Color")]
		[Category("Visual")]
		[Description("The color of the scale numbers.")]
		[Sym3Templatable(true)]
		public IResourceColor NumberColor
		{
			get { return m_NumberColor; }
			set
			{
				if (m_NumberColor != null)
					((INotifyPropertyChanged)m_NumberColor).PropertyChanged -= new PropertyChangedEventHandler(NumberColor_PropertyChanged);

				m_NumberColor = value == null ? Sym3Project.Colors.Get("Talnedor Black") as IResourceColor : value;
				
				NotifyPropertyChanged("NumberColor");
				UpdatePreviewWindow();

				if (m_NumberColor != null)
					((INotifyPropertyChanged)m_NumberColor).PropertyChanged += new PropertyChangedEventHandler(NumberColor_PropertyChanged);
			}
		}

		[Browsable(true)]
		[DisplayName("Scale Lines Color")]
		[Category("Visual")]
		[Description("The color of the scale lines.")]
		[Sym3Templatable(true)]
		public IResourceColor ScaleColor
		{
			get { return m_ScaleColor; }
			set
			{
				if (m_ScaleColor != null)
					((INotifyPropertyChanged)m_ScaleColor).PropertyChanged -= new PropertyChangedEventHandler(ScaleColor_PropertyChanged);

				m_ScaleColor = value == null ? Sym3Project.Colors.Get("Talnedor Black") as IResourceColor : value;

				NotifyPropertyChanged("ScaleColor");
				UpdatePreviewWindow();

				if (m_ScaleColor != null)
					((INotifyPropertyChanged)m_ScaleColor).PropertyChanged += new PropertyChangedEventHandler(ScaleColor_PropertyChanged);
			}
		}

		[Browsable(true)]
		[Category("Geometry")]
		[Description("The radius of the base arc.")]
		public int Radius
		{
			get { return m_Radius; }
			set
			{
				// Radius and the other integer geometry setters accept any int, including zero and
				// negatives; only the change test applies.
				if (m_Radius != value)
				{
					m_Radius = value;
					this.NotifyPropertyChanged("Radius");
					this.UpdatePreviewWindow();
				}
			}
		}

		[Browsable(true)]
		[DisplayName("Arc Start")]
		[Category("Geometry")]
		[Description("The start angle of the base arc.")]
		[Sym3Templatable(true)]
		public int BaseArcStart
		{
			get { return m_BaseArcStart; }
			set
			{
				if (m_BaseArcStart != value)
				{
					m_BaseArcStart = value;
					this.NotifyPropertyChanged("BaseArcStart");
					this.UpdatePreviewWindow();
				}
			}
		}

		[Browsable(true)]
		[DisplayName("Arc Length")]
		[Category("Geometry")]
		[Description("The length of the base arc.")]
		[Sym3Templatable(true)]
		public int BaseArcLength
		{
			get { return m_BaseArcLength; }
			set
			{
				if (m_BaseArcLength != value)
				{
					m_BaseArcLength = value;
					this.NotifyPropertyChanged("BaseArcLength");
					this.UpdatePreviewWindow();
				}
			}
		}

		[Browsable(true)]
		[DisplayName("Arc Thickness")]
		[Category("Geometry")]
		[Description("The width of the base arc.")]
		[Sym3Templatable(true)]
		public int BaseArcWidth
		{
			get { return m_BaseArcWidth; }
			set
			{
				if (m_BaseArcWidth != value)
				{
					m_BaseArcWidth = value;
					this.NotifyPropertyChanged("BaseArcWidth");
					this.UpdatePreviewWindow();
				}
			}
		}

		[Browsable(true)]
		[DisplayName("Minimum Scale Value")]
		[Category("Geometry")]
		[Description("The minimum value to show on the scale.")]
		[Sym3Templatable(true)]
		public double MinValue
		{
			get { return m_MinValue; }
			set
			{
				// A minimum that isn't strictly below the current maximum is ignored without
				// error, e.g. 100 when the maximum is 100. When accepted, m_Value is re-clamped in
				// place without a Value notification or DrawNeedleOnly: a value of 5 becomes 10
				// after MinValue = 10.
				if (m_MinValue != value && value < m_MaxValue)
				{
					m_MinValue = value;
					m_Value = Math.Min(Math.Max(m_Value, m_MinValue), m_MaxValue);
					this.NotifyPropertyChanged("MinValue");
					this.UpdatePreviewWindow();
				}
			}
		}

		[Browsable(true)]
		[DisplayName("Maximum Scale Value")]
		[Category("Geometry")]
		[Description("The maximum value to show on the scale.")]
		[Sym3Templatable(true)]
		public double MaxValue
		{
			get { return m_MaxValue; }
			set
			{
				// Mirror of MinValue: the new maximum must be strictly above the current minimum,
				// and with a minimum of 0 a value of 90 drops to 50 after MaxValue = 50.
				if (m_MaxValue != value && value > m_MinValue)
				{
					m_MaxValue = value;
					m_Value = Math.Min(Math.Max(m_Value, m_MinValue), m_MaxValue);
					this.NotifyPropertyChanged("MaxValue");
					this.UpdatePreviewWindow();
				}
			}
		}

		[Browsable(true)]
		[Category("Geometry")]
		[Description("The inner radius of the inter scale lines which are the middle scale lines for an uneven number of minor scale lines.")]
		public int ScaleLinesInterInnerRadius
		{
			get { return m_ScaleLinesInterInnerRadius; }
			set
			{
				if (m_ScaleLinesInterInnerRadius != value)
				{
					m_ScaleLinesInterInnerRadius = value;
					this.NotifyPropertyChanged("ScaleLinesInterInnerRadius");
					this.UpdatePreviewWindow();
				}
			}
		}

		[Browsable(true)]
		[Category("Geometry")]
		[Description("The width of the inter scale lines which are the middle scale lines for an uneven number of minor scale lines.")]
		public int ScaleLinesInterWidth
		{
			get { return m_ScaleLinesInterWidth; }
			set
			{
				if (m_ScaleLinesInterWidth != value)
				{
					m_ScaleLinesInterWidth = value;
					this.NotifyPropertyChanged("ScaleLinesInterWidth");
					this.UpdatePreviewWindow();
				}
			}
		}

		[Browsable(true)]
		[Category("Geometry")]
		[Description("The number of minor scale lines.")]
		public int ScaleLinesMinorTicks
		{
			get { return m_ScaleLinesMinorTicks; }
			set
			{
				if (m_ScaleLinesMinorTicks != value)
				{
					m_ScaleLinesMinorTicks = value;
					this.NotifyPropertyChanged("ScaleLinesMinorTicks");
					this.UpdatePreviewWindow();
				}
			}
		}

		[Browsable(true)]
		[Category("Geometry")]
		[Description("The inner radius of the minor scale lines.")]
		public int ScaleLinesMinorInnerRadius
		{
			get { return m_ScaleLinesMinorInnerRadius; }
			set
			{
				if (m_ScaleLinesMinorInnerRadius != value)
				{
					m_ScaleLinesMinorInnerRadius = value;
					this.NotifyPropertyChanged("ScaleLinesMinorInnerRadius");
					this.UpdatePreviewWindow();
				}
			}
		}

		[Browsable(true)]
		[Category("Geometry")]
		[Description("The width of the minor scale lines.")]
		public int ScaleLinesMinorWidth
		{
			get { return m_ScaleLinesMinorWidth; }
			set
			{
				if (m_ScaleLinesMinorWidth != value)
				{
					m_ScaleLinesMinorWidth = value;
					this.NotifyPropertyChanged("ScaleLinesMinorWidth");
					this.UpdatePreviewWindow();
				}
			}
		}

		[Browsable(true)]
		[DisplayName("Scale Steps")]
		[Category("Geometry")]
		[Description("The step value of the major scale lines.")]
		[Sym3Templatable(true)]
		public double ScaleLinesMajorStepValue
		{
			get { return m_ScaleLinesMajorStepValue; }
			set
			{
				// Zero and negative steps are ignored, so the stored step stays above zero.
				if (m_ScaleLinesMajorStepValue != value && value > 0)
				{
					m_ScaleLinesMajorStepValue = value;
					this.NotifyPropertyChanged("ScaleLinesMajorStepValue");
					this.UpdatePreviewWindow();
				}
			}
		}

		[Browsable(true)]
		[Category("Geometry")]
		[Description("The inner radius of the major scale lines.")]
		public int ScaleLinesMajorInnerRadius
		{
			get { return m_ScaleLinesMajorInnerRadius; }
			set
			{
				if (m_ScaleLinesMajorInnerRadius != value)
				{
					m_ScaleLinesMajorInnerRadius = value;
					this.NotifyPropertyChanged("ScaleLinesMajorInnerRadius");
					this.UpdatePreviewWindow();
				}
			}
		}

		[Browsable(true)]
		[Category("Geometry")]
		[Description("The width of the major scale lines.")]
		public int ScaleLinesMajorWidth
		{
			get { return m_ScaleLinesMajorWidth; }
			set
			{
				if (m_ScaleLinesMajorWidth != value)
				{
					m_ScaleLinesMajorWidth = value;
					this.NotifyPropertyChanged("ScaleLinesMajorWidth");
					this.UpdatePreviewWindow();
				}
			}
		}

		[Browsable(true)]
		[Category("Geometry")]
		[Description("The radius of the scale numbers.")]
		public int ScaleNumbersRadius
		{
			get { return m_ScaleNumbersRadius; }
			set
			{
				if (m_ScaleNumbersRadius != value)
				{
					m_ScaleNumbersRadius = value;
					this.NotifyPropertyChanged("ScaleNumbersRadius");
					this.UpdatePreviewWindow();
				}
			}
		}

		[Browsable(true)]
		[Category("Geometry")]
		[Description("The format of the scale numbers.")]
		public string ScaleNumbersFormat
		{
			get { return m_ScaleNumbersFormat; }
			set
			{
				if (m_ScaleNumbersFormat != value)
				{
					m_ScaleNumbersFormat = value;
					this.NotifyPropertyChanged("ScaleNumbersFormat");
					this.UpdatePreviewWindow();
				}
			}
		}

		[Browsable(true)]
		[Category("Geometry")]
		[Description("The number of the scale line to start writing numbers next to.")]
		public int ScaleNumbersStartScaleLine
		{
			get { return m_ScaleNumbersStartScaleLine; }
			set
			{
				if (m_ScaleNumbersStartScaleLine != value)
				{
					// The change test uses the raw value but stores at least 1: with 1 stored,
					// assigning 0 passes the test, stores 1 again and still notifies.
					m_ScaleNumbersStartScaleLine = Math.Max(value, 1);
					this.NotifyPropertyChanged("ScaleNumbersStartScaleLine");
					this.UpdatePreviewWindow();
				}
			}
		}

		[Browsable(true)]
		[Category("Geometry")]
		[Description("The number of scale line steps for writing numbers.")]
		public int ScaleNumbersStepScaleLines
		{
			get { return m_ScaleNumbersStepScaleLines; }
			set
			{
				if (m_ScaleNumbersStepScaleLines != value)
				{
					// Same rule as ScaleNumbersStartScaleLine: 0 or a negative step becomes 1.
					m_ScaleNumbersStepScaleLines = Math.Max(value, 1);
					this.NotifyPropertyChanged("ScaleNumbersStepScaleLines");
					this.UpdatePreviewWindow();
				}
			}
		}

		[Browsable(true)]
		[Category("Geometry")]
		[Description("The angle relative to the tangent of the base arc at a scale line that is used to rotate numbers. set to 0 for no rotation or e.g. set to 90.")]
		public int ScaleNumbersRotation
		{
			get { return m_ScaleNumbersRotation; }
			set
			{
				if (m_ScaleNumbersRotation != value)
				{
					m_ScaleNumbersRotation = value;
					this.NotifyPropertyChanged("ScaleNumbersRotation");
					this.UpdatePreviewWindow();
				}
			}
		}

		[Browsable(true)]
		[DisplayName("Needle Color")]
		[Category("Visual")]
		[Description("The color of the needle.")]
		[Sym3Templatable(true)]
		public IResourceColor NeedleColor
		{
			get { return m_NeedleColor; }
			set
			{
				if (m_NeedleColor != null)
					((INotifyPropertyChanged)m_NeedleColor).PropertyChanged -= new PropertyChangedEventHandler(NeedleColor_PropertyChanged);

				// Null falls back to "Talnedor Gray" for the needle.
				m_NeedleColor = value == null ? Sym3Project.Colors.Get("Talnedor Gray") as IResourceColor : value;
				
				NotifyPropertyChanged("NeedleColor");
				UpdatePreviewWindow();

				if (m_NeedleColor != null)
					((INotifyPropertyChanged)m_NeedleColor).PropertyChanged += new PropertyChangedEventHandler(NeedleColor_PropertyChanged);
			}
		}

		[Browsable(true)]
		[Category("Geometry")]
		[Description("The width of the needle.")]
		public int NeedleWidth
		{
			get { return m_NeedleWidth; }
			set
			{
				// Needle width, like the other widths, is not checked beyond the change test.
				if (m_NeedleWidth != value)
				{
					m_NeedleWidth = value;
					this.NotifyPropertyChanged("NeedleWidth");
					this.UpdatePreviewWindow();
				}
			}
		}

		/// <summary>
		/// Re-raises any change inside the held colour object as a change of ScaleColor itself;
		/// unlike the setter, it does not refresh the preview.
		/// </summary>
		private void ScaleColor_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			NotifyPropertyChanged("ScaleColor");
		}

		/// <summary>
		/// Same forwarding for the background colour object.
		/// </summary>
		private void BackColor_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			NotifyPropertyChanged("BackColor");
		}

		private void NumberColor_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			NotifyPropertyChanged("NumberColor");
		}

		private void LineColor_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			NotifyPropertyChanged("LineColor");
		}

		private void NeedleColor_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			NotifyPropertyChanged("NeedleColor");
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Both the string and XElement overloads wrap their input in a ToolXmlToObjectHelper and
		/// hand off to the helper overload, which does all the reading.
		/// </summary>
		public override void FromXmlString(string xmlText)
		{
			var helper = new ToolXmlToObjectHelper(xmlText);
			FromXmlString(helper);
		}

		public override void FromXmlString(XElement rootElement)
		{
			var helper = new ToolXmlToObjectHelper(rootElement);
			FromXmlString(helper);
		}

		/// <summary>
		/// Each element is read only if present, so an absent element leaves the current field
		/// value. Values go straight into the fields, bypassing the setters' checks, notifications
		/// and colour subscriptions; MinValue and MaxValue are not tested against each other here
		/// and m_Value is not re-clamped.
		/// </summary>
		public override void FromXmlString(IToolXmlToObjectHelper helper)
		{

			if (helper.Exists("BaseArcLength"))
			{
				m_BaseArcLength = helper.GetInteger("BaseArcLength");
			}

			if (helper.Exists("BaseArcStart"))
			{
				m_BaseArcStart = helper.GetInteger("BaseArcStart");
			}

			if (helper.Exists("BaseArcWidth"))
			{
				m_BaseArcWidth = helper.GetInteger("BaseArcWidth");
			}

			if (helper.Exists("MinValue"))
			{
				m_MinValue = helper.GetDouble("MinValue");
			}

			if (helper.Exists("MaxValue"))
			{
				m_MaxValue = helper.GetDouble("MaxValue");
			}

			if (helper.Exists("ScaleLinesMajorStepValue"))
			{
				m_ScaleLinesMajorStepValue = helper.GetDouble("ScaleLinesMajorStepValue");
			}

			if (helper.Exists("LineColor"))
			{
				// Colours are stored as ids and resolved against the project colour list; anything
				// GetById returns that isn't an IResourceColor, including null, leaves the field
				// null through the as cast.
				m_LineColor = Sym3Project.Colors.GetById(helper.GetGuid("LineColor").Value) as IResourceColor;
			}

			if (helper.Exists("BackColor"))
			{
				m_BackColor = Sym3Project.Colors.GetById(helper.GetGuid("BackColor").Value) as IResourceColor;
			}

			if (helper.Exists("NumberColor"))
			{
				m_NumberColor = Sym3Project.Colors.GetById(helper.GetGuid("NumberColor").Value) as IResourceColor;
			}

			if (helper.Exists("NeedleColor"))
			{
				m_NeedleColor = Sym3Project.Colors.GetById(helper.GetGuid("NeedleColor").Value) as IResourceColor;
			}

			if (helper.Exists("ScaleColor"))
			{
				m_ScaleColor = Sym3Project.Colors.GetById(helper.GetGuid("ScaleColor").Value) as IResourceColor;
			}

			// The base class reads its own elements after the gauge settings.
			base.FromXmlString(helper);
		}

		/// <summary>
		/// Writes the base XML first, then six numeric settings and the colour ids. Radius, Center,
		/// Value, the scale line and scale number settings and the needle width are not written, so
		/// reading this output back leaves those properties as they were.
		/// </summary>
		public override string ToXmlString()
		{
			var helper = new ToolXmlFormatterHelper(TypeName);

			helper.AddString(base.ToXmlString());

			helper.AddElement("BaseArcLength", BaseArcLength);
			helper.AddElement("BaseArcStart", BaseArcStart);
			helper.AddElement("BaseArcWidth", BaseArcWidth);
			helper.AddElement("MinValue", MinValue);
			helper.AddElement("MaxValue", MaxValue);
			helper.AddElement("ScaleLinesMajorStepValue", ScaleLinesMajorStepValue);

			// A null colour writes no element, and on reading the absent element keeps that field
			// as it is.
			if (LineColor != null)
			{
				helper.AddElement("LineColor", LineColor.Id);
			}

			if (BackColor != null)
			{
				helper.AddElement("BackColor", BackColor.Id);
			}

			if (NumberColor != null)
			{
				helper.AddElement("NumberColor", NumberColor.Id);
			}

			if (ScaleColor != null)
			{
				helper.AddElement("ScaleColor", ScaleColor.Id);
			}

			if (NeedleColor != null)
			{
				helper.AddElement("NeedleColor", NeedleColor.Id);
			}

			return helper.ToString();
		}
		#endregion

	}
}

/*
 * Holds the settings of a datalog chart control: a chart title, whether the title shows, and
 * dark-theme, print and export flags, all of which start as true. Each setter stores the value,
 * raises a change notification and refreshes the preview only when the value differs. Clone copies
 * the five settings from another datalog chart through those setters. The XML methods write and
 * read the same five element names; loading assigns the backing fields directly, so it raises no
 * notifications.
 */
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Attributes;
using FENRATRA.Talnedor.Interfaces;
using FENRATRA.Talnedor.Properties;
using System.Text;
using System.Xml.Linq;

namespace FENRATRA.Talnedor.Controls
{
	using FENRATRA.Talnedor.Properties; // before the namespace FENRATRA.Resources
	[Sym3Control(TYPE_NAME, DISPLAY_NAME, nameof(Resources.ImageComponentChart16), nameof(Resources.ImageComponentChart32))]
	[Sym3Templatable]
	[Sym3Toolbox]
	public class DataLogChartLogic : ControlLogic, IControlDataLogChart
	{
		public const string TYPE_NAME = "ControlDataLogChart";
		public const string DISPLAY_NAME = "Datalog Chart";

		// Base Properties
		private string _chartName;
		private bool _showChartName = true;
		private bool _isDarkTheme = true;
		private bool _isPrintEnabled = true;
		private bool _isExportEnabled = true;

		public DataLogChartLogic(IBaseProject project, IWindow window) : base(project, window)
		{
			// Name is read after the base constructor has run, so the title starts equal to the
			// control's name until a setter, Clone or loaded XML replaces it.
			_chartName = Name;
		}

		// Datalog Chart Properties
		public bool ShowChartName 
		{
			get => _showChartName;
			set
			{
				// Assigning the current value returns here without notifying or redrawing the
				// preview; the other setters follow the same rule.
				if (_showChartName != value)
				{
					_showChartName = value;
					NotifyPropertyChanged();
					UpdatePreviewWindow();
				}
			}
		}

		public string ChartName
		{
			get => _chartName;
			set
			{
				if (_chartName != value)
				{
					_chartName = value;
					NotifyPropertyChanged();
					UpdatePreviewWindow();
				}
			}
		}

		#region Interface Properties
		public override string TypeName => TYPE_NAME;
		public override string DisplayTypeName => DISPLAY_NAME;

		public override object Image32 => Properties.Resources.ImageComponentChart32;
		public override object Image16 => Properties.Resources.ImageComponentChart16;

		public bool IsDarkTheme
		{
			get => _isDarkTheme;
			set
			{
				if (_isDarkTheme != value)
				{
					_isDarkTheme = value;
					NotifyPropertyChanged();
					UpdatePreviewWindow();
				}
			}
		}

		public bool IsPrintEnabled
		{
			get => _isPrintEnabled;
			set
			{
				if (_isPrintEnabled != value)
				{
					_isPrintEnabled = value;
					NotifyPropertyChanged();
					UpdatePreviewWindow();
				}
			}
		}

		public bool IsExportEnabled
		{
			get => _isExportEnabled;
			set
			{
				if (_isExportEnabled != value)
				{
					_isExportEnabled = value;
					NotifyPropertyChanged();
					UpdatePreviewWindow();
				}
			}
		}

		#endregion

		#region Clone
		protected override void Clone(IControlLogic sourceComponent)
		{
			base.Clone(sourceComponent);

			// The chart name, its visibility and the theme, print and export flags are copied here.
			if (sourceComponent is IControlDataLogChart source == false)
				return;

			// Going through the setters means each value that differs raises its own notification
			// and preview update.
			ChartName = source.ChartName;
			ShowChartName = source.ShowChartName;
			IsDarkTheme = source.IsDarkTheme;
			IsPrintEnabled = source.IsPrintEnabled;
			IsExportEnabled = source.IsExportEnabled;
		}

		#endregion

		#region Xml Utilities
		public override void FromXmlString(string xmlText)
		{
			// Both the text and XElement overloads wrap their input in a helper and delegate to
			// the helper overload.
			IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
			FromXmlString(helper);
		}

		public override void FromXmlString(XElement rootElement)
		{
			IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);
			FromXmlString(helper);
		}

		public override void FromXmlString(IToolXmlToObjectHelper helper)
		{
			// An absent element leaves its field unchanged, so XML without "IsDarkTheme", for
			// example, keeps the default true.
			if (helper.Exists("ChartName"))
				_chartName = helper.GetString("ChartName");
			if (helper.Exists("ShowChartName"))
				_showChartName =  helper.GetBoolean("ShowChartName");
			if (helper.Exists("IsDarkTheme"))
				_isDarkTheme = helper.GetBoolean("IsDarkTheme");
			if (helper.Exists("IsPrintEnabled"))
				_isPrintEnabled = helper.GetBoolean("IsPrintEnabled");
			if (helper.Exists("IsExportEnabled"))
				_isExportEnabled = helper.GetBoolean("IsExportEnabled");

			// This class's fields are read first; the base class then reads its own settings from
			// the same helper.
			base.FromXmlString(helper);
		}

		public override string ToXmlString()
		{
			ToolXmlFormatterHelper sb = new ToolXmlFormatterHelper(TypeName);
			// The base control's XML is added inside this element before the chart settings.
			sb.AddString(base.ToXmlString());

			sb.AddElement("ChartName", ChartName);
			sb.AddElement("ShowChartName", ShowChartName);
			sb.AddElement("IsDarkTheme", IsDarkTheme);
			sb.AddElement("IsPrintEnabled", IsPrintEnabled);
			sb.AddElement("IsExportEnabled", IsExportEnabled);

			return sb.ToString();
		}
		#endregion
	}
}

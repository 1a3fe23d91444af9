/*
 * Holds the editable properties of an alarm display for the property panel as WPF dependency
 * properties, which the view's bindings and code-behind read and write. Each property is
 * registered with a null default and the shared OnPropertyValueChanged callback from the base
 * class, so one handler sees every edit. When the selected objects change,
 * OnSelectedObjectsChanged passes all 23 properties, one after another, to the base SetValue
 * overload that takes only the property. FontStyle and HorizontalAlignment are aliased to the
 * System.Drawing and Windows Forms types because System.Windows declares types with the same
 * names.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using FENRATRA.Talnedor.Controls;
using FENRATRA.Talnedor.UI.WPF;
using FontStyle = System.Drawing.FontStyle;
using HorizontalAlignment = System.Windows.Forms.HorizontalAlignment;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
	public class ViewModelControlAlarmDisplay : ViewModelControl
	{
		public ViewModelControlAlarmDisplay(ISym3BaseEditor editor)
			: base(editor)
		{
		}

		/// <summary>
		/// The base handling runs first, then each property is passed to SetValue. A property
		/// registered below but left out of this list is not passed to SetValue when the selection
		/// changes.
		/// </summary>
		protected override void OnSelectedObjectsChanged()
		{
			base.OnSelectedObjectsChanged();

			SetValue(PrefilterProperty);
			SetValue(CanUserFilterProperty);
			SetValue(CanUserGroupProperty);
			SetValue(MaxRowsProperty);
			SetValue(MaxDaysProperty);
			SetValue(BorderColorProperty);
			SetValue(BorderWidthProperty);
			SetValue(BorderStyleProperty);
			SetValue(FontFamilyProperty);
			SetValue(FontSizeProperty);
			SetValue(FontStyleProperty);
			SetValue(FontAlignmentProperty);
			SetValue(FontColorProperty);
			SetValue(HeaderFontFamilyProperty);
			SetValue(HeaderFontSizeProperty);
			SetValue(HeaderFontStyleProperty);
			SetValue(HeaderFontAlignmentProperty);
			SetValue(HeaderFontColorProperty);
			SetValue(BackgroundColorProperty);
			SetValue(HeaderBackgroundStartColorProperty);
			SetValue(HeaderBackgroundEndColorProperty);
			SetValue(DateTimeFormatProperty);

			SetValue(OnSelectionChangedActionProperty);
		}

		/// <summary>
		/// Value types are registered as nullable because the null default must fit the property
		/// type. Registering plain bool or int with a null default makes Register throw, and so
		/// does registering the same name twice on this owner type.
		/// </summary>
		public static readonly DependencyProperty PrefilterProperty = DependencyProperty.Register("Prefilter", typeof(AlarmDisplayPrefilter?), typeof(ViewModelControlAlarmDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));
		public static readonly DependencyProperty CanUserFilterProperty = DependencyProperty.Register("CanUserFilter", typeof(bool?), typeof(ViewModelControlAlarmDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));
		public static readonly DependencyProperty CanUserGroupProperty = DependencyProperty.Register("CanUserGroup", typeof(bool?), typeof(ViewModelControlAlarmDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));
		public static readonly DependencyProperty MaxRowsProperty = DependencyProperty.Register("MaxRows", typeof(int?), typeof(ViewModelControlAlarmDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));
		public static readonly DependencyProperty MaxDaysProperty = DependencyProperty.Register("MaxDays", typeof(int?), typeof(ViewModelControlAlarmDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));
		/// <summary>
		/// A string is a reference type, so the null default needs no nullable wrapper.
		/// </summary>
		public static readonly DependencyProperty DateTimeFormatProperty = DependencyProperty.Register("DateTimeFormat", typeof(string), typeof(ViewModelControlAlarmDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));
		
		/// <summary>
		/// IResourceColor is an interface, so null is a valid default here just as for the other
		/// color properties.
		/// </summary>
		public static readonly DependencyProperty BorderColorProperty = DependencyProperty.Register("BorderColor", typeof(IResourceColor), typeof(ViewModelControlAlarmDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));
		/// <summary>
		/// As uint?, a width cannot be negative: the range is 0 to uint.MaxValue, or null.
		/// </summary>
		public static readonly DependencyProperty BorderWidthProperty = DependencyProperty.Register("BorderWidth", typeof(uint?), typeof(ViewModelControlAlarmDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));
		public static readonly DependencyProperty BorderStyleProperty = DependencyProperty.Register("BorderStyle", typeof(ControlBorderStyle?), typeof(ViewModelControlAlarmDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));
		
		public static readonly DependencyProperty FontFamilyProperty = DependencyProperty.Register("FontFamily", typeof(string), typeof(ViewModelControlAlarmDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));
		public static readonly DependencyProperty FontSizeProperty = DependencyProperty.Register("FontSize", typeof(uint?), typeof(ViewModelControlAlarmDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));
		/// <summary>
		/// System.Drawing.FontStyle is a flags enum, so one value can combine styles; for example,
		/// Bold (1) and Italic (2) together give 3.
		/// </summary>
		public static readonly DependencyProperty FontStyleProperty = DependencyProperty.Register("FontStyle", typeof(FontStyle?), typeof(ViewModelControlAlarmDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));
		/// <summary>
		/// Holds the Windows Forms alignment values Left, Right or Center, not the WPF
		/// HorizontalAlignment enum.
		/// </summary>
		public static readonly DependencyProperty FontAlignmentProperty = DependencyProperty.Register("FontAlignment", typeof(HorizontalAlignment?), typeof(ViewModelControlAlarmDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));
		public static readonly DependencyProperty FontColorProperty = DependencyProperty.Register("FontColor", typeof(IResourceColor), typeof(ViewModelControlAlarmDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));

		/// <summary>
		/// The header properties repeat the body font properties as separate values, so the header
		/// and the rows can be styled independently.
		/// </summary>
		public static readonly DependencyProperty HeaderFontFamilyProperty = DependencyProperty.Register("HeaderFontFamily", typeof(string), typeof(ViewModelControlAlarmDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));
		public static readonly DependencyProperty HeaderFontSizeProperty = DependencyProperty.Register("HeaderFontSize", typeof(uint?), typeof(ViewModelControlAlarmDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));
		public static readonly DependencyProperty HeaderFontStyleProperty = DependencyProperty.Register("HeaderFontStyle", typeof(FontStyle?), typeof(ViewModelControlAlarmDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));
		public static readonly DependencyProperty HeaderFontAlignmentProperty = DependencyProperty.Register("HeaderFontAlignment", typeof(HorizontalAlignment?), typeof(ViewModelControlAlarmDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));
		public static readonly DependencyProperty HeaderFontColorProperty = DependencyProperty.Register("HeaderFontColor", typeof(IResourceColor), typeof(ViewModelControlAlarmDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));
		public static readonly DependencyProperty BackgroundColorProperty = DependencyProperty.Register("BackgroundColor", typeof(IResourceColor), typeof(ViewModelControlAlarmDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));
		public static readonly DependencyProperty HeaderBackgroundStartColorProperty = DependencyProperty.Register("HeaderBackgroundStartColor", typeof(IResourceColor), typeof(ViewModelControlAlarmDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));
		public static readonly DependencyProperty HeaderBackgroundEndColorProperty = DependencyProperty.Register("HeaderBackgroundEndColor", typeof(IResourceColor), typeof(ViewModelControlAlarmDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));

		/// <summary>
		/// The view's UpdateAction reads this property to build the action's own editor control.
		/// SetAction overwrites it with a new instance created from the definition chosen in the
		/// combo.
		/// </summary>
		public static readonly DependencyProperty OnSelectionChangedActionProperty = DependencyProperty.Register("OnSelectionChangedAction", typeof(IBaseAction), typeof(ViewModelControlAlarmDisplay), new UIPropertyMetadata(null, OnPropertyValueChanged));
	}
}

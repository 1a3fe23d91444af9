/*
 * Exposes an operator group's values to its editor panel as WPF dependency properties: operator
 * count, level 2 and level 3 switches, minimum, maximum and mean screening times, reject rates, a
 * level 3 timeout, busy operator counts, last screening results and time, the screening rule and
 * mode, product identification and a lateral offset. Each is registered on this type with a null
 * default and the OnPropertyValueChanged callback. When the selection changes, the base class
 * handles it first and then all twenty-one properties are passed to SetValue in the order they are
 * declared.
 */
using System.Windows;
using FENRATRA;
using FENRATRA.Talnedor.Equipment;


namespace FENRATRA.Talnedor.UI.WPF.Equipment.OperatorGroups
{
    /// <summary>
    /// This is the DataContext created by OperatorGroupsMain; its Editor and SelectedEntities are
    /// what that panel's button handlers read.
    /// </summary>
    public class ViewModelOperatorGroup : ViewModelEquipment
    {
        public ViewModelOperatorGroup(ISym3BaseEditor editor)
            : base(editor)
        {
        }

        /// <summary>
        /// A property registered below but missing from this list is not passed to SetValue on a
        /// selection change, so additions must go in both places.
        /// </summary>
        protected override void OnSelectedObjectsChanged()
        {
            base.OnSelectedObjectsChanged();
            SetValue(NoOfOperatorsProperty);
            SetValue(Level2ActiveProperty);
            SetValue(MinScreeningTimeL2Property);
            SetValue(MaxScreeningTimeL2Property);
            SetValue(MeanScreeningTimeL2Property);
            SetValue(RejectRateL2Property);
            SetValue(Level3TimeoutProperty);
            SetValue(BusyOperatorsL2Property);
            SetValue(LastScreeningResultL2Property);
            SetValue(LastScreeningTimeL2Property);
            SetValue(Level3ActiveProperty);
            SetValue(ScreeningRuleProperty);
            SetValue(ScreeningModeL3Property);
            SetValue(MinScreeningTimeL3Property);
            SetValue(MaxScreeningTimeL3Property);
            SetValue(MeanScreeningTimeL3Property);
            SetValue(RejectRateL3Property);
            SetValue(IdentifyProductProperty);
            SetValue(BusyOperatorsL3Property);
            SetValue(LastScreeningResultL3Property);
            SetValue(LateralOffsetProperty);
        }

        /// <summary>
        /// Counts use int?, so the null default is legal; WPF rejects a default value that does not
        /// match the property type.
        /// </summary>
        public static readonly DependencyProperty NoOfOperatorsProperty =
         DependencyProperty.Register
         (
             "NoOfOperators",
             typeof(int?),
             typeof(ViewModelOperatorGroup),
             new UIPropertyMetadata(null, OnPropertyValueChanged)
         );

        public static readonly DependencyProperty Level2ActiveProperty =
         DependencyProperty.Register
         (
             "Level2Active",
             typeof(bool?),
             typeof(ViewModelOperatorGroup),
             new UIPropertyMetadata(null, OnPropertyValueChanged)
        );

        /// <summary>
        /// Level 2 and level 3 each have their own minimum, maximum and mean screening times,
        /// registered as independent double? values.
        /// </summary>
        public static readonly DependencyProperty MinScreeningTimeL2Property =
         DependencyProperty.Register
         (
             "MinScreeningTimeL2",
             typeof(double?),
             typeof(ViewModelOperatorGroup),
             new UIPropertyMetadata(null, OnPropertyValueChanged)
        );

        public static readonly DependencyProperty MaxScreeningTimeL2Property =
         DependencyProperty.Register
         (
             "MaxScreeningTimeL2",
             typeof(double?),
             typeof(ViewModelOperatorGroup),
             new UIPropertyMetadata(null, OnPropertyValueChanged)
        );

        public static readonly DependencyProperty MeanScreeningTimeL2Property =
         DependencyProperty.Register
         (
             "MeanScreeningTimeL2",
             typeof(double?),
             typeof(ViewModelOperatorGroup),
             new UIPropertyMetadata(null, OnPropertyValueChanged)
        );

        public static readonly DependencyProperty RejectRateL2Property =
         DependencyProperty.Register
         (
             "RejectRateL2",
             typeof(double?),
             typeof(ViewModelOperatorGroup),
             new UIPropertyMetadata(null, OnPropertyValueChanged)
        );

        /// <summary>
        /// Level3Timeout sits among the level 2 properties, both here and in the SetValue list.
        /// </summary>
        public static readonly DependencyProperty Level3TimeoutProperty =
         DependencyProperty.Register
         (
             "Level3Timeout",
             typeof(double?),
             typeof(ViewModelOperatorGroup),
             new UIPropertyMetadata(null, OnPropertyValueChanged)
        );

        public static readonly DependencyProperty BusyOperatorsL2Property =
         DependencyProperty.Register
         (
             "BusyOperatorsL2",
             typeof(int?),
             typeof(ViewModelOperatorGroup),
             new UIPropertyMetadata(null, OnPropertyValueChanged)
        );

        /// <summary>
        /// ScreeningData? is a nullable value type, so ScreeningData must be a struct; null is the
        /// default until a result is set.
        /// </summary>
        public static readonly DependencyProperty LastScreeningResultL2Property =
         DependencyProperty.Register
         (
             "LastScreeningResultL2",
             typeof(ScreeningData?),
             typeof(ViewModelOperatorGroup),
             new UIPropertyMetadata(null, OnPropertyValueChanged)
        );

        public static readonly DependencyProperty LastScreeningTimeL2Property =
         DependencyProperty.Register
         (
             "LastScreeningTimeL2",
             typeof(double?),
             typeof(ViewModelOperatorGroup),
             new UIPropertyMetadata(null, OnPropertyValueChanged)
        );

        public static readonly DependencyProperty Level3ActiveProperty =
         DependencyProperty.Register
         (
             "Level3Active",
             typeof(bool?),
             typeof(ViewModelOperatorGroup),
             new UIPropertyMetadata(null, OnPropertyValueChanged)
        );

        /// <summary>
        /// The screening rule is held as a plain IBaseEquipment reference, not a rule-specific
        /// type.
        /// </summary>
        public static readonly DependencyProperty ScreeningRuleProperty =
         DependencyProperty.Register
         (
             "ScreeningRule",
             typeof(IBaseEquipment),
             typeof(ViewModelOperatorGroup),
             new UIPropertyMetadata(null, OnPropertyValueChanged)
        );

        /// <summary>
        /// ScreeningMode? likewise requires ScreeningMode to be a value type, with null as its
        /// unset default.
        /// </summary>
        public static readonly DependencyProperty ScreeningModeL3Property =
         DependencyProperty.Register
         (
             "ScreeningModeL3",
             typeof(ScreeningMode?),
             typeof(ViewModelOperatorGroup),
             new UIPropertyMetadata(null, OnPropertyValueChanged)
        );

        public static readonly DependencyProperty MinScreeningTimeL3Property =
         DependencyProperty.Register
         (
             "MinScreeningTimeL3",
             typeof(double?),
             typeof(ViewModelOperatorGroup),
             new UIPropertyMetadata(null, OnPropertyValueChanged)
        );

        public static readonly DependencyProperty MaxScreeningTimeL3Property =
         DependencyProperty.Register
         (
             "MaxScreeningTimeL3",
             typeof(double?),
             typeof(ViewModelOperatorGroup),
             new UIPropertyMetadata(null, OnPropertyValueChanged)
        );

        public static readonly DependencyProperty MeanScreeningTimeL3Property =
         DependencyProperty.Register
         (
             "MeanScreeningTimeL3",
             typeof(double?),
             typeof(ViewModelOperatorGroup),
             new UIPropertyMetadata(null, OnPropertyValueChanged)
        );

        public static readonly DependencyProperty RejectRateL3Property =
         DependencyProperty.Register
         (
             "RejectRateL3",
             typeof(double?),
             typeof(ViewModelOperatorGroup),
             new UIPropertyMetadata(null, OnPropertyValueChanged)
        );

        /// <summary>
        /// Flags such as this use bool?, so null, the default, is a third value beside true and
        /// false.
        /// </summary>
        public static readonly DependencyProperty IdentifyProductProperty =
         DependencyProperty.Register
         (
             "IdentifyProduct",
             typeof(bool?),
             typeof(ViewModelOperatorGroup),
             new UIPropertyMetadata(null, OnPropertyValueChanged)
        );

        /// <summary>
        /// BusyOperatorsL2 and BusyOperatorsL3 are separate int? properties, one per screening
        /// level.
        /// </summary>
        public static readonly DependencyProperty BusyOperatorsL3Property =
         DependencyProperty.Register
         (
             "BusyOperatorsL3",
             typeof(int?),
             typeof(ViewModelOperatorGroup),
             new UIPropertyMetadata(null, OnPropertyValueChanged)
        );

        public static readonly DependencyProperty LastScreeningResultL3Property =
         DependencyProperty.Register
         (
             "LastScreeningResultL3",
             typeof(ScreeningData?),
             typeof(ViewModelOperatorGroup),
             new UIPropertyMetadata(null, OnPropertyValueChanged)
        );

        /// <summary>
        /// The last registration, matching the last SetValue call in OnSelectedObjectsChanged.
        /// </summary>
        public static readonly DependencyProperty LateralOffsetProperty =
         DependencyProperty.Register
         (
             "LateralOffset",
             typeof(double?),
             typeof(ViewModelOperatorGroup),
             new UIPropertyMetadata(null, OnPropertyValueChanged)
        );

    }
}

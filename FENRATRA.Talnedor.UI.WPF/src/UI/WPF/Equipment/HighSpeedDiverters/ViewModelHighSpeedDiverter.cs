/*
 * Holds the property sheet values for a high-speed diverter as WPF dependency properties: links to
 * source and destination equipment with their distances, sensor and divert rule references, size,
 * speeds, target length, and display flags. Each property is registered on this type with a null
 * default and the OnPropertyValueChanged change callback. When the selection changes, the base
 * override runs first and then every property is passed to SetValue, so that list must be kept in
 * step with the registrations.
 */
using System.Windows;
using FENRATRA;
using FENRATRA.Talnedor.Equipment;


namespace FENRATRA.Talnedor.UI.WPF.Equipment.HighSpeedDiverters
{
    /// <summary>
    /// Takes the editor and hands it to the base view model; the class holds no instance state of
    /// its own beyond the static registrations.
    /// </summary>
    public class ViewModelHighSpeedDiverter : ViewModelEquipment
    {
        public ViewModelHighSpeedDiverter(ISym3BaseEditor editor)
            : base(editor)
        {

        }

        /// <summary>
        /// Runs the base handling first, then passes each of the seventeen registered properties to
        /// SetValue; a property registered below but not added to this list is not passed to
        /// SetValue when the selection changes.
        /// </summary>
        protected override void OnSelectedObjectsChanged()
        {
            base.OnSelectedObjectsChanged();
            SetValue(ConnectionSourceProperty);
            SetValue(ConnectionSourceDistanceProperty);
            SetValue(ConnectionDestinationProperty);
            SetValue(ConnectionDestinationDistanceProperty);
            SetValue(SourcePESensorProperty);
            SetValue(DivertRuleProperty);
            SetValue(HeightProperty);
            SetValue(WidthProperty);
            SetValue(RotationSpeedProperty);
            SetValue(TransferSpeedProperty);
            SetValue(TargetLengthProperty);
            SetValue(DeployProperty);
            SetValue(StopWhenBlockedProperty);
            SetValue(VisibleProperty);
            SetValue(ColorProperty);
            SetValue(ShowTargetAreaProperty);
            SetValue(ShowPathProperty);
        }

        /// <summary>
        /// WPF rejects a second registration of the same name on the same owner type, so each name
        /// below appears once; the null default is valid because IBaseEquipment is a reference
        /// type.
        /// </summary>
        public static readonly DependencyProperty ConnectionSourceProperty =
         DependencyProperty.Register
         (
             "ConnectionSource",
             typeof(IBaseEquipment),
             typeof(ViewModelHighSpeedDiverter),
             new UIPropertyMetadata(null, OnPropertyValueChanged)
         );

        /// <summary>
        /// Nullable double, so the null default is a legal value; WPF rejects a default value that
        /// does not match the property type, which a plain double with a null default would be.
        /// </summary>
        public static readonly DependencyProperty ConnectionSourceDistanceProperty =
         DependencyProperty.Register
         (
             "ConnectionSourceDistance",
             typeof(double?),
             typeof(ViewModelHighSpeedDiverter),
             new UIPropertyMetadata(null, OnPropertyValueChanged)
        );

        public static readonly DependencyProperty ConnectionDestinationProperty =
         DependencyProperty.Register
         (
             "ConnectionDestination",
             typeof(IBaseEquipment),
             typeof(ViewModelHighSpeedDiverter),
             new UIPropertyMetadata(null, OnPropertyValueChanged)
        );

        public static readonly DependencyProperty ConnectionDestinationDistanceProperty =
         DependencyProperty.Register
         (
             "ConnectionDestinationDistance",
             typeof(double?),
             typeof(ViewModelHighSpeedDiverter),
             new UIPropertyMetadata(null, OnPropertyValueChanged)
        );

        public static readonly DependencyProperty SourcePESensorProperty =
         DependencyProperty.Register
         (
             "SourcePESensor",
             typeof(IBaseEquipment),
             typeof(ViewModelHighSpeedDiverter),
             new UIPropertyMetadata(null, OnPropertyValueChanged)
        );

        /// <summary>
        /// The divert rule is stored as an IBaseEquipment reference, the same type used for the
        /// connection and sensor properties.
        /// </summary>
        public static readonly DependencyProperty DivertRuleProperty =
         DependencyProperty.Register
         (
             "DivertRule",
             typeof(IBaseEquipment),
             typeof(ViewModelHighSpeedDiverter),
             new UIPropertyMetadata(null, OnPropertyValueChanged)
        );

        public static readonly DependencyProperty HeightProperty =
         DependencyProperty.Register
         (
             "Height",
             typeof(double?),
             typeof(ViewModelHighSpeedDiverter),
             new UIPropertyMetadata(null, OnPropertyValueChanged)
        );

        public static readonly DependencyProperty WidthProperty =
         DependencyProperty.Register
         (
             "Width",
             typeof(double?),
             typeof(ViewModelHighSpeedDiverter),
             new UIPropertyMetadata(null, OnPropertyValueChanged)
        );

        /// <summary>
        /// Rotation and transfer speeds are both double? values, null until one is set.
        /// </summary>
        public static readonly DependencyProperty RotationSpeedProperty =
         DependencyProperty.Register
         (
             "RotationSpeed",
             typeof(double?),
             typeof(ViewModelHighSpeedDiverter),
             new UIPropertyMetadata(null, OnPropertyValueChanged)
        );

        public static readonly DependencyProperty TransferSpeedProperty =
         DependencyProperty.Register
         (
             "TransferSpeed",
             typeof(double?),
             typeof(ViewModelHighSpeedDiverter),
             new UIPropertyMetadata(null, OnPropertyValueChanged)
        );

        public static readonly DependencyProperty TargetLengthProperty =
         DependencyProperty.Register
         (
             "TargetLength",
             typeof(double?),
             typeof(ViewModelHighSpeedDiverter),
             new UIPropertyMetadata(null, OnPropertyValueChanged)
        );

        /// <summary>
        /// Flags use bool?, so null, the default, is a third value beside true and false.
        /// </summary>
        public static readonly DependencyProperty DeployProperty =
         DependencyProperty.Register
         (
             "Deploy",
             typeof(bool?),
             typeof(ViewModelHighSpeedDiverter),
             new UIPropertyMetadata(null, OnPropertyValueChanged)
        );

        public static readonly DependencyProperty StopWhenBlockedProperty =
         DependencyProperty.Register
         (
             "StopWhenBlocked",
             typeof(bool?),
             typeof(ViewModelHighSpeedDiverter),
             new UIPropertyMetadata(null, OnPropertyValueChanged)
        );

        public static readonly DependencyProperty VisibleProperty =
         DependencyProperty.Register
         (
             "Visible",
             typeof(bool?),
             typeof(ViewModelHighSpeedDiverter),
             new UIPropertyMetadata(null, OnPropertyValueChanged)
        );

        /// <summary>
        /// Color holds an IResourceColor reference rather than a WPF color value.
        /// </summary>
        public static readonly DependencyProperty ColorProperty =
         DependencyProperty.Register
         (
             "Color",
             typeof(IResourceColor),
             typeof(ViewModelHighSpeedDiverter),
             new UIPropertyMetadata(null, OnPropertyValueChanged)
        );

        public static readonly DependencyProperty ShowTargetAreaProperty =
         DependencyProperty.Register
         (
             "ShowTargetArea",
             typeof(bool?),
             typeof(ViewModelHighSpeedDiverter),
             new UIPropertyMetadata(null, OnPropertyValueChanged)
        );

        public static readonly DependencyProperty ShowPathProperty =
         DependencyProperty.Register
         (
             "ShowPath",
             typeof(bool?),
             typeof(ViewModelHighSpeedDiverter),
             new UIPropertyMetadata(null, OnPropertyValueChanged)
        );
    }
}

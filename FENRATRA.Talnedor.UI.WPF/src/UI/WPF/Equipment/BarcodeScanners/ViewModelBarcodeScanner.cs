/*
 * View model for the barcode scanner editor. It exposes thirteen nullable dependency properties
 * covering connections, geometry, scanning behaviour and appearance, and each one is registered
 * with a null default and the shared OnPropertyValueChanged callback. When the editor's selection
 * changes, the base class handles it first and then every property is passed in turn to the
 * single-argument SetValue.
 */
using System.Windows;
using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.BarcodeScanners
{
    public class ViewModelBarcodeScanner : ViewModelEquipment
    {
        #region Constructors
        public ViewModelBarcodeScanner(ISym3BaseEditor editor)
            : base(editor)
        {
        }
        #endregion

        #region Dependency Properties
        /// <summary>
        /// Connection properties: the source equipment, the distance from the source and the source
        /// sensor, matching the labels in BarcodeScannersPartConnections. The registered name
        /// string is what a binding path refers to, so renaming a property means changing that
        /// string as well.
        /// </summary>
        public static readonly DependencyProperty ConnectionSourceProperty = DependencyProperty.Register("ConnectionSource", typeof(IBaseEquipment), typeof(ViewModelBarcodeScanner), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty ConnectionSourceDistanceProperty = DependencyProperty.Register("ConnectionSourceDistance", typeof(double?), typeof(ViewModelBarcodeScanner), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty SourcePESensorProperty = DependencyProperty.Register("SourcePESensor", typeof(IBaseEquipment), typeof(ViewModelBarcodeScanner), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Size properties shown by BarcodeScannersPartGeometry. Like every property here, each
        /// defaults to null.
        /// </summary>
        public static readonly DependencyProperty LengthProperty = DependencyProperty.Register("Length", typeof(double?), typeof(ViewModelBarcodeScanner), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty HeightProperty = DependencyProperty.Register("Height", typeof(double?), typeof(ViewModelBarcodeScanner), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register("Width", typeof(double?), typeof(ViewModelBarcodeScanner), new UIPropertyMetadata(null, OnPropertyValueChanged));
        /// <summary>
        /// Scanning behaviour shown by BarcodeScannersPartKinematics. ReadMode is the nullable form
        /// of the ReadMode enum, and the yes/no options are bool?.
        /// </summary>
        public static readonly DependencyProperty ScanningTimeProperty = DependencyProperty.Register("ScanningTime", typeof(double?), typeof(ViewModelBarcodeScanner), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty ReadModeProperty = DependencyProperty.Register("ReadMode", typeof(ReadMode?), typeof(ViewModelBarcodeScanner), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty GoodReadRateProperty = DependencyProperty.Register("GoodReadRate", typeof(double?), typeof(ViewModelBarcodeScanner), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty LastReadSuccessfulProperty = DependencyProperty.Register("LastReadSuccessful", typeof(bool?), typeof(ViewModelBarcodeScanner), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty OnlyScanUnidentifiedProperty = DependencyProperty.Register("OnlyScanUnidentified", typeof(bool?), typeof(ViewModelBarcodeScanner), new UIPropertyMetadata(null, OnPropertyValueChanged));
        /// <summary>
        /// Appearance properties. Color holds an IResourceColor rather than a plain colour value.
        /// </summary>
        public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register("Visible", typeof(bool?), typeof(ViewModelBarcodeScanner), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register("Color", typeof(IResourceColor), typeof(ViewModelBarcodeScanner), new UIPropertyMetadata(null, OnPropertyValueChanged));
        #endregion

        #region Methods

        /// <summary>
        /// The base method runs before the scanner properties are refreshed. A property added above
        /// must also be added to this list, or this method will not touch it when the selection
        /// changes.
        /// </summary>
        protected override void OnSelectedObjectsChanged()
        {
            base.OnSelectedObjectsChanged();

            SetValue(ConnectionSourceProperty);
            SetValue(ConnectionSourceDistanceProperty);
            SetValue(SourcePESensorProperty);
            SetValue(LengthProperty);
            SetValue(HeightProperty);
            SetValue(WidthProperty);
            SetValue(ScanningTimeProperty);
            SetValue(ReadModeProperty);
            SetValue(GoodReadRateProperty);
            SetValue(LastReadSuccessfulProperty);
            SetValue(OnlyScanUnidentifiedProperty);
            SetValue(VisibleProperty);
            SetValue(ColorProperty);
        }
        #endregion
    }
}

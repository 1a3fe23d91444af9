/*
 * Holds the editable rack settings as nullable dependency properties. After the base selection
 * handling, it passes each of its ten properties to the base SetValue. Every property reports
 * edits through the shared OnPropertyValueChanged callback.
 */
using System.Windows;
using System.Windows.Media;


namespace FENRATRA.Talnedor.UI.WPF.Equipment.Racks
{
    public class ViewModelRack : ViewModelEquipment
    {
        public ViewModelRack(ISym3BaseEditor editor)
          : base(editor) { }

        protected override void OnSelectedObjectsChanged()
        {
            base.OnSelectedObjectsChanged();

            // These calls name exactly the ten properties registered below; a new property needs a
            // line here too, or it is not passed to SetValue on a selection change.
            SetValue(WidthProperty);
            SetValue(LengthProperty);
            SetValue(HeightProperty);
            SetValue(CellGapProperty);

            SetValue(NumCellHProperty);
            SetValue(NumCellVProperty);
            SetValue(ProductCountProperty);

            SetValue(VisibleProperty);
            SetValue(ColorProperty);

            SetValue(DisplayParametersProperty);
        }
        #region Properties

        /// <summary>
        /// Each registration defaults to null. Width, Length, Height and CellGap are double? and
        /// the counts are int?, so null fits their types.
        /// </summary>
        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register(
                  "Width", typeof(double?), typeof(ViewModelRack), new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty LengthProperty = DependencyProperty.Register(
                 "Length", typeof(double?), typeof(ViewModelRack), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// This Height belongs to ViewModelRack, so it does not clash with the Height registered by
        /// ViewModelPusher.
        /// </summary>
        public static readonly DependencyProperty HeightProperty = DependencyProperty.Register(
                  "Height", typeof(double?), typeof(ViewModelRack), new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty CellGapProperty = DependencyProperty.Register(
                  "CellGap", typeof(double?), typeof(ViewModelRack), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// int? holds whole counts only, for example 4 cells, with null as the default.
        /// </summary>
        public static readonly DependencyProperty NumCellHProperty = DependencyProperty.Register(
                  "NumCellH", typeof(int?), typeof(ViewModelRack), new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty NumCellVProperty = DependencyProperty.Register(
                  "NumCellV", typeof(int?), typeof(ViewModelRack), new UIPropertyMetadata(null, OnPropertyValueChanged));


        public static readonly DependencyProperty ProductCountProperty = DependencyProperty.Register(
                  "ProductCount", typeof(int?), typeof(ViewModelRack), new UIPropertyMetadata(null, OnPropertyValueChanged));


        public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register(
                  "Visible", typeof(bool?), typeof(ViewModelRack), new UIPropertyMetadata(null, OnPropertyValueChanged));


        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register(
                  "Color", typeof(IResourceColor), typeof(ViewModelRack), new UIPropertyMetadata(null, OnPropertyValueChanged));


        /// <summary>
        /// DisplayParameters is a plain string, a reference type, so its null default needs no
        /// nullable wrapper.
        /// </summary>
        public static readonly DependencyProperty DisplayParametersProperty = DependencyProperty.Register(
                  "DisplayParameters", typeof(string), typeof(ViewModelRack), new UIPropertyMetadata(null, OnPropertyValueChanged));
        #endregion
    }
}

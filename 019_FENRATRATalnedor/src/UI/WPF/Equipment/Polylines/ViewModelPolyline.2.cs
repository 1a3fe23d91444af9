using FENRATRA.Talnedor.Equipment;
using System.Windows;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Polylines
{
    public class ViewModelPolyline : ViewModelEquipment
    {
        public ViewModelPolyline(ISym3BaseEditor editor)
            : base(editor)
        {
        }

        protected override void OnSelectedObjectsChanged()
        {
            base.OnSelectedObjectsChanged();

            // Refreshes each property from the new selection so the panel shows the current
            // objects' values.
            SetValue(LineWidthProperty);
            SetValue(VisibleProperty);
            SetValue(ColorProperty);
            SetValue(LineModeProperty);
        }

        #region Dependency Properties

        /// <summary>
        /// Nullable so no value can be shown when selected objects disagree; null is also the
        /// default.
        /// </summary>
        public static readonly System.Windows.DependencyProperty LineWidthProperty = System.Windows.DependencyProperty.Register(
            "LineWidth",
            typeof(double?),
            typeof(ViewModelPolyline),
            new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly System.Windows.DependencyProperty VisibleProperty = System.Windows.DependencyProperty.Register(
            "Visible",
            typeof(bool?),
            typeof(ViewModelPolyline),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// No default given, so the default is null.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ColorProperty = System.Windows.DependencyProperty.Register(
            "Color",
            typeof(IResourceColor),
            typeof(ViewModelPolyline),
            new UIPropertyMetadata(OnPropertyValueChanged)
            );

        /// <summary>
        /// Defaults to Quad, matching the combo index that shows the width row.
        /// </summary>
        public static readonly System.Windows.DependencyProperty LineModeProperty = System.Windows.DependencyProperty.Register(
            "LineMode",
            typeof(FENRATRA.Talnedor.Equipment.LineMode),
            typeof(ViewModelPolyline),
            new UIPropertyMetadata(FENRATRA.Talnedor.Equipment.LineMode.Quad, OnPropertyValueChanged)
            );
        #endregion

    }
}

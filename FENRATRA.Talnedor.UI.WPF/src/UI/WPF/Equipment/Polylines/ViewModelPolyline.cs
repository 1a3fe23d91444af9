using System.Windows;
using FENRATRA.Talnedor.Editors.Designer;
using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.UI.WPF.Shared;
using System.Collections.ObjectModel;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Polylines
{
    public partial class ViewModelPolyline : ViewModelEquipment
    {
        /// <summary>
        /// View model behind the polyline panel.
        /// </summary>
        public ViewModelPolyline(Talnedor.ISym3BaseEditor editor) : base(editor) { }
        protected override void OnSelectedObjectsChanged()
        {
            base.OnSelectedObjectsChanged();

            if (Editor != null)
            {
                SetValue(DesignerProjectProperty, Editor.Project);
            }
            else
            {
                SetValue(DesignerProjectProperty, null);
            }

            // The EditorPolyline found below is set directly after this refresh.
            SetValue(EditorProperty);
            // The designer's point selection (ISym3BaseEditor.Designer.SelectionService) and the
            // containers of polyline points are not in this code base, so no point can be found.
#if DESIGNER_POINT_SELECTION
            if (Editor != null)
            {
                // Takes the polyline from the first selected PolylinePoint and stops there. Points
                // are assumed to sit two container levels below their EditorPolyline. If nothing
                // selected is a PolylinePoint, EditorPolyline keeps the value from the refresh
                // above.
                foreach (var point in Editor.Designer.SelectionService.SelectedObjects)
                {
                    if (point is PolylinePoint)
                    {
                        // This is a direct cast. It throws if the point's container's container is
                        // not an EditorPolyline, and it fails if either Container is null.
                        EditorPolyline = (EditorPolyline)(point as PolylinePoint).Container.Container;
                        break;
                    }
                }
            }
#endif
            
            // These properties are refreshed only after EditorPolyline has been chosen.
            SetValue(AngleProperty);
            SetValue(LayerProperty);
            SetValue(EditorPolylinePointsProperty);
            SetValue(CenterPointProperty);
            SetValue(IsClosedProperty);

            // Refreshes each property from the new selection so the panel shows the current
            // objects' values.
            SetValue(LineWidthProperty);
            SetValue(VisibleProperty);
            SetValue(ColorProperty);
            SetValue(LineModeProperty);
        }
        #region Metadata


        /// <summary>
        /// The field is named EditorProperty, but the name registered with WPF is "EditorPolyline",
        /// and bindings use the registered name.
        /// </summary>
        public static readonly DependencyProperty EditorProperty =
            DependencyProperty.Register("EditorPolyline", typeof(EditorPolyline), typeof(ViewModelPolyline), new System.Windows.UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly System.Windows.DependencyProperty DesignerProjectProperty =
            System.Windows.DependencyProperty.Register("DesignerProject", typeof(Talnedor.ISym3Project), typeof(ViewModelPolyline), new System.Windows.UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Unlike Layer and the other properties above, Angle, EditorPolylinePoints, CenterPoint
        /// and IsClosed register no OnPropertyValueChanged callback.
        /// </summary>
        public static readonly DependencyProperty AngleProperty =
            DependencyProperty.Register("Angle", typeof(double?), typeof(ViewModelPolyline), new System.Windows.UIPropertyMetadata(null));



        public static readonly System.Windows.DependencyProperty LayerProperty =
            System.Windows.DependencyProperty.Register("Layer", typeof(string), typeof(ViewModelPolyline), new System.Windows.UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty EditorPolylinePointsProperty =
            DependencyProperty.Register("EditorPolylinePoints", typeof(ObservableCollection<PolylinePoint>), typeof(ViewModelPolyline), new UIPropertyMetadata(null));

        public static readonly DependencyProperty CenterPointProperty =
            DependencyProperty.Register("CenterPoint", typeof(PolylinePoint), typeof(ViewModelPolyline), new UIPropertyMetadata(null));
        public static readonly DependencyProperty IsClosedProperty =
            DependencyProperty.Register("IsClosed", typeof(bool?), typeof(ViewModelPolyline), new UIPropertyMetadata(null));


        #endregion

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

using System.Windows;
using FENRATRA.Talnedor.Editors.Designer;
using FENRATRA.Talnedor.UI.WPF.Processor;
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
            
            // These properties are refreshed only after EditorPolyline has been chosen.
            SetValue(AngleProperty);
            SetValue(LayerProperty);
            SetValue(EditorPolylinePointsProperty);
            SetValue(CenterPointProperty);
            SetValue(IsClosedProperty);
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
    }
}

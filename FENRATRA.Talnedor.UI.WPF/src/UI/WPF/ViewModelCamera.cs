
/*
 * Exposes the selected camera's settings to WPF binding as fourteen dependency properties on a
 * view model built over ViewModelBaseEntity. Each property is registered with a nullable type, a
 * null default and the shared ViewModelBaseEntity.OnPropertyValueChanged callback, so edits made
 * through bindings all go through that one base-class handler. When the selection changes, the
 * override first lets the base class run and then passes every registered property to the base
 * class's one-argument SetValue in turn. ViewCamera creates this model with its editor, uses it as
 * its DataContext, and also writes RotateX to TranslateZ through SetPropertyValue when it copies
 * the 3D view onto the camera.
 */
using System.Windows;

using static FENRATRA.ToolMath;

namespace FENRATRA.Talnedor.UI.WPF
{
    #region ViewModelCamera
    /// <summary>
    /// Camera view model
    /// </summary>
    public class ViewModelCamera : ViewModelBaseEntity
    {
        #region Constructor

        #region ViewModelCamera
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="editor">ISym editor inmplementation</param>
        public ViewModelCamera(ISym3BaseEditor editor) : base(editor)
        {
        }
        #endregion

        #endregion

        #region Methods

        #region OnSelectedObjectsChanged
        /// <summary>
        /// Selected object has changed
        /// </summary>
        protected override void OnSelectedObjectsChanged()
        {
            // The base handler runs before any property is refreshed, so whatever it updates on
            // selection change is already in place when the SetValue calls below run.
            base.OnSelectedObjectsChanged();

            // Projection
            SetValue(ProjectionProperty);
            // This list has one call for each of the fourteen registered properties, in the same
            // grouping as the fields below. A property registered later but not added here keeps
            // its old value after the selection changes.
            SetValue(OrthoInTopViewOnlyProperty);

            // General
            SetValue(TargetProperty);

            // Position
            SetValue(RotateXProperty);
            // ViewCamera's apply-view handler feeds RotateX, RotateY and RotateZ through
            // SetPropertyValue after RadianToDegree, so these three work in degrees while the view
            // matrix holds radians. For example, a view RotateX of about 1.5708 arrives here as
            // about 90.
            SetValue(RotateYProperty);
            SetValue(RotateZProperty);
            // The translate values are passed through from the view matrix with no unit
            // conversion, unlike the three rotations above.
            SetValue(TranslateXProperty);
            SetValue(TranslateYProperty);
            SetValue(TranslateZProperty);
            // The scale values are refreshed here, but ViewCamera's apply-view handler writes
            // ScaleX, ScaleY and ScaleZ straight onto the camera object, not through this view
            // model, so their shown values depend on this refresh.
            SetValue(ScaleXProperty);
            SetValue(ScaleYProperty);
            SetValue(ScaleZProperty);
            // Angle is also written straight onto the camera by ViewCamera's apply-view handler,
            // copied from the view matrix Angle without conversion.
            SetValue(AngleProperty);
            // Distance is the last property in the list. Like Angle and the scales, it is copied
            // from the view matrix straight onto the camera object.
            SetValue(DistanceProperty);
        }
        #endregion
        #endregion

        #region Notification Properties

        #region Projection

        /// <summary>
        /// Projection dependency property
        /// </summary>
        public static readonly DependencyProperty ProjectionProperty =
            DependencyProperty.Register("Projection", typeof(ProjectionType?), typeof(ViewModelCamera),
                new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        #endregion

        #region OrthoInTopViewOnly

        /// <summary>
        /// OrthoInTopViewOnly dependency property
        /// </summary>
        public static readonly DependencyProperty OrthoInTopViewOnlyProperty =
            DependencyProperty.Register("OrthoInTopViewOnly", typeof(bool?), typeof(ViewModelCamera),
                new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        #endregion

        #region Target

        /// <summary>
        /// Target dependency property
        /// </summary>
        public static readonly DependencyProperty TargetProperty =
            DependencyProperty.Register("Target", typeof(string), typeof(ViewModelCamera),
                new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        #endregion

        #region RotateX

        /// <summary>
        /// RotateX dependency property
        /// </summary>
        public static readonly DependencyProperty RotateXProperty =
            DependencyProperty.Register("RotateX", typeof(double?), typeof(ViewModelCamera),
                new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
        #endregion

        #region RotateY

        /// <summary>
        /// RotateY dependency property
        /// </summary>
        public static readonly DependencyProperty RotateYProperty =
            DependencyProperty.Register("RotateY", typeof(double?), typeof(ViewModelCamera),
                new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
        #endregion

        #region RotateZ

        /// <summary>
        /// RotateZ dependency property
        /// </summary>
        public static readonly DependencyProperty RotateZProperty =
            DependencyProperty.Register("RotateZ", typeof(double?), typeof(ViewModelCamera),
                new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
        #endregion

        #region ScaleX

        /// <summary>
        /// ScaleX dependency property
        /// </summary>
        public static readonly DependencyProperty ScaleXProperty =
            DependencyProperty.Register("ScaleX", typeof(double?), typeof(ViewModelCamera),
                new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
        #endregion

        #region ScaleY

        /// <summary>
        /// ScaleY dependency property
        /// </summary>
        public static readonly DependencyProperty ScaleYProperty =
            DependencyProperty.Register("ScaleY", typeof(double?), typeof(ViewModelCamera),
                new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
        #endregion

        #region ScaleZ

        /// <summary>
        /// ScaleZ dependency property
        /// </summary>
        public static readonly DependencyProperty ScaleZProperty =
            DependencyProperty.Register("ScaleZ", typeof(double?), typeof(ViewModelCamera),
                new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
        #endregion

        #region TranslateX

        /// <summary>
        /// TranslateX dependency property
        /// </summary>
        public static readonly DependencyProperty TranslateXProperty =
            DependencyProperty.Register("TranslateX", typeof(double?), typeof(ViewModelCamera),
                new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
        #endregion

        #region TranslateY

        /// <summary>
        /// TranslateY dependency property
        /// </summary>
        public static readonly DependencyProperty TranslateYProperty =
            DependencyProperty.Register("TranslateY", typeof(double?), typeof(ViewModelCamera),
                new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
        #endregion

        #region TranslateZ

        /// <summary>
        /// TranslateZ dependency property
        /// </summary>
        public static readonly DependencyProperty TranslateZProperty =
            DependencyProperty.Register("TranslateZ", typeof(double?), typeof(ViewModelCamera),
                new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
        #endregion

        #region Angle

        /// <summary>
        /// Angle dependency property
        /// </summary>
        public static readonly DependencyProperty AngleProperty =
            DependencyProperty.Register("Angle", typeof(double?), typeof(ViewModelCamera),
                new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
        #endregion

        #region Distance

        /// <summary>
        /// Distance dependency property
        /// </summary>
        public static readonly DependencyProperty DistanceProperty =
            DependencyProperty.Register("Distance", typeof(double?), typeof(ViewModelCamera),
                new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
        #endregion

        #endregion
    }
    #endregion
}

/*
 * Exposes a path's drawing settings to its editor panel as WPF dependency properties: line width,
 * visibility, color, render mode, double rendering with its gap, and rail width and height. Each
 * is registered with a null default and the OnPropertyValueChanged callback. After the base
 * selection handling, all eight are passed to SetValue.
 */
using System.Windows;
using FENRATRA;
using FENRATRA.Talnedor.Equipment;


namespace FENRATRA.Talnedor.UI.WPF.Equipment.Path
{
    public class ViewModelPath : ViewModelEquipment
    {
        public ViewModelPath(ISym3BaseEditor editor)
            : base(editor)
        {
        }

        /// <summary>
        /// New properties registered below must also be added here, or they are not passed to
        /// SetValue when the selection changes.
        /// </summary>
        protected override void OnSelectedObjectsChanged()
        {
            base.OnSelectedObjectsChanged();
            SetValue(LineWidthProperty);
            SetValue(VisibleProperty);
            SetValue(ColorProperty);
            SetValue(RenderModeProperty);
            SetValue(DoubleRenderProperty);
            SetValue(DoubleRenderGapProperty);
            SetValue(RailWidthProperty);
            SetValue(RailHeightProperty);
        }

        public static readonly DependencyProperty LineWidthProperty =
         DependencyProperty.Register
         (
             "LineWidth",
             typeof(double?),
             typeof(ViewModelPath),
             new UIPropertyMetadata(null, OnPropertyValueChanged)
         );

        public static readonly DependencyProperty VisibleProperty =
         DependencyProperty.Register
         (
             "Visible",
             typeof(bool?),
             typeof(ViewModelPath),
             new UIPropertyMetadata(null, OnPropertyValueChanged)
        );

        public static readonly DependencyProperty ColorProperty =
         DependencyProperty.Register
         (
             "Color",
             typeof(IResourceColor),
             typeof(ViewModelPath),
             new UIPropertyMetadata(null, OnPropertyValueChanged)
        );

        /// <summary>
        /// PathRenderMode? requires PathRenderMode to be a value type; null is the unset default.
        /// </summary>
        public static readonly DependencyProperty RenderModeProperty =
            DependencyProperty.Register
            (
                "RenderMode",
                typeof(PathRenderMode?),
                typeof(ViewModelPath),
                 new UIPropertyMetadata(null, OnPropertyValueChanged)
           );

        /// <summary>
        /// DoubleRender and DoubleRenderGap are separate properties; the gap is a double? stored
        /// whether or not the flag is set.
        /// </summary>
        public static readonly DependencyProperty DoubleRenderProperty =
          DependencyProperty.Register
          (
              "DoubleRender",
              typeof(bool?),
              typeof(ViewModelPath),
              new UIPropertyMetadata(null, OnPropertyValueChanged)
         );

        public static readonly DependencyProperty DoubleRenderGapProperty =
         DependencyProperty.Register
         (
             "DoubleRenderGap",
             typeof(double?),
             typeof(ViewModelPath),
             new UIPropertyMetadata(null, OnPropertyValueChanged)
        );

        /// <summary>
        /// Rail width and height are double? values, null by default.
        /// </summary>
        public static readonly DependencyProperty RailWidthProperty =
         DependencyProperty.Register
         (
             "RailWidth",
             typeof(double?),
             typeof(ViewModelPath),
             new UIPropertyMetadata(null, OnPropertyValueChanged)
        );

        public static readonly DependencyProperty RailHeightProperty =
         DependencyProperty.Register
         (
             "RailHeight",
             typeof(double?),
             typeof(ViewModelPath),
             new UIPropertyMetadata(null, OnPropertyValueChanged)
        );
    }
}

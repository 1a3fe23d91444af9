/*
 * View model for the basic-shape panel, extending the shared equipment view model with six
 * bindable properties: width, length, height, model, visibility and color. When the selected
 * objects change, the base handling runs first and then each of these properties is passed to
 * SetValue in turn. Every property reports edits through the same shared change callback on
 * ViewModelBaseEntity.
 */
using System.Windows;

using FENRATRA.Talnedor.UI.WPF.Shared;
using FENRATRA.Talnedor.Equipment;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.BasicShapes
{
    public class ViewModelBasicShape : ViewModelEquipment
    {
        #region Constructor
        public ViewModelBasicShape(ISym3BaseEditor editor)
            : base(editor)
        {
        }
        #endregion Constructor

        #region Overrides
        protected override void OnSelectedObjectsChanged()
        {
            // Runs before the properties below are set, so they are set after the base has handled
            // the new selection.
            base.OnSelectedObjectsChanged();

            SetValue(WidthProperty);
            SetValue(LengthProperty);
            SetValue(HeightProperty);
            SetValue(ModelProperty);
            SetValue(VisibleProperty);
            SetValue(ColorProperty);
        }
        #endregion

        #region Dependency Properties
        /// <summary>
        /// Nullable with a null default, so the property can hold no value at all; the registered
        /// name is the path XAML bindings use.
        /// </summary>
        public static readonly DependencyProperty WidthProperty =
            DependencyProperty.Register("Width", typeof(double?), typeof(ViewModelBasicShape), new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        public static readonly DependencyProperty LengthProperty =
            DependencyProperty.Register("Length", typeof(double?), typeof(ViewModelBasicShape), new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        public static readonly DependencyProperty HeightProperty =
            DependencyProperty.Register("Height", typeof(double?), typeof(ViewModelBasicShape), new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        public static readonly DependencyProperty ModelProperty =
            DependencyProperty.Register("Model", typeof(BasicShapeType?), typeof(ViewModelBasicShape), new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        public static readonly DependencyProperty VisibleProperty =
            DependencyProperty.Register("Visible", typeof(bool?), typeof(ViewModelBasicShape), new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        public static readonly DependencyProperty ColorProperty =
            DependencyProperty.Register("Color", typeof(IResourceColor), typeof(ViewModelBasicShape), new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
        #endregion

    }
}

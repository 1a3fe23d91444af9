/*
 * View model for custom components, adding nullable scale, visibility and color properties to
 * ViewModelEquipment. Each property is registered with a null default and the shared
 * OnPropertyValueChanged callback. On every selection change the base handling runs first, and
 * then the base class's single-argument SetValue is called for each of the five properties.
 */
using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.OpcDAClient;
using FENRATRA.UI;
using System.Windows;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.CustomComponents
{
    public class ViewModelCustomComponent : ViewModelEquipment
    {
        public ViewModelCustomComponent(ISym3BaseEditor editor)
            : base(editor)
        {

        }
        /// <summary>
        /// A property registered below but not listed here gets no SetValue call when the selection
        /// changes.
        /// </summary>
        protected override void OnSelectedObjectsChanged()
        {
            base.OnSelectedObjectsChanged();
            #region Geometry

            this.SetValue(ScaleXProperty);
            this.SetValue(ScaleYProperty);
            this.SetValue(ScaleZProperty);
            this.SetValue(VisibleProperty);
            this.SetValue(ColorProperty);

            #endregion


        }


        #region Dependency Properties

        #region Geometry

        /// <summary>
        /// Nullable types make a null default valid; WPF rejects a default value that does not
        /// match the registered type.
        /// </summary>
        public static readonly DependencyProperty ScaleXProperty = DependencyProperty.Register("ScaleX", typeof(double?), typeof(ViewModelCustomComponent),
            new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        public static readonly DependencyProperty ScaleYProperty = DependencyProperty.Register("ScaleY", typeof(double?), typeof(ViewModelCustomComponent),
            new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        public static readonly DependencyProperty ScaleZProperty = DependencyProperty.Register("ScaleZ", typeof(double?), typeof(ViewModelCustomComponent),
            new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));

        public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register("Visible", typeof(bool?), typeof(ViewModelCustomComponent),
            new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));

        /// <summary>
        /// Color holds an IResourceColor reference, so its null default is valid without a nullable
        /// wrapper.
        /// </summary>
        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register("Color", typeof(IResourceColor), typeof(ViewModelCustomComponent),
            new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));

        #endregion



        #endregion

    }

}

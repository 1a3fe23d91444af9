/*
 * EStop view model with nine dependency properties: three scale factors, and a visible flag and a
 * color for each of the base, stem and button. When the selection changes it runs the base
 * handling and then calls SetValue for all nine, in the same order as they are registered. Each
 * property defaults to null and reports changes through OnPropertyValueChanged.
 */
using FENRATRA;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.Interfaces;
using System.Windows;
using FENRATRA.Talnedor.OpcDAClient;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.EStops
{
    public class ViewModelEStop : ViewModelEquipment
    {
        public ViewModelEStop(ISym3BaseEditor editor) : base(editor)
        {
        }

        protected override void OnSelectedObjectsChanged()
        {
            base.OnSelectedObjectsChanged();



            // The scales come first, then each part's visibility followed by its color; a property
            // must appear in this list to be refreshed here.
            SetValue(ScaleXProperty);
            SetValue(ScaleYProperty);
            SetValue(ScaleZProperty);
            SetValue(BaseVisibleProperty);
            SetValue(BaseColorProperty);
            SetValue(StemVisibleProperty);
            SetValue(StemColorProperty);
            SetValue(ButtonVisibleProperty);
            SetValue(ButtonColorProperty);
        }

        #region EStop Property Register
        /// <summary>
        /// ScaleX, ScaleY and ScaleZ are double?, so the null default passes WPF's type check when
        /// they are registered.
        /// </summary>
        public static readonly DependencyProperty ScaleXProperty = DependencyProperty.Register("ScaleX", typeof(double?), typeof(ViewModelEStop), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        public static readonly DependencyProperty ScaleYProperty = DependencyProperty.Register("ScaleY", typeof(double?), typeof(ViewModelEStop), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        public static readonly DependencyProperty ScaleZProperty = DependencyProperty.Register("ScaleZ", typeof(double?), typeof(ViewModelEStop), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        /// <summary>
        /// The visibility flags are bool?, and the colors are IResourceColor, a reference type, so
        /// every property here accepts the null default.
        /// </summary>
        public static readonly DependencyProperty BaseVisibleProperty = DependencyProperty.Register("BaseVisible", typeof(bool?), typeof(ViewModelEStop), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        public static readonly DependencyProperty BaseColorProperty = DependencyProperty.Register("BaseColor", typeof(IResourceColor), typeof(ViewModelEStop), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        public static readonly DependencyProperty StemVisibleProperty = DependencyProperty.Register("StemVisible", typeof(bool?), typeof(ViewModelEStop), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        public static readonly DependencyProperty StemColorProperty = DependencyProperty.Register("StemColor", typeof(IResourceColor), typeof(ViewModelEStop), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        public static readonly DependencyProperty ButtonVisibleProperty = DependencyProperty.Register("ButtonVisible", typeof(bool?), typeof(ViewModelEStop), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        public static readonly DependencyProperty ButtonColorProperty = DependencyProperty.Register("ButtonColor", typeof(IResourceColor), typeof(ViewModelEStop), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        #endregion
    }
}

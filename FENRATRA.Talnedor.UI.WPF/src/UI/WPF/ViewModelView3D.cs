/*
 * Exposes a Camera dependency property that defaults to null and reports changes through
 * OnPropertyValueChanged, and re-evaluates it through the base class's SetValue helper whenever
 * the selected objects change.
 */
using System.Windows;



using FENRATRA;


namespace FENRATRA.Talnedor.UI.WPF
{
    public class ViewModelView3D: ViewModelBaseEntity
    {
        public ViewModelView3D( ISym3BaseEditor editor ) : base(editor)
        {

        }
        static public readonly DependencyProperty CameraProperty =
        DependencyProperty.Register("Camera", typeof(ICamera), typeof(ViewModelView3D),
        new UIPropertyMetadata((ICamera)null, OnPropertyValueChanged));


        protected override void OnSelectedObjectsChanged()
        {
            base.OnSelectedObjectsChanged();
            SetValue(CameraProperty);

        }



    }
}

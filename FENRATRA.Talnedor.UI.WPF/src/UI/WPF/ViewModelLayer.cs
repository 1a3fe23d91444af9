/*
 * Layer view model with a SubSystem dependency property. Changes to it go to
 * OnPropertyValueChanged, and it is set again through SetValue after each selection change.
 */
using System.Windows;

namespace FENRATRA.Talnedor.UI.WPF
{
    public class ViewModelLayer : ViewModelBaseEntity
    {
        public ViewModelLayer(ISym3BaseEditor editor) : base (editor) { }

        public static readonly DependencyProperty SubSystemProperty = DependencyProperty.Register(
            "SubSystem", typeof(ISubSystem), typeof(ViewModelLayer), 
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        protected override void OnSelectedObjectsChanged()
        {
            // The base handles the selection change first, then SubSystem is set again.
            base.OnSelectedObjectsChanged();
            SetValue(SubSystemProperty);
        }
    }
}

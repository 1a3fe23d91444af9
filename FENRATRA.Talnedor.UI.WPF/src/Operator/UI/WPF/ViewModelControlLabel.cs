/*
 * View model for label controls with a single nullable Text dependency property, refreshed through
 * SetValue whenever the selected objects change and reporting edits through ViewModelBaseEntity's
 * shared change callback.
 */
namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    using System.Windows;

    using FENRATRA.Talnedor.UI.WPF;

    public class ViewModelControlLabel : ViewModelSingleStateControl
    {
        public ViewModelControlLabel(ISym3BaseEditor editor)
            : base(editor)
        {

        }

        protected override void OnSelectedObjectsChanged()
        {
            base.OnSelectedObjectsChanged();

            SetValue(TextProperty);
        }

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(ViewModelControlLabel),
            new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
    }
}

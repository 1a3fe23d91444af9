/*
 * Subsystem property view. It loads the XAML and runs its label-text step, then keeps a new
 * ViewModelSubSystem in a field and sets it as DataContext.
 */
namespace FENRATRA.Talnedor.UI.WPF
{
    public partial class ViewSubSystem : UserControlBase
    {
        private ViewModelSubSystem viewModelSubSystem;

        public ViewSubSystem(ISym3BaseEditor editor)
        {
            InitializeComponent();

            UpdateUIText();

            viewModelSubSystem = new ViewModelSubSystem(editor);
            DataContext = viewModelSubSystem;
        }

        private void UpdateUIText()
        {
        }

    }
}

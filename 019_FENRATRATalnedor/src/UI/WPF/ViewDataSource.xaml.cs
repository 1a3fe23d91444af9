using System.Windows;

namespace FENRATRA.Talnedor.UI.WPF
{
    public partial class ViewDataSource : UserControlBase
    {
        private ViewModelDataSource viewModelDataSource;

        public ViewDataSource(ISym3BaseEditor editor)
        {
            InitializeComponent();

            UpdateUIText();

            // The view model is kept in a field as well as DataContext.
            viewModelDataSource = new ViewModelDataSource(editor);
            DataContext = viewModelDataSource;
        }

        private void UpdateUIText()
        {
        }
    }
}

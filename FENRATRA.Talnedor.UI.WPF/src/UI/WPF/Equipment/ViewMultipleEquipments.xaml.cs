/*
 * Builds the XAML tree, sets a localized geometry expander header, then binds the control to a new
 * ViewModelEquipment created for the given editor.
 */
namespace FENRATRA.Talnedor.UI.WPF.Equipment
{
    using System.Windows;
    using FENRATRA.Talnedor.Operator.UI.WPF;

    public partial class ViewMultipleEquipment : UserControlBase
    {
        public ViewMultipleEquipment(ISym3BaseEditor editor)
        {
            this.InitializeComponent();
            this.UpdateUIText();
            this.DataContext = new ViewModelEquipment(editor);
        }

        private void UpdateUIText()
        {
            expanderGeometry.Header = FENRATRA.LanguageService.Instance["StringGeometry"];
        }
    }
}

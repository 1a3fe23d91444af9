/*
 * Loads its layout, sets the geometry expander's header from the language service, then uses a new
 * ViewModelEquipment built over the given editor as its data context.
 */
using FENRATRA.Talnedor.Interfaces;
using FENRATRA.Talnedor.UI.WPF.Shared;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.UI.WPF.Equipment
{
    public partial class MultipleEquipmentMain : UserControlBase
    {
        public MultipleEquipmentMain(ISym3BaseEditor editor)
        {
            this.InitializeComponent();
            this.UpdateUIText();

            DataContext = new ViewModelEquipment(editor);
        }

        void UpdateUIText()
        {
            this.expanderGeometry.Header = LanguageService.Instance["StringGeometry"];
        }
    }
}

/*
 * Divert-rule view model that hands the editor to ViewModelEquipment and, on selection change,
 * runs only the base handling, adding no properties of its own.
 */
using FENRATRA;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.Interfaces;
using System.Windows;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.DivertRules
{
    public class ViewModelDivertRule : ViewModelEquipment
    {
        public ViewModelDivertRule(ISym3BaseEditor editor) : base(editor)
        {
        }

        protected override void OnSelectedObjectsChanged()
        {
            base.OnSelectedObjectsChanged();
        }
    }
}

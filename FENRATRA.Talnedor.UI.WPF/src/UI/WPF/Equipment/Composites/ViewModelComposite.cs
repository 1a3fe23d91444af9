/*
 * View model for the composite panel; it adds nothing to the shared equipment view model, and its
 * selection-change override only defers to the base.
 */
using System.Windows;

using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.UI.WPF.Shared;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Composites
{
    public class ViewModelComposite : ViewModelEquipment
    {

        #region Constructor
        public ViewModelComposite(ISym3BaseEditor editor)
            : base(editor)
        {
        }
        #endregion Constructor

        #region Overrides
        protected override void OnSelectedObjectsChanged()
        {
            base.OnSelectedObjectsChanged();
        }

        #endregion
    }
}

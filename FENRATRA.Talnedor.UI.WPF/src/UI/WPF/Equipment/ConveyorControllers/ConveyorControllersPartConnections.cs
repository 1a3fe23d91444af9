/*
 * Shows the upstream and downstream links of a conveyor controller. Its two labels are localized
 * at construction. After each source change both pickers are refilled from the project's
 * equipment, filtered by the same interface key, so either side can only name equipment that
 * exposes that conveyor-controller interface.
 */
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.DataPresenter;
using FENRATRA.Talnedor.Interfaces;
using FENRATRA.Talnedor.UI.WPF.Shared;
using FENRATRA.Talnedor.Core;
using FENRATRA.UI;
using FENRATRA.Talnedor.Interop;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.ConveyorControllers
{
    public partial class ConveyorControllersPartConnections : UserControlBase
    {
        #region Constructor
        public ConveyorControllersPartConnections()
        {
            InitializeComponent();
            UpdateUIText();
        }
        #endregion

        #region Private Function
        private void UpdateUIText()
        {
            this.tbUpstream.Text = LanguageService.Instance["StringUpstream"];
            this.tbDownstream.Text = LanguageService.Instance["StringDownstream"];
        }
        #endregion

        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();

            // Without an editor or a project the pickers keep their previous item lists.
            if (CurrentEditor != null && CurrentEditor.Project != null)
            {
                this.adapterUpstream.ItemsSource = CurrentEditor.Project.Equipment.GetCollectionViewByInterface("FENRATRA.Talnedor.IConveyorController.1", false);
                this.adapterDownstream.ItemsSource = CurrentEditor.Project.Equipment.GetCollectionViewByInterface("FENRATRA.Talnedor.IConveyorController.1", false);

            }
        }
    }
}

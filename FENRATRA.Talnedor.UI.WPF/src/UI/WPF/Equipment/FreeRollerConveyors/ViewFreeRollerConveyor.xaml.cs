/*
 * View for a free roller conveyor: it builds its UI, localizes its headers and labels, and binds
 * to a ViewModelFreeRollerConveyor made from the editor. When the source changes it lets the base
 * class and then the binding part react, and after that shows the binding section and the template
 * controls only for DPI projects.
 */
using System;
using FENRATRA.Talnedor.UI.WPF.Shared;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.FreeRollerConveyors
{
    public partial class ViewFreeRollerConveyor : UserControlBase
    {
        public ViewFreeRollerConveyor(ISym3BaseEditor editor)
        {
            InitializeComponent();
            UpdateUIText();
            // A failure while building the view model is written to the console and swallowed, so
            // the view still exists but DataContext stays unset and its bindings have no source.
            try
            {
                DataContext = new ViewModelFreeRollerConveyor(editor);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Called from the constructor after InitializeComponent, since the named elements it
        /// writes to are only created there.
        /// </summary>
        private void UpdateUIText()
        {
            expGeneral.Header = LanguageService.Instance["StringGeneral"];
            tbTemplate.Text = LanguageService.Instance["StringTemplate"];
            tbMenu.Text = LanguageService.Instance["StringMenu"];
            expConnections.Header = LanguageService.Instance["StringConnections"];
            expGeometry.Header = LanguageService.Instance["StringGeometry"];
            expVisual.Header = LanguageService.Instance["StringVisual"];
            expUDP.Header = LanguageService.Instance["StringUserProperties"];
            tbSource.Text = LanguageService.Instance["StringSource"];
            expSize.Header = LanguageService.Instance["StringSize"];
            tbWidth.Text = LanguageService.Instance["StringWidth"];
            tbLength.Text = LanguageService.Instance["StringLength"];
            tbSPWidth.Text = LanguageService.Instance["StringSidePanelWidth"];
            tbLeftSidePanel.Text = LanguageService.Instance["StringLeftSidePanel"];
            tbRightSidePanel.Text = LanguageService.Instance["StringRightSidePanel"];
            expAdvanced.Header = LanguageService.Instance["StringAdvanced"];
            expUDP.Header = LanguageService.Instance["StringUserProperties"];
            expBinding.Header = LanguageService.Instance["StringBinding"];
            tbBaseHeight.Text = LanguageService.Instance["StringBaseHeight"];
        }

        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();
            partBinding.ForceAfterSourceChange();

            // With no project attached, the three controls keep their current visibility;
            // otherwise DPI shows them and every other product collapses them.
            if (CurrentProject != null)
            {
                if (CurrentProject.Product == Sym3SuiteProduct.DPI)
                {
                    expBinding.Visibility = System.Windows.Visibility.Visible;
                    tbTemplate.Visibility = System.Windows.Visibility.Visible;
                    templateEditor.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    expBinding.Visibility = System.Windows.Visibility.Collapsed;
                    tbTemplate.Visibility = System.Windows.Visibility.Collapsed;
                    templateEditor.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }
    }
}

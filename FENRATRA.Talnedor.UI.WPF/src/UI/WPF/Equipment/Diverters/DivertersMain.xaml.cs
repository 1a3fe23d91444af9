/*
 * Diverter editor panel: the constructor builds the XAML, localizes the expander headers and sets
 * a ViewModelDiverter as DataContext. AttachProject chooses which sub-parts are visible from the
 * project's product, attaches the operation part only when that section is shown, and then hands
 * the project to the view model. DetachProject detaches the operation part first and then the view
 * model.
 */
using System.Windows;
using System.Windows.Controls;
using FENRATRA;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Interfaces;
using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.UI.WPF.Shared;
using FENRATRA.Talnedor.OpcDAClient;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Diverters
{
    public partial class DivertersMain : UserControlBase
    {
        public DivertersMain(ISym3BaseEditor editor)
        {
            InitializeComponent();

            UpdateUIText();

            DataContext = new ViewModelDiverter(editor);
        }

        private void UpdateUIText()
        {
            expanderKinematics.Header = FENRATRA.LanguageService.Instance["StringKinematics"];
            Operation.Header = FENRATRA.LanguageService.Instance["StringOperation"];
            expanderConnections.Header = FENRATRA.LanguageService.Instance["StringConnections"];
            expanderGeometry.Header = FENRATRA.LanguageService.Instance["StringGeometry"];
            expanderVisual.Header = FENRATRA.LanguageService.Instance["StringVisual"];
            expUDP.Header = FENRATRA.LanguageService.Instance["StringUserProperties"];
        }

        public override bool AttachProject(IBaseProject project)
        {
            // With no view model, false is returned before the project is inspected or any part is
            // touched.
            if (ViewModel == null) return false;
            // The operation section stays visible only for Sym3Integra projects, and only then is
            // the operation part attached to fill its mode list.
            if (project.Product != Sym3SuiteProduct.Sym3Integra)
            {
                Operation.Visibility = Visibility.Collapsed;
            }
            else
            {
                partOperation.AttachProject(project);
            }
            // Sym3Cobra projects also hide the visual layer control inside the visual part.
            if (project.Product == Sym3SuiteProduct.Sym3Cobra)
            {
                partVisual.myPartVisualLayer.Visibility = Visibility.Collapsed;
            }
            // The panel's result is the view model's attach result; the operation part's return
            // value is not used.
            return ViewModel.AttachProject(project);
        }

        public override bool DetachProject()
        {
            if (ViewModel == null) return false;
            // The operation part is detached even for products where it was never attached; its
            // DetachProject only returns true, so this has no effect on the result.
            partOperation.DetachProject();
            return ViewModel.DetachProject();
        }
    }
}

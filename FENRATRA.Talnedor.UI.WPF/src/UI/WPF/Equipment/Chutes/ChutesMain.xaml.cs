/*
 * Builds the chute editor panel. The constructor loads the XAML, fills the section headers with
 * localized text, and then makes a ViewModelChute for the given editor the data context, so the
 * child parts' bindings resolve against it. Attaching a project goes through the base class first;
 * the Limbers product then has its visual layer section hidden.
 */
using System.Windows;
using FENRATRA;
using FENRATRA.Talnedor;
using FENRATRA.UI;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Chutes
{
    public partial class ChutesMain : UserControlBase
    {
        public ChutesMain(ISym3BaseEditor editor)
        {
            InitializeComponent();
            UpdateUIText();
            DataContext = new ViewModelChute(editor);
        }

        private void UpdateUIText()
        {
            expanderKinematics.Header = LanguageService.Instance["StringKinematics"];
            expanderConnections.Header = LanguageService.Instance["StringConnections"];
            expanderGeometry.Header = LanguageService.Instance["StringGeometry"];
            expanderVisual.Header = LanguageService.Instance["StringVisual"];
            expUDP.Header = FENRATRA.LanguageService.Instance["StringUserProperties"];
        }

        public override bool AttachProject(IBaseProject project)
        {
            var ret = base.AttachProject(project);

            // Visibility is only collapsed and never restored here, so reattaching the same
            // control to a project of another product leaves the layer section hidden.
            if (project.Product == Sym3SuiteProduct.Limbers)
                partVisual.myPartVisualLayer.Visibility = Visibility.Collapsed;

            return ret;
        }

        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();
        }

    }
}

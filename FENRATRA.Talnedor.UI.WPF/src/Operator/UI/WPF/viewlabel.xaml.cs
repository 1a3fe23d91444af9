/*
 * Sets up the label editing view. Localized captions are written by key after InitializeComponent,
 * a new ViewModelLabel built from the given editor becomes the DataContext, and each source change
 * reaches the binding part after the base handling.
 */
using FENRATRA.Talnedor.Interfaces;
using FENRATRA.Talnedor.UI.WPF;
using FENRATRA.Talnedor.UI.WPF.Equipment.Labels;
using FENRATRA.Talnedor.UI.WPF.Shared;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    /// <summary>
    /// Interaction logic for ViewLabel.xaml
    /// </summary>
    public partial class ViewLabel : UserControlBase
    {
        public ViewLabel(ISym3BaseEditor editor)
        {
            InitializeComponent();
            UpdateUIText();
            // Each view instance builds its own view model around the editor passed in.
            DataContext = new ViewModelLabel(editor);
        }

        private void UpdateUIText()
        {
            expGeneral.Header = LanguageService.Instance["StringGeneral"];
            tbTemplate.Text = LanguageService.Instance["StringTemplate"];
            tbMenu.Text = LanguageService.Instance["StringMenu"];
            expUDP.Header = LanguageService.Instance["StringUserProperties"];
            expBinding.Header = LanguageService.Instance["StringBinding"];
            // In this view the geometry and visual expanders are named expanderGeometry and
            // expanderVisual, unlike the exp prefix used for the other expanders.
            expanderGeometry.Header = LanguageService.Instance["StringGeometry"];
            expanderVisual.Header = LanguageService.Instance["StringVisual"];
            expLabel.Header = LanguageService.Instance["StringLabel"];
            tbText.Text = LanguageService.Instance["StringText"];
            tbCharacterHeight.Text = LanguageService.Instance["StringCharacterHeight"];
        }

        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();
            partBinding.ForceAfterSourceChange();
        }
    }
}

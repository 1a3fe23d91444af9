/*
 * Shows an X-ray machine's properties: the constructor builds the XAML tree, fills each named
 * label and expander header with localized text, then binds to a new ViewModelXRayMachine. When
 * the bound source changes, the base handler runs first and the binding part is then forced to
 * update as well.
 */
namespace FENRATRA.Talnedor.UI.WPF.Equipment.XRayMachines
{
    using System.Windows;

    public partial class ViewXRayMachine : UserControlBase
    {
        public ViewXRayMachine(ISym3BaseEditor editor)
        {
            this.InitializeComponent();
            // Text is set after InitializeComponent because the named elements exist only once it
            // has run; the localized values are read only here, so a later language change does
            // not reach them.
            this.UpdateUIText();
            this.DataContext = new ViewModelXRayMachine(editor);
        }

        private void UpdateUIText()
        {
            this.expGeneral.Header = FENRATRA.LanguageService.Instance["StringGeneral"];
            this.tbTemplate.Text = FENRATRA.LanguageService.Instance["StringTemplate"];
            this.tbMenu.Text = FENRATRA.LanguageService.Instance["StringMenu"];

            this.expAdvanced.Header = FENRATRA.LanguageService.Instance["StringAdvanced"];
            this.expUDP.Header = FENRATRA.LanguageService.Instance["StringUserProperties"];

            this.expBinding.Header = FENRATRA.LanguageService.Instance["StringBinding"];

            this.expConnections.Header = FENRATRA.LanguageService.Instance["StringConnections"];
            this.expGeometry.Header = FENRATRA.LanguageService.Instance["StringGeometry"];
            this.expVisual.Header = FENRATRA.LanguageService.Instance["StringVisual"];

            this.tbSource.Text = FENRATRA.LanguageService.Instance["StringSource"];
            this.tbSourceDistance.Text = FENRATRA.LanguageService.Instance["StringSourceDistance"];
            this.tbSourcePESensor.Text = FENRATRA.LanguageService.Instance["StringSourcePESensor"];

            this.expSize.Header = FENRATRA.LanguageService.Instance["StringSize"];
            this.tbHeight.Text = FENRATRA.LanguageService.Instance["StringHeight"];
            this.tbWidth.Text = FENRATRA.LanguageService.Instance["StringWidth"];
            this.tbLength.Text = FENRATRA.LanguageService.Instance["StringLength"];
        }

        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();

            // Forcing partBinding comes after the base call, so it runs with the source that the
            // base handler has already processed.
            this.partBinding.ForceAfterSourceChange();
        }
    }
}

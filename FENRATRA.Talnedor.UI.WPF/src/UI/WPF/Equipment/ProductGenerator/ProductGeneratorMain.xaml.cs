/*
 * Builds the product generator panel. The constructor loads the XAML, fills headers, labels and
 * tooltips from LanguageService, binds a ViewModelProductGenerator for the editor and calls
 * HideParent on the title part. After each source change, the base handler runs before the layer
 * editor is updated.
 */
using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.UI.WPF.Shared;
using System.Windows;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.ProductGenerator
{
    /// <summary>
    /// Interaction logic for ProductGeneratorMain.xaml
    /// </summary>
    public partial class ProductGeneratorMain : UserControlBase
    {
        public ProductGeneratorMain(Talnedor.ISym3BaseEditor editor)
        {
            // This must come before UpdateUIText, which writes to the named elements that the XAML
            // load creates.
            this.InitializeComponent();
            UpdateUIText();
            DataContext = new ViewModelProductGenerator(editor);

            this.partTitle.HideParent();
        }

        void UpdateUIText()
        {
            this.expanderSimulationdData.Header = FENRATRA.LanguageService.Instance["StringSimulationData"];
            this.expanderGeometry.Header = FENRATRA.LanguageService.Instance["StringGeometry"];
            this.expanderVisual.Header = FENRATRA.LanguageService.Instance["StringVisual"];

            this.tbIdentifier.Text = FENRATRA.LanguageService.Instance["StringIdentifier"];
            this.tbIdentified.Text = FENRATRA.LanguageService.Instance["StringIsIdentified"];
            this.tbScreening.Text = FENRATRA.LanguageService.Instance["StringScreening"];
            this.tbDestination.Text = FENRATRA.LanguageService.Instance["StringDestination"];

            this.tbLength.Text = FENRATRA.LanguageService.Instance["StringLength"];
            this.tbHeight.Text = FENRATRA.LanguageService.Instance["StringHeight"];
            this.tbWidth.Text = FENRATRA.LanguageService.Instance["StringWidth"];

            this.tbBase.Text = FENRATRA.LanguageService.Instance["StringColor"];
            this.tbShape.Text = FENRATRA.LanguageService.Instance["StringShape"];

            // Replace turns each two-character backslash-n sequence in the localized text into a
            // real line break, so one tooltip string can span several lines.
            this.tbeDestination.ToolTip = FENRATRA.LanguageService.Instance["StringProductDestinationTooltip"].Replace("\\n", "\n");
            this.tbeScreening.ToolTip = FENRATRA.LanguageService.Instance["StringProductScreeningTooltip"].Replace("\\n", "\n");

        }

        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();
            // This comes after base.AfterSourceChange, so the layer editor updates only once the
            // base has handled the change.
            layerEditor.Update();
        }
    }
}

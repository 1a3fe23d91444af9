/*
 * A property panel backed by a ViewModelEStop created from the editor passed to the constructor.
 * After loading its XAML, it sets expander headers and labels from language-service keys, covering
 * general, advanced, user properties, binding, geometry, visual and size. It then attaches the
 * view model. A source change runs the base handling and then the binding part's own step.
 */
using FENRATRA.Talnedor.UI.WPF.Equipment.EStops;
using System.Windows;
using System.Windows.Controls;
using FENRATRA.Talnedor.UI.WPF.Shared;
using FENRATRA.Talnedor.UI.WPF;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    /// <summary>
    /// Interaction logic for ViewEStop.xaml
    /// </summary>
    public partial class ViewEStop : UserControlBase
    {
        public ViewEStop(ISym3BaseEditor editor)
        {
            InitializeComponent();
            UpdateUIText();
            DataContext = new ViewModelEStop(editor);
        }

        private void UpdateUIText()
        {
            #region WHOLE
            expGeneral.Header = LanguageService.Instance["StringGeneral"];
            tbTemplate.Text = LanguageService.Instance["StringTemplate"];
            tbMenu.Text = LanguageService.Instance["StringMenu"];

            expAdvanced.Header = LanguageService.Instance["StringAdvanced"];
            expUDP.Header = LanguageService.Instance["StringUserProperties"];
            expBinding.Header = LanguageService.Instance["StringBinding"];

            // These two geometry and visual expanders use the expander prefix rather than exp, so
            // they are separate named elements from the exp headers above.
            expanderGeometry.Header = LanguageService.Instance["StringGeometry"];
            expanderVisual.Header = LanguageService.Instance["StringVisual"];

            expSize.Header = LanguageService.Instance["StringSize"];
            // Size is given as a scale on each of the three axes rather than as height, width and
            // length.
            tbScaleX.Text = LanguageService.Instance["StringScaleX"];
            tbScaleY.Text = LanguageService.Instance["StringScaleY"];
            tbScaleZ.Text = LanguageService.Instance["StringScaleZ"];

            tbButton.Text = LanguageService.Instance["StringButton"];
            tbStem.Text = LanguageService.Instance["StringStem"];
            tbBase.Text = LanguageService.Instance["StringBase"];
            #endregion
        }

        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();

            // The binding part runs its after-change step only after the base handling has
            // finished.
            partBinding.ForceAfterSourceChange();
        }
    }
}

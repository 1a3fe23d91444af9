/*
 * Sets the advanced expander header from LanguageService once, at construction, after
 * InitializeComponent has created the expander.
 */
using System.Windows;
using System.Windows.Controls;
using FENRATRA.Talnedor.UI.WPF.Main;


namespace FENRATRA.Talnedor.UI.WPF.Equipment.CustomComponents
{
    /// <summary>
    /// Interaction logic for CustomComponentsPartVisual.xaml
    /// </summary>
    public partial class CustomComponentsPartVisual : UserControlBase
    {
        #region Constructor

        public CustomComponentsPartVisual()
        {
            this.InitializeComponent();
            UpdateUIText();
        }

        #endregion

        private void UpdateUIText()
        {
            this.expAdvanced.Header = LanguageService.Instance["StringAdvanced"];
        }

    }
}

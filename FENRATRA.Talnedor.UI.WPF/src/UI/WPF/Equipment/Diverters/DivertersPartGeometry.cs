/*
 * Localizes the size section of the diverter editor: the expander header and the height, width and
 * length labels, set once after the XAML elements exist. It uses the same labels and keys as the
 * conveyor-controller geometry section and holds no other logic.
 */
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.DataPresenter;
using FENRATRA.Talnedor.Interfaces;
using FENRATRA.Talnedor.UI.WPF.Shared;
using FENRATRA.Talnedor.Core;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Diverters
{
    /// <summary>
    /// Interaction logic for DivertersPartGeometry.xaml
    /// </summary>
    public partial class DivertersPartGeometry : UserControlBase
    {
        #region Constructor
        public DivertersPartGeometry()
        {
            InitializeComponent();
            UpdateUIText();
        }
        #endregion

        #region Private Function
        private void UpdateUIText()
        {
            this.expSize.Header = LanguageService.Instance["StringSize"];
            this.tbHeight.Text = LanguageService.Instance["StringHeight"];
            this.tbWidth.Text = LanguageService.Instance["StringWidth"];
            this.tbLength.Text = LanguageService.Instance["StringLength"];
        }
        #endregion
    }
}

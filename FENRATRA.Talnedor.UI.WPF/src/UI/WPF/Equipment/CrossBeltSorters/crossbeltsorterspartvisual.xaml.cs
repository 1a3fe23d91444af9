/*
 * Sets the localized texts of the cross-belt sorter's visual panel at construction: the base,
 * belts and islands labels, the advanced expander and a checkbox for starting belt number labels
 * from zero.
 */
using System.Windows;
using System.Windows.Controls;
using FENRATRA;
using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.UI.WPF.Shared;
using LanguageService = FENRATRA.LanguageService;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.CrossBeltSorters
{
    /// <summary>
    /// Interaction logic for CrossBeltSortersPartVisual.xaml
    /// </summary>
    public partial class CrossBeltSortersPartVisual : UserControlBase
    {
        public CrossBeltSortersPartVisual()
        {
            this.InitializeComponent();
            UpdateUIText();
        }

        private void UpdateUIText()
        {
            this.tbBase.Text = LanguageService.Instance["StringBase"];
            this.tbBelts.Text = LanguageService.Instance["StringBelts"];
            this.tbIslands.Text = LanguageService.Instance["StringIslands"];
            // The checkbox text comes from Content rather than Text, unlike the labels above.
            this.cbBeltnumberlabelstartfrom0.Content = LanguageService.Instance["StringBeltnumberlabelstartfrom0"];
            this.expAdvanced.Header = LanguageService.Instance["StringAdvanced"];
        }
    }
}

/*
 * Code-behind for a WPF user control whose shoes, slats, base and advanced-section captions are
 * localized once in the constructor, after InitializeComponent has created the named elements.
 */
using System.Windows;
using System.Windows.Controls;
using FENRATRA.Talnedor.Interfaces;
using FENRATRA.Talnedor.Core;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.ShoeSorters
{
    /// <summary>
    /// Interaction logic for ShoeSortersPartVisual.xaml
    /// </summary>
    public partial class ShoeSortersPartVisual : UserControlBase
    {
        public ShoeSortersPartVisual()
        {
            InitializeComponent();

            UpdateUIText();
        }

        /// <summary>
        /// Captions come from LanguageService.Instance key lookups; the expander takes its caption
        /// through Header rather than Text.
        /// </summary>
        private void UpdateUIText()
        {
            tbShoes.Text = LanguageService.Instance["StringShoes"];
            tbSlats.Text = LanguageService.Instance["StringSlats"];
            tbBase.Text = LanguageService.Instance["StringBase"];
            expAdvanced.Header = LanguageService.Instance["StringAdvanced"];            
        }
    }
}

/*
 * Fills four text blocks of a title control with captions looked up by key from the shared
 * language service. It runs once, at construction, and the control sets no data context of its
 * own.
 */
using System.Windows;
using System.Windows.Controls;

using FENRATRA.Talnedor.UI.WPF;
using FENRATRA.Talnedor.UI.WPF.Shared;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    /// <summary>
    /// Interaction logic for EquipmentPartTitle.xaml
    /// </summary>
    public partial class EquipmentPartTitle : UserControlBase
    {
        public EquipmentPartTitle()
        {
            InitializeComponent();

            // Must follow InitializeComponent, because the named text blocks exist only after the
            // XAML has been loaded.
            UpdateUIText();
        }

        private void UpdateUIText()
        {
            tbName.Text = LanguageService.Instance["StringName2"];
            tbAlias.Text = LanguageService.Instance["StringAlias"];
            tbType.Text = LanguageService.Instance["StringType2"];
            parentProperty1.Text = LanguageService.Instance["StringParent"];
        }
    }
}

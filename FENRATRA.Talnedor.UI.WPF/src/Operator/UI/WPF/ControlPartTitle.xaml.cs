/*
 * A WPF user control showing four caption texts, each read by key from LanguageService.Instance
 * once, when the control is constructed.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media.Animation;
using FENRATRA.Talnedor.UI.WPF;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    public partial class ControlPartTitle : UserControlBase
    {
        public ControlPartTitle()
        {
            InitializeComponent();
            // Must run after InitializeComponent, which creates the tbName, tbAlias, tbType and
            // tbParent elements that this method writes to.
            UpdateUIText();
        }

        private void UpdateUIText()
        {
            tbName.Text = LanguageService.Instance["StringName2"];
            tbAlias.Text = LanguageService.Instance["StringAlias"];
            tbType.Text = LanguageService.Instance["StringType2"];
            tbParent.Text = LanguageService.Instance["StringParent"];
        }
    }
}

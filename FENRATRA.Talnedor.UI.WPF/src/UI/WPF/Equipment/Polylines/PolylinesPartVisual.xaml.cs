/*
 * Sets localized labels for a polyline's visual settings and shows the quad options panel only
 * while the first line mode entry is selected. Attaching or detaching a project does nothing and
 * reports success.
 */
using FENRATRA.Talnedor.UI.WPF.Shared;
using System.Windows;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Polylines
{
    public partial class PolylinesPartVisual : UserControlBase
    {
        public PolylinesPartVisual()
        {
            InitializeComponent();
            UpdateUIText();
        }

        void UpdateUIText()
        {
            expAdvanced.Header = LanguageService.Instance["StringAdvanced"];
            tbLineMode.Text = LanguageService.Instance["StringMode"];
            tbLineWidth.Text = LanguageService.Instance["StringLineWidth"];
        }

        public override bool AttachProject(IBaseProject project)
        {
            return true;
        }

        private void comboLineMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The panel is collapsed first, so any index other than 0, including -1 when nothing
            // is selected, leaves it hidden.
            modeQuad.Visibility = System.Windows.Visibility.Collapsed;

            int index = comboLineMode.SelectedIndex;

            switch (index)
            {
                case 0: // quad
                    modeQuad.Visibility = System.Windows.Visibility.Visible;
                    break;
            }
        }

        public override bool DetachProject()
        {
            return true;
        }
    }
}

/*
 * Code-behind for a WPF user control derived from UserControlBase; its constructor only builds the
 * XAML-defined content.
 */
using System.Windows.Controls;
using System.Windows;


namespace FENRATRA.Talnedor.UI.WPF.Equipment.Labels
{
    /// <summary>
    /// Interaction logic for LabelsPartVisual.xaml
    /// </summary>
    public partial class LabelsPartVisual : UserControlBase
    {
        public LabelsPartVisual()
        {
            // Loads the paired XAML; without this call the control shows no content.
            this.InitializeComponent();            
        }
    }
}

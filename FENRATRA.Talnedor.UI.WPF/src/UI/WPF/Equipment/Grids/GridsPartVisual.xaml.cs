/*
 * Code-behind for a WPF user control based on UserControlBase; its only logic builds the content
 * defined in XAML.
 */
using FENRATRA.Talnedor.Interfaces;
using Infragistics.Windows.DataPresenter;
using System.Windows;
using System.Windows.Controls;
using FENRATRA.Talnedor.Interop;
using FENRATRA.Talnedor.UI.WPF.Shared;


namespace FENRATRA.Talnedor.UI.WPF.Equipment.Grids
{
    /// <summary>
    /// Interaction logic for GridsPartVisual.xaml
    /// </summary>
    public partial class GridsPartVisual : UserControlBase
    {
        public GridsPartVisual()
        {
            // Loads the companion XAML; without it the control stays empty.
            InitializeComponent();
        }
    }
}

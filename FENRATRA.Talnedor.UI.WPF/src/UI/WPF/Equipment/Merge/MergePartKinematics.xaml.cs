/*
 * Code-behind for a WPF user control whose layout lives in its XAML; construction only builds that
 * markup, with no further logic.
 */
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.DataPresenter;
using FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Merge
{
    /// <summary>
    /// Interaction logic for MergePartKinematics.xaml
    /// </summary>
    public partial class MergePartKinematics : UserControlBase
    {
        public MergePartKinematics()
        {
            // Loads the compiled XAML; without it the control renders empty.
            this.InitializeComponent();
        }        
    }
}

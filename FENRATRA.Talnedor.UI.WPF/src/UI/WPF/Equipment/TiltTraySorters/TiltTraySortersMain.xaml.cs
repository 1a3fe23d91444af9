/*
 * Code-behind for the tilt tray sorter inspection panel. The constructor loads the XAML, localizes
 * the expander headers and sets a ViewModelTiltTraySorter built from the given editor as its data
 * context. Attaching a project also collapses the visual layer control inside the visual part for
 * one product value.
 */
using System.Windows;
using System.Windows.Controls;
using FENRATRA.Talnedor.UI.WPF.Shared;
using FENRATRA.Talnedor.UI.WPF.Equipment;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.TiltTraySorters
{
	/// <summary>
	/// Interaction logic for TiltTraySortersMain.xaml
	/// </summary>
	public partial class TiltTraySortersMain : UserControlBase
    {
        public TiltTraySortersMain(ISym3BaseEditor editor)
		{
			this.InitializeComponent();
            this.UpdateUIText();
            this.DataContext = new ViewModelTiltTraySorter(editor);
        }
        
        private void UpdateUIText()
        {
            expanderKinematics.Header = LanguageService.Instance["StringKinematics"];
            expExitPoints.Header = LanguageService.Instance["StringExitPoints"];
            expAllocationPoints.Header = LanguageService.Instance["StringAllocationPoints"];
            expanderGeometry.Header = LanguageService.Instance["StringGeometry"];
            expanderVisual.Header = LanguageService.Instance["StringVisual"];
            expUDP.Header = LanguageService.Instance["StringUserProperties"];
        }

        public override bool AttachProject(IBaseProject project)
        {
            // The base attach runs first, and its result is returned unchanged whatever the
            // product check does.
            var retVal = base.AttachProject(project);
            if (project.Product == Sym3SuiteProduct.FENRATRA_TSI_View)
            {
                this.partVisual.myPartVisualLayer.Visibility = System.Windows.Visibility.Collapsed;
            }
            return retVal;
        }
	}
}

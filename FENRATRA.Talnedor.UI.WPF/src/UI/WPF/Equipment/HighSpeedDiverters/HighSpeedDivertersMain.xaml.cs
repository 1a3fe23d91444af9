using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Interfaces = FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.HighSpeedDiverters
{
    /// <summary>
    /// Interaction logic for HighSpeedDivertersMain.xaml
    /// Main HighSpeedDiverter property page
    /// </summary>
    public partial class HighSpeedDivertersMain : UserControlBase
    {

        /// <summary>
        /// Constructor initializes component and sets context
        /// </summary>
        /// <param name="editor"></param>
        public HighSpeedDivertersMain(ISym3BaseEditor editor)
        {
            // UpdateUIText runs after InitializeComponent because the named headers it writes only
            // exist once the XAML has been loaded.
            InitializeComponent();
            UpdateUIText();
            // The page is bound to its own view model, built from the editor passed in;
            // AttachProject and DetachProject act on it.
            this.DataContext = new ViewModelHighSpeedDiverter(editor);
        }

        /// <summary>
        /// Section headers come from the language service, so they follow the current UI language
        /// rather than text fixed in XAML.
        /// </summary>
        private void UpdateUIText()
        {
            expanderKinematics.Header = LanguageService.Instance["StringKinematics"];
            Operation.Header = LanguageService.Instance["StringOperation"];
            expanderConnections.Header = LanguageService.Instance["StringConnections"];
            expanderGeometry.Header = LanguageService.Instance["StringGeometry"];
            expanderVisual.Header = LanguageService.Instance["StringVisual"];
            expUDP.Header = LanguageService.Instance["StringUserProperties"];

        }

        /// <summary>
        /// Attach to a new project
        /// </summary>
        /// <param name="project"></param>
        public override bool AttachProject(IBaseProject project)
        {
            //Sanity Check that base is happy
            if (ViewModel == null)
            {
                // Without a view model there is nothing to attach, so the page reports failure and
                // leaves the project untouched.
                return false;
            }


            //hide the Operation section if the product is not Bay and Conveyor

            if (project.Product != Sym3SuiteProduct.BayAndConveyor)
            {
                // The Operation section is only attached for Bay and Conveyor; for other products
                // it stays hidden and unattached.
                this.Operation.Visibility = Visibility.Collapsed;
            }
            else
            {
                // The operation part is attached only when it is shown, and DetachProject detaches
                // it whatever the product.
                this.partOperation.AttachProject(project);
            }

            //hide the visual layer for the 3D overhead product
            if (project.Product == Sym3SuiteProduct.ThreeDOverhead)
                partVisual.myPartVisualLayer.Visibility = Visibility.Collapsed;

            // The view model is attached last, after visibility has been settled for this product.
            return ViewModel.AttachProject(project);

        }


        /// <summary>
        /// Detach from a project
        /// </summary>
        public override bool DetachProject()
        {
            //Sanity Check that base is happy
            if (ViewModel == null)
            {
                return false;
            }

            // The operation part is detached before the view model, reversing the order used in
            // AttachProject.
            partOperation.DetachProject();

            return ViewModel.DetachProject();
        }

    }

}

/*
 * Hosts the path editor view with a ViewModelPath built from the given editor as its data context,
 * and hides the part visual layer for one product value.
 */
using FENRATRA.UI;
using System.Windows;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Path
{
    public partial class PathMain : UserControlBase
    {
        public PathMain(ISym3BaseEditor editor)
        {
            InitializeComponent();
            this.DataContext = new ViewModelPath(editor);
        }

        public override bool AttachProject(IBaseProject project)
        {
            // The base attach result is returned unchanged whether or not the layer is hidden.
            bool result = base.AttachProject(project);

            if (project.Product == Sym3SuiteProduct.Sym3Monitor)
            {
                partVisual.myPartVisualLayer.Visibility = Visibility.Collapsed;
            }

            return result;
        }
    }
}

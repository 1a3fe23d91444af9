/*
 * Edits a barcode scanner's properties: the constructor loads the XAML, sets localized expander
 * headers and makes a new ViewModelBarcodeScanner for the given editor the DataContext.
 * AttachProject hides or attaches sections according to the project's product before handing the
 * project to the view model, and DetachProject releases the operation part and then the view
 * model. Both return false without doing anything when ViewModel is null.
 */
using System.Windows;
using FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.BarcodeScanners
{
    /// <summary>
    /// Interaction logic for BarcodeScannersMain.xaml
    /// </summary>
    public partial class BarcodeScannersMain : UserControlBase
    {
        public BarcodeScannersMain(ISym3BaseEditor editor)
        {
            InitializeComponent();

            UpdateUIText();

            // A new view model is built for each control instance from the editor passed in, after
            // the header texts are set.
            DataContext = new ViewModelBarcodeScanner(editor);
        }

        void UpdateUIText()
        {
            expKinematics.Header = LanguageService.Instance["StringKinematics"];
            ExpanderOperation.Header = LanguageService.Instance["StringOperation"];
            expConnections.Header = LanguageService.Instance["StringConnections"];
            expGeometry.Header = LanguageService.Instance["StringGeometry"];
            expVisual.Header = LanguageService.Instance["StringVisual"];
            expUDP.Header = LanguageService.Instance["StringUserProperties"];
        }

        public override bool AttachProject(IBaseProject project)
        {
            if (ViewModel == null)
                return false;
            
            // The operation section appears only for Sym3Pro. For every other product it is
            // collapsed and partOperation is never attached, so its mode list stays empty.
            if (project.Product != Sym3SuiteProduct.Sym3Pro)
            {
                ExpanderOperation.Visibility = Visibility.Collapsed;
            }
            else
            {
                partOperation.AttachProject(project);
            }

            // This check is separate from the one above, so an Analytics project gets both the
            // operation section and the visual layer part collapsed.
            if (project.Product == Sym3SuiteProduct.Sym3Analytics)
            {
                partVisual.myPartVisualLayer.Visibility = Visibility.Collapsed;
            }

            return ViewModel.AttachProject(project);
        }

        public override bool DetachProject()
        {
            if (ViewModel == null)
                return false;

            // This call is made even when partOperation was never attached. Its DetachProject only
            // returns true, so the extra call has no effect.
            partOperation.DetachProject();

            return ViewModel.DetachProject();
        }
    }
}

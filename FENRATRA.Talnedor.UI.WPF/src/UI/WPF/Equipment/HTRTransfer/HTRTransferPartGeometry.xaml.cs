namespace FENRATRA.Talnedor.UI.WPF.Equipment.HTRTransfer
{
    using FENRATRA.Talnedor.Interfaces;
    using Infragistics.Windows.DataPresenter;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using Talnedor.Interop;

    /// <summary>
    /// Interaction logic for HTRTransferPartGeometry.xaml
    /// </summary>
    public partial class HTRTransferPartGeometry : UserControlBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HTRTransferPartGeometry"/> class.
        /// </summary>
        public HTRTransferPartGeometry()
        {
            // Loads the markup that creates tbHeight, tbWidth and tbLength; these named fields
            // stay null until this call returns, so any code touching them must run after it.
            InitializeComponent();
        }                                  
    }
}

using System.Windows.Controls;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.HTRTransfer
{
    /// <summary>
    /// HTRTransferPartKinematics.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class HTRTransferPartKinematics : UserControlBase
    {
        public HTRTransferPartKinematics()
        {
            // Until this runs, the named check boxes from the XAML, such as cbTransferRight, are
            // null.
            InitializeComponent();
        }
    }
}

using FENRATRA.Talnedor.UI.WPF;
using System.Windows;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    /// <summary>
    /// PartGeneral.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PartGeneral : UserControlBase
    {
        /// <summary>
        /// PartGeneral 생성자
        /// </summary>
        public PartGeneral()
        {
            // Loads the XAML layout; the root element's x:Name "This" is wired up only after this
            // call.
            InitializeComponent();
        }
    }
}

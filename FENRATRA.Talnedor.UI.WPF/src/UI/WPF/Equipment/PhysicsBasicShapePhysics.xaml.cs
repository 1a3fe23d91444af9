/*
 * Code-behind for a user control that sets its friction and stop-on-collision labels from
 * LanguageService once the XAML has been loaded in the constructor.
 */
using System.Windows.Controls;

namespace FENRATRA.Talnedor.UI.WPF.Equipment
{
    public partial class PhysicsBasicShapesPhysics : UserControlBase
    {
        public PhysicsBasicShapesPhysics()
        {
            InitializeComponent();
            UpdateUIText();
        }

        private void UpdateUIText()
        {
            tbFriction.Text = LanguageService.Instance["StringFriction"];
            tbStopOnCollision.Text = LanguageService.Instance["StringStopOnCollision"];
        }
    }
}

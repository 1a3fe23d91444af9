using FENRATRA.Talnedor.Interfaces;
using System.Windows;
using FENRATRA.Talnedor.Core;
using System.Windows.Controls;
using FENRATRA.Talnedor.Interop;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.ConveyorControllers
{
    public partial class ConveyorControllersPartOperation : UserControlBase
    {
    }
}

/*
 * A container control that lays out its children along a Windows Forms FlowDirection.
 */
using System.Windows.Forms;

namespace FENRATRA.Talnedor.Controls
{
    public interface IControlWrapPanel : IControlLogic, IControlContainer
    {
        FlowDirection FlowDirection { get; set; }
    }
}

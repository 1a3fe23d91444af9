/*
 * Control UI that exposes its currently selected runtime alarms as a list.
 */
using FENRATRA.Talnedor.Operator.Runtime;
using System.Collections.Generic;

namespace FENRATRA.Talnedor
{
    public interface IControlAlarmDisplayUI : IControlUI
    {
        List<IRuntimeAlarm> SelectedAlarms { get; }
    }
}

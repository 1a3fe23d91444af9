namespace FENRATRA.Talnedor
{
    // Each names one kind of operator action and is implemented by the action of that name;
    // callers use only what IBaseAction gives.
    public interface IActionAcknowledgeAlarms : IBaseAction { }
    public interface IActionAcknowledgeSelectedAlarms : IBaseAction { }
    public interface IActionCallSimulationScriptFunction : IBaseAction { }
    public interface IActionCloseWindow : IBaseAction { }
    public interface IActionDisableSelectedAlarms : IBaseAction { }
    public interface IActionEditAlarmUserProperties : IBaseAction { }
    public interface IActionOpenSpeedTuningDialog : IBaseAction { }
    public interface IActionShowDisabledAlarms : IBaseAction { }
    public interface IActionLogoff : IBaseAction { }
    /// <summary>A panel control holding other controls.</summary>
    public interface IControlPanel : Controls.ISingleStateControlLogic, IControlContainer { }
}

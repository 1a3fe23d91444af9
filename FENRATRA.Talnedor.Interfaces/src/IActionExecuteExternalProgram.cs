namespace FENRATRA.Talnedor
{
    /// <summary>
    /// ActionExecuteExternalProgram interface
    /// </summary>
    public interface IActionExecuteExternalProgram: IBaseAction
    {
        /// <summary>
        /// Full path and file name to the external program.
        /// </summary>
        string ExternalProgram { get; set; }
    }
}

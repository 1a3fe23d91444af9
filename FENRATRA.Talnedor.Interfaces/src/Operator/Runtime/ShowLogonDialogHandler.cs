namespace FENRATRA.Talnedor.Operator.Runtime
{
    /// <summary>
    /// Handler used to display the logon dialog
    /// </summary>
    /// <param name="sender">Caller of the dialog</param>
    /// <returns>Result of the logon dialog</returns>
    public delegate bool ShowLogonDialogHandler(object sender);
}

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Supports objects that are able to determine validity for a specified permission.
    /// </summary>
    public interface IPermissionValidator
    {
        /// <summary>
        /// Gets a value that indicates whether user role has permission specified for the action.
        /// </summary>
        bool IsAuthorized { get; }
    }
}

using FENRATRA.Talnedor;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Interface for user
    /// </summary>
    public interface IUser : IBaseObject
    {
        /// <summary>
        /// Gets or sets the user password
        /// </summary>
        string Password { get; set; }

        /// <summary>
        /// Gets or sets the user role.
        /// </summary>
        IRole Role { get; set; }
    }
}

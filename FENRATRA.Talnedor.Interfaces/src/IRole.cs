using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Role which permissions could be assigned and validated
    /// </summary>
    public interface IRole : IBaseObject
    {
        /// <summary>
        /// Collection of permissions supported in the role
        /// </summary>
        ObservableCollection<IPermission> Permissions { get; }
        /// <summary>
        /// Idle period before automatic logout; units follow the implementation.
        /// </summary>
        int AutoLogoutPeriod { get; set; }

        /// <summary>
        /// Returns the permission specified in the parameter
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        IPermission GetPermission(string name);

        /// <summary>
        /// Determines where or not, the permission specified is belongs to the role
        /// </summary>
        /// <param name="permission"></param>
        /// <returns></returns>
        bool HasPermission(IPermission permission);

        /// <summary>
        /// Add the permission
        /// </summary>
        /// <param name="permission"></param>
        void AddPermission(IPermission permission);

        /// <summary>
        /// Remove the selected permission
        /// </summary>
        /// <param name="permission"></param>
        void RemovePermission(IPermission permission);

    }
    public interface IRoleManager : IBaseManagerCollection
    {
        /// <summary>
        /// Returns specified rile
        /// </summary>
        /// <param name="_role"></param>
        /// <returns></returns>
        IRole GetRole(string _role);
    }
}

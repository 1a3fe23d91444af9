/*
 * Contracts for services that can be placed in a subsystem and started or stopped, plus managers
 * that find subsystems by internal id and start or stop all services.
 */
using System.Runtime.Serialization.Formatters.Binary;

namespace FENRATRA.Talnedor
{
    public interface ISubSystem : IBaseObject
    {   
        uint Identifier { get; }
    }

    public interface ISubSystemManager : IBaseManagerCollection
    {
        ISubSystem GetByInternalId(uint internalIdentifier);
    }

    public interface ISplitableBaseObject : IBaseObject
    {
        ISubSystem SubSystem { get; set; }
    }

    public interface IService : ISplitableBaseObject
    {
        int ServiceID { get; set; }
        /// <summary>
        /// Returns a bool for the outcome, and the out parameter gives the caller a reason string.
        /// </summary>
        bool Start(out string reason);
        void Stop();
    }

    public interface IServiceManager : IBaseManagerCollection
    {
        void StartServices();
        void StopServices();
        IBaseObject NewWebService();
    }
}

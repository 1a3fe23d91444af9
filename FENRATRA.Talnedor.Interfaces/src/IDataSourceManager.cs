using System.Xml.Serialization;
using System.Linq.Expressions;

namespace FENRATRA.Talnedor
{
    public interface IDataSourceManager : IBaseManagerCollection
    {
        /// <summary>
        /// Returns the singleton DataSource instance for the PLC emulator.
        /// Creates a new singleton instance if one does not exist.
        /// Uses the CIP protocol.
        /// </summary>
        /// <returns></returns>
        IDataSource GetPLCEmulationCIP(); 
        /// <summary>
        /// Singleton emulation data source for the MC protocol.
        /// </summary>
        IDataSource GetPLCEmulationMC();
        IDataSource NewCIPOmron();
        /// <summary>
        /// Address and path say where to connect; the overload without them leaves them unset.
        /// </summary>
        IDataSource NewCIPOmron(string address, string path);
        IDataSource NewCIPAllenBradley();
        IDataSource NewCIPAllenBradley(string address, string path);
        IDataSource NewMitsubishi();
        IDataSource NewOPCDA();
        IDataSource NewOPCUA();
        IDataSource NewEcho();

        IDataSource NewEmulationCIPAllenBradley();
        /// <summary>
        /// Creates an emulation data source listening on the given port; without a port a default
        /// is used.
        /// </summary>
        IDataSource NewEmulationCIPAllenBradley(ushort port);
        IDataSource NewEmulationCIPOmron();
        IDataSource NewEmulationCIPOmron(ushort port);
        IDataSource NewEmulationMitsubishi();
        IDataSource NewEmulationMitsubishi(ushort port);
        /// <summary>
        /// Creates an SNMP data source; request rate and tags per request are set on IDataSource.
        /// </summary>
        IDataSource NewSNMP();
    }
}

using System.ServiceModel;

namespace FENRATRA.Talnedor.Operator.Server
{
    // The WCF client of the alarm server's event service: its contract and client, with the
    // operations ServerEventService calls.
    [ServiceContract(ConfigurationName = "AlarmServerEndpoint.IEventService")]
    public interface IEventService
    {
        /// <summary>Adds an entry to the event log: user, sending machine and text.</summary>
        [OperationContract]
        void AddLog(string userName, string machineName, string text);
    }

    public class EventServiceClient : ClientBase<IEventService>, IEventService
    {
        public EventServiceClient(string endpointConfigurationName, string remoteAddress)
            : base(endpointConfigurationName, remoteAddress)
        {
        }

        public void AddLog(string userName, string machineName, string text)
        {
            Channel.AddLog(userName, machineName, text);
        }
    }
}

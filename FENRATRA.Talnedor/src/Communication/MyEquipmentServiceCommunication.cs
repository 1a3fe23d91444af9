using System.ServiceModel;
using System;

namespace FENRATRA.Talnedor.Communication
{
    /// <summary>
    /// This class defines communication with the Talnedor Editor class
    /// See IMyEquipmentService definition for all available functions
    /// </summary>
    public class MyEquipmentServiceCommunication
    {
        /// <summary>
        /// The process id is appended, so each process has its own pipe; client and server must be
        /// given the same id.
        /// </summary>
        private const string ADDRESS = "net.pipe://localhost/talnedor/IMyEquipmentService_";
        private static MyEquipmentServiceCommunication _Instance;
        ChannelFactory<IMyEquipmentService> clientChannelFactory;
        // server related properties
        ServiceHost serviceHost;

        /// <summary>
        /// The remote service this object uses
        /// </summary>
        public IMyEquipmentService ClientChannel
        { get; private set; }

        private MyEquipmentServiceCommunication()
        {
        }

        /// <summary>
        /// The singleton instance of this class
        /// </summary>
        public static MyEquipmentServiceCommunication Instance
        {
            get
            {
                // The instance is created on first access of Instance.
                if (_Instance == null)
                {
                    _Instance = new MyEquipmentServiceCommunication();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Starts the client for this object and connects to the server program
        /// </summary>
        public void StartClient(int processId)
        {
            // Client and server use identical binding settings. With MaxValue timeouts, calls and
            // idle channels never time out.
            var binding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None);
            binding.SendTimeout = TimeSpan.MaxValue;
            binding.ReceiveTimeout = TimeSpan.MaxValue;
            EndpointAddress endpointAddress = new EndpointAddress(ADDRESS + processId.ToString());
            clientChannelFactory = new ChannelFactory<IMyEquipmentService>(binding, endpointAddress);
            // The channel opens on its first call, so a missing server shows up then, not here.
            ClientChannel = clientChannelFactory.CreateChannel(); // we assign this to the IMyEquipmentService which is the service interface these 2 integration items talk via

        }

        public void CloseClient()
        {
            // Closing the factory also closes the channel it created.
            if (clientChannelFactory != null)
                clientChannelFactory.Close();
        }



        /// <summary>
        /// Starts a server on the supplied process ID
        /// </summary>
        /// <param name="processId"></param>
        /// <returns></returns>
        public string StartServer(ISym3BaseEditor editor, int processId)
        {
            MyEquipmentService theService = new MyEquipmentService(editor);
            // All calls are dispatched to this one service object.
            serviceHost = new ServiceHost(theService);
            var binding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None);
            binding.SendTimeout = TimeSpan.MaxValue;
            binding.ReceiveTimeout = TimeSpan.MaxValue;
            string localAddress = ADDRESS + processId.ToString();
            serviceHost.AddServiceEndpoint(typeof(IMyEquipmentService), binding, ADDRESS + processId.ToString());
            if (serviceHost.State != CommunicationState.Opened)
            {
                serviceHost.Open();
            }
            return localAddress;
        }

        /// <summary>
        /// Stop the server - typically called before the process exits
        /// </summary>
        public void CloseServer()
        {
            if (serviceHost != null)
            {
                Console.WriteLine("---------------------> " + serviceHost.State);

                // Abort drops the host at once without waiting for calls in progress. A host in
                // any other state, such as Faulted, is left as it is.
                if (serviceHost.State == CommunicationState.Opened )
                    serviceHost.Abort();
            }
        }

    }
}

/*
 * Server object that holds a logger and a macro manager and exposes tag and event services through
 * read-only properties. Its constructor stores the logger and macro manager first, then creates
 * both services, handing each one this instance. Callers can replace the macro manager later
 * through its public setter. Property changes can be announced through PropertyChanged, and
 * Dispose releases nothing.
 */
namespace FENRATRA.Talnedor.Operator.Server
{
    using System;
    using System.ComponentModel;
    using FENRATRA.Talnedor.Interfaces;

    public class Sym3OperatorServer : ISym3OperatorServer, INotifyPropertyChanged, IDisposable
    {
        private IServerEventService _EventService;
        private IServerTagService _TagService;
        private FENRATRA.ILogger _Logger;

        public Sym3OperatorServer(FENRATRA.ILogger logger, ServerMacroManager serverMacroManager)
        {
            _Logger = logger;
            this.ServerMacroManager = serverMacroManager;

            // The services are built only after the logger and macro manager are assigned, so both
            // values are already set if a service constructor reads them from this server.
            _TagService = new ServerTagService(this);
            _EventService = new ServerEventService(this);
        }

        public IServerEventService Events
        {
            get { return _EventService; }
        }

        public IServerTagService Tags
        {
            get { return _TagService; }
        }

        public FENRATRA.ILogger Logger
        {
            get { return _Logger; }
        }

        /// <summary>
        /// Dispose is empty, so the services, logger and macro manager are not disposed here.
        /// </summary>
        public void Dispose()
        {
        }

        public ServerMacroManager ServerMacroManager { get; set; }

        internal bool Online { get; set; }

        /// <summary>
        /// The constructor stores whatever logger it receives, including null, so this returns
        /// without logging when there is none.
        /// </summary>
        private void LogError(string message)
        {
            if (Logger == null)
            {
                return;
            }

            Logger.Error(message);
        }

        #region INotifyPropertyChanged implementation

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given property name only when at least one handler is
        /// subscribed.
        /// </summary>
        protected void NotifyPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this,
                    new System.ComponentModel.PropertyChangedEventArgs(name
                ));
            }
        }

        #endregion
    }
}

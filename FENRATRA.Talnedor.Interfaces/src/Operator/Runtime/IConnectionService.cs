/*
 * Contract for the operator server link: a settable connected flag, a connect call and an event
 * carrying the new state.
 */
using System;
using System.ComponentModel;

namespace FENRATRA.Talnedor.Operator.Runtime
{
    [ApiDoc()]
    public interface IConnectionService : IBaseService, INotifyPropertyChanged, IDisposable
    {
        event ServerConnectionChangedEventHandler OperatorServerConnectionChanged;
        bool IsConnectedToOperatorServer { get; set; }
        void ConnectToOperatorServer();
    }
}

/*
 * Event log contract: an observable collection of object entries and a call adding a text entry.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace FENRATRA.Talnedor.Operator.Runtime
{
    [ApiDoc()]
    public interface IEventLogService : IBaseService, INotifyPropertyChanged, IDisposable
    {
        ObservableCollection<object> Logs { get; }
        void AddLog(string text);
    }
}

using System.ComponentModel;
using FENRATRA.Talnedor.Controls;

namespace FENRATRA.Talnedor.Operator.Server
{
    /// <summary>
    /// Represents an object which is capable of providing a runtime api environment for scripting
    /// </summary>
    /// <seealso cref="ISym3Project.Entry"/>
    public interface ISym3OperatorServer : INotifyPropertyChanged
    {
        /// <summary>
        /// Get access to event service to add event logs
        /// </summary>
        IServerEventService Events { get; }
        /// <summary>
        /// Subscribes server-side code to tag changes; keep the returned id to unsubscribe.
        /// </summary>
        IServerTagService Tags { get; }
    }
}

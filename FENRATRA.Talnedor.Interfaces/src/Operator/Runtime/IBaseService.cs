using System;
using System.ComponentModel;

namespace FENRATRA.Talnedor.Operator.Runtime
{
    /// <summary>
    /// Represents the base interface of all the main services in the Operator client
    /// </summary>
    public interface IBaseService : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Some services (like tags for instance) lose their strong reference to the ISym3OperatorClient in the Operator.Client side.
        /// In some other scenarios (like the scripting), the client does not have any strong reference.
        /// So we integrate a Client reference inside these services, so the client never gets garbage collected
        /// </summary>
        ISym3OperatorClient Client { get; }
    }
}

using System;
using FENRATRA.Talnedor.Controls;

namespace FENRATRA.Talnedor.Operator.Runtime
{
    /// <summary>
    /// Represents a base layout object used in the runtime
    /// </summary>
    public interface IRuntimeObject
    {
        /// <summary>
        /// Get the unique identifier of this layout object
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// Operator client tied to this IRuntimeObject
        /// </summary>
        ISym3OperatorClient Client { get; }

        /// <summary>
        /// Gets the name of the runtime.
        /// </summary>
        /// <value>The name of the runtime.</value>
        string Name { get; }
    }
}

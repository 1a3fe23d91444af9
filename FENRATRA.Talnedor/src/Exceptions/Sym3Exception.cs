/*
 * Exception type for Sym3 failures that adds no state of its own, offering only the standard
 * message, inner-exception and serialization constructors.
 */
namespace FENRATRA.Talnedor.Exceptions
{
    using System;
    using System.Runtime.Serialization;
    using System.Security;

    public class Sym3Exception : Exception
    {
        public Sym3Exception()
            : base()
        {
        }

        public Sym3Exception(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Restores the message and inner exception that the base Exception stored during
        /// serialization.
        /// </summary>
        [SecuritySafeCritical]
        protected Sym3Exception(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public Sym3Exception(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}

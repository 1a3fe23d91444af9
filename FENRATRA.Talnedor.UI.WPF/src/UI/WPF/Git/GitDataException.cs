/*
 * Defines an exception type that adds no members of its own and passes the message, inner
 * exception or serialization data straight to the matching Exception constructor.
 */
using FENRATRA.Talnedor.Interfaces;
using System;
using System.Runtime.Serialization;

namespace FENRATRA.Talnedor.UI.WPF.Git
{
    public class GitDataException : Exception
    {
        public GitDataException()
        {
        }

        public GitDataException(string message) : base(message)
        {
        }

        public GitDataException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected GitDataException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}

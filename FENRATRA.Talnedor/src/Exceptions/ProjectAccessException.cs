/*
 * Exception raised when a project cannot be accessed. Besides the standard exception constructors,
 * it has one that builds its message from a ProjectLevel value.
 */
namespace FENRATRA.Talnedor.Exceptions
{
    using System;
    using System.Runtime.Serialization;
    using System.Security;
    using FENRATRA;

    public class ProjectAccessException : Exception
    {
        public ProjectAccessException()
            : base()
        {
        }

        /// <summary>
        /// The message is a fixed sentence ending in a colon and a space, followed by
        /// level.ToString(), so it reads as whatever text that value's ToString produces.
        /// </summary>
        public ProjectAccessException(ProjectLevel level)
            : base("You do not have access to project. Current project level is: " + level.ToString())
        {
        }

        public ProjectAccessException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// This serialization constructor lets the base Exception rebuild the message and inner
        /// exception from serialized data.
        /// </summary>
        [SecuritySafeCritical]
        protected ProjectAccessException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public ProjectAccessException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}

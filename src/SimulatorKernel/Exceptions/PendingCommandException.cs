using System.Runtime.Serialization;
using JetBrains.Annotations;
using torneTec.Veos.Libraries.VeosCore.Exceptions;

namespace torneTec.Veos.Components.SimulatorKernel.Exceptions
{
    /// <summary>
    /// Exception class which is thrown when executing a simulator kernel command
    /// while another command is in progress.
    /// </summary>
    [System.Serializable]
    public sealed class PendingCommandException : VeosCoreException
    {
        /// <summary>
        /// This constructor restores the exception during deserialization and keeps [Serializable]
        /// usable. It is private because the class is sealed and nothing else should call it.
        /// </summary>
        private PendingCommandException([NotNull] SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PendingCommandException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public PendingCommandException(string message)
            : base(message)
        {
        }
    }
}

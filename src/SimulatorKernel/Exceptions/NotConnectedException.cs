using System.Runtime.Serialization;
using JetBrains.Annotations;
using torneTec.Veos.Libraries.VeosCore.Exceptions;

namespace torneTec.Veos.Components.SimulatorKernel.Exceptions
{
    /// <summary>
    /// Exception class which is thrown when an error in the simulator kernel occurs while trying to connect.
    /// </summary>
    [PublicAPI]
    [System.Serializable]
    public sealed class NotConnectedException : VeosCoreException
    {
        /// <summary>
        /// This constructor rebuilds the exception during deserialization. [Serializable] on a type
        /// deriving from Exception needs it so the exception can be restored after serialization.
        /// </summary>
        private NotConnectedException([NotNull] SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NotConnectedException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public NotConnectedException([NotNull] string message)
            : base(message)
        {
        }
    }
}

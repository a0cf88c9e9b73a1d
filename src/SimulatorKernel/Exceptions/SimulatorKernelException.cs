using System.Runtime.Serialization;
using JetBrains.Annotations;
using torneTec.Veos.Libraries.VeosCore.Exceptions;

namespace torneTec.Veos.Components.SimulatorKernel.Exceptions
{
    /// <summary>
    /// Exception class which is thrown when an error in the simulator kernel occurs.
    /// </summary>
    [PublicAPI]
    [System.Serializable]
    public sealed class SimulatorKernelException : VeosCoreException
    {
        /// <summary>
        /// This is the deserialization constructor required by [Serializable]. It only forwards to
        /// the base class, so any state added to this type later would not be restored by it.
        /// </summary>
        private SimulatorKernelException([NotNull] SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SimulatorKernelException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public SimulatorKernelException([NotNull] string message)
            : base(message)
        {
        }
    }
}

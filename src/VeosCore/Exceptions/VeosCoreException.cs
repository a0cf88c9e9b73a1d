using System.Runtime.Serialization;
using JetBrains.Annotations;

namespace torneTec.Veos.Libraries.VeosCore.Exceptions
{
    /// <summary>
    /// Base class of the exceptions thrown by the VEOS components.
    /// </summary>
    [Serializable]
    public class VeosCoreException : Exception
    {
        /// <summary>
        /// Rebuilds the exception during deserialization.
        /// </summary>
        protected VeosCoreException([NotNull] SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VeosCoreException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public VeosCoreException(string message)
            : base(message)
        {
        }
    }
}

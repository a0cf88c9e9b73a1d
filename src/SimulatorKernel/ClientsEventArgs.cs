using System;
using System.Collections.Generic;

namespace torneTec.Veos.Components.SimulatorKernel
{
    /// <summary>
    /// Class defines event arguments for the <see cref="ISimulatorKernel.ClientsChanged"/> event.
    /// </summary>
    [Serializable]
    public sealed class ClientsEventArgs : EventArgs
    {
        #region Constructor

        /// <summary>
        /// Constructor of the <see cref="ClientsEventArgs"/> class.
        /// </summary>
        /// <param name="clients">The list with client IP addresses.</param>
        public ClientsEventArgs(IEnumerable<string> clients)
        {
            // A null list is rejected here, so handlers never need a null check, but an empty
            // sequence is accepted and means no client is connected. The sequence is stored as
            // passed, not copied.
            Clients = clients ?? throw new ArgumentNullException(nameof(clients));
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the list with client IP addresses.
        /// </summary>
        public IEnumerable<string> Clients { get; }

        #endregion
    }
}

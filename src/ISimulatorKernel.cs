using System;

namespace torneTec.Veos.Components
{
    /// <summary>
    /// A representation of the simulator kernel in VEOS.
    /// </summary>
    public interface ISimulatorKernel
    {
        #region Events

        /// <summary>
        /// Occurs after the list of connected clients has changed.
        /// </summary>
        event EventHandler<SimulatorKernel.ClientsEventArgs> ClientsChanged;

        /// <summary>
        /// Occurs when the process run state has changed.
        /// </summary>
        event EventHandler<SimulatorKernel.StateEventArgs> StateChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether the Remote Access interface is active.
        /// </summary>
        bool RemoteAccessEnabled { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Boots VEOS and starts the main process run.
        /// </summary>
        void Startup();

        /// <summary>
        /// Boots VEOS without starting the main process run.
        /// </summary>
        void MinimalStartup();

        /// <summary>
        /// Terminates the main process run and shuts down VEOS.
        /// </summary>
        void Shutdown();

        /// <summary>
        /// Terminates the main process run.
        /// </summary>
        void Abort();

        #endregion
    }
}

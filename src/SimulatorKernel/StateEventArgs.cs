using System;

namespace torneTec.Veos.Components.SimulatorKernel
{
    /// <summary>
    /// Class defines event arguments for the <see cref="ISimulatorKernel.StateChanged"/> event.
    /// </summary>
    public class StateEventArgs
    {
        #region Constructor

        /// <summary>
        /// Constructor of the <see cref="StateEventArgs"/> class.
        /// </summary>
        /// <param name="state">The current process run state.</param>
        /// <param name="enableAbort">Indicates whether it is possible to terminate the process run.</param>
        /// <exception cref="ArgumentNullException">
        /// The <paramref name="state"/> must not be null, empty or whitespace.
        /// </exception>
        public StateEventArgs(string state, bool enableAbort)
        {
            // Whitespace-only text is rejected along with null and empty, so handlers can always
            // show or compare State without checking it first.
            if (string.IsNullOrWhiteSpace(state))
            {
                // ArgumentNullException is thrown even for empty or whitespace input, matching the
                // documented contract, so callers that catch ArgumentException still see it.
                throw new ArgumentNullException(nameof(state));
            }

            // State is free text and is not checked against a fixed set of run states.
            State = state;
            // EnableAbort is stored independently of State, so it does not depend on which state
            // string is given.
            EnableAbort = enableAbort;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the current process run state.
        /// </summary>
        public string State { get; }

        /// <summary>
        /// Gets a value indicating whether it is possible to terminate the process run.
        /// </summary>
        public bool EnableAbort { get; }

        #endregion
    }
}

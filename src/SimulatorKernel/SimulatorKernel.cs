/*
 * Sends text commands to the kernel over a TCP connection that opens on the first command and
 * reopens after it drops, one command at a time. Send writes a line and blocks until the
 * background Read thread passes it the next line that is neither a state nor a clients notice; the
 * two share the _answer completion source. Read raises StateChanged and ClientsChanged on its own
 * thread, so handlers can run while a command still waits for its answer. When the connection
 * ends, Read clears _writer so that the next Send reconnects, and it releases any waiting Send
 * with null.
 */
using System.Net.Sockets;
using JetBrains.Annotations;
using torneTec.Veos.Components.SimulatorKernel.Exceptions;

namespace torneTec.Veos.Components.SimulatorKernel
{
    /// <summary>
    /// Drives the simulator kernel over one TCP connection with UTF-8 text lines.
    /// </summary>
    public sealed class SimulatorKernel : ISimulatorKernel
    {
        #region Fields

        private readonly string _host;
        private readonly int _port;
        /// <summary>
        /// Null until the first Send, and null again once Read sees the connection end.
        /// </summary>
        private StreamWriter _writer;
        /// <summary>
        /// Non-null only while a Send waits for its answer.
        /// </summary>
        private TaskCompletionSource<string> _answer;
        private bool _remoteAccessEnabled;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor of the <see cref="SimulatorKernel"/> class.
        /// </summary>
        /// <param name="host">The host where the kernel listens for commands.</param>
        /// <param name="port">The port where the kernel listens for commands.</param>
        public SimulatorKernel([NotNull] string host, int port)
        {
            _host = host;
            _port = port;
        }

        #endregion

        #region Events

        /// <inheritdoc />
        public event EventHandler<ClientsEventArgs> ClientsChanged;

        /// <inheritdoc />
        public event EventHandler<StateEventArgs> StateChanged;

        #endregion

        #region Properties

        /// <inheritdoc />
        public bool RemoteAccessEnabled
        {
            get => _remoteAccessEnabled;
            set
            {
                // The flag changes only after the kernel answers without error, so a failed Send
                // leaves the old value; the getter reports this local flag and does not ask the
                // kernel.
                Send(value ? "remote on" : "remote off");
                _remoteAccessEnabled = value;
            }
        }

        #endregion

        #region Methods

        /// <inheritdoc />
        public void Startup() => Send("startup");

        /// <inheritdoc />
        public void MinimalStartup() => Send("minimal");

        /// <inheritdoc />
        public void Shutdown() => Send("shutdown");

        /// <inheritdoc />
        public void Abort() => Send("abort");

        /// <summary>
        /// Sends one command, connecting first if needed, and waits for its answer.
        /// </summary>
        private void Send([NotNull] string command)
        {
            var answer = new TaskCompletionSource<string>();
            // The atomic claim refuses a second command, even one made from an event handler while
            // this one waits. It throws before the try, so the finally below does not clear the
            // other command's slot.
            if (Interlocked.CompareExchange(ref _answer, answer, null) != null)
            {
                throw new PendingCommandException($"'{command}' was called while another command waits for its answer.");
            }

            try
            {
                if (_writer == null)
                {
                    var client = new TcpClient(_host, _port);
                    _writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\n" };
                    new Thread(() => Read(client)) { IsBackground = true }.Start();
                }

                _writer.WriteLine(command);
                // Read delivers null only when the connection has ended.
                var line = answer.Task.Result ?? throw new NotConnectedException("The simulator kernel closed the connection.");
                if (line.StartsWith("error "))
                {
                    // For example, "error Unknown command 'x'." becomes the message "Unknown
                    // command 'x'.", because the first 6 characters are "error ".
                    throw new SimulatorKernelException(line.Substring(6));
                }
            }
            catch (Exception e) when (e is IOException || e is SocketException)
            {
                // Socket and stream failures, such as a refused connect or a broken write, are
                // reported as NotConnectedException.
                throw new NotConnectedException(e.Message);
            }
            finally
            {
                _answer = null;
            }
        }

        /// <summary>
        /// Reads the kernel's lines until the connection drops, then lets the next command connect again.
        /// </summary>
        private void Read(TcpClient client)
        {
            try
            {
                var reader = new StreamReader(client.GetStream());
                for (string line; (line = reader.ReadLine()) != null;)
                {
                    // A limit of 3 keeps state names that contain spaces whole: "state noabort
                    // Shut down" gives "state", "noabort" and "Shut down".
                    var parts = line.Split(' ', 3);
                    if (parts[0] == "state")
                    {
                        StateChanged?.Invoke(this, new StateEventArgs(parts[2], parts[1] == "abort"));
                    }
                    else if (parts[0] == "clients")
                    {
                        ClientsChanged?.Invoke(this, new ClientsEventArgs(line.Split(' ')[1..]));
                    }
                    else
                    {
                        _answer?.TrySetResult(line);
                    }
                }
            }
            catch (IOException)
            {
            }

            // This runs after a clean end of input as well as after an IOException.
            _writer = null;
            client.Dispose();
            // This wakes a Send that is still waiting, which then throws NotConnectedException.
            _answer?.TrySetResult(null);
        }

        #endregion
    }
}

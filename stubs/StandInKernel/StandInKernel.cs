// Stands in for the simulator kernel, which is not available here: it keeps a process run state and a Remote
// Access listener, and answers SimulatorKernel's protocol on 127.0.0.1, one command connection at a time.
using System.Net;
using System.Net.Sockets;

namespace torneTec.Veos.Stubs;

public sealed class StandInKernel
{
    private readonly List<TcpClient> _clients = new();
    private TcpListener _remote;
    private TextWriter _writer = TextWriter.Null;
    private string _state = "Shut down";

    public StandInKernel(int commandPort, int remotePort)
    {
        var commands = new TcpListener(IPAddress.Loopback, commandPort);
        commands.Start();
        CommandPort = ((IPEndPoint)commands.LocalEndpoint).Port;
        RemotePort = remotePort;
        new Thread(() => Serve(commands)) { IsBackground = true }.Start();
    }

    public int CommandPort { get; }

    // When 0, the first "remote on" picks a free port.
    public int RemotePort { get; private set; }

    public static void Main(string[] args)
    {
        var kernel = new StandInKernel(int.Parse(args[0]), int.Parse(args[1]));
        Console.WriteLine($"Stand-in kernel: commands on 127.0.0.1:{kernel.CommandPort}");
        Thread.Sleep(Timeout.Infinite);
    }

    private void Serve(TcpListener commands)
    {
        while (true)
        {
            using var client = commands.AcceptTcpClient();
            var reader = new StreamReader(client.GetStream());
            lock (_clients) _writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\n" };
            try
            {
                for (string line; (line = reader.ReadLine()) != null;)
                    lock (_clients) Send(Run(line));
            }
            catch (IOException) { }
        }
    }

    private string Run(string command)
    {
        switch (command)
        {
            case "startup": return Change(command, _state != "Running", "Running", true);
            case "minimal": return Change(command, _state == "Shut down", "Booted", false);
            case "abort": return Change(command, _state == "Running", "Aborted", false);
            case "shutdown": return Change(command, _state != "Shut down", "Shut down", false);
            case "remote on" when _remote == null:
                var remote = _remote = new TcpListener(IPAddress.Loopback, RemotePort);
                remote.Start();
                RemotePort = ((IPEndPoint)remote.LocalEndpoint).Port;
                new Thread(() => Accept(remote)) { IsBackground = true }.Start();
                return "ok";
            case "remote on": return "ok";
            case "remote off":
                _remote?.Stop();
                _remote = null;
                _clients.ForEach(c => c.Dispose());
                _clients.Clear();
                SendClients();
                return "ok";
            default: return $"error Unknown command '{command}'.";
        }
    }

    private string Change(string command, bool allowed, string state, bool enableAbort)
    {
        if (!allowed) return $"error '{command}' is refused in state '{_state}'.";
        _state = state;
        Send($"state {(enableAbort ? "abort" : "noabort")} {state}");
        return "ok";
    }

    private void Accept(TcpListener remote)
    {
        try
        {
            while (true)
            {
                var client = remote.AcceptTcpClient();
                lock (_clients)
                {
                    if (_remote != remote) client.Dispose();
                    else
                    {
                        _clients.Add(client);
                        SendClients();
                    }
                }
                // A client that closes its connection leaves the list.
                Task.Run(async () =>
                {
                    try { await client.GetStream().CopyToAsync(Stream.Null); } catch { }
                    lock (_clients) if (_clients.Remove(client)) SendClients();
                });
            }
        }
        catch { }
    }

    private void SendClients() =>
        Send("clients" + string.Concat(_clients.Select(c => " " + ((IPEndPoint)c.Client.RemoteEndPoint).Address)));

    private void Send(string line)
    {
        try { _writer.WriteLine(line); } catch { }
    }
}

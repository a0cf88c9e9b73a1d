// Drives the simulator kernel at the host and port given with commands read from standard input.
using torneTec.Veos.Components.SimulatorKernel;
using torneTec.Veos.Libraries.VeosCore.Exceptions;

// Constructing the kernel does not connect; the first command opens the connection.
var kernel = new SimulatorKernel(args[0], int.Parse(args[1]));
// Both handlers run on the kernel's reader thread, not on this input loop.
kernel.StateChanged += (_, e) => Console.WriteLine($"State: {e.State}, abort {(e.EnableAbort ? "enabled" : "disabled")}");
kernel.ClientsChanged += (_, e) => Console.WriteLine("Clients: " + (e.Clients.Any() ? string.Join(", ", e.Clients) : "none connected"));
var commands = new Dictionary<string, Action>
{
    ["startup"] = kernel.Startup,
    ["minimal"] = kernel.MinimalStartup,
    ["abort"] = kernel.Abort,
    ["shutdown"] = kernel.Shutdown,
    ["remote on"] = () => kernel.RemoteAccessEnabled = true,
    ["remote off"] = () => kernel.RemoteAccessEnabled = false,
};
// The loop ends at end of input.
for (string line; (line = Console.ReadLine()) != null;)
{
    // The input is trimmed and then must match a key exactly, so "remote  on" with two spaces only
    // prints the list. Only VeosCoreException is caught, and any other exception ends the program.
    if (!commands.TryGetValue(line.Trim(), out var command))
        Console.WriteLine("Commands: " + string.Join(", ", commands.Keys));
    else
        try { command(); } catch (VeosCoreException e) { Console.WriteLine(e.Message); }
}

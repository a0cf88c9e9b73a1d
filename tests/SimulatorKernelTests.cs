using System.Net;
using System.Net.Sockets;
using torneTec.Veos.Components.SimulatorKernel;
using torneTec.Veos.Components.SimulatorKernel.Exceptions;
using torneTec.Veos.Stubs;
using Xunit;

namespace torneTec.Veos.Tests;

public class SimulatorKernelTests
{
    /// <summary>
    /// Port 0 for both listeners lets the system pick free ports, so the tests do not collide.
    /// </summary>
    private readonly StandInKernel _standIn = new(0, 0);
    private readonly List<StateEventArgs> _states = new();
    private readonly SimulatorKernel _kernel;

    public SimulatorKernelTests()
    {
        _kernel = new SimulatorKernel("127.0.0.1", _standIn.CommandPort);
        _kernel.StateChanged += (_, e) => _states.Add(e);
    }

    private void AssertState(string state, bool enableAbort) =>
        Assert.Equal((state, enableAbort), (_states.Last().State, _states.Last().EnableAbort));

    [Fact]
    public void StartupStartsTheRun()
    {
        _kernel.Startup();
        AssertState("Running", true);
    }

    [Fact]
    public void MinimalStartupBootsWithoutARun()
    {
        _kernel.MinimalStartup();
        AssertState("Booted", false);
    }

    [Fact]
    public void AbortEndsTheRunAndIsRefusedWithoutOne()
    {
        Assert.Throws<SimulatorKernelException>(() => _kernel.Abort());
        _kernel.Startup();
        _kernel.Abort();
        AssertState("Aborted", false);
    }

    [Fact]
    public void ShutdownEndsTheRun()
    {
        _kernel.Startup();
        _kernel.Shutdown();
        AssertState("Shut down", false);
    }

    [Fact]
    public void RemoteAccessReportsItsClients()
    {
        string[] clients = null;
        _kernel.ClientsChanged += (_, e) => clients = e.Clients.ToArray();
        _kernel.RemoteAccessEnabled = true;
        Assert.True(_kernel.RemoteAccessEnabled);
        using (new TcpClient("127.0.0.1", _standIn.RemotePort))
        {
            Assert.True(SpinWait.SpinUntil(() => clients?.Length == 1, 5000));
            Assert.Equal("127.0.0.1", clients[0]);
            _kernel.RemoteAccessEnabled = false;
        }

        Assert.Empty(clients);
        Assert.False(_kernel.RemoteAccessEnabled);
        // The remote listener is stopped, so connecting to its old port is refused.
        Assert.Throws<SocketException>(() => new TcpClient("127.0.0.1", _standIn.RemotePort));
    }

    [Fact]
    public void UnreachableKernelIsNotConnected()
    {
        // Binding to port 0 finds a free port; stopping the listener leaves nothing there, so the
        // first connect fails.
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        var kernel = new SimulatorKernel("127.0.0.1", ((IPEndPoint)free.LocalEndpoint).Port);
        free.Stop();
        Assert.Throws<NotConnectedException>(() => kernel.Startup());
    }

    [Fact]
    public void CommandWhileAnotherWaitsIsRefused()
    {
        Exception error = null;
        // The handler runs while Startup still waits for its "ok". Record.Exception keeps the
        // failure from being thrown on the reader thread.
        _kernel.StateChanged += (_, _) => error = Record.Exception(() => _kernel.Abort());
        _kernel.Startup();
        Assert.IsType<PendingCommandException>(error);
    }
}

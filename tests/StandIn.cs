using System.Net;
using System.Net.Sockets;
using IntegrationServerClient;
using IntegrationServerStub;

/// <summary>Starts the stand-in server once, on free loopback ports, and connects to it.</summary>
static class StandIn
{
    public static readonly int Port = FreePort();
    public static readonly string Url = "http://127.0.0.1:" + FreePort() + "/soap/";

    static StandIn()
    {
        Server.Start(Port, Url);
    }

    public static int FreePort()
    {
        // Port 0 lets the OS pick an unused port, read back from the bound endpoint.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    public static ISWrapper Connect(string transport, string application = null)
    {
        var wrapper = new ISWrapper();
        // Any transport other than "socket" connects over SOAP at Url.
        if (!(transport == "socket" ? wrapper.InitSocket("127.0.0.1", Port) : wrapper.InitSOAP(Url)))
            throw new System.Exception("could not connect");
        if (application != null && !wrapper.SetService(application))
            throw new System.Exception("could not select " + application);
        return wrapper;
    }
}

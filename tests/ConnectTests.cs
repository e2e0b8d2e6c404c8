using System.Net;
using System.Net.Sockets;
using IntegrationServerClient;
using Xunit;

public class ConnectTests
{
    [Fact]
    public void InitSocketToAPortWithNoServerGivesFalse()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        using (var wrapper = new ISWrapper())
            Assert.False(wrapper.InitSocket("127.0.0.1", port));
    }

    [Fact]
    public void InitCOMGivesFalseWhereThereIsNoCOM()
    {
        using (var wrapper = new ISWrapper())
            Assert.False(wrapper.InitCOM("localhost"));
    }
}

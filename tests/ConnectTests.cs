/*
 * Checks how ISWrapper's connect methods behave with no server behind them, and that Dispose may
 * be called twice. StandIn supplies a free port, or a wrapper already connected over the chosen
 * transport.
 */
using System.Net;
using IntegrationServerClient;
using Xunit;

public class ConnectTests
{
    [Fact]
    public void InitSocketToAPortWithNoServerGivesFalse()
    {
        using (var wrapper = new ISWrapper())
            Assert.False(wrapper.InitSocket("127.0.0.1", StandIn.FreePort()));
    }

    [Fact]
    public void InitSOAPWithNoServerFailsOnTheFirstCall()
    {
        var wrapper = new ISWrapper();
        Assert.True(wrapper.InitSOAP("http://127.0.0.1:" + StandIn.FreePort() + "/soap/"));
        Assert.Throws<WebException>(() => wrapper.State());
    }

    [Fact]
    public void InitCOMGivesFalseWhereThereIsNoCOM()
    {
        using (var wrapper = new ISWrapper())
            Assert.False(wrapper.InitCOM("localhost"));
    }

    [Theory, InlineData("socket"), InlineData("soap")]
    public void DisposeReleasesTheProviderOnce(string transport)
    {
        var wrapper = StandIn.Connect(transport);
        wrapper.Dispose();
        wrapper.Dispose();
        // After Dispose the provider is gone, so a later call is expected to throw
        // NullReferenceException rather than reconnect.
        Assert.Throws<System.NullReferenceException>(() => wrapper.State());
    }
}

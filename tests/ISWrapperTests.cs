using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using IntegrationServerClient;
using Xunit;

public class ISWrapperTests
{
    [Theory, InlineData("socket"), InlineData("soap")]
    public void SelectingAnApplicationShowsInStateAndApplication(string transport)
    {
        using (var wrapper = StandIn.Connect(transport))
        {
            // A fresh session has no application, so the state is Idle until SetService succeeds.
            // An unknown name such as Payroll is refused.
            Assert.Equal("Idle", wrapper.State());
            Assert.False(wrapper.SetService("Payroll"));
            Assert.True(wrapper.SetService("Inventory"));
            Assert.Equal("Ready", wrapper.State());
            Assert.Equal("Inventory", wrapper.Application());
            Assert.Equal("Inventory", wrapper.Service());
        }
    }

    [Theory, InlineData("socket"), InlineData("soap")]
    public void ListsApplicationsAndTransactions(string transport)
    {
        using (var wrapper = StandIn.Connect(transport, "Inventory"))
        {
            string[] list;
            // Each call returns the count and fills the list in the server's order.
            Assert.Equal(2, wrapper.AvailableServices(out list));
            Assert.Equal(new[] { "Accounts", "Inventory" }, list);
            Assert.Equal(2, wrapper.TransactionAvailable(out list));
            Assert.Equal(new[] { "Stock", "Transpose" }, list);
        }
    }

    [Theory, InlineData("socket"), InlineData("soap")]
    public void ReadsTransactionMetaData(string transport)
    {
        using (var wrapper = StandIn.Connect(transport, "Inventory"))
        {
            string[] names;
            DataTypes[] types;
            int[] rows, cols;
            Assert.Equal(4, wrapper.TransactionOutputMetaData("Stock", out names, out types, out rows, out cols));
            Assert.Equal(new[] { "Values", "Total", "Empty", "Labels" }, names);
            Assert.Equal(new[] { DataTypes.IS_FLOAT_ARRAY, DataTypes.IS_INTEGER, DataTypes.IS_BOOL_ARRAY, DataTypes.IS_STRING_ARRAY }, types);
            // Scalars report 0 rows and arrays report their length. Transpose's input grid is 2
            // rows by 3 columns, and an unknown transaction gives -1.
            Assert.Equal(new[] { 3, 0, 3, 3 }, rows);
            Assert.Equal(1, wrapper.TransactionInputMetaData("Transpose", out names, out types, out rows, out cols));
            Assert.Equal(DataTypes.IS_2DARRAY, types[0]);
            Assert.Equal(2, rows[0]);
            Assert.Equal(3, cols[0]);
            Assert.Equal(-1, wrapper.TransactionInputMetaData("Nothing", out names, out types, out rows, out cols));
        }
    }

    [Theory, InlineData("socket"), InlineData("soap")]
    public void ExecutesScalarTransactions(string transport)
    {
        using (var wrapper = StandIn.Connect(transport, "Accounts"))
        {
            object[] outputs;
            string msg;
            // Ints are accepted for Float inputs. 100 at 10% compounded over 2 years is 100 × 1.1²
            // = 121, which is under double, so Doubled is false.
            Assert.True(wrapper.ExecuteTransaction("Interest", new object[] { 100, 10, 2, true }, out outputs, out msg));
            Assert.Equal(new object[] { 121f, false }, outputs);
            // XML-special characters must survive the trip both ways. Length 7 counts the
            // unescaped "A&B <x>".
            Assert.True(wrapper.ExecuteTransaction("Greet", new object[] { "A&B <x>" }, out outputs, out msg));
            Assert.Equal(new object[] { "Hello, A&B <x>", 7 }, outputs);
            var culture = Thread.CurrentThread.CurrentCulture;
            // Under a comma decimal separator, 1.25 must still travel as 1.25: at 100% for one
            // year it doubles to 2.5, so Doubled is true. The finally block restores the thread's
            // culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try { Assert.True(wrapper.ExecuteTransaction("Interest", new object[] { 1.25f, 100, 1, true }, out outputs, out msg)); }
            finally { Thread.CurrentThread.CurrentCulture = culture; }
            Assert.Equal(new object[] { 2.5f, true }, outputs);
        }
    }

    [Fact]
    public void ASocketReplyInShortPiecesIsReadWhole()
    {
        // Port 0 takes a free port. The listener reads once, sends 20 bytes, waits 200 ms and then
        // sends the rest, so the wrapper must keep reading until the reply is whole.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var server = Task.Run(() =>
        {
            using (var client = listener.AcceptTcpClient())
            {
                var stream = client.GetStream();
                stream.Read(new byte[1000], 0, 1000);
                byte[] reply = Encoding.ASCII.GetBytes("<Response><State Name=\"Ready\" Application=\"Accounts\"/></Response>");
                stream.Write(reply, 0, 20);
                Thread.Sleep(200);
                stream.Write(reply, 20, reply.Length - 20);
            }
        });
        using (var wrapper = new ISWrapper())
        {
            Assert.True(wrapper.InitSocket("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port));
            // Only this one State reply is ever sent, and the name is expected to come from its
            // Application attribute.
            Assert.Equal("Accounts", wrapper.Application());
        }
        server.Wait();
        listener.Stop();
    }

    [Theory, InlineData("socket"), InlineData("soap")]
    public void ExecutesArrayTransactions(string transport)
    {
        using (var wrapper = StandIn.Connect(transport, "Inventory"))
        {
            object[] outputs;
            string msg;
            // Values are count × price on active rows: 2 × 1.5 = 3, while b has count 0 and c is
            // inactive, so both give 0. Total is 2 + 0 + 1 = 3.
            var inputs = new object[] { new[] { "a", "b", "c" }, new object[] { 2, 0, 1 }, new object[] { 1.5, 2, 4 }, new object[] { true, true, false } };
            Assert.True(wrapper.ExecuteTransaction("Stock", inputs, out outputs, out msg));
            Assert.Equal(new object[] { 3f, 0f, 0f }, outputs[0]);
            Assert.Equal(3, outputs[1]);
            Assert.Equal(new object[] { false, true, false }, outputs[2]);
            Assert.Equal(new object[] { "a x2", "b x0", "c x1" }, outputs[3]);
            // Numbers in a 2-D input go as text, so the 3×2 transpose comes back as strings.
            Assert.True(wrapper.ExecuteTransaction("Transpose", new object[] { new object[,] { { 1, 2, 3 }, { 4, 5, 6 } } }, out outputs, out msg));
            Assert.Equal(new object[,] { { "1", "4" }, { "2", "5" }, { "3", "6" } }, outputs[0]);
        }
    }

    [Theory, InlineData("socket"), InlineData("soap")]
    public void TooFewInputsAreRefusedBeforeSending(string transport)
    {
        using (var wrapper = StandIn.Connect(transport, "Accounts"))
        {
            object[] outputs;
            string msg;
            // The wrapper refuses fewer inputs than declared, with its own fixed message.
            Assert.False(wrapper.ExecuteTransaction("Interest", new object[] { 100 }, out outputs, out msg));
            Assert.Equal("Input parameter required", msg);
        }
    }

    /// <summary>
    /// The same bad Rate yields different text per transport. The socket path reports an output
    /// error, while SOAP relays the server's parse message. Outputs stay null either way.
    /// </summary>
    [Theory, InlineData("socket", "Error in output parameters"), InlineData("soap", "Bad input for Interest: Input string was not in a correct format.")]
    public void AFailedTransactionGivesFalseAndMsg(string transport, string expected)
    {
        using (var wrapper = StandIn.Connect(transport, "Accounts"))
        {
            object[] outputs;
            string msg;
            Assert.False(wrapper.ExecuteTransaction("Interest", new object[] { 100, "ten", 2, true }, out outputs, out msg));
            Assert.Equal(expected, msg);
            Assert.Null(outputs);
        }
    }

    [Fact]
    public void SoapBrokerFetchesAnAsyncResultLater()
    {
        // The async call only starts the transaction. ExecuteTransactionResult later gives its
        // Output XML, and Terminate ends the server session.
        var broker = new SoapBroker(StandIn.Url);
        Assert.True(broker.SetApplication("Accounts"));
        Assert.True(broker.ExecuteTransactionAsync("Greet", "<Input><Parameter Index=\"1\">Bo</Parameter></Input>"));
        Assert.Equal("<Output><Parameter>Hello, Bo</Parameter><Parameter>2</Parameter></Output>", broker.ExecuteTransactionResult());
        broker.Terminate();
    }

    [Theory]
    [InlineData("Interest", "<Input><Parameter Index=\"1\">100</Parameter><Parameter Index=\"2\">10</Parameter><Parameter Index=\"3\">2</Parameter><Parameter Index=\"4\">True</Parameter></Input>")]
    [InlineData("Stock", "<Input><Parameter Index=\"1\"><Row>a</Row><Row>b</Row><Row>c</Row></Parameter><Parameter Index=\"2\"><Row>1</Row><Row>2</Row><Row>3</Row></Parameter><Parameter Index=\"3\"><Row>a</Row><Row>b</Row><Row>c</Row></Parameter><Parameter Index=\"4\"><Row>1</Row><Row>2</Row><Row>3</Row></Parameter></Input>")]
    [InlineData("Transpose", "<Input><Parameter Index=\"1\"><Row><Col>1</Col><Col>2</Col><Col>3</Col></Row><Row><Col>4</Col><Col>5</Col><Col>6</Col></Row></Parameter></Input>")]
    public void BuildsTheRequestForScalarsAndArrays(string transaction, string expected)
    {
        var letters = new object[] { "a", "b", "c" };
        var digits = new object[] { 1, 2, 3 };
        // The Stock request shows elements written as Rows with no check against the declared
        // types: letters go under Prices and digits under Active.
        var inputs = transaction == "Interest" ? new object[] { 100, 10, 2, true }
            : transaction == "Stock" ? new object[] { letters, digits, letters, digits }
            : new object[] { new object[,] { { 1, 2, 3 }, { 4, 5, 6 } } };
        using (var wrapper = StandIn.Connect("socket", transaction == "Interest" ? "Accounts" : "Inventory"))
        {
            var args = new object[] { transaction, inputs, null };
            Assert.Equal(expected, typeof(ISWrapper).GetMethod("ExecuteTransactionToXML", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(wrapper, args));
        }
    }

    [Theory]
    [InlineData("<Transaction><Input><Parameter Name=\"A\" Type=\"Integer\" Index=\"x\"/></Input></Transaction>")]
    [InlineData("<Transaction><Input><Parameter Name=\"A\" Type=\"IntegerArray\" Index=\"1\"/></Input></Transaction>")]
    public void UnreadableMetaDataGivesMinusOne(string xml)
    {
        // One XML has a non-numeric Index and the other an IntegerArray with no ArrayLen. Both are
        // expected to give -1.
        var args = new object[] { xml, true, null, null, null, null, null };
        var read = typeof(ISWrapper).GetMethod("TransactionMetaDataFromXML", BindingFlags.NonPublic | BindingFlags.Instance);
        Assert.Equal(-1, read.Invoke(new ISWrapper(), args));
    }
}

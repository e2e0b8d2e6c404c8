// Stand-in for the Integration Server, which runs host transactions and is not rebuilt here.
// It serves, on this machine, the XML-over-TCP protocol that SocketProvider speaks and the SOAP
// service that SoapBroker calls, from one small table of applications and transactions whose
// outputs are computed from their inputs.
// Usage: mono IntegrationServerStub.exe PORT http://127.0.0.1:SOAPPORT/soap/
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;

namespace IntegrationServerStub
{
    class Param
    {
        public string Name, Type;
        public int Len, Cols;
        public Param(string name, string type, int len = 0, int cols = 0) { Name = name; Type = type; Len = len; Cols = cols; }
    }

    class Transaction
    {
        public Param[] In, Out;
        public Func<object[], object[]> Run;
    }

    /// <summary>
    /// The state of one socket connection or one SOAP session: the selected application and the
    /// last error. Each method answers with the XML that the client's providers read.
    /// </summary>
    class Session
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static readonly Dictionary<string, Dictionary<string, Transaction>> Applications =
            new Dictionary<string, Dictionary<string, Transaction>>
        {
            ["Accounts"] = new Dictionary<string, Transaction>
            {
                ["Interest"] = new Transaction
                {
                    In = new[] { new Param("Balance", "Float"), new Param("Rate", "Float"), new Param("Years", "Integer"), new Param("Compound", "Boolean") },
                    Out = new[] { new Param("Balance", "Float"), new Param("Doubled", "Boolean") },
                    Run = v =>
                    {
                        float b = (float)v[0], r = (float)v[1] / 100;
                        int y = (int)v[2];
                        float nb = (bool)v[3] ? b * (float)Math.Pow(1 + r, y) : b * (1 + r * y);
                        return new object[] { nb, nb >= 2 * b };
                    }
                },
                ["Greet"] = new Transaction
                {
                    In = new[] { new Param("Name", "String") },
                    Out = new[] { new Param("Text", "String"), new Param("Length", "Integer") },
                    Run = v => new object[] { "Hello, " + v[0], ((string)v[0]).Length }
                }
            },
            ["Inventory"] = new Dictionary<string, Transaction>
            {
                ["Stock"] = new Transaction
                {
                    In = new[] { new Param("Items", "StringArray", 3), new Param("Counts", "IntegerArray", 3), new Param("Prices", "FloatArray", 3), new Param("Active", "BooleanArray", 3) },
                    Out = new[] { new Param("Values", "FloatArray", 3), new Param("Total", "Integer"), new Param("Empty", "BooleanArray", 3), new Param("Labels", "StringArray", 3) },
                    Run = v =>
                    {
                        var items = (object[])v[0]; var counts = (object[])v[1]; var prices = (object[])v[2]; var active = (object[])v[3];
                        return new object[]
                        {
                            counts.Select((c, i) => (object)((bool)active[i] ? (int)c * (float)prices[i] : 0f)).ToArray(),
                            counts.Sum(c => (int)c),
                            counts.Select(c => (object)((int)c == 0)).ToArray(),
                            items.Select((s, i) => (object)(s + " x" + counts[i])).ToArray()
                        };
                    }
                },
                ["Transpose"] = new Transaction
                {
                    In = new[] { new Param("Grid", "Array2D", 2, 3) },
                    Out = new[] { new Param("Grid", "Array2D", 3, 2) },
                    Run = v =>
                    {
                        var g = (string[,])v[0];
                        var t = new string[g.GetLength(1), g.GetLength(0)];
                        for (int i = 0; i < g.GetLength(0); i++)
                            for (int j = 0; j < g.GetLength(1); j++)
                                t[j, i] = g[i, j];
                        return new object[] { t };
                    }
                }
            }
        };

        string Application = "";
        int ErrorNumber;
        string ErrorMessage = "";
        public string AsyncResult = "ERROR";

        bool Fail(int number, string message)
        {
            ErrorNumber = number;
            ErrorMessage = message;
            return false;
        }

        public string State()
        {
            return "<State Name=\"" + (Application == "" ? "Idle" : "Ready") + "\" Application=\"" + SecurityElement.Escape(Application) + "\"/>";
        }

        public bool SetApplication(string name)
        {
            if (!Applications.ContainsKey(name))
                return Fail(1, "Unknown application " + name);
            Application = name;
            return true;
        }

        public string AvailableApplications()
        {
            return "<ApplicationAvailable>" + string.Concat(Applications.Keys.Select(a => "<Application>" + a + "</Application>")) + "</ApplicationAvailable>";
        }

        public string TransactionsAvailable()
        {
            var names = Application == "" ? new string[0] : Applications[Application].Keys.ToArray();
            return "<Interface>" + string.Concat(names.Select(t => "<TransactionName Name=\"" + t + "\"/>")) + "</Interface>";
        }

        Transaction Find(string name)
        {
            Transaction t = null;
            if (Application == "" || !Applications[Application].TryGetValue(name, out t))
                Fail(2, "Unknown transaction " + name + " in application '" + Application + "'");
            return t;
        }

        static string MetaData(Param[] ps)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < ps.Length; i++)
            {
                sb.Append("<Parameter Name=\"" + ps[i].Name + "\" Type=\"" + ps[i].Type + "\" Index=\"" + (i + 1) + "\"");
                if (ps[i].Len > 0) sb.Append(" ArrayLen=\"" + ps[i].Len + "\"");
                sb.Append(">");
                for (int c = 0; c < ps[i].Cols; c++) sb.Append("<Array2D_Types Type=\"String\"/>");
                sb.Append("</Parameter>");
            }
            return sb.ToString();
        }

        public string TransactionMetaData(string name)
        {
            Transaction t = Find(name);
            if (t == null)
                return "<Transaction/>";
            return "<Transaction Name=\"" + name + "\"><Input>" + MetaData(t.In) + "</Input><Output>" + MetaData(t.Out) + "</Output></Transaction>";
        }

        static object Parse(string type, string text)
        {
            switch (type.Replace("Array", ""))
            {
                case "Boolean": return bool.Parse(text);
                case "Integer": return int.Parse(text, Inv);
                case "Float": return float.Parse(text, Inv);
                default: return text;
            }
        }

        static string Format(object value)
        {
            return SecurityElement.Escape(Convert.ToString(value, Inv));
        }

        /// <summary>
        /// Runs a transaction on an &lt;Input&gt; request; returns the &lt;Output&gt; reply, or
        /// null with the last error set.
        /// </summary>
        public string ExecuteTransaction(string name, string input)
        {
            Transaction t = Find(name);
            if (t == null)
                return null;
            var values = new object[t.In.Length];
            try
            {
                var doc = new XmlDocument();
                doc.LoadXml(input);
                foreach (XmlElement p in doc.DocumentElement.GetElementsByTagName("Parameter"))
                {
                    int i = int.Parse(p.GetAttribute("Index")) - 1;
                    Param m = t.In[i];
                    var rows = p.SelectNodes("Row").Cast<XmlElement>().ToArray();
                    if (m.Type == "Array2D")
                    {
                        var g = new string[rows.Length, m.Cols];
                        for (int r = 0; r < rows.Length; r++)
                            for (int c = 0; c < m.Cols; c++)
                                g[r, c] = rows[r].SelectNodes("Col")[c].InnerText;
                        values[i] = g;
                    }
                    else if (m.Len > 0)
                        values[i] = rows.Select(r => Parse(m.Type, r.InnerText)).ToArray();
                    else
                        values[i] = Parse(m.Type, p.InnerText);
                }
                if (values.Contains(null))
                    throw new FormatException("missing input parameter");
            }
            catch (Exception e)
            {
                Fail(3, "Bad input for " + name + ": " + e.Message);
                return null;
            }
            object[] outputs = t.Run(values);
            var sb = new StringBuilder("<Output>");
            foreach (object o in outputs)
            {
                sb.Append("<Parameter>");
                if (o is string[,] g)
                    for (int r = 0; r < g.GetLength(0); r++)
                        sb.Append("<Row>" + string.Concat(Enumerable.Range(0, g.GetLength(1)).Select(c => "<Col>" + Format(g[r, c]) + "</Col>")) + "</Row>");
                else if (o is object[] a)
                    sb.Append(string.Concat(a.Select(x => "<Row>" + Format(x) + "</Row>")));
                else
                    sb.Append(Format(o));
                sb.Append("</Parameter>");
            }
            return sb.Append("</Output>").ToString();
        }

        public string GetLastError()
        {
            return "<Output Number=\"" + ErrorNumber + "\" Message=\"" + SecurityElement.Escape(ErrorMessage) + "\"/>";
        }
    }

    public static class Server
    {
        static readonly Dictionary<string, Session> Sessions = new Dictionary<string, Session>();

        public static void Main(string[] args)
        {
            Start(int.Parse(args[0]), args[1]);
            Console.WriteLine("Integration Server stand-in: socket on 127.0.0.1:" + args[0] + ", SOAP at " + args[1]);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Starts both listeners on background threads and returns.</summary>
        public static void Start(int port, string soapPrefix)
        {
            var tcp = new TcpListener(IPAddress.Loopback, port);
            tcp.Start();
            Background(() => { while (true) { Socket s = tcp.AcceptSocket(); Background(() => ServeSocket(s)); } });
            var http = new HttpListener();
            http.Prefixes.Add(soapPrefix);
            http.Start();
            Background(() => { while (true) { HttpListenerContext c = http.GetContext(); Background(() => ServeSoap(c)); } });
        }

        static void Background(ThreadStart work)
        {
            new Thread(work) { IsBackground = true }.Start();
        }

        /// <summary>
        /// One connection: each request is one &lt;Request Procedure="..."&gt;, each reply one
        /// &lt;Response&gt;. The session lasts until the client closes.
        /// </summary>
        static void ServeSocket(Socket s)
        {
            var session = new Session();
            var buffer = new byte[650000];
            int count = 0, n;
            using (s)
                while ((n = s.Receive(buffer, count, buffer.Length - count, SocketFlags.None)) > 0)
                {
                    count += n;
                    var doc = new XmlDocument();
                    try { doc.LoadXml(Encoding.ASCII.GetString(buffer, 0, count)); }
                    catch (XmlException) { continue; }
                    count = 0;
                    XmlElement req = doc.DocumentElement;
                    string body;
                    switch (req.GetAttribute("Procedure"))
                    {
                        case "GetState": body = session.State(); break;
                        case "SetApplication": body = session.SetApplication(req.InnerText) ? "true" : "false"; break;
                        case "AvailableApplications": body = session.AvailableApplications(); break;
                        case "TransactionsAvailable": body = session.TransactionsAvailable(); break;
                        case "GetTransactionMetaData": body = session.TransactionMetaData(req.InnerText); break;
                        case "ExecuteTransaction":
                            body = session.ExecuteTransaction(req["Transaction"].InnerText, req["Input"].OuterXml) ?? "<Output/>";
                            break;
                        default: body = session.GetLastError(); break;
                    }
                    byte[] reply = Encoding.ASCII.GetBytes("<Response>" + body + "</Response>");
                    s.Send(reply);
                }
        }

        /// <summary>
        /// One RPC/encoded SOAP call. The SessionInfo header's UserID names the session; an empty
        /// one gets a new id, which the reply's header hands back.
        /// </summary>
        static void ServeSoap(HttpListenerContext c)
        {
            var doc = new XmlDocument();
            using (var reader = new StreamReader(c.Request.InputStream, Encoding.UTF8))
                doc.LoadXml(reader.ReadToEnd());
            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("soap", "http://schemas.xmlsoap.org/soap/envelope/");
            var call = (XmlElement)doc.SelectSingleNode("/soap:Envelope/soap:Body/*", ns);
            XmlNode user = doc.SelectSingleNode("/soap:Envelope/soap:Header/*[local-name()='SessionInfo']/UserID", ns);
            string id = user == null || user.InnerText == "" ? Guid.NewGuid().ToString() : user.InnerText;
            Session session;
            lock (Sessions)
                if (!Sessions.TryGetValue(id, out session))
                    Sessions[id] = session = new Session();
            string name = call["Name"]?.InnerText, input = call["Input"]?.InnerText;
            object result;
            switch (call.LocalName)
            {
                case "StateName": result = session.State(); break;
                case "SetApplication": result = session.SetApplication(name); break;
                case "AvailableApplications": result = session.AvailableApplications(); break;
                case "TransactionsAvailable": result = session.TransactionsAvailable(); break;
                case "GetTransactionMetaData": result = session.TransactionMetaData(name); break;
                case "ExecuteTransaction": result = session.ExecuteTransaction(name, input) ?? "ERROR"; break;
                case "ExecuteTransactionAsync":
                    session.AsyncResult = session.ExecuteTransaction(name, input) ?? "ERROR";
                    result = true;
                    break;
                case "ExecuteTransactionResult": result = session.AsyncResult; break;
                case "Terminate":
                    lock (Sessions) Sessions.Remove(id);
                    result = null;
                    break;
                default: result = session.GetLastError(); break;
            }
            string value = result is bool b ? "<Result xsi:type=\"xsd:boolean\">" + (b ? "true" : "false") + "</Result>"
                : result == null ? "" : "<Result xsi:type=\"xsd:string\">" + SecurityElement.Escape((string)result) + "</Result>";
            string reply = "<?xml version=\"1.0\" encoding=\"utf-8\"?>"
                + "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">"
                + "<soap:Header><h:SessionInfo xmlns:h=\"http://tempuri.org/wsdl/encodedTypes\"><UserID xsi:type=\"xsd:string\">" + id + "</UserID></h:SessionInfo></soap:Header>"
                + "<soap:Body soap:encodingStyle=\"http://schemas.xmlsoap.org/soap/encoding/\"><m:" + call.LocalName + "Response xmlns:m=\"http://tempuri.org/message/\">"
                + value + "</m:" + call.LocalName + "Response></soap:Body></soap:Envelope>";
            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            c.Response.ContentType = "text/xml; charset=utf-8";
            c.Response.OutputStream.Write(bytes, 0, bytes.Length);
            c.Response.Close();
        }
    }
}

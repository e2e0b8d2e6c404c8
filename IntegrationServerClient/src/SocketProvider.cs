using System;
using System.Text;
using System.Net;
using System.Xml;
using System.Net.Sockets;

namespace IntegrationServerClient
{
	/// <summary>
	/// Connects to the IntegrationServer over a TCP socket. 
	/// </summary>
	class SocketProvider:Provider
	{
		private Socket s;
		private XmlDocument Doc;
		private bool m_IsConnected;


		public SocketProvider(string server,int Port, out bool IsConnected)
		{
			//Resolve the host name
			IPHostEntry host = Dns.Resolve(server);
			// Only the first resolved address is tried; the socket below is IPv4 only.
			IPAddress addr = host.AddressList[0];
			IPEndPoint endPoint = new IPEndPoint(addr, Port);

			//Open the Socket
			s=new Socket(AddressFamily.InterNetwork , SocketType.Stream, ProtocolType.Tcp);
			// A failed connect closes the socket before the exception goes on.
			try { s.Connect(endPoint ); }
			catch { s.Close(); throw; }

			//Check if Socked Opened
			m_IsConnected = IsConnected = s.Connected;

			//Initialize XMLDoc
			Doc=new XmlDocument();
			// With no resolver, external references in loaded XML are not fetched.
			Doc.XmlResolver=null;
		}

		private int SendAndReceive(string ToSend,out string ToReceive)
		{
			// Requests and replies are read as ASCII, so characters outside that range do not
			// survive the round trip.
			Encoding Encoding=Encoding.ASCII;
			
			byte[] Send=Encoding.GetBytes(ToSend);
			byte [] Recv=new byte[650000];
			byte[]EndResponseByte=new byte[15];

			ToReceive=null;

			//Send Request
			s.Send(Send,Send.Length ,SocketFlags.None );
			int RecvCount=0;
			int retCount=0;

			//Get response
			do
			{
				// Each read appends after the bytes already received, so the whole reply builds up
				// in one buffer of at most 650000 bytes.
				RecvCount=s.Receive(Recv,retCount,Recv.Length-retCount,SocketFlags.None );
				// Zero bytes means the peer closed the connection; the caller gets an error code
				// and ToReceive stays null.
				if (RecvCount==0)
					return (int)Error.LOST_CONNECTION;
				retCount+=RecvCount;
				// Reads go on, however short, until the closing tag has arrived; fewer than 15
				// bytes can't hold it yet.
				if (retCount<EndResponseByte.Length)
					continue;
				// Copies the last 15 received bytes so the loop test can look for the closing tag.
				Array.Copy(Recv,retCount-EndResponseByte.Length,EndResponseByte,0,EndResponseByte.Length);
			}
			while (Encoding.GetString(EndResponseByte).IndexOf("</Response>")==-1);

			ToReceive=Encoding.GetString(Recv,0,retCount);			
			return (int)Error.NO_ERROR;
		}


		/// <summary>
		/// Inherited from Provider
		/// </summary>
		public override string State()
		{
			if (m_IsConnected==false)
				return "";

			//Create Request
			Doc.LoadXml("<Request/>");
			string ToReceive;
			XmlElement Element=Doc.DocumentElement;				
			Element.SetAttribute("Procedure","GetState");
			if(SendAndReceive(Doc.InnerXml,out ToReceive)!=(int)Error.NO_ERROR)
				return "";
			
			Doc.LoadXml(ToReceive);
			Element=Doc.DocumentElement;
			return Element.SelectSingleNode("State").OuterXml;			
		}

		/// <summary>
		/// Inherited from Provider
		/// </summary>
		public override string Application()
		{
			// Asks the server with the GetState procedure; no separate procedure is used for the
			// current application.
			return State();
		}

		/// <summary>
		/// Inherited from Provider
		/// </summary>
		public override bool SetApplication(string Name)
		{
			if (m_IsConnected==false)
				return false;

			//Create Request
			Doc.LoadXml("<Request/>");
			string ToReceive;
			XmlElement Element=Doc.DocumentElement;				
			Element.SetAttribute("Procedure","SetApplication");
			// The name is sent as the text content of the Request element.
			XmlNode AppName=Doc.CreateTextNode(Name);
			Element.AppendChild(AppName);


			if(SendAndReceive(Doc.InnerXml,out ToReceive)!=(int)Error.NO_ERROR)
				return false;

			Doc.LoadXml(ToReceive);
			Element=Doc.DocumentElement;

			// The reply counts as success only when its text is "true", in any letter case.
			string ExecReturn=Element.InnerText;
			ExecReturn=ExecReturn.ToLower();
			if (ExecReturn=="true")
				return true;			
			
			return false;			
		}

		/// <summary>
		/// Inherited from Provider
		/// </summary>
		public override string AvailableApplications()
		{
			if (m_IsConnected==false)
				return "";

			//Create Request
			Doc.LoadXml("<Request/>");
			string ToReceive;
			XmlElement Element=Doc.DocumentElement;				
			Element.SetAttribute("Procedure","AvailableApplications");
			if(SendAndReceive(Doc.InnerXml,out ToReceive)!=(int)Error.NO_ERROR)
				return "";
			
			Doc.LoadXml(ToReceive);
			Element=Doc.DocumentElement;
			return Element.SelectSingleNode("ApplicationAvailable").OuterXml;			
		}

		/// <summary>
		/// Inherited from Provider
		/// </summary>
		public override string TransactionMetaData(string TransactionName)
		{	
			if (m_IsConnected==false)
				return "";
			
			// Metadata is cached for the last transaction name only; asking for the same name
			// again sends no request.
			if (LastTransaction!=TransactionName)
			{
				//Create Request
				Doc.LoadXml("<Request/>");			
				string ToReceive;
				XmlElement Element=Doc.DocumentElement;				
				Element.SetAttribute("Procedure","GetTransactionMetaData");
				XmlNode TransactionNode=Doc.CreateTextNode(TransactionName);
				Element.AppendChild(TransactionNode);
							
				if(SendAndReceive(Doc.InnerXml,out ToReceive)!=(int)Error.NO_ERROR)
					return "";

				Doc.LoadXml(ToReceive);
				Element=Doc.DocumentElement;
				LastMetaData=Element.SelectSingleNode("Transaction").OuterXml;
				// The name is stored only once its metadata has arrived, so a failed request is
				// sent again on the next call.
				LastTransaction=TransactionName;
			}

			return LastMetaData;			
		}

		/// <summary>
		/// Inherited from Provider
		/// </summary>
		public override string TransactionsAvailable()
		{		
			if (m_IsConnected==false)
				return "";
			
			//Create Request
			Doc.LoadXml("<Request/>");
			string ToReceive;
			XmlElement Element=Doc.DocumentElement;				
			Element.SetAttribute("Procedure","TransactionsAvailable");
			if(SendAndReceive(Doc.InnerXml,out ToReceive)!=(int)Error.NO_ERROR)
				return "";
			
			Doc.LoadXml(ToReceive);
			Element=Doc.DocumentElement;
			return Element.SelectSingleNode("Interface").OuterXml;						
		}

		/// <summary>
		/// Inherited from Provider
		/// </summary>
		public override bool ExecuteTransaction(string TransactionName,string XMLInput,out string XMLOutPut)
		{
			XMLOutPut=null;

			if (m_IsConnected==false)
				return false;
			
			Doc.LoadXml(XMLInput);
			string ToReceive;
			XmlElement Element;
			// The parsed input root is kept before the document is reloaded, because the next
			// LoadXml replaces the document content.
			XmlElement InnerElement=Doc.DocumentElement;
			
			
			//Create Request
			Doc.LoadXml("<Request/>");
			Element=Doc.DocumentElement;				
			Element.SetAttribute("Procedure","ExecuteTransaction");
			XmlNode TransactionElement=Doc.CreateNode(XmlNodeType.Element,"Transaction","");						
			TransactionElement=Element.AppendChild(TransactionElement);
			XmlNode TransactionText=Doc.CreateTextNode(TransactionName);
			TransactionElement.AppendChild(TransactionText);
			
						
			// The kept input root is placed inside the request after the Transaction element.
			Element.AppendChild(InnerElement);							
				
			if(SendAndReceive(Doc.InnerXml,out ToReceive)!=(int)Error.NO_ERROR)
				return false;

			Doc.LoadXml(ToReceive);
			Element=Doc.DocumentElement;
			XMLOutPut=Element.SelectSingleNode("Output").OuterXml;			
			
			return true;
		}
		
		/// <summary>
		/// Inherited from Provider
		/// </summary>
		public override string GetLastError()
		{
			if (m_IsConnected==false)
				return "";

			//Create Request
			Doc.LoadXml("<Request/>");
			string ToReceive;
			XmlElement Element=Doc.DocumentElement;				
			Element.SetAttribute("Procedure","GetLastError");
			if(SendAndReceive(Doc.InnerXml,out ToReceive)!=(int)Error.NO_ERROR)
				return "";
			
			Doc.LoadXml(ToReceive);
			Element=Doc.DocumentElement;
			return Element.SelectSingleNode("Output").OuterXml;			
		}

		public override void Terminate()
		{
			//Terminate SOcket
			s.Close();
			// Clearing the connected flag makes later calls return "" or false.
			s=null;
			m_IsConnected=false;
		}

		
		
	}
}

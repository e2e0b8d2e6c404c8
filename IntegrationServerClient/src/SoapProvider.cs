/*
 * SoapBroker is a SOAP-over-HTTP client proxy. Each method passes the operation name and its
 * arguments in order to SoapHttpClientProtocol.Invoke, then casts element 0 of the result array to
 * the declared type. Every call also carries the SessionInfo header in both directions.
 * SoapProvider wraps one SoapBroker to implement Provider, so ISWrapper can send the same XML
 * strings over HTTP. It caches the metadata of the last transaction requested, and it turns the
 * "ERROR" reply of ExecuteTransaction into a false result.
 */
using System;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using System.Diagnostics;


namespace IntegrationServerClient {
/// <remarks/>
[System.Xml.Serialization.XmlRootAttribute(Namespace="http://tempuri.org/", IsNullable=false)]
public class SessionInfo : System.Web.Services.Protocols.SoapHeader {
    
    /// <remarks/>
    public string UserID;
}

/// <remarks/>
[System.Web.Services.WebServiceBindingAttribute(Name="SoapBrokerSoapBinding", Namespace="http://tempuri.org/wsdl/")]
public class SoapBroker : System.Web.Services.Protocols.SoapHttpClientProtocol {
    
    /// <remarks/>
    public SessionInfo SessionInfoValue;

    /// <summary>
    /// Initializes a new instance of the <see cref="SoapBroker"/> class.
    /// </summary>
    /// <param name="Uri">The URI.</param>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public SoapBroker(string Uri) {
        // Every request from this proxy is posted to this URL, so it is fixed for the life of the
        // object.
        this.Url = Uri;
        // Each method's SoapHeaderAttribute names this field with Direction InOut, so the header
        // must exist before the first call; it is sent with each request and read back from each
        // response.
        this.SessionInfoValue = new SessionInfo();
 this.SessionInfoValue.UserID = "";

    }
    
    /// <summary>
    /// Gets the result of a transaction started by ExecuteTransactionAsync.
    /// </summary>
    /// <returns></returns>
    [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://tempuri.org/action/SoapBroker.ExecuteTransactionResult", RequestNamespace="http://tempuri.org/message/", ResponseNamespace="http://tempuri.org/message/")]
    [return: System.Xml.Serialization.SoapElementAttribute("Result")]
    [System.Web.Services.Protocols.SoapHeaderAttribute("SessionInfoValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public string ExecuteTransactionResult() {
        // No arguments are sent; results[0] is the element the return attribute names "Result".
        object[] results = this.Invoke("ExecuteTransactionResult", new object[0]);
        return ((string)(results[0]));
    }
   
    /// <summary>
    /// Starts the transaction without waiting for its result.
    /// </summary>
    /// <param name="Name">The name.</param>
    /// <param name="Input">The input.</param>
    /// <returns></returns>
    [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://tempuri.org/action/SoapBroker.ExecuteTransactionAsync", RequestNamespace="http://tempuri.org/message/", ResponseNamespace="http://tempuri.org/message/")]
    [return: System.Xml.Serialization.SoapElementAttribute("Result")]
    [System.Web.Services.Protocols.SoapHeaderAttribute("SessionInfoValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public bool ExecuteTransactionAsync(string Name, string Input) {
        // Invoke matches the object array to the method's parameters by position, so the order
        // must stay Name, then Input.
        object[] results = this.Invoke("ExecuteTransactionAsync", new object[] {
                    Name,
                    Input});
        // The result is unboxed, so a reply without a boolean Result fails here instead of
        // returning false.
        return ((bool)(results[0]));
    }
   
    /// <summary>
    /// Sets the application.
    /// </summary>
    /// <param name="Name">The name.</param>
    /// <returns></returns>
    [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://tempuri.org/action/SoapBroker.SetApplication", RequestNamespace="http://tempuri.org/message/", ResponseNamespace="http://tempuri.org/message/")]
    [return: System.Xml.Serialization.SoapElementAttribute("Result")]
    [System.Web.Services.Protocols.SoapHeaderAttribute("SessionInfoValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public bool SetApplication(string Name) {
        object[] results = this.Invoke("SetApplication", new object[] {
                    Name});
        return ((bool)(results[0]));
    }
   
    /// <summary>
    /// Gets the available applications.
    /// </summary>
    /// <returns></returns>
    [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://tempuri.org/action/SoapBroker.AvailableApplications", RequestNamespace="http://tempuri.org/message/", ResponseNamespace="http://tempuri.org/message/")]
    [return: System.Xml.Serialization.SoapElementAttribute("Result")]
    [System.Web.Services.Protocols.SoapHeaderAttribute("SessionInfoValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public string AvailableApplications() {
        object[] results = this.Invoke("AvailableApplications", new object[0]);
        // The reply is XML whose Application elements each hold one name as text, which
        // ISWrapper.ApplicationAvailableFromXML collects.
        return ((string)(results[0]));
    }
  
    /// <summary>
    /// Terminates this instance.
    /// </summary>
    [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://tempuri.org/action/SoapBroker.Terminate", RequestNamespace="http://tempuri.org/message/", ResponseNamespace="http://tempuri.org/message/")]
    [System.Web.Services.Protocols.SoapHeaderAttribute("SessionInfoValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public void Terminate() {
        // Nothing comes back, but Invoke still sends the header and waits for the response.
        this.Invoke("Terminate", new object[0]);
    }
    
    /// <summary>
    /// Gets the last error.
    /// </summary>
    /// <returns></returns>
    [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://tempuri.org/action/SoapBroker.GetLastError", RequestNamespace="http://tempuri.org/message/", ResponseNamespace="http://tempuri.org/message/")]
    [return: System.Xml.Serialization.SoapElementAttribute("Result")]
    [System.Web.Services.Protocols.SoapHeaderAttribute("SessionInfoValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public string GetLastError() {
        object[] results = this.Invoke("GetLastError", new object[0]);
        // The reply is XML whose root carries Number and Message attributes, read by
        // ISWrapper.GetLastErrorFromXML.
        return ((string)(results[0]));
    }
   
    /// <summary>
    /// Executes the transaction.
    /// </summary>
    /// <param name="Name">The name.</param>
    /// <param name="Input">The input.</param>
    /// <returns></returns>
    [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://tempuri.org/action/SoapBroker.ExecuteTransaction", RequestNamespace="http://tempuri.org/message/", ResponseNamespace="http://tempuri.org/message/")]
    [return: System.Xml.Serialization.SoapElementAttribute("Result")]
    [System.Web.Services.Protocols.SoapHeaderAttribute("SessionInfoValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public string ExecuteTransaction(string Name, string Input) {
        // This call is synchronous; the reply is either the output XML or the literal string
        // "ERROR", which SoapProvider checks.
        object[] results = this.Invoke("ExecuteTransaction", new object[] {
                    Name,
                    Input});
        return ((string)(results[0]));
    }
 
    /// <summary>
    /// Gets the transaction meta data.
    /// </summary>
    /// <param name="Name">The name.</param>
    /// <returns></returns>
    [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://tempuri.org/action/SoapBroker.GetTransactionMetaData", RequestNamespace="http://tempuri.org/message/", ResponseNamespace="http://tempuri.org/message/")]
    [return: System.Xml.Serialization.SoapElementAttribute("Result")]
    [System.Web.Services.Protocols.SoapHeaderAttribute("SessionInfoValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public string GetTransactionMetaData(string Name) {
        object[] results = this.Invoke("GetTransactionMetaData", new object[] {
                    Name});
        // The reply holds Input and Output elements, each listing Parameter elements with Name,
        // Type, Index and, for arrays, ArrayLen.
        return ((string)(results[0]));
    }
  
    /// <summary>
    /// Gets the available transactions.
    /// </summary>
    /// <returns></returns>
    [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://tempuri.org/action/SoapBroker.TransactionsAvailable", RequestNamespace="http://tempuri.org/message/", ResponseNamespace="http://tempuri.org/message/")]
    [return: System.Xml.Serialization.SoapElementAttribute("Result")]
    [System.Web.Services.Protocols.SoapHeaderAttribute("SessionInfoValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public string TransactionsAvailable() {
        object[] results = this.Invoke("TransactionsAvailable", new object[0]);
        // The reply lists TransactionName elements; ISWrapper reads the Name attribute of each
        // one.
        return ((string)(results[0]));
    }
   
    /// <summary>
    /// Gets the state name.
    /// </summary>
    /// <returns></returns>
    [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://tempuri.org/action/SoapBroker.StateName", RequestNamespace="http://tempuri.org/message/", ResponseNamespace="http://tempuri.org/message/")]
    [return: System.Xml.Serialization.SoapElementAttribute("Result")]
    [System.Web.Services.Protocols.SoapHeaderAttribute("SessionInfoValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public string StateName() {
        object[] results = this.Invoke("StateName", new object[0]);
        // ISWrapper reads the root's Name attribute from this reply for State and its Application
        // attribute for Application.
        return ((string)(results[0]));
    }
}
 internal class SoapProvider : Provider
   {
       /// <summary>
       /// One broker per provider, so the session header carries over from one call made through
       /// this provider to the next.
       /// </summary>
       private SoapBroker sb;
       public SoapProvider(string server)
       {
           // The string given to ISWrapper.InitSOAP becomes the endpoint URL itself.
           sb = new SoapBroker(server);
       }
       public override string State()
       {
           return sb.StateName();
       }

       public override string Application()
       {
           // This returns the same StateName reply as State; ISWrapper.Application takes the
           // Application attribute from it instead of Name.
           return sb.StateName();
       }

       public override bool SetApplication(string Name)
       {
           return sb.SetApplication(Name);
       }

       public override string AvailableApplications()
       {
           return sb.AvailableApplications();
       }

       public override string TransactionMetaData(string TransactionName)
       {

           // A single execution through ISWrapper asks for the same name twice, once for the input
           // side and once for the output side. The comparison lets the second request reuse the
           // stored XML, so each execution costs one metadata round trip. A different name
           // replaces the cached pair.
           if (LastTransaction != TransactionName)
           {
               // The fetch comes before LastTransaction is updated. If the call throws, the old
               // name and the old XML therefore still match each other.
               LastMetaData = sb.GetTransactionMetaData(TransactionName);
               LastTransaction = TransactionName;
           }
           return LastMetaData;
       }

       public override string TransactionsAvailable()
       {
           return sb.TransactionsAvailable();
       }

       public override bool ExecuteTransaction(string TransactionName, string XMLInput, out string XMLOutPut)
       {
           XMLOutPut = sb.ExecuteTransaction(TransactionName, XMLInput);
           // Failure is signalled only by this exact string; any other reply, even an empty one,
           // counts as success and goes on to the XML parser.
           if (XMLOutPut == "ERROR")
           {
               // The output is cleared so nothing partial is parsed; ISWrapper then asks
               // GetLastError for the message.
               XMLOutPut = "";
               return false;
           }
           else
               return true;
       }

       public override string GetLastError()
       {
           // A Number of 0 in this XML makes ISWrapper report an empty message.
           return sb.GetLastError();
       }

       public override void Terminate()
       {
           // This sends the Terminate operation to the service. ISWrapper.Dispose calls it once
           // and then drops the provider.
           sb.Terminate();
          
       }

   }
}

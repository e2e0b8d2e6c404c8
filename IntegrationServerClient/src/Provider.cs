/*
 * This is the contract ISWrapper calls through, so the COM and SOAP back ends are interchangeable.
 * Each method returns the server's raw XML or status. The two protected fields let a subclass
 * remember the metadata of the last transaction name it fetched.
 */
namespace IntegrationServerClient
{
    using HOSTPUBLISHERTRANSACTIONSERVERLib;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    abstract class Provider
    {
        protected string LastTransaction;
        protected string LastMetaData;

        public abstract string State();
        public abstract string Application();
        public abstract bool SetApplication(string Name);
        public abstract string AvailableApplications();
        public abstract string TransactionMetaData(string TransactionName);
        public abstract string TransactionsAvailable();
        public abstract bool ExecuteTransaction(string TransactionName, string XMLInput, out string XMLOutPut);
        public abstract string GetLastError();
        public abstract void Terminate();
        
    }
}

/*
 * Adapts a LegacyApplication COM object to the Provider contract, so ISWrapper can run its XML
 * exchange in-process. Most calls go straight to the COM object. Metadata is cached per
 * transaction name in the base class fields. ExecuteTransaction turns the COM out object into a
 * string. Terminate drops the only reference, so it must be the last call made on the provider.
 */
using HOSTPUBLISHERTRANSACTIONSERVERLib;

namespace IntegrationServerClient
{
    class COMProvider : Provider
    {
        LegacyApplication LA;
        public COMProvider(string ServerName)
        {

            LA = new LegacyApplication();
 
        }
        
        public override string State()
        {
            return LA.StateName();
        }
        public override string Application()
        {
            return LA.StateName();
        }
        public override bool SetApplication(string Name)
        {
            return LA.SetApplication(Name);
        }
        public override string AvailableApplications()
        {
            return LA.AvailableApplications();
        }
        public override string TransactionMetaData(string TransactionName)
        {
            // Only the most recent transaction's metadata is kept. Asking for "A" twice costs one
            // COM call, and asking for "B" after that replaces the cached entry for "A".
            if (LastTransaction != TransactionName)
            {
                LastMetaData = LA.GetTransactionMetaData(TransactionName);
                LastTransaction = TransactionName;
            }
            return LastMetaData;
        }
        public override string TransactionsAvailable()
        {
            return LA.TransactionsAvailable();
        }
        public override bool ExecuteTransaction(string TransactionName, string XMLInput, out string XMLOutPut)
        {
            object outp = null;
            bool retc;
            retc = LA.ExecuteTransaction(TransactionName, XMLInput, out outp);
            // The out object is converted only on success; on failure the caller gets null and
            // must ask GetLastError for the reason.
            if (retc == true) XMLOutPut = outp.ToString();
            else XMLOutPut = null;
            return retc;
        }
        public override string GetLastError()
        {
            return LA.GetLastError();
        }
        public override void Terminate()
        {
            LA = null;
        }

    }
}

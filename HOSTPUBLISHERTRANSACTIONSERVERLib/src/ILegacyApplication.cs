/*
 * Declares, for COM interop, the server object's default interface as managed code sees it. Every
 * string crosses as a BSTR, and each member carries a DispId so that late-bound IDispatch callers
 * can reach it. Direct calls go through the vtable instead. Names and inputs go in as strings, and
 * ExecuteTransaction hands its result back through a VARIANT.
 */
#pragma warning disable 1591

namespace HOSTPUBLISHERTRANSACTIONSERVERLib {
    
    
    /// <summary>
    /// Default dual interface of the COM class, with the members that COMProvider calls. The
    /// interface id is a fresh one: the server's type library holds the real one.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("968670E7-FF5D-4427-A865-5334609810AA")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    public interface ILegacyApplication {
        
        /// <summary>
        /// Declaration order sets each method's vtable slot after the seven slots of IUnknown and
        /// IDispatch. Moving a member therefore changes which server method a direct call lands on.
        /// The DispId values govern only late-bound calls.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string StateName();
        
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string TransactionsAvailable();
        
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetTransactionMetaData([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name);
        
        /// <summary>
        /// Output is marshalled as a VARIANT, so the object that comes back has whatever type the
        /// server stored in it. The caller has to inspect that type before casting.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        bool ExecuteTransaction([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Input, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] out object Output);
        
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetLastError();
        
        [System.Runtime.InteropServices.DispIdAttribute(9)]
        bool SetApplication([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name);
        
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string AvailableApplications();
    }
}

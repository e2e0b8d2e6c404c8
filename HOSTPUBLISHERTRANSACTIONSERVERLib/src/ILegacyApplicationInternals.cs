#pragma warning disable 1591

namespace HOSTPUBLISHERTRANSACTIONSERVERLib {
    
    
    /// <summary>
    /// Second interface of the COM class; no member of it is called. The interface id is a fresh
    /// one: the server's type library holds the real one.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("9C43604F-E939-4736-9257-4AA9868B87CC")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    public interface ILegacyApplicationInternals {
    }
}

#pragma warning disable 1591

namespace HOSTPUBLISHERTRANSACTIONSERVERLib {
    
    
    /// <summary>
    /// Coclass interface: new LegacyApplication() creates the COM class __LegacyApplication. It
    /// shares the id of ILegacyApplication, which is a fresh one: the server's type library holds
    /// the real one.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("968670E7-FF5D-4427-A865-5334609810AA")]
    [System.Runtime.InteropServices.CoClassAttribute(typeof(__LegacyApplication))]
    public interface LegacyApplication : ILegacyApplication {
    }
}

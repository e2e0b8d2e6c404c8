/*
 * Declares the delegate type for a COM event carrying a bool result and an output string.
 */
#pragma warning disable 1591

namespace HOSTPUBLISHERTRANSACTIONSERVERLib
{
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate int _ILegacyApplicationEvents_TransactionResultEventHandler([System.Runtime.InteropServices.InAttribute()] bool RetVal, [System.Runtime.InteropServices.InAttribute()] string Output);
}

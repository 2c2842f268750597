/*
 * Declares a Cdecl native callback delegate that receives a PcitureCollection by reference.
 */
using System.Runtime.InteropServices;

namespace merged
{
    [
        UnmanagedFunctionPointer(CallingConvention.Cdecl)
    ]
    internal delegate void
    WindowHelper(ref PcitureCollection callback_info);
}

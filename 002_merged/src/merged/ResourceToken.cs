/*
 * Declares a Cdecl native callback delegate that receives a CommandType by reference.
 */
using System.Runtime.InteropServices;

namespace merged
{
    [
        UnmanagedFunctionPointer(CallingConvention.Cdecl)
    ]
    internal delegate void
    ResourceToken(
        ref CommandType callback_info
    );
}

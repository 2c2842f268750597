using System.Runtime.InteropServices;
namespace merged
{
    /// <summary>
    /// Cdecl so native code can call it; the struct is passed by reference and can be changed in
    /// place.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate void LineEditor(ref FunctionSettings callback_info);
}

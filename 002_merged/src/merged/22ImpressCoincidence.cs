/*
 * Declares an internal delegate that takes a CallSite, an IronPython CodeContext and then sixteen
 * object arguments, and returns object.
 */
using System.Runtime.CompilerServices;
using IronPython.Runtime;

namespace merged
{
    internal delegate object OptionsService(CallSite p0, CodeContext p1, object p2, object p3, object p4, object p5, object p6, object p7, object p8, object p9, object p10, object p11, object p12, object p13, object p14, object p15, object p16, object p17);
}

/*
 * Declares a delegate that takes a source stream, a MenuContext and a long object number, and
 * returns nothing.
 */
using System.Runtime.CompilerServices;

namespace Mivoza.Pdf.NetStandard
{
	internal delegate void MethodEventArgs(System.IO.Stream sourceStream, MenuContext saveContext, long objectNumber);
}

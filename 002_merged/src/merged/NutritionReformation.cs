/*
 * Declares a sized element contract that works with PDF pages, whose ViewMenu derives another
 * MemoryHelper from a double. It also declares a lookup contract that picks a ToolboxQueue from a
 * sequence by string.
 */
using System.Collections.Generic;

namespace merged
{
    public interface MemoryHelper
    {
        void CloseComponent(Mivoza.Pdf.PdfPage p0, double p1, double p2);
        double Width { get; }
        double Height { get; }
        bool InSpeechBubble { get; }
        bool CanBeDisplayedAlone { get; }
        bool ExitGroup { get; }
        MemoryHelper ViewMenu(double p0);
    }

    public interface MemoryProvider
    {
        /// <summary>
        /// Follows the try pattern: the bool reports success and the chosen item comes back through
        /// the out parameter.
        /// </summary>
        bool EditPage(System.Collections.Generic.IEnumerable<ToolboxQueue> p0, string p1, out ToolboxQueue p2);
    }
}

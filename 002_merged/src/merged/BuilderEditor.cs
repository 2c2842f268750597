/*
 * Contract with two ToggleRegistry overloads, Close, four events for listeners and four
 * single-argument commands.
 */
using System.Collections.Generic;

namespace merged
{
    public interface BuilderEditor
    {
        void ToggleRegistry(string p0, string p1, string p2, List<string> p3, string p4, bool p5);
        /// <summary>
        /// Same as the six-argument overload, but with an extra string p5 placed before the
        /// trailing bool.
        /// </summary>
        void ToggleRegistry(string p0, string p1, string p2, List<string> p3, string p4, string p5, bool p6);
        void Close();
        event System.Action<int, string> RegisterClient;
        event System.Action AddProcess;
        event System.Action UpdateDialog;
        event System.Action DetachMemory;
        void FormatConnection(bool p0);
        void GenerateDirectory(bool p0);
        void ExtractAction(DockingPaneOptions p0);
        void FormatAssembly(string p0);
    }
}

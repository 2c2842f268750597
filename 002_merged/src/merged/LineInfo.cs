/*
 * Declares a contract with two parameterless actions, three events, two write-only text properties
 * and one boolean toggle.
 */
using System;

namespace merged
{
    public interface LineInfo
    {
        void SearchTextFile();
        void Close();

        event FunctionAttribute nameList;

        event Action<string> handlerEnabled;

        event Action<string> colorDisposed;

        string ExtractDialog { set; }
        string JoinEmulator { set; }
        void UnregisterView(bool p0);
    }
}

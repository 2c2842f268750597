/*
 * Declares a contract with two parameterless actions, read-write and write-only text properties, a
 * write-only bool, and a callback that receives MenuItemSettings.
 */
using System;

namespace merged
{
    public interface FunctionOptions
    {
        void Close();
        void SearchTextFile();
        string DeletePane { set; }
        string Process { get; set; }
        string ReplaceVector { get; set; }
        bool ShowStore { set; }
        Action<MenuItemSettings> Action { set; }
    }
}

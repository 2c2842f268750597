using System;
namespace merged
{
    /// <summary>
    /// View contract; results come back through Action as EditorHelper codes.
    /// </summary>
    public interface PaneDesigner
    {
        void Close();
        void FormatMenuItem();
        /// <summary>
        /// Write-only, so the view cannot be read back through this contract.
        /// </summary>
        string FormatAction { set; }
        string IncreaseServer { get; set; }
        string DetachWindow { get; set; }
        bool SplitImage { set; }
        Action<EditorHelper> Action { set; }
    }
}

using System;
namespace merged
{
    /// <summary>
    /// Picture settings actions.
    /// </summary>
    public interface PcitureSettings
    {
        void FormatMenuItem(PluginEditor editor, int index);
        /// <summary>
        /// callback is invoked with no arguments.
        /// </summary>
        void ConnectLine(string text, Action callback);
    }
}

using System;
using norbera.presenter;
namespace merged
{
    /// <summary>
    /// Main view events; most carry OptionsEventArgs delegates.
    /// </summary>
    public interface PartitionConverter : CommandList
    {
        string FormatMenuItem { set; }
        event MenuItemCollection ConnectLine;
        event Action<BackupItemVM> CheckPage;
        event OptionsEventArgs ExtractPlugin;
        event OptionsEventArgs SelectXmlFile;
        event OptionsEventArgs ReduceGroup;
        event OptionsEventArgs GenerateDockingPane;
        event OptionsEventArgs BuildControl;
        event OptionsEventArgs ExtractDeployment;
        /// <summary>
        /// Receives an array of strings.
        /// </summary>
        event Action<string[]> SelectSolution;
        /// <summary>
        /// Four flags set together in one call.
        /// </summary>
        void JoinMemory(bool first, bool second, bool third, bool fourth);
        event OptionsEditor CloseProcess;
        event OptionsEditor SavePage;
    }
}

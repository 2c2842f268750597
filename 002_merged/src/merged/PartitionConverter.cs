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
        event Action ExtractPlugin;
        event Action SelectXmlFile;
        event Action ReduceGroup;
        event Action GenerateDockingPane;
        event Action BuildControl;
        event Action ExtractDeployment;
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

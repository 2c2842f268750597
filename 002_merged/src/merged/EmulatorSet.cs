/*
 * Operations keyed by DVMTagAttribute, two of them cancellable, plus GenerateConfig yielding
 * DVMTagAttribute values and a BuildDisk event pairing a bool with one.
 */
using System.Collections.Generic;
using System.Threading;
using norbera.presenter;

namespace merged
{
    public interface EmulatorSet
    {
        string sourceName { get; }
        void SaveAction(DVMTagAttribute p0);
        int EditMenuItem(DVMTagAttribute p0, CancellationToken p1);
        bool RemoveSelection(DVMTagAttribute p0);
        IEnumerable<DataViewModel> ExitDockingPane(DVMTagAttribute p0, CancellationToken p1);
        IEnumerable<DVMTagAttribute> GenerateConfig();
        event System.Action<bool, DVMTagAttribute> BuildDisk;
        ComponentTable attributes { get; }
        /// <summary>
        /// config is the only settable property in this contract.
        /// </summary>
        PackageManager config { get; set; }
        StubEditor ToggleRegistry { get; }
    }
}

/*
 * Holds a loading flag and has two calls that take a CancellationTokenSource. It accepts and looks
 * up ConditionStack values by string key, offers two boolean checks on a string, and runs a
 * supplied Action.
 */
using System;
using System.Threading;

namespace merged
{

    public interface Deployment
    {
        bool IsLoading { get; set; }
        void ToggleRegistry(CancellationTokenSource p0);
        void BuildDisk(CancellationTokenSource p0);
        void RemoveDomain(string p0, ConditionStack p1);
        bool EditMenuItem(string p0, out ConditionStack p1);
        bool RemoveSelection(string p0);
        bool ExitDockingPane(string p0);
        void GenerateConfig(Action p0);
    }
}

/*
 * Declares an internal interface that exposes a working directory and a sequence of
 * DVMTagAttribute values. It also has a string-to-string method and nine int-returning methods,
 * each taking a different parameter type.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace merged
{
    internal interface ViewSite
    {
        string WorkingDirectory { get; }

        IEnumerable<norbera.presenter.DVMTagAttribute> GenerateConfig
        { get; }

        string ToggleRegistry(string p0);

        int BuildDisk(TreeNodeDictionary p0);

        int RemoveDomain(PcitureSerializer p0);

        int EditMenuItem(ReferenceQueue p0);

        int RemoveSelection(FunctionFactory p0);

        int ExitDockingPane(ActionStack p0);

        int RemoveOptions(SolutionInvoker p0);

        int SaveAction(ActivatorEventArgs p0);

        int EnableStore(PageContext p0);

        int BatchBuildPackage(ActivityType p0);
    }
}

/*
 * Extends LineProvider for an extraction step. It turns data view models and a ComponentTable into
 * strings, removes options for the same inputs, and holds the extraction directories and options.
 * It raises a ContextContext event and a BookmarkInfo event, and reports separate normal and
 * deleted counts alongside a total available count.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using norbera.presenter;
using Microsoft.Win32;

namespace merged
{
    public interface ConnectionDesigner : LineProvider
    {
        bool EditMenuItem { get; }
        /// <summary>
        /// Set-only, so callers can supply the token but cannot read it back through this
        /// interface.
        /// </summary>
        CancellationToken RemoveSelection { set; }
        event Action<ContextContext> ExitDockingPane;
        IEnumerable<string> GenerateConfig(IEnumerable<DataViewModel> p0, ComponentTable p1);
        void RemoveOptions(IEnumerable<DataViewModel> p0, ComponentTable p1);
        string extractDirectory { get; set; }
        /// <summary>
        /// Write-only, unlike extractDirectory, which can also be read.
        /// </summary>
        string extractSourceDirectory { set; }
        ClientAttribute options { get; set; }
        int EnableStore { get; }
        string BatchBuildPackage { get; }
        string SaveAction { get; }
        string FinalExtractionMessage { get; }
        event BookmarkInfo EditForm;
        /// <summary>
        /// Normal and deleted items are counted separately, both for extracted items and for
        /// selected totals.
        /// </summary>
        int normalExtractedCount { get; }
        int deletedExtractedCount { get; }
        int normalTotalSelectedCount { get; }
        int deletedTotalSelectedCount { get; }
        int totalAvailableCount { get; }
        AssistantAttribute ReplaceConfig(EmulatorSet p0);
    }
}

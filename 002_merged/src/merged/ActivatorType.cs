using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using norbera.presenter;
using norbera.presenter.DataViewModels;

namespace merged
{
    /// <summary>
    /// Registers this layout through ComponentStream; the meaning of the four arguments is set by
    /// that attribute, so change them only together with it.
    /// </summary>
    [ComponentStream(1, true, false, 0)]
    sealed class ActivatorType : FileLayout
    {
        public ActivatorType()
        {
        }

        public override string FormatMenuItem => WindowSite.FormatMenuItem(16661);
        public override string SelectSolution => WindowSite.FormatMenuItem(74070);
        public override string JoinMemory => FormatMenuItem;
        protected override DVMTagAttribute[] RebuildDialog => new DVMTagAttribute[]
        {
            StreamAttribute.FormatMenuItem(typeof(BrowserHistory))
        };

        /// <summary>
        /// Writes the given view models to one file under ReduceActivity, creating the folder first
        /// if needed.
        /// </summary>
        public override void AddNetwork(DataViewModel[] a)
        {
            if (!Directory.Exists(ReduceActivity))
            {
                DirectoryInfo i = Directory.CreateDirectory(ReduceActivity);
            }
            // Items that are not BrowserHistory become null in the selection rather than being
            // dropped; the result flag is ignored.
            bool flag = ComponentResolver.FormatMenuItem(Path.Combine(ReduceActivity, WindowSite.FormatMenuItem(74101)), SelectionTable.FormatMenuItem(Enumerable.Select<DataViewModel, BrowserHistory>((IEnumerable<DataViewModel>)a, (Func<DataViewModel, BrowserHistory>)(type => type as BrowserHistory))), System.Text.Encoding.UTF8);
        }
    }
}

/*
 * A mutable holder of two flags, two strings and a string-keyed OutlineTable dictionary, with no
 * behavior.
 */
using System.Collections.Generic;
using AppKit;

using norbera.presenter.DataViewModels;

namespace merged
{
    public sealed class DeploymentStack
    {
        public bool urlInitialized;
        public bool userDataHandle;
        public string childOutput;
        public string idHandle;
        public Dictionary<string, OutlineTable> managerAvailable;
    }
}

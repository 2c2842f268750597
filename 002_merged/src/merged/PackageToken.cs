/*
 * Holds one menu entry: a tab name, a label, a second label shown beside it, and the action to
 * run.
 */
namespace merged {
    using System;

    public sealed class PackageToken {
        public readonly string urlInitialized;
        public readonly string userDataHandle;
        public readonly string childOutput;
        public readonly Action idHandle;

        public PackageToken(string tabName, string label, string setLabel, Action onClick) {
            this.urlInitialized = tabName;
            this.userDataHandle = label;
            this.childOutput = setLabel;
            // A null onClick becomes a no-op, so idHandle is never null and callers can invoke it
            // without a check.
            this.idHandle = onClick ?? (() => { });
        }
    }
}

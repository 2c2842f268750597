/*
 * Registers a plugin site with the base ServerStack and exposes the name held by the ControlScope
 * it was given. The constructor stores its arguments, then hands a new PackageSite to
 * base.SortSolution. The site lists FileVM and DirectoryVM as its types, yet counts zero items and
 * yields none, and its event is updated without locks.
 */
using System;
using System.Collections.Generic;
using Ionic.Zip;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Microsoft.CSharp.RuntimeBinder;
using System.Collections;
using System.Threading;
using norbera.presenter;
using norbera.presenter.DataViewModels;

namespace merged
{
    public sealed class AspectProvider : ServerStack
    {
        public readonly string keywordsID;
        public readonly ControlScope Resolver;
        public readonly DriveProvider serviceToken;

        public bool aborted = false;

        /// <summary>
        /// LineService.keywordsID and true go to the base constructor before the body runs, and the
        /// name argument is stored in keywordsID.
        /// </summary>
        public AspectProvider(ControlScope resolver, DriveProvider serviceToken, string name) : base(LineService.keywordsID, true)
        {
            this.Resolver = resolver;
            this.serviceToken = serviceToken;
            this.keywordsID = name;

            base.SortSolution(new PackageSite(), null, null, IconHelper.keywordsID);
        }

        private sealed class PackageSite : PluginDesigner
        {
            private PaneEditor _actions;
            private bool ExtensionExtractor;

            private static PaneEditor idMap;

            public PackageSite()
            {
                if (idMap == null)
                {
                    // The delegate is built once and cached in the static idMap, so every
                    // PackageSite starts with the same non-null handler, which forwards to the
                    // static CopyAssembly overload with an empty body.
                    idMap = (completed, dvm) => AspectProvider.PackageSite.CopyAssembly(completed, dvm);
                }
                _actions = idMap;
            }

            public event PaneEditor SearchToolbox
            {
                add
                {
                    PaneEditor actions2;
                    PaneEditor actions = this._actions;
                    // Lock-free add: the handler is combined with the value last read and swapped
                    // in only if _actions still holds that value; otherwise CompareExchange
                    // returns the newer value and the loop retries, so a concurrent subscription
                    // is not lost.
                    do
                    {
                        actions2 = actions;
                        actions = Interlocked.CompareExchange(ref this._actions, (PaneEditor)Delegate.Combine(actions2, value), actions);
                    }
                    while (actions != actions2);
                }
                remove
                {
                    PaneEditor actions2;
                    PaneEditor actions = this._actions;
                    do
                    {
                        actions2 = actions;
                        // The remove accessor uses the same retry loop with Delegate.Remove;
                        // removing a handler that was never added leaves the list unchanged.
                        actions = Interlocked.CompareExchange(ref this._actions, (PaneEditor)Delegate.Remove(actions2, value), actions);
                    }
                    while (actions != actions2);
                }
            }

            public int DisposeDevice(DVMTagAttribute srcFile)
            {
                return 0;
            }
            public IEnumerable<DataViewModel> BatchBuildBookmark(DVMTagAttribute srcFile)
            {
                yield break;
            }
            public IEnumerable<Type> PublishDockingPane => new Type[] { typeof(FileVM), typeof(DirectoryVM) };
            public void CopyAssembly()
            {
                // One-shot guard: the first call sets ExtensionExtractor, and later calls return
                // at once.
                if (ExtensionExtractor)
                {
                    return;
                }
                ExtensionExtractor = true;
            }
            private static void CopyAssembly(bool status, DVMTagAttribute searchFile)
            {
            }
        }

        /// <summary>
        /// Reads through to Resolver on each access, so it reflects the ControlScope's current
        /// nameID.
        /// </summary>
        public string SortSolution => Resolver.nameID;
    }
}

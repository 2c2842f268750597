/*
 * Acts as a base view that turns extracted items into UI updates and reports outcomes through
 * DetachWindow. SplitImage passes the items to CloseProcess and ToggleDockingPane on the calling
 * thread, then on the main thread calls IncreaseServer and reports with SelectSolution and a count
 * of zero. RebuildDialog(int, source) chooses between one item, a multi-item save or a message,
 * and posts the outcome to the main thread through a ToolbarService snapshot. The static
 * RebuildDialog loads the nib named by variableHandle and returns the first top-level object whose
 * description contains that name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using ObjCRuntime;
using AVFoundation;
using Foundation;
using System.Threading;
using norbera.presenter;

namespace merged
{
    public abstract class NodeContext<A, T1, T2> : NSView, FormStack, PageEventArgs
        where A : NSView, ServerTable<T1>
        where T1 : DataViewModel
    {
        #region Delegates

        /// <summary>
        /// Starts as a no-op rather than null, so removing every added handler leaves a callable
        /// delegate behind.
        /// </summary>
        private Action<bool> formatMenuItem = isEnabled => { };

        public object[] ConnectLine => new object[0];

        /// <summary>
        /// A no-op default, so DoExtract yields a callable delegate until something else is
        /// assigned.
        /// </summary>
        private Action doExtract = () => { };

        protected abstract bool ExtractDeployment { get; }

        #endregion

        #region NSView

        public NodeContext () : base()
        {
        }

        public NodeContext (IntPtr a) : base(a)
        {
        }

        [Export ("initWithCoder:")]
        public NodeContext (NSCoder a) : base(a)
        {
        }

        #endregion

        #region Region

        /// <summary>
        /// Serves as both the nib name and the match text for the static RebuildDialog; it stays
        /// empty unless a derived type assigns it.
        /// </summary>
        protected static string variableHandle = string.Empty;

        public static A RebuildDialog ()
        {
            var elements = new NSArray ();
            var isLoaded = NSBundle.MainBundle.LoadNibNamed (variableHandle, null, out elements);

            // Top-level objects are scanned in nib order and the first whose Description contains
            // the name wins; with no match the result is null, because A is a view type.
            for (nuint index = 0; index < elements.Count; index++) {
                var nsObjectHandle = elements.ValueAt (index);
                var addedObject = Runtime.GetNSObject (nsObjectHandle);

                if (addedObject.Description.Contains (variableHandle))
                    return Runtime.GetNSObject<A> (nsObjectHandle);
            }

            return default(A);
        }

        public event Action<bool> FormatMenuItem {
            add {
                // Lock-free add: the handler is combined with the current list and published with
                // CompareExchange, and the loop retries if another thread changed the field in
                // between, so no concurrent subscription is lost.
                Action<bool> oldHandler, newHandler;
                var currentHandler = formatMenuItem;
                do {
                    oldHandler = currentHandler;
                    newHandler = (Action<bool>)Delegate.Combine (oldHandler, value);
                    currentHandler = Interlocked.CompareExchange<Action<bool>> (ref formatMenuItem, newHandler, oldHandler);
                } while (currentHandler != oldHandler);
            }

            remove {
                // Uses the same retry loop as add but calls Delegate.Remove; removing a handler
                // that was never added leaves the list unchanged.
                Action<bool> oldHandler, newHandler;
                var currentHandler = formatMenuItem;
                do {
                    oldHandler = currentHandler;
                    newHandler = (Action<bool>)Delegate.Remove (oldHandler, value);
                    currentHandler = Interlocked.CompareExchange<Action<bool>> (ref formatMenuItem, newHandler, oldHandler);
                } while (currentHandler != oldHandler);
            }
        }

        #endregion

        #region Extract
        public Action DoExtract {
            protected get => doExtract;
            set => doExtract = value;
        }
        #endregion

        #region Metal
        private StubList attributes;

        public StubList sourceAttributes {
            get => attributes;
            set => attributes = value;
        }
        #endregion

        #region Extract

        public void SplitImage (IList<T1> elements)
        {
            // Both abstract hooks finish on the caller's thread before the main-thread work is
            // queued.
            CloseProcess (elements);
            ToggleDockingPane (elements);

            InvokeOnMainThread (() => {
                IncreaseServer ();
                // Reports isSucceeded false with the SelectSolution text and a count of 0.
                DetachWindow (false, SelectSolution, 0);
            });
        }

        protected abstract void ToggleDockingPane (IList<T1> elements);

        protected abstract string SelectSolution { get; }

        protected void RebuildDialog (int pages, IEnumerable<T2> source)
        {
            var toolbar = new ToolbarService (this, pages);

            var count = source.Count ();
            // Outcome by item count: one item goes to FormatAction, and more than one goes to
            // SavePage only when ExtractDeployment is true. Otherwise the message is
            // SelectSolution when pages is 0, or JoinMemory formatted with pages. Example: pages 3
            // with an empty source gives String.Format(JoinMemory, 3) with isEnabled false.
            if (count == 1) {
                FormatAction (source.Single ());
                toolbar.isEnabled = true;
            } else if (count > 1 && ExtractDeployment) {
                SavePage (source);
                toolbar.isEnabled = true;
            } else {
                toolbar.dictionary = toolbar.source == 0 ? SelectSolution : String.Format (JoinMemory, toolbar.source);
                toolbar.isEnabled = false;
            }

            // On the main thread this calls DetachWindow(isEnabled, dictionary, pages); on success
            // dictionary is still empty.
            InvokeOnMainThread (toolbar.FormatMenuItem);
        }

        protected abstract string JoinMemory { get; }

        protected abstract void CloseProcess (IList<T1> elements);

        protected abstract void SavePage (IEnumerable<T2> elements);

        protected abstract void DetachWindow (bool isSucceeded, string extractionDirectory, int count);

        /// <summary>
        /// Holds the chosen outcome so it can be handed to the main thread; its FormatMenuItem is
        /// the callback.
        /// </summary>
        private class ToolbarService
        {
            public NodeContext<A, T1, T2> variableHandle;
            public bool isEnabled;

            public string dictionary;

            public int source;

            public ToolbarService (NodeContext<A, T1, T2> ClickCommand, int source)
            {
                variableHandle = ClickCommand;
                isEnabled = false;
                dictionary = string.Empty;
                this.source = source;
            }

            public void FormatMenuItem ()
            {
                variableHandle.DetachWindow (isEnabled, dictionary, source);
            }
        }

        #endregion

        protected abstract void FormatAction (T2 element);

        protected abstract void IncreaseServer ();
    }
}

/*
 * A view controller that loads the data of one view model type and hands it to its view. dataTag
 * is derived from T1 at construction, and SplitCommand accepts only that tag. EditProject sets the
 * view's attributes on the main thread, then blocks until BuilderToken's task finishes, and on
 * success passes the matching models to DisableIcon, which calls DeleteLine on the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppKit;
using CoreGraphics;
using Foundation;
using norbera.presenter;

namespace merged
{
    public partial class SolutionSite<A, T1> : NSViewController, DeploymentEditor, ServerResolver, EmulatorType where A : ReferenceLoader<T1> where T1 : DataViewModel
    {
        public AspectScope cul;
        private DeviceFactory showOverride;
        private readonly DVMTagAttribute dataTag;
        protected static string nextLine = "";

        private void HideGroup()
        {
            cul(null);
        }
        public SolutionSite(IntPtr handle) : base(handle)
        {
            // An empty callback, so cul can be invoked before DisableFunction supplies one.
            cul = delegate { };
            dataTag = AspectSite.ResolveTextFile(typeof(T1));
        }

        [Export("initWithCoder:")]
        public SolutionSite(NSCoder coder) : base(coder)
        {
            cul = delegate { };
            dataTag = AspectSite.ResolveTextFile(typeof(T1));
        }

        public DeviceFactory nativeShowOverride
        {
            get
            {
                return showOverride;
            }
            set
            {
                showOverride = value;
            }
        }

        public string ResolveTextFile
        {
            get
            {
                return SolutionSite<A, T1>.nextLine;
            }
        }

        public bool SplitCommand(DVMTagAttribute tag)
        {
            return tag == dataTag;
        }

        /// <summary>
        /// The callback is replaced on every call, before the UI change is queued.
        /// </summary>
        public virtual void DisableFunction(bool disable, AspectScope callback)
        {
            cul = callback;
            base.InvokeOnMainThread(delegate
            {
                View.SetDisabled(disable);
            });
        }

        public void EditProject(DockingPaneList dh)
        {
            base.InvokeOnMainThread(delegate
            {
                ((View as ConfigToken)).sourceAttributes = dh.attributes;
            });
            // The continuation checks the task's status itself, so a canceled or faulted load
            // skips DisableIcon instead of throwing at Wait. Wait keeps the caller blocked until
            // the continuation has run.
            BuilderToken.ResolveTextFile(dh, dataTag).ContinueWith(delegate (Task<int> task)
            {
                if (!task.IsCanceled && !task.IsFaulted)
                {
                    DisableIcon(dh.UncheckPlugin(dataTag));
                }
            }).Wait();
        }

        /// <summary>
        /// Cast&lt;T1&gt; throws InvalidCastException if any model is not a T1. The list is built
        /// inside the main-thread delegate.
        /// </summary>
        protected virtual void DisableIcon(IEnumerable<DataViewModel> switch1)
        {
            A view = default(A);
            base.InvokeOnMainThread(delegate
            {
                view = ViewToolbar();
                view.DeleteLine(switch1.Cast<T1>().ToList());
            });
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using ObjCRuntime;
using Foundation;
using norbera.presenter;

namespace merged
{
    public partial class Toolbox<A, T1> : NSViewController, ToolboxProvider, DeviceCollection, ProjectQueue
        where A : ServerTable<T1>
        where T1 : DataViewModel
    {
        #region Delegates
        /// <summary>
        /// Starts as a no-op; IncreaseServer replaces it with the caller's callback.
        /// </summary>
        public ControlTable formatMenuItem = _ => { };

        public DeploymentToken nativeShowOverride { get; set; }
        #endregion

        #region NSViewController

        public Toolbox (IntPtr handle) : base(handle)
        {
            // The tag comes from the view-model type T1; ConnectLine compares against it and
            // CheckPage passes it on.
            dvmTagAttribute = StreamAttribute.FormatMenuItem (typeof (T1));
        }

        [Export ("initWithCoder:")]
        public Toolbox (NSCoder coder) : base(coder)
        {
            dvmTagAttribute = StreamAttribute.FormatMenuItem (typeof (T1));
        }

        #endregion

        #region Factory

        protected static string variableHandle = string.Empty;

        public string FormatMenuItem => variableHandle;

        #endregion

        #region Backing

        private readonly DVMTagAttribute dvmTagAttribute;

        #endregion

        #region Kernel

        public bool ConnectLine (DVMTagAttribute value)
        {
            // Uses the == operator of DVMTagAttribute, so the match follows that type's equality.
            return value == dvmTagAttribute;
        }

        #endregion

        #region Screen

        public virtual void IncreaseServer (bool isVisible, ControlTable precondition)
        {
            // The callback is stored first, then invoked with null on the main thread.
            formatMenuItem = precondition;
            InvokeOnMainThread (() => {
                formatMenuItem (null);
            });
        }

        #endregion

        #region Plugin

        public void CheckPage (DriveHelper directory)
        {
            InvokeOnMainThread (() => (View as PageEventArgs).sourceAttributes = directory.attributes);

            // Wait blocks the caller until the task and its continuation finish. Items are
            // forwarded only when the task completed normally, so a cancelled or faulted task
            // produces no update.
            MenuInvoker.FormatMenuItem (directory, dvmTagAttribute)
                .ContinueWith (task => {
                    if (!task.IsCanceled && !task.IsFaulted)
                        ClearMemory (directory.SelectXmlFile (dvmTagAttribute));
                }).Wait ();
        }

        protected virtual void ClearMemory (IEnumerable<DataViewModel> input)
        {
            InvokeOnMainThread (() => {
                // Each item is cast to T1 here, so an item of another type throws
                // InvalidCastException on the main thread.
                DeleteAddin ()
                .SplitImage (input.Select (data => (T1)data).ToList ());
            });
        }

        #endregion

        #region Importer

        /// <summary>
        /// The base version throws, so a subclass must return the view that receives the items.
        /// </summary>
        protected virtual A DeleteAddin ()
        {
            throw new NotImplementedException ();
        }

        #endregion
    }
}

/*
 * Drives a macOS view controller that shows a table of preview actions, a container view for
 * action output, and a loading label with a spinner. PublishDisk takes the lock, builds one row
 * per runnable action of a command, updates existing row objects in place, trims leftovers and
 * then reloads the table. It subscribes to the command's propStoreDisposed event so the rows are
 * rebuilt whenever it fires, and unsubscribes from the previous command when a new one arrives.
 * The container is emptied when the table delegate raises urlInitialized, when the command
 * changes, or before an action runs.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using AppKit;
using CoreGraphics;
using Foundation;
using norbera.presenter;
using TemplateDictionary = norbera.services.TemplateDictionary;

namespace merged
{
    [Register("PreviewTabController")]
    public sealed class PackageEditor : NSViewController, XmlFileSet, TemplateDictionary, IconHelper
    {
        /// <summary>
        /// Last loading state applied, so SetLoadingIndicatorState can skip repeating the same
        /// toggle.
        /// </summary>
        bool captionLength;
        CommandType dataList;
        /// <summary>
        /// The handler attached to dataList's propStoreDisposed, kept so it can be detached when
        /// the command changes.
        /// </summary>
        SolutionQueue eventQueue;
        public WindowOptions generatorID;
        private NSView parentPath;
        private NSTextField previousData;
        private NSProgressIndicator firstWindow;
        private NSTableView handlerInitialized;
        private PreviewActionDataSourceAttribute rootSyncObject = new PreviewActionDataSourceAttribute();
        private ConfigCollection previousManager = new ConfigCollection();
        /// <summary>
        /// Serializes PublishDisk, including the calls made by the event handler.
        /// </summary>
        object queueLock = new object();
        public PackageEditor(IntPtr a)
            : base(a)
        {
            RightScroll();
        }

        [Export("initWithCoder:")]
        public PackageEditor(NSCoder a)
            : base(a)
        {
            RightScroll();
        }

        /// <summary>
        /// Loads the nib whose name comes from MemoryDesigner.PublishResource(142324), from the
        /// main bundle.
        /// </summary>
        public PackageEditor()
            : base(MemoryDesigner.PublishResource(142324), NSBundle.MainBundle)
        {
            RightScroll();
        }

        private void RightScroll()
        {
        }

        public override void AwakeFromNib()
        {
            // Outlets are connected only from here on, so the table wiring cannot be done in the
            // constructors.
            base.AwakeFromNib();
            tblPreviewActions.DataSource = rootSyncObject;
            tblPreviewActions.Delegate = previousManager;
            // A urlInitialized event from the delegate empties the container.
            previousManager.urlInitialized += ReplaceVector;
        }

        void ReplaceVector()
        {
            foreach (NSView messagePanel in cvContainer.Subviews)
            {
                messagePanel.RemoveFromSuperview();
            }
        }

        void IconHelper.DisconnectMenu(NodeStream a, DialogSite b, bool d)
        {
            // The view is added to the container first, then DeploymentTree.IncreaseFile is given
            // both the view and the container.
            NSView strokeColor = a as NSView;
            cvContainer.AddSubview(strokeColor);
            DeploymentTree.IncreaseFile(strokeColor, cvContainer);
        }

        void IconHelper.LoadMenuItem(bool a, string b)
        {
            // Callers may be on any thread, so the UI update is marshalled to the main thread.
            InvokeOnMainThread((() => SetLoadingIndicatorState(a, b)));
        }

        private void SetLoadingIndicatorState(bool value, string status)
        {
            // The label is updated on every call, even when the state is unchanged. A null status
            // falls back to resource 18964.
            lblLoad.StringValue = status ?? MemoryDesigner.PublishResource(18964);
            if (captionLength == value)
            {
                return;
            }

            // While loading, the container is hidden and the spinner runs. When loading ends, the
            // table is re-enabled and takes focus.
            cvContainer.Hidden = value;
            if (!value)
            {
                tblPreviewActions.Enabled = true;
                tblPreviewActions.BecomeFirstResponder();
                pbLoad.StopAnimation(this);
            }
            else
            {
                pbLoad.StartAnimation(this);
            }

            captionLength = value;
        }

        public void PublishDisk(CommandType a, CancellationToken b)
        {
            // Cancellation is checked both before and after the lock, so a request cancelled while
            // it waited does no work.
            b.ThrowIfCancellationRequested();
            lock (queueLock)
            {
                b.ThrowIfCancellationRequested();
                bool shouldSelectFirstRow = false;
                if (a != dataList)
                {
                    if (dataList != null)
                    {
                        dataList.propStoreDisposed -= eventQueue;
                    }

                    // The handler re-runs PublishDisk with the dataList current at that moment and
                    // this call's token.
                    eventQueue = new SolutionQueue((_, __) => PublishDisk(dataList, b));
                    (dataList = a).propStoreDisposed += eventQueue;
                    // When the command has changed, the old selected row is not restored after the
                    // reload.
                    shouldSelectFirstRow = true;
                    SelectionTable.DeleteBitmap((Action)ReplaceVector);
                }

                List<ProcessEventArgs> list = new List<ProcessEventArgs>();
                // Actions are gathered for the command using generatorID, or
                // PathStream.UncheckEditor when generatorID is null, as the single window option.
                PathSet.UncheckEditor(a, delegate(OutlineAttribute action)
                {
                    // The first letter of the name is upper-cased, so "refresh" becomes "Refresh".
                    // Actions with a null outputEnabled get no row.
                    string text = char.ToUpper(action.descriptor.Named[0]) + action.descriptor.Named.Substring(1);
                    if (action.outputEnabled != null)
                    {
                        // Each row gets a 24×24 icon. idHandle is true only when exCount is -2.
                        // When exCount is 0 or less, the row has no callback. Otherwise, running
                        // the row clears the container and calls outputEnabled with resource
                        // 142345 and this controller.
                        list.Add(new ProcessEventArgs
                        {
                            urlInitialized = text,
                            childOutput = BackupSimpleTool.NativeToolbox.IncreaseFile(norbera.MethodStack.AddDomain(action.descriptor), new CGSize(24f, 24f)),
                            idHandle = action.exCount == -2,
                            userDataHandle = ((action.exCount <= 0) ? ((Action)null) : delegate
                            {
                                foreach (NSView messagePanel in cvContainer.Subviews)
                                {
                                    messagePanel.RemoveFromSuperview();
                                }

                                action.outputEnabled(MemoryDesigner.PublishResource(142345), this);
                            })
                        });
                    }
                }, new WindowOptions[] { generatorID ?? PathStream.UncheckEditor }, b);
                // Row objects are reused by index. For example, with 5 old rows and 3 new ones,
                // rows 0–2 are overwritten and RemoveRange(3, 2) drops the rest. With 2 old rows,
                // one new row is appended.
                for (int x = 0; x < list.Count; x++)
                {
                    ProcessEventArgs eventArgs = list[x];
                    ProcessEventArgs eventArgs2 = rootSyncObject.DisposeOutline((nint)x);
                    if (eventArgs2 != null)
                    {
                        eventArgs2.urlInitialized = eventArgs.urlInitialized;
                        eventArgs2.childOutput = eventArgs.childOutput;
                        eventArgs2.userDataHandle = eventArgs.userDataHandle;
                        eventArgs2.idHandle = eventArgs.idHandle;
                    }
                    else
                    {
                        rootSyncObject.JoinCommand(eventArgs);
                    }
                }

                if (rootSyncObject.urlInitialized.Count > list.Count)
                {
                    rootSyncObject.urlInitialized.RemoveRange(list.Count, rootSyncObject.urlInitialized.Count - list.Count);
                }

                // The selected index is read before ReloadData. It is reselected only when the
                // command is unchanged, with IgnoreSelection set on the delegate during the
                // SelectRow call.
                SelectionTable.DeleteBitmap(delegate
                {
                    nint selectedRow = tblPreviewActions.SelectedRow;
                    tblPreviewActions.ReloadData();
                    if (!shouldSelectFirstRow)
                    {
                        previousManager.IgnoreSelection = true;
                        tblPreviewActions.SelectRow(selectedRow, byExtendingSelection: false);
                        previousManager.IgnoreSelection = false;
                    }
                });
            }
        }

        /// <summary>
        /// Returns true for any argument.
        /// </summary>
        public bool OpenContext(DVMTagAttribute a)
        {
            return true;
        }

        public string EditOutline
        {
            get
            {
                return MemoryDesigner.PublishResource(142299);
            }
        }

        /// <summary>
        /// Casts the controller's View, which throws if the nib's view is not a StreamDesigner.
        /// </summary>
        public StreamDesigner outputEnabled
        {
            get
            {
                return (StreamDesigner)base.View;
            }
        }

        [Outlet]
        private NSView cvContainer
        {
            get
            {
                return parentPath;
            }

            set
            {
                parentPath = value;
            }
        }

        [Outlet]
        private NSTextField lblLoad
        {
            get
            {
                return previousData;
            }

            set
            {
                previousData = value;
            }
        }

        [Outlet]
        private NSProgressIndicator pbLoad
        {
            get
            {
                return firstWindow;
            }

            set
            {
                firstWindow = value;
            }
        }

        [Outlet]
        private NSTableView tblPreviewActions
        {
            get
            {
                return handlerInitialized;
            }

            set
            {
                handlerInitialized = value;
            }
        }

        /// <summary>
        /// Disposes each outlet and sets it to null. The null checks let repeated calls pass over
        /// outlets that are already released.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (cvContainer != null)
            {
                cvContainer.Dispose();
                cvContainer = null;
            }

            if (pbLoad != null)
            {
                pbLoad.Dispose();
                pbLoad = null;
            }

            if (lblLoad != null)
            {
                lblLoad.Dispose();
                lblLoad = null;
            }

            if (tblPreviewActions != null)
            {
                tblPreviewActions.Dispose();
                tblPreviewActions = null;
            }
        }
    }
}

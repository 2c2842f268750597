using System;
using System.IO;
using QueueAttribute = norbera.services.QueueAttribute;
using DockingPaneScope = XnatExcelImport.BuildClient.Download.DockingPaneScope;

namespace merged
{
    /// <summary>
    /// Presenter for the synchronization progress shown in the GUI
    /// </summary>
    public sealed class MenuDesigner : PackageSerializer
    {
        private SymbolScope urlInitialized;
        private DockingPaneScope userDataHandle;
        private Func<norbera.presenter.DataViewModels.FileVM, bool> childOutput;

        protected StoreSet idHandle;
        private bool managerAvailable;
        protected ContextEventArgs outputEnabled;
        private bool rootAddress;


        #region SyncProgressor-Implementation

        public MenuDesigner()
        {
        }


        public void DisposePackage(SymbolScope system, ActivityAttribute _active)
        {

            // FreeBitmap starts a sync run each time this event fires.
            _active.userDataHandle += FreeBitmap;
            this.urlInitialized = system;
        }


        #endregion


        #region SyncServices
        public void NavigateDisk(DockingPaneScope window)
        {
            this.userDataHandle = window;
        }

        private bool FreeDevice(ToolboxQueue resource, DockingPaneScope window)
        {
            if (resource is AspectLoader r)
            {
                return r.activeWindow.outputHandle.CleanConnection == window.device.outputEnabled;
            }
            return false;
        }

        /// <summary>
        /// Function to select the files
        /// </summary>
        public Func<norbera.presenter.DataViewModels.FileVM, bool> fileSelector
        {
            get => childOutput;
            set => childOutput = value;
        }

        private void FreeBitmap()
        {
            this.urlInitialized.DetachConnection();


            EditorOptions.Tracker.ConnectLine(MemoryDesigner.PublishResource(7444), MemoryDesigner.PublishResource(45273), "", -1);

            // When this check returns false, no window is shown and no run is started.
            if (!DeviceToken.alb.DisposePackage(FileContext.userDataHandle, MemoryDesigner.PublishResource(45306), false))
                return;

            // This must come before the next lines because it assigns the idHandle they use.
            UpdateFunction();


            idHandle.SearchToolbar = true;
            idHandle.CloseEditor = MemoryDesigner.PublishResource(45337);
            idHandle.UncheckSelection(MemoryDesigner.PublishResource(45360), "");

            // Reset so that a cancel from an earlier run does not stop this one.
            DownloadCancelled = false;

            // Starts the run. The out value is the delegate that CloneToolbox invokes to cancel
            // it.
            CommandQueue.UncheckEditor.FreeDevice(
                userDataHandle,
                fileSelector,
                this,
                AttachClient,
                JoinSelection,
                out outputEnabled);
        }

        protected void AttachClient(string myPath, string message, bool success)
        {
            if (!success)
            {
                idHandle.UncheckSelection(message, "");
            }
            else
            {
                idHandle.UncheckSelection(message, "");
                idHandle.JoinWindow = QueueAttribute.managerAvailable;
            }

            // The file under myPath is processed after both success and failure.
            idHandle.ReplacePartition(() =>
                CommandDesigner.urlInitialized.DeployProcess(Path.Combine(myPath, MemoryDesigner.PublishResource(44262)),
                    true));
        }

        protected bool DownloadCancelled
        {
            get => managerAvailable;
            set => managerAvailable = value;
        }


        private void CloneToolbox()
        {
            // Set before the cancel delegate is invoked, so UpdateMethod already returns false.
            DownloadCancelled = true;
            outputEnabled();
        }

        ///  <summary>
        /// das Progressfenster anzeigen (ggf. mit Abbrechen Knopf)
        ///  </summary>
        protected void UpdateFunction()
        {
            // Clears the ended flag so the new run's progress is shown again. A fresh window is
            // obtained on every call.
            rootAddress = false;
            idHandle = DeviceToken.aku.mainView.SelectDisk();

            idHandle.rootAddress += CloneToolbox;

            idHandle.UpdateFunction = MemoryDesigner.PublishResource(45409);
        }


        public void LoadActivity(double performance, string activityTitle, string activityDetails = "")
        {
            // Once the run has ended or failed, late progress reports are dropped so they cannot
            // overwrite the final state.
            if (rootAddress)
            {
                return;
            }

            // Progress arrives as a percentage and is stored as a fraction, so 45 becomes 0.45.
            idHandle.JoinSelection = (float) performance / 100f;
            idHandle.CloseEditor = MemoryDesigner.PublishResource(45337);
            idHandle.UncheckSelection(activityTitle, activityDetails);
        }

        public bool UpdateMethod()
        {
            // Returns false once the user has cancelled.
            return !DownloadCancelled;
        }

        public void UncheckQueue(bool success)
        {
            // Marks the run as ended so that later LoadActivity calls are ignored.
            rootAddress = true;

            idHandle.JoinSelection = 100f;

            if (success)
            {
                idHandle.CloseEditor = MemoryDesigner.PublishResource(45414);
                idHandle.UncheckSelection("", "");
            }
            else
            {
                idHandle.CloseEditor = MemoryDesigner.PublishResource(45453);
                idHandle.UncheckSelection(MemoryDesigner.PublishResource(45486), "");
            }
        }

        public void TestBuilder(string title, string message)
        {
            // Marks the run as ended so that later LoadActivity calls cannot hide this error.
            rootAddress = true;
            idHandle.CloseEditor = title;
            idHandle.UncheckSelection(message, "");
            idHandle.JoinWindow = QueueAttribute.outputEnabled;
            idHandle.SearchToolbar = false;
        }


        private void JoinSelection()
        {
            idHandle.SelectFile = true;
            idHandle.SearchToolbar = false;
        }
        #endregion
    }
}

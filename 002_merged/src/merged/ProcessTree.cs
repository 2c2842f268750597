/*
 * Runs a prompt through a ReferenceStack and turns the user's commands into opened links and
 * tracker reports. LoadActivity has to run first, because it stores the bar and connects its link
 * and column callbacks to NavigateDisk and OnCommand. TestBuilder asks the SelectionConverter for
 * an activity, an optional countdown and an identity. It then sets the continue control, starts a
 * one-second countdown timer and passes the activity to ChangeProcess. OnCommand maps each
 * FileTable value to a URL opener, a report label and, for some values, closing the bar with the
 * handled and succeeded flags set. DisposePackage wraps TestBuilder with an extra message step
 * when fkt() returns 2.
 */
using System;
using System.Web;
using QueueAttribute = norbera.services.QueueAttribute;
using ReferenceStack = norbera.services.ReferenceStack;

namespace merged {
    #pragma warning disable 0436
    public sealed partial class ProcessTree {
        /// <summary>
        /// Null until LoadActivity runs, and OnCommand and TestBuilder both use it without a null
        /// check.
        /// </summary>
        private ReferenceStack addressBar;
        /// <summary>
        /// TestBuilder resets both flags to false before ChangeProcess, and the closing cases of
        /// OnCommand set them back to true.
        /// </summary>
        private bool succeeded;
        private bool handled;
        private SelectionConverter identityProvider;
        /// <summary>
        /// Null means no countdown; the timer lowers it by one per tick, and urlInitialized is
        /// ignored while it is above zero.
        /// </summary>
        private int? pendingCount;
        /// <summary>
        /// Set through the Invoke out parameter in TestBuilder and again in the idToken case, then
        /// joined with host into the URL built in OnCommand.
        /// </summary>
        private string identity;
        private string host;

        public ProcessTree () {
        }

        private void NavigateDisk(string link) {
            ControlDictionary.QuoteBookmark(link);
        }

        /// <summary>
        /// Call this before TestBuilder, since it supplies the bar whose callbacks lead back into
        /// this class.
        /// </summary>
        public void LoadActivity(ReferenceStack type) {
            addressBar = type;
            addressBar.LinkAction = NavigateDisk;
            addressBar.ColumnAction = OnCommand;
        }

        private void OnCommand(FileTable type) {
            AssistantType.DiskHelper.CommandCollection opener = null;
            // Passed as the username argument of file, so every file case builds its link from
            // this fkt()-derived value.
            string extension = AssistantType.ConnectLine(AssistantType.fkt());

            string subdir;
            // Builds an opener from a fixed resource prefix followed by the given suffix.
            Action<string> web = s => {
                opener = AssistantType.urlPurchase.fls(MemoryDesigner.PublishResource(44995) + s);
            };
            // This default ignores both arguments. It is replaced below only when FormatMenuItem() returns
            // a document.
            Action<string, string> file = (username, path) => {
                opener = new AssistantType.DiskHelper.CommandCollection(s => AssistantType.uriList + s);
            };
            var doc = AssistantType.FormatMenuItem();
            if (doc != null) {
                // We can also read patch files entirely locally.
                string encodedPath = System.Web.HttpUtility.UrlEncode(doc.uriList);
                file = (username, path) => {
                    opener = AssistantType.urlPurchase.fls(MemoryDesigner.PublishResource(192721) + username + MemoryDesigner.PublishResource(44995) + path + MemoryDesigner.PublishResource(192754) + encodedPath);
                };
            }
            switch (type) {
            // Values not listed leave without reporting anything.
            default:
                return;
            case FileTable.userDataHandle:
                handled = succeeded = true;
                addressBar.Close();
                subdir = MemoryDesigner.PublishResource(191983);
                break;
            case FileTable.urlInitialized:
                // While the countdown is still above zero, the command is dropped and nothing is
                // reported; a null count compares false, so it goes ahead.
                if (pendingCount > 0) {
                    return;
                }
                handled = succeeded = true;
                addressBar.Close();
                subdir = MemoryDesigner.PublishResource(191983);
                break;
            // Asks the provider again, which refreshes identity; the bar closes only when Invoke
            // returns false, otherwise it stays open for another try. The activity and count it
            // returns are discarded.
            case FileTable.idToken:
                AssistantType.eig.ekl.BuildDisk(true, false);
                subdir = MemoryDesigner.PublishResource(191295);
                Activity activity;
                int? pending;
                if (!identityProvider.Invoke(out activity, out pending, out identity)) {
                    handled = true;
                    succeeded = true;
                    addressBar.Close();
                }
                break;
            case FileTable.childOutput:
                opener = AssistantType.urlPurchase.FormatMenuItem;
                subdir = MemoryDesigner.PublishResource(192000);
                break;
            case FileTable.idHandle:
                web(MemoryDesigner.PublishResource(75938));
                subdir = MemoryDesigner.PublishResource(192021);
                break;
            case FileTable.managerAvailable:
                web(MemoryDesigner.PublishResource(192040));
                subdir = MemoryDesigner.PublishResource(192057);
                break;
            case FileTable.outputEnabled:
                web(MemoryDesigner.PublishResource(192078));
                subdir = MemoryDesigner.PublishResource(192091);
                break;
            case FileTable.rootAddress:
                web(MemoryDesigner.PublishResource(192120));
                subdir = MemoryDesigner.PublishResource(192147);
                break;
            case FileTable.userDataLength:
                file(extension, MemoryDesigner.PublishResource(192040));
                subdir = MemoryDesigner.PublishResource(192170);
                break;
            case FileTable.parentReason:
                file(extension, MemoryDesigner.PublishResource(192078));
                subdir = MemoryDesigner.PublishResource(192203);
                break;
            case FileTable.queryHandle:
                file(extension, MemoryDesigner.PublishResource(192120));
                subdir = MemoryDesigner.PublishResource(192244);
                break;
            case FileTable.optionsInitialized:
                // Closes without setting handled or succeeded, so when TestBuilder falls back to
                // this case it returns false.
                addressBar.Close();
                subdir = MemoryDesigner.PublishResource(192279);
                break;
            }
            // The opener gets a prefix plus the URL-encoded identity and host joined by a
            // separator resource; cases that set no opener open nothing.
            if (opener != null) {
                string uri = MemoryDesigner.PublishResource(44951) + System.Web.HttpUtility.UrlEncode(identity + MemoryDesigner.PublishResource(22414) + host);
                ControlDictionary.QuoteBookmark(opener(uri));
            }
            // Every case that reaches this point reports its label, including cases that opened
            // nothing.
            ReportCommand(subdir);
        }

        private void ReportCommand(string browsingMode) {
            // Sends a fixed event resource with the chosen label, an empty string and -1 to the
            // tracker.
            EditorOptions.Tracker.ConnectLine(MemoryDesigner.PublishResource(192292), browsingMode, "", -1);
        }

        public bool TestBuilder(SelectionConverter idContext, string carrierSite, bool transitionMapping = true) {
            identityProvider = idContext;
            host = carrierSite;
            succeeded = true;

            Activity activity;
            // When the provider returns false, there is nothing to prompt for and the method
            // reports success at once.
            if (!idContext.Invoke(out activity, out pendingCount, out identity)) {
                return true;
            }

            ToolbarSettings timer = null;
            // With no countdown the control is enabled with the activity's continue text;
            // otherwise it is disabled and shows the formatted count.
            addressBar.EnableAssistant(!pendingCount.HasValue, !pendingCount.HasValue ? activity.continueButtonText : string.Format(MemoryDesigner.PublishResource(192313), pendingCount));

            // With pendingCount 3, the first three ticks show 3, 2 and 1 while counting down, and
            // the fourth tick sees 0, stops the timer and enables the control.
            timer = EditorOptions.ThreadHandler.DeleteBitmap(new ContextEventArgs(delegate () {
                if (pendingCount == 0) {
                    timer.DeleteBitmap();
                    addressBar.EnableAssistant(true, activity.continueButtonText);
                    return;
                }
                addressBar.EnableAssistant(false, string.Format(MemoryDesigner.PublishResource(192313), pendingCount));
                pendingCount = pendingCount - 1;
            }), 1000);
            // The timer starts only when a countdown exists.
            if (pendingCount.HasValue) {
                timer.QuoteBookmark();
            }

            EditorOptions.Tracker.CheckPage(MemoryDesigner.PublishResource(192350));
            succeeded = handled = false;

            // Make an initial attempt
            addressBar.ChangeProcess(activity);
            // If no command marked the run handled during ChangeProcess, the optionsInitialized
            // case closes the bar and succeeded stays false.
            if (!handled) {
                OnCommand(FileTable.optionsInitialized);
            }

            // Stop the authentication retry timer.
            timer.DeleteBitmap();

            // Passing false for transitionMapping forces a false result even after success.
            return succeeded && transitionMapping;
        }

        /// <summary>
        /// Returns false whenever the fkt() == 2 branch runs, even after the prompt is
        /// shown.
        /// </summary>
        public bool DisposePackage(SelectionConverter idType, string jsonView, bool transitionMapping = true) {
            var success = TestBuilder(idType, jsonView, transitionMapping);
            if (!success) {
                return success;
            }
            // This step is reached only after TestBuilder has returned true.
            if (AssistantType.fkt() == 2) {
                LineList adapter = EditorOptions.ShowMessageView;

                var request = new ActivityQueue() {
                    userDataHandle = MemoryDesigner.PublishResource(192371),
                    idHandle = MemoryDesigner.PublishResource(192472),
                    managerAvailable = new BitmapEditor[] {
                        new BitmapEditor(MemoryDesigner.PublishResource(26323), BitmapEditor.DockingPaneInvoker.urlInitialized, BitmapEditor.ToolboxContext.urlInitialized),
                        new BitmapEditor(MemoryDesigner.PublishResource(26330), BitmapEditor.DockingPaneInvoker.childOutput, BitmapEditor.ToolboxContext.userDataHandle),
                    },
                    childOutput = QueueAttribute.userDataHandle,
                };
                // OpenIdentitySetup is scheduled only when the message view returns 0.
                if (adapter.Invoke(request) == 0) {
                    EditorOptions.ThreadHandler.DisposeOutline(new ContextEventArgs(OpenIdentitySetup));
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs the userDataLength case, which builds the link with the file opener chosen in
        /// OnCommand.
        /// </summary>
        private void OpenIdentitySetup() {
            OnCommand(FileTable.userDataLength);
        }
    }
}

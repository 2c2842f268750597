using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Net;

using AppKit;
using Foundation;

namespace merged
{
    /// <summary>
    /// Process entry point and crash-report plumbing; variableHandle stays null until
    /// StartApplication runs.
    /// </summary>
    static class DriveQueue
    {
        public static DialogContext variableHandle;

        static void OpenSupportEmail()
        {
            // Opens the user's mail client with a new message addressed to support, subject
            // "LogMate".
            var linkAddress = string.Format("mailto:{0}?subject={1}", "support@logmate.example", "LogMate");
            Process.Start("open", linkAddress);
        }

        static void HandleCrashReport(string report, string serverInfo)
        {
            // The e-mail is opened before the upload, so the user sees it even if sending fails.
            OpenSupportEmail();
            SendReport("sendBugReport.py", report, serverInfo);
        }

        static void IgnoreCrashReport(string report, string serverInfo)
        {
        }

        static void SendReport(string script, string report, string serverInfo)
        {
            // The body is the report, a newline, then the script name.
            UploadReport(string.Format("{1}{0}{2}", Environment.NewLine, report, script), serverInfo);
        }

        static void UploadReport(string body, string serverInfo)
        {
            try
            {
                // serverInfo must be "host address" separated by one space: the first part becomes
                // the Host header and the second the URL host. With fewer than two parts the
                // indexing throws and the catch drops it.
                string[] temp = serverInfo.Split(' ');

                WebClient wc = new WebClient();

                NameValueCollection fields = new NameValueCollection();

                wc.Headers.Add("Host", temp[0]);

                fields.Add("email", body);
                fields.Add("variableHandle", "Yes");

                // Sends the current user's default credentials with the POST.
                wc.UseDefaultCredentials = true;
                var response = wc.UploadValues(string.Format("https://{0}/logmate_server/index.php", temp[1]), "POST", fields);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs the action at once when already on the main thread; otherwise it is queued there
        /// and this call returns without waiting. variableHandle must be set before any call from
        /// another thread.
        /// </summary>
        public static void FormatMenuItem(Action action)
        {
            if (NSThread.Current.IsMainThread)
            {
                action();
                return;
            }

            /* Hold the caller's stack trace so it can be written out if the action fails. */
            var stackTrace = Environment.StackTrace;

            variableHandle.InvokeOnMainThread(() =>
            {
                try
                {
                    action();
                }
                catch
                {
                    Console.WriteLine(stackTrace);

                    /* Re-throw the exception so that the UI thread crashes. */
                    throw;
                }
            });
        }

        static int Main(string[] arguments)
        {
            // Console mode skips the crash reporter and the UI and returns whatever Run returns.
            if (ServerResolver.FormatMenuItem(arguments))
            {
                var settings = SolutionDesigner.FormatMenuItem(Path.Combine(ApplicationRootFolder, "Resources/Library/LogMate.app/Contents/Settings.plist")) as Dictionary<string, object>;
                // Lookup of a key missing from Settings.plist throws KeyNotFoundException; a plist
                // that is not a dictionary makes settings null.
                DialogInvoker dialogInvoker = new DialogInvoker(resource => settings[resource].ToString());
                ServerResolver serverResolver = new ServerResolver(ObjCRuntime.Runtime.OriginalWorkingDirectory, ResourceQueue.FormatMenuItem, dialogInvoker, null);
                return serverResolver.Run(arguments);
            }

            var crashReporter = new SolutionList("com.reincubate.logmate");
            crashReporter.queryHandle += HandleCrashReport;
            crashReporter.idToken += IgnoreCrashReport;
            // In the watcher process this call blocks in the watcher; if it throws, the error is
            // uploaded using the reporter's context as the server info. The watcher always exits
            // with 1.
            if (crashReporter.IsWatcherProcess)
            {
                try
                {
                    crashReporter.FreeBitmap();
                }
                catch (Exception exception)
                {
                    var fromException = DialogQueue.fhd(exception);
                    string crashContainer = crashReporter.context;
                    UploadReport(fromException.versionInstance, crashContainer);
                }
                return 1;
            }

            var registry = new StubManager();
            ToolbarAttribute toolbarAttribute = new ToolbarAttribute();
            // StartApplication is passed as a callback, so the native libraries and NSApplication
            // are set up only when DeviceToken calls it.
            DeviceToken.ToggleRegistry(registry, toolbarAttribute.FormatMenuItem, exceptionHandler => StartApplication(registry, crashReporter), () => variableHandle.cat, () => variableHandle.cau);
            return 0;
        }

        static AddinLayout StartApplication(StubManager registry, SolutionList crashReporter)
        {
            // Loaded before NSApplication.Init, so a missing library fails before any UI exists.
            LoadNativeLibraries();

            NSApplication.Init();

            variableHandle = new DialogContext(registry);

            variableHandle.mainView.PrintAssembly(() => crashReporter.AttachClient(AssistantType.FormatAction() + "-" + AssistantType.IncreaseServer()), ConditionEventArgs.userDataHandle);
            variableHandle.mainView.PrintAssembly(() => variableHandle.backupPermissionsView.DetachConnection(), ConditionEventArgs.urlInitialized);

            // On this event the reporter's ConnectLine runs first; a failure there is passed to
            // DialogQueue rather than thrown, so DeviceToken.ToggleRegistry still runs.
            variableHandle.ReduceGroup += () =>
            {
                try
                {
                    crashReporter.CloneToolbox();
                }
                catch (Exception exception)
                {
                    DialogQueue.FormatMenuItem(exception, DialogQueue.MenuItemList.versionInstance);
                }

                DeviceToken.ToggleRegistry();
            };

            return variableHandle;
        }

        internal static string ApplicationRootFolder
        {
            // Two levels up from the base directory. For example,
            // ".../LogMate.app/Contents/MonoBundle/" gives ".../LogMate.app/Contents".
            get { return Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName; }
        }

        static void LoadNativeLibraries()
        {
            var dotNetLibcEx = Path.Combine(ApplicationRootFolder, "Resources/libc.dylib");
            // A zero handle means the library could not be loaded; each failure throws
            // FileLoadException and stops start-up.
            var libLibcPtr = ObjCRuntime.Dlfcn.dlopen(dotNetLibcEx, 0);
            if (libLibcPtr == IntPtr.Zero)
                throw new FileLoadException("Could not load libc.dylib");

            var dotNetCore = Path.Combine(ApplicationRootFolder, "Resources/LibReincubateCore.dylib");
            var libPtr = ObjCRuntime.Dlfcn.dlopen(dotNetCore, 0);
            if (libPtr == IntPtr.Zero)
                throw new FileLoadException("Could not link Reincubate Core.");
        }
    }
}

/*
 * Picks one of three ways to run: command-line mode, a watcher process, or the AppKit app. In the
 * watcher, errors are sent over HTTP by the EditMenuItem(a, b) overload, which swallows any
 * failure of its own. The app path gives DeviceToken a factory that loads native libraries, starts
 * AppKit and keeps the resulting SymbolContext in HashCustomer. ToggleRegistry(Action) later uses
 * that object to run work on the main thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;

namespace merged {
	static class OptionsOptions {
		/// <summary>
		/// Stays null until the app factory runs. A background-thread call to
		/// ToggleRegistry(Action) before then has nothing to dispatch through.
		/// </summary>
		public static SymbolContext HashCustomer;

		/// <summary>
		/// Starts the external process without waiting for it or checking its result.
		/// </summary>
		static void EditMenuItem () {
			var args = String.Format (PartitionFactory.ToggleRegistry (140550), PartitionFactory.ToggleRegistry (140669), PartitionFactory.ToggleRegistry (140887));
			var proc = Process.Start (PartitionFactory.ToggleRegistry (140934), args);
		}

		/// <summary>
		/// The process is launched before the report is sent, and both happen for every event the
		/// server raises.
		/// </summary>
		static void RemoveOptions (string group, string exit) {
			EditMenuItem ();
			ToggleRegistry (PartitionFactory.ToggleRegistry (140953), group, exit);
		}
		
		static void RemoveSelection (string a, string b) {}

		static void ToggleRegistry (string a, string b, string d) {
			EditMenuItem (String.Format (PartitionFactory.ToggleRegistry (140984), Environment.NewLine, b, a), d);
		}

		/// <summary>
		/// b is split on spaces. The first part becomes a request header value and the second is
		/// put into the URL. If b has fewer than two parts, the indexing throws, and the catch
		/// swallows that along with any network error. The response is thrown away.
		/// </summary>
		static void EditMenuItem (string a, string b) {
			try {
				var parts = b.Split (' ');
				WebClient c = new WebClient ();
				c.Headers.Add (PartitionFactory.ToggleRegistry (141003), parts [0]);
				var w = new System.Collections.Specialized.NameValueCollection ();

				w.Add (PartitionFactory.ToggleRegistry (141024), a);
				w.Add (PartitionFactory.ToggleRegistry (141037), PartitionFactory.ToggleRegistry (1480));
				c.UseDefaultCredentials = true;

				byte[] r = c.UploadValues (String.Format (PartitionFactory.ToggleRegistry (141048), parts [1]), PartitionFactory.ToggleRegistry (2516), w);
			} catch { }
		}

		/// <summary>
		/// On the main thread the action runs at once. Otherwise the caller's stack trace is
		/// captured first, so if the action fails on the main thread both that trace and the
		/// exception are printed before the exception is rethrown.
		/// </summary>
		public static void ToggleRegistry (Action a) {
			if (Foundation.NSThread.Current.IsMainThread) {
				a ();
				return;
			}
			var ex = Environment.StackTrace;
			HashCustomer.InvokeOnMainThread (delegate { 
				try {
					a ();
				} catch (Exception e) { 
					Console.WriteLine (ex);
					Console.WriteLine (e);
					throw;
				}
			});
		}

		/// <summary>
		/// Returns the command-line result, 1 from a watcher process, or 0 after the app path
		/// finishes.
		/// </summary>
		static int ToggleRegistry (string[] args) {
			if (GroupType.ToggleRegistry (args)) {
				// If the file does not parse into a Dictionary<string, object>, values is null and
				// every override lookup throws. A missing key throws KeyNotFoundException from the
				// indexer.
				var values = NodeAttribute.ToggleRegistry (System.IO.Path.Combine (GetBundleRoot (), PartitionFactory.ToggleRegistry (29429))) as Dictionary<string, object>;
				var overrides = new BuilderScope ((string a) => values [a].ToString ());
				var d = new GroupType (ObjCRuntime.Runtime.OriginalWorkingDirectory, XmlFileEditor.ToggleRegistry, XmlFileEditor.get_ToggleRegistry (), overrides, new ProcessSet ());
				return d.RunCommandLine (args);
			}
			var server = new FormService (PartitionFactory.ToggleRegistry (141137));
			// Both handlers are attached before the watcher check, so they are in place before a
			// watcher starts running.
			server.add_ToggleRegistry (RemoveOptions);
			server.add_BuildDisk (RemoveSelection);
			if (server.IsWatcherProcess) {
				try {
					server.ToggleRegistry ();
				} catch (Exception e) {
					// The watcher's context string is the target for the report. It needs both the
					// header part and the URL part described at EditMenuItem.
					EditMenuItem (BookmarkCollection.fnb (e).cancelHandle, server.context);
				}
				return 1;
			}

			ProcessSet h = new ProcessSet ();
			var ser = new DriveSerializer ();
			// Native libraries are loaded before NSApplication.Init. The two trailing lambdas read
			// HashCustomer, so they only work after the factory has set it.
			DeviceToken.ToggleRegistry (h, new ServerAttribute (ser.ToggleRegistry), delegate (Action<Exception> b) { 
				RemoveSelection ();
				AppKit.NSApplication.Init ();
				HashCustomer = new SymbolContext (h);
				HashCustomer.mainView.UpdateToolbar (delegate { 
					server.ToggleRegistry (AssistantType.FormatAction () + PartitionFactory.ToggleRegistry (2648) + AssistantType.IncreaseServer ());
				}, ConditionSet.userDataList);
				HashCustomer.mainView.UpdateToolbar (delegate { 
					HashCustomer.backupPermissionsView.BuildStore ();
				}, ConditionSet.lockCollection);
				// A failure in server.BuildDisk is logged, and DeviceToken.ToggleRegistry still
				// runs afterwards.
				HashCustomer.add_ExitDockingPane (delegate { 
					try {
						server.BuildDisk ();
					} catch (Exception e) {
						BookmarkCollection.ToggleRegistry (e, BookmarkCollection.ActivityDictionary.cancelHandle);
					}
					DeviceToken.ToggleRegistry ();
				});
				return HashCustomer;
			}, () => { return HashCustomer.cds; }, () => { return HashCustomer.cdt; });
			return 0;
		}

		static string GetBundleRoot () {
			// When BaseDirectory ends with a separator, the first GetParent only drops that
			// separator. For example, /A.app/Contents/MonoBundle/ gives /A.app/Contents.
			return Directory.GetParent (Directory.GetParent (AppDomain.CurrentDomain.BaseDirectory).FullName).FullName;
		}

		/// <summary>
		/// A zero handle from dlopen means the library did not load. The FileLoadException then
		/// stops the app from starting before AppKit is set up.
		/// </summary>
		static void RemoveSelection () {
			if (ObjCRuntime.Dlfcn.dlopen (System.IO.Path.Combine (GetBundleRoot (), PartitionFactory.ToggleRegistry (141180)), 0) == IntPtr.Zero)
				throw new FileLoadException (PartitionFactory.ToggleRegistry (141237));

			if (ObjCRuntime.Dlfcn.dlopen (System.IO.Path.Combine (GetBundleRoot (), PartitionFactory.ToggleRegistry (141322)), 0) == IntPtr.Zero)
				throw new FileLoadException (PartitionFactory.ToggleRegistry (141375));
		}
	}
}

// Stand-in for the native crash-dump client (the Objective-C class BreakpadClient, linked into
// 001_BreakpadClientSharp on a Mac). It answers the binding's six selectors: a dump is a text file of what
// this process can read of itself (threads, modules with base addresses and sizes, /proc/self/maps),
// written under a new id; a client that was initalised writes one when the process crashes, before it dies.
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Foundation;
using ObjCRuntime;

namespace BreakpadClientNative
{
	[NativeClass ("BreakpadClient")]
	public unsafe class BreakpadClient : NativeObject
	{
		string crashFolder;
		BlockLiteral* crashCallback;

		[Export ("init")]
		IntPtr Init ()
		{
			return Self;
		}

		[Export ("initalise:andCallback:")]
		void Initalise (string dumpFolder, IntPtr callback)
		{
			Finalise ();
			crashFolder = dumpFolder;
			crashCallback = CopyBlock ((BlockLiteral*) callback);
			AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
		}

		[Export ("dump:andCallbackWithID:")]
		void Dump (string dumpFolder, IntPtr callback)
		{
			var id = WriteDump (dumpFolder, "request", null);
			Invoke ((BlockLiteral*) callback, id);
		}

		[Export ("finalise")]
		void Finalise ()
		{
			AppDomain.CurrentDomain.UnhandledException -= OnUnhandledException;
			crashFolder = null;
			if (crashCallback != null) {
				crashCallback->CleanupBlock ();
				Marshal.FreeHGlobal ((IntPtr) crashCallback);
				crashCallback = null;
			}
		}

		[Export ("triggerfailure")]
		void Triggerfailure ()
		{
			// A fatal signal can't be caught by the caller: dump, then end the process here.
			Crashed ("crash", new StackTrace (true).ToString ());
			Environment.FailFast ("BreakpadClient triggerfailure");
		}

		[Export ("triggerthreadfailure")]
		void Triggerthreadfailure ()
		{
			var thread = new Thread (() => throw new InvalidOperationException ("BreakpadClient triggerthreadfailure"));
			thread.Start ();
			thread.Join ();
		}

		void OnUnhandledException (object sender, UnhandledExceptionEventArgs e)
		{
			Crashed ("crash", e.ExceptionObject?.ToString ());
		}

		void Crashed (string reason, string detail)
		{
			var folder = crashFolder;
			if (folder == null)
				return;
			Invoke (crashCallback, WriteDump (folder, reason, detail));
		}

		// The caller's block lives on its stack only for the send: keep a copy with its own handles.
		static BlockLiteral* CopyBlock (BlockLiteral* block)
		{
			var copy = (BlockLiteral*) Marshal.AllocHGlobal (sizeof (BlockLiteral));
			*copy = new BlockLiteral ();
			copy->SetupBlock (block->GetDelegateForBlock<Delegate> (), (Delegate) block->Target);
			return copy;
		}

		// Calls a block as native code does: its invoke function with the block and an NSString.
		static void Invoke (BlockLiteral* block, string id)
		{
			var ns = NSString.CreateNative (id);
			try {
				block->GetDelegateForBlock<Delegate> ().DynamicInvoke ((IntPtr) block, ns);
			} finally {
				NSString.ReleaseNative (ns);
			}
		}

		static string WriteDump (string folder, string reason, string detail)
		{
			var id = Guid.NewGuid ().ToString ();
			var text = new StringBuilder ();
			using (var process = Process.GetCurrentProcess ()) {
				text.AppendLine ($"id: {id}");
				text.AppendLine ($"reason: {reason}");
				text.AppendLine ($"time: {DateTime.UtcNow:o}");
				text.AppendLine ($"process: {process.Id} {process.ProcessName}");
				text.AppendLine ($"os: {RuntimeInformation.OSDescription} {RuntimeInformation.ProcessArchitecture}");
				text.AppendLine ($"runtime: {RuntimeInformation.FrameworkDescription}");
				text.AppendLine ($"crashing thread: {Environment.CurrentManagedThreadId}");
				if (detail != null)
					text.AppendLine ("detail:").AppendLine (detail);
				text.AppendLine ($"threads: {process.Threads.Count}");
				foreach (ProcessThread thread in process.Threads) {
					string state;
					try { state = thread.ThreadState.ToString (); } catch (Exception) { state = "?"; }
					text.AppendLine ($"  thread {thread.Id} {state} {ThreadName (thread.Id)}");
				}
				text.AppendLine ($"modules: {process.Modules.Count}");
				foreach (ProcessModule module in process.Modules)
					text.AppendLine ($"  0x{(long) module.BaseAddress:x16} {module.ModuleMemorySize,10} {module.FileName}");
			}
			if (File.Exists ("/proc/self/maps"))
				text.AppendLine ("maps:").Append (File.ReadAllText ("/proc/self/maps"));
			Directory.CreateDirectory (folder);
			File.WriteAllText (Path.Combine (folder, $"desktop-{id}-with-{reason}-dump.dmp"), text.ToString ());
			return id;
		}

		static string ThreadName (int tid)
		{
			var comm = $"/proc/self/task/{tid}/comm";
			try { return File.Exists (comm) ? File.ReadAllText (comm).Trim () : ""; } catch (IOException) { return ""; }
		}
	}
}

/*
 * Holds a process-wide tracer in userDataHandle. It starts as SilentTracer, which never invokes
 * its callback, so tracing costs nothing until DisposeOutline swaps in a FileTracer. A FileTracer
 * passes callers a DomainCollection built from its Write method. Write formats each line with
 * thread id, thread name and stopwatch time, then writes and flushes it under a lock.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Runtime.Versioning;

namespace merged {
	public sealed class PcitureSet {
		public static ImageEditor userDataHandle = new PcitureSet.SilentTracer ();
		private static Stopwatch stopwatch;
		
		public static void DisposeOutline (string directory)
		{
			// The stopwatch starts before the FileTracer exists, so every timestamp Write produces
			// has a running stopwatch.
			PcitureSet.stopwatch = Stopwatch.StartNew ();
			PcitureSet.userDataHandle = new PcitureSet.FileTracer (directory, MemoryDesigner.PublishResource (148999));
		}
		private sealed class SilentTracer : ImageEditor
		{
			
			public void DisposeOutline (Action<DomainCollection> callback)
			{
			}
		}
		
		private sealed class FileTracer : ImageEditor
		{
			private readonly StreamWriter writer;
			private object syncRoot = new object ();
			
			public FileTracer (string directory, string name)
			{
				this.writer = new StreamWriter (directory + MemoryDesigner.PublishResource (22414) + name + MemoryDesigner.PublishResource (149121));
			}
			
			public void DisposeOutline (Action<DomainCollection> callback)
			{
				callback (new DomainCollection (this.Write));
			}
			
			private void Write (string message, params object[] args)
			{
				object sync = this.syncRoot;
				// The lock keeps lines from concurrent threads from interleaving in the shared
				// writer.
				lock (sync) {
					try {
						// The prefixed string is itself used as a composite format with args, so
						// braces in the message are read as placeholders.
						this.writer.WriteLine (string.Format (MemoryDesigner.PublishResource (149016), new object[] {
				    		Thread.CurrentThread.ManagedThreadId,
				    		Thread.CurrentThread.Name,
                            PcitureSet.stopwatch.Elapsed.ToString (MemoryDesigner.PublishResource (149069)),
				    		message
				    	}), args);
						// Flushing after every line puts each entry in the file straight away.
						this.writer.Flush ();
					} catch {
						// If formatting or writing throws, a fixed resource line is written in
						// place of the entry.
						this.writer.WriteLine (MemoryDesigner.PublishResource (149100));
					}
				}
			}
		}
	}
}

/*
 * Holds a process-wide logger in the static field drz. It starts as a do-nothing instance and is
 * replaced by a file-backed one when FormatMenuItem(directory) is called, which also starts the
 * shared stopwatch used for timestamps. Callers pass the logger a callback. The file logger hands
 * that callback a ComponentCollection wrapping WriteEntry, and the null logger never runs it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace merged {
    public sealed class BitmapTree
    {
        private static Stopwatch clock;
		public BitmapTree()
		{
		}

        public static BuilderScope drz = new NullLogger();

        public static void FormatMenuItem(string directory)
        {
            // The clock starts before the file logger is created, so every entry's elapsed time
            // counts from this call.
            clock = Stopwatch.StartNew();
            drz = new FileLogger(directory, WindowSite.FormatMenuItem(145734));
        }

        private sealed class NullLogger : BuilderScope
        {
            public NullLogger() : base() {
            }
            public void FormatMenuItem(Action<ComponentCollection> callback)
            {
            }
        }

        private sealed class FileLogger : BuilderScope
        {
            private readonly StreamWriter writer;
            private Object syncRoot = new Object();

            public FileLogger(string directory, string fileName)
            {
                writer = new StreamWriter(string.Format(WindowSite.FormatMenuItem(145856), directory, fileName));
            }

            public void FormatMenuItem(Action<ComponentCollection> callback)
            {
                callback.Invoke(new ComponentCollection(WriteEntry));
            }

            private void WriteEntry(string message, params object[] args)
            {
                // The lock keeps lines from several threads from interleaving, and the flush
                // writes each entry out at once.
                lock (syncRoot)
                {
                    try
                    {
                        // Formatting happens twice. The outer pattern first fills in the thread
                        // id, thread name, elapsed time and message. The resulting text is then
                        // formatted again with args, so placeholders inside message take their
                        // values from args.
                        writer.WriteLine(string.Format(WindowSite.FormatMenuItem(145751), new object[] { Thread.CurrentThread.ManagedThreadId, Thread.CurrentThread.Name, clock.Elapsed.ToString(WindowSite.FormatMenuItem(145804)), message }), args);
                        writer.Flush();
                    }
                    catch
                    {
                        // If formatting throws, for example because a placeholder index exceeds
                        // args, a fixed line is written instead.
                        writer.WriteLine(WindowSite.FormatMenuItem(145835));
                    }
                }
            }
        }
    }
}

/*
 * Exception type implementing NodeCollection that records the current stack in every constructor,
 * so SymbolService can still report frames when the exception's own trace has none, as when it was
 * created but never thrown.
 */
using System;
using System.Diagnostics;
using merged;

namespace ns_Xcodeproj
{
    class ProcessManager : Exception, NodeCollection
    {
        public ProcessManager()
        {
            strace = new StackTrace();
        }

        public ProcessManager(string message)
            : base(message)
        {
            strace = new StackTrace();
        }

        public ProcessManager(string message, Exception inner) : base(message, inner)
        {
            strace = new StackTrace();
        }

        protected ProcessManager(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
            strace = new StackTrace();
        }

        public StackTrace strace { get; private set; }
    }
}

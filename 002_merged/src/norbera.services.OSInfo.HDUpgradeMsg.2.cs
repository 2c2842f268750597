using AppKit; using BreakpadClientSharp; using CoreGraphics; using Foundation; using norbera.presenter; using norbera.services; using Newtonsoft.Json; using System; using System.Collections.Generic; using System.Collections.Specialized; using System.ComponentModel; using System.Data; using System.Diagnostics; using System.Dynamic; using System.IO; using System.IO.Compression; using System.Linq; using System.Net.Http; using System.Net.Http.Headers; using System.Reflection; using System.Runtime.InteropServices; using System.Security.Authentication; using System.Security.Cryptography.X509Certificates; using System.Text; using System.Threading; using System.Threading.Tasks; using System.Web; using IconService = merged.IconService; namespace norbera.services {
using merged;
	internal interface StoreSerializer {
        void SplitCommand(IconService p0);
    }
	public interface ReferenceStack {
        void ChangeProcess(merged.Activity p0);
        void EnableAssistant(bool p0, string p1);
        System.Action<merged.FileTable> ColumnAction {
            set;
        }
        norbera.services.PcitureType<string> LinkAction {
            set;
        }
        void Close();
    }

	public interface SymbolStream<A> {
        void LoadActivity(System.Collections.Generic.IEnumerable<Builder<A>> p0);
        void UncheckQueue(global::AppKit.NSTableView p0);
    }
	internal enum PcitureDictionary : int {
        urlInitialized = 0,
        userDataHandle = 1,
    }
	public delegate T3 ProjectType<A, T1, T2, T3>(A a1, T1 a2, T2 a3);
	public enum PcitureLoader : int {
        urlInitialized = 0,
        userDataHandle = 1,
        childOutput = 2,
    }
	public interface QueueType {
        string PublishXmlFile(bool p0 = false);
        string ProcessOutline(string[] p0);
        bool cancelled {
            get;
        }
    }

	/// <summary>
	/// Member names match those in the other enums here, but each enum is its own type. Moving a
	/// value between them needs an int cast and only keeps its meaning while the numbering stays
	/// equal.
	/// </summary>
	internal enum StoreLoader : int {
        urlInitialized = 0,
        userDataHandle = 1,
        childOutput = 2,
        idHandle = 3,
        managerAvailable = 4,
        outputEnabled = 5,
        rootAddress = 6,
        userDataLength = 7,
        parentReason = 8,
        queryHandle = 9,
        idToken = 10,
        optionsInitialized = 11,
        logInstance = 12,
        dataList = 13,
        fontAvailable = 14,
        /// <summary>
        /// valuesLength is 15, the highest member, not the count of 16 members numbered 0 to 15.
        /// </summary>
        valuesLength = 15,
    }
	public delegate void ResourceDesigner<A, T1, T2>(A a1, T1 a2, T2 a3);
	public interface ResourceOptions {
        /// <summary>
        /// Takes a pending Task&lt;Stream&gt; instead of an opened stream, so callers can chain on
        /// a stream that is not ready yet.
        /// </summary>
        System.Threading.Tasks.Task<System.IO.Stream> IncreaseFile(System.Threading.Tasks.Task<System.IO.Stream> p0, int p1);
    }
	public enum StreamResolver : int {
        urlInitialized = 0,
        userDataHandle = 1,
    }
	public delegate void StubEditor<A, T1>(A a1, T1 a2);
	public enum QueueAttribute : int {
        urlInitialized = 0,
        userDataHandle = 1,
        childOutput = 2,
        idHandle = 3,
        managerAvailable = 4,
        outputEnabled = 5,
        rootAddress = 6,
        userDataLength = 7,
        parentReason = 8,
    }
	public interface ProjectResolver {
        string Udid {
            get;
        }
        System.Collections.Generic.List<string> DeleteBuilder {
            get;
        }
        void RebuildBuilder(System.IO.TextWriter p0, string p1);
    }
	/// <summary>
	/// callbackFiles defaults to null, so callers may omit it and invokers have to allow for no
	/// callback.
	/// </summary>
	public delegate void PcitureList(string source, System.Action<System.Collections.Generic.IEnumerable<string>> callbackFiles = null);
	public interface QueueSite<A> {
        CommandType DisposeOutline {
            get;
        }
        A info {
            get;
        }
    }
	public interface SolutionCollection {
        /// <summary>
        /// IncreaseFile goes from bytes to a string-keyed dictionary, and PublishResource goes the
        /// other way.
        /// </summary>
        System.Collections.Generic.IDictionary<string, object> IncreaseFile(byte[] p0);
        byte[] PublishResource(System.Collections.Generic.IDictionary<string, object> p0);
    }
	[Flags]
	internal enum ResourceTree : int {
        urlInitialized = 0,
        userDataHandle = 1,
        childOutput = 2,
        idHandle = 4,
        managerAvailable = 8,
        outputEnabled = 16,
        rootAddress = 32,
        /// <summary>
        /// userDataLength is 63, which is 1+2+4+8+16+32, so it is every other flag set at once.
        /// urlInitialized is 0, so HasFlag(urlInitialized) is true for any value.
        /// </summary>
        userDataLength = 63,
    }
	public delegate void PcitureType<A>(A a1);
	/// <summary>
	/// Target shape for a DLR CallSite. The site comes first, then the IronPython CodeContext, then
	/// eighteen untyped operands (p2 to p19). A site bound to another arity needs a different
	/// delegate.
	/// </summary>
	internal delegate object StreamEditor(System.Runtime.CompilerServices.CallSite p0, IronPython.Runtime.CodeContext p1, object p2, object p3, object p4, object p5, object p6, object p7, object p8, object p9, object p10, object p11, object p12, object p13, object p14, object p15, object p16, object p17, object p18, object p19);
	/// <summary>
	/// Pairs a bool call with a Current value, the same shape as IEnumerator without implementing
	/// it.
	/// </summary>
	internal interface QueueOptions {
        bool QuoteBookmark();
        byte[] Current {
            get;
        }
    }
}

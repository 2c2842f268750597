using System;
using System.Runtime.CompilerServices;
using Microsoft.Scripting.Hosting;
using IronPython.Hosting;
using IronPython.Runtime;
using IronPython.Runtime.Exceptions;
using ExifLib;
using System.Dynamic;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Collections;

namespace merged
{
	internal static partial class PackageSet
	{
	    /// <summary>
	    /// Data defaults to null when the caller omits it.
	    /// </summary>
	    delegate dynamic ProjectLoader(string url, IDictionary<string,object> data = null);
	    
	    /// <summary>
	    /// Holders for dynamic call sites. A CallSite caches its binding, so keeping one per static
	    /// field lets repeated calls skip rebinding. Each field stays null until assigned.
	    /// </summary>
	    static class StubHelper {
	        public static CallSite<Func<CallSite, object, string, object>> urlInitialized;
	        public static CallSite<Func<CallSite, object, object>> userDataHandle;
	        public static CallSite<Func<CallSite, object, string, object>> childOutput;
	        public static CallSite<Func<CallSite, ObjectOperations, object, object, object, object>> idHandle;
	        public static CallSite<Func<CallSite, object, object, object>> managerAvailable;
	        /// <summary>
	        /// This site's result is typed bool, unlike the object results of the other sites in
	        /// this holder.
	        /// </summary>
	        public static CallSite<Func<CallSite, object, bool>> outputEnabled;
	    }
	    
		/// <summary>
		/// Both sites share one signature, with a string-to-string delegate as the value.
		/// </summary>
		static class ProcessHelper {
		    public static CallSite<Action<CallSite, ObjectOperations, object, string, Func<string, string>>> urlInitialized;
		    public static CallSite<Action<CallSite, ObjectOperations, object, string, Func<string, string>>> userDataHandle;
		}

		/// <summary>
		/// Every site here takes ObjectOperations, a target object, a member name string and a
		/// value, and returns nothing. Only the value's type differs between fields.
		/// </summary>
		static class ProcessToken {
            public static CallSite<Action<CallSite, ObjectOperations, object, string, Func<string, IEnumerable<IList<object>>>>> urlInitialized;
            public static CallSite<Action<CallSite, ObjectOperations, object, string, Func<string, bool>>> userDataHandle;
            public static CallSite<Action<CallSite, ObjectOperations, object, string, string>> childOutput;
            public static CallSite<Action<CallSite, ObjectOperations, object, string, bool>> idHandle;
            public static CallSite<Action<CallSite, ObjectOperations, object, string, bool>> managerAvailable;
            public static CallSite<Action<CallSite, ObjectOperations, object, string, bool>> outputEnabled;
            public static CallSite<Action<CallSite, ObjectOperations, object, string, Func<object, object>>> rootAddress;
            public static CallSite<Action<CallSite, ObjectOperations, object, string, Func<object, bool, long>>> userDataLength;
		}
		
		static class ViewStream {
            public static CallSite<Action<CallSite, ObjectOperations, object, string, Func<object, object>>> urlInitialized;
		}
		
		/// <summary>
		/// urlInitialized takes a Type as its first argument, unlike the sites in the other
		/// holders. userDataHandle always yields a string.
		/// </summary>
		static class PcitureInvoker {
            public static CallSite<Func<CallSite, Type, object, object>> urlInitialized;
			public static CallSite<Func<CallSite, object, string>> userDataHandle;
			public static CallSite<Action<CallSite, ObjectOperations, object, string, Func<string, object>>> childOutput;
			public static CallSite<Action<CallSite, ObjectOperations, object, string, Func<object, string>>> idHandle;
			public static CallSite<Action<CallSite, ObjectOperations, object, string, Func<object, object>>> managerAvailable;
			public static CallSite<Action<CallSite, ObjectOperations, object, string, Func<object, object>>> outputEnabled;
			public static CallSite<Action<CallSite, ObjectOperations, object, string, Func<object, object>>> rootAddress;
		}
			/// <summary>
		/// The sites of the script logger: per level a bool conversion and an invoke of the
		/// logger, then the members NavigateDisk attaches to the filter object.
		/// </summary>
		static class PaneToken {
			public static CallSite<Func<CallSite, object, bool>> userDataLength;
			public static CallSite<Func<CallSite, object, bool>> queryHandle;
			public static CallSite<Func<CallSite, object, bool>> optionsInitialized;
			public static CallSite<Func<CallSite, object, bool>> dataList;
			public static CallSite<Func<CallSite, object, bool>> windowCount;
			public static CallSite<Func<CallSite, Func<string, string, string, object, PythonDictionary, bool>, string, string, string, object, PythonDictionary, object>> rootAddress;
			public static CallSite<Func<CallSite, Func<string, string, string, object, PythonDictionary, bool>, string, string, string, object, PythonDictionary, object>> parentReason;
			public static CallSite<Func<CallSite, Func<string, string, string, object, PythonDictionary, bool>, string, string, string, object, PythonDictionary, object>> idToken;
			public static CallSite<Func<CallSite, Func<string, string, string, object, PythonDictionary, bool>, string, string, string, object, PythonDictionary, object>> logInstance;
			public static CallSite<Func<CallSite, Func<string, string, string, object, PythonDictionary, bool>, string, string, string, object, PythonDictionary, object>> lastTimer;
			public static CallSite<Action<CallSite, ObjectOperations, object, string, MethodType>> previousFont;
			public static CallSite<Action<CallSite, ObjectOperations, object, string, PaneEventArgs>> previousWindow;
			public static CallSite<Action<CallSite, ObjectOperations, object, string, PaneEventArgs>> propStoreDisposed;
			public static CallSite<Action<CallSite, ObjectOperations, object, string, PaneEventArgs>> currentId;
			public static CallSite<Action<CallSite, ObjectOperations, object, string, PaneEventArgs>> childId;
			public static CallSite<Action<CallSite, ObjectOperations, object, string, PaneEventArgs>> activeLog;
		}

		/// <summary>
		/// The two sites GetPyBackupObject builds for each reader type DT.
		/// </summary>
		static class DiskProvider<DT> {
			public static CallSite<Func<CallSite, Type, string, string, object, IDictionary<string, object>, object>> urlInitialized;
			public static CallSite<Func<CallSite, Type, object, DiskQueue, ToolbarSite<DT>>> userDataHandle;
		}

		/// <summary>
		/// The script logger at a fixed level, and the logger itself (level first).
		/// </summary>
		delegate bool PaneEventArgs(string module_name, string message, object variables, PythonDictionary extra);
		delegate bool MethodType(string level, string module_name, string message, object variables, PythonDictionary extra);

		internal sealed partial class PackageScope {
			/// <summary>
			/// A marker the script-facing types carry (ControlList); nothing reads it.
			/// </summary>
			[AttributeUsage(AttributeTargets.Class)]
			internal sealed class BuilderProvider : Attribute {
			}
		}

		/// <summary>
		/// A script could not be loaded or run.
		/// </summary>
		sealed class NetworkLoader : Exception {
			public NetworkLoader(string message, Exception inner = null) : base(message, inner) { }
		}
	}
}

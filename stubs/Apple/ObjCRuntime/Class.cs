// Stand-in for ObjCRuntime.Class and Selector: names are interned to handles; a class name leads to
// the native stand-in type marked [NativeClass(name)] in any assembly the program loads.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ObjCRuntime
{
	public partial class Class : INativeObject
	{
		static readonly ConcurrentDictionary<string, IntPtr> handles = new ConcurrentDictionary<string, IntPtr> ();
		static readonly ConcurrentDictionary<IntPtr, string> names = new ConcurrentDictionary<IntPtr, string> ();
		static Dictionary<string, Type> nativeTypes;
		static int scannedAssemblies;

		public Class (string name) { Handle = GetHandle (name); }
		public Class (IntPtr handle) { Handle = handle; }
		public Class (Type type) { Handle = GetHandle (type); }

		public IntPtr Handle { get; }
		public string Name => names.TryGetValue (Handle, out var n) ? n : null;

		public static IntPtr GetHandle (string name)
		{
			return handles.GetOrAdd (name, n => {
				var h = Runtime.NewHandle () + 2;
				names [h] = n;
				return h;
			});
		}

		public static IntPtr GetHandle (Type type)
		{
			var reg = type.GetCustomAttribute<Foundation.RegisterAttribute> (false);
			return GetHandle (reg?.Name ?? type.Name);
		}

		public static string GetName (IntPtr handle) => names.TryGetValue (handle, out var n) ? n : null;

		/// <summary>The stand-in type of a native class, or null for a class that only managed code defines.</summary>
		public static Type NativeType (IntPtr classHandle)
		{
			var name = GetName (classHandle);
			if (name == null)
				return null;
			lock (handles) {
				var loaded = AppDomain.CurrentDomain.GetAssemblies ().Length;
				if (nativeTypes == null || (loaded != scannedAssemblies && !nativeTypes.ContainsKey (name))) {
					nativeTypes = ScanNativeTypes ();
					scannedAssemblies = AppDomain.CurrentDomain.GetAssemblies ().Length;
				}
				nativeTypes.TryGetValue (name, out var type);
				return type;
			}
		}

		static Dictionary<string, Type> ScanNativeTypes ()
		{
			var seen = new HashSet<string> ();
			var queue = new Queue<Assembly> (AppDomain.CurrentDomain.GetAssemblies ());
			var result = new Dictionary<string, Type> ();
			while (queue.Count > 0) {
				var asm = queue.Dequeue ();
				if (!seen.Add (asm.FullName) || asm.IsDynamic)
					continue;
				var name = asm.GetName ().Name;
				if (name.StartsWith ("System", StringComparison.Ordinal) || name.StartsWith ("Microsoft", StringComparison.Ordinal) || name == "mscorlib" || name == "netstandard")
					continue;
				foreach (var r in asm.GetReferencedAssemblies ()) {
					try { queue.Enqueue (Assembly.Load (r)); } catch { }
				}
				Type [] types;
				try { types = asm.GetTypes (); } catch (ReflectionTypeLoadException e) { types = e.Types.Where (t => t != null).ToArray (); }
				foreach (var t in types) {
					var attr = t.GetCustomAttribute<NativeClassAttribute> (false);
					if (attr != null)
						result [attr.Name] = t;
				}
			}
			return result;
		}
	}

	public partial class Selector : INativeObject
	{
		static readonly ConcurrentDictionary<string, IntPtr> handles = new ConcurrentDictionary<string, IntPtr> ();
		static readonly ConcurrentDictionary<IntPtr, string> names = new ConcurrentDictionary<IntPtr, string> ();

		public Selector (string name) { Handle = GetHandle (name); }
		public Selector (IntPtr handle) { Handle = handle; }

		public IntPtr Handle { get; }
		public string Name => GetName (Handle);

		public static IntPtr GetHandle (string name)
		{
			return handles.GetOrAdd (name, n => {
				var h = Runtime.NewHandle () + 3;
				names [h] = n;
				return h;
			});
		}

		public static Selector FromHandle (IntPtr handle) => new Selector (handle);
		public static Selector Register (IntPtr handle) => new Selector (handle);

		public static string GetName (IntPtr handle) => names.TryGetValue (handle, out var n) ? n : null;
	}
}

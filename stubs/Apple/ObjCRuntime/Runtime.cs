// Stand-in for the Objective-C runtime and Xamarin.Mac's ObjCRuntime.Runtime. There is no Objective-C
// runtime on Linux: objects are kept in a table of handles, and a message send finds the object behind
// a handle and runs the method that answers the selector: a managed override in the program's own
// classes first, else the native class's stand-in (a type marked [NativeClass("Name")]).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Foundation;

namespace ObjCRuntime
{
	public interface INativeObject
	{
		IntPtr Handle { get; }
	}

	/// <summary>Marks a stand-in for a native Objective-C class, found by Class.GetHandle(name).</summary>
	[AttributeUsage (AttributeTargets.Class)]
	public sealed class NativeClassAttribute : Attribute
	{
		public NativeClassAttribute (string name) { Name = name; }
		public string Name { get; }
	}

	public static partial class Runtime
	{
		public static readonly string OriginalWorkingDirectory = Environment.CurrentDirectory;

		// Handles step by 16; handle + 1 is the object's "super" handle (objc_super), handle + 2 a class.
		static long nextHandle = 0x10000;
		static readonly ConcurrentDictionary<IntPtr, NSObject> managed = new ConcurrentDictionary<IntPtr, NSObject> ();
		static readonly ConcurrentDictionary<IntPtr, object> natives = new ConcurrentDictionary<IntPtr, object> ();

		internal static IntPtr NewHandle () => (IntPtr) Interlocked.Add (ref nextHandle, 16);

		/// <summary>Allocates a handle for a managed object; makes its native peer when its class has a stand-in.</summary>
		public static IntPtr Alloc (NSObject obj, IntPtr classHandle)
		{
			var handle = NewHandle ();
			managed [handle] = obj;
			var type = Class.NativeType (classHandle);
			if (type != null)
				natives [handle] = CreatePeer (type, handle);
			return handle;
		}

		static object CreatePeer (Type type, IntPtr handle)
		{
			var peer = Activator.CreateInstance (type, true);
			if (peer is NativeObject n)
				n.Self = handle;
			return peer;
		}

		public static void RegisterNSObject (NSObject obj, IntPtr handle)
		{
			if (handle != IntPtr.Zero)
				managed [handle] = obj;
		}

		public static void UnregisterNSObject (IntPtr handle)
		{
			managed.TryRemove (handle, out _);
			natives.TryRemove (handle, out _);
		}

		/// <summary>Registers a plain (non-NSObject) value under a new handle, e.g. a native string.</summary>
		public static IntPtr RegisterNative (object value)
		{
			var handle = NewHandle ();
			natives [handle] = value;
			return handle;
		}

		public static object GetNative (IntPtr handle)
		{
			natives.TryGetValue (Strip (handle), out var v);
			return v;
		}

		public static void ReleaseNative (IntPtr handle) => natives.TryRemove (handle, out _);

		static IntPtr Strip (IntPtr handle) => (IntPtr) ((long) handle & ~0xFL);

		public static NSObject GetNSObject (IntPtr handle)
		{
			if (handle == IntPtr.Zero)
				return null;
			if (managed.TryGetValue (Strip (handle), out var obj))
				return obj;
			if (natives.TryGetValue (Strip (handle), out var value) && value is string s)
				return new NSString (s);
			return null;
		}

		public static T GetNSObject<T> (IntPtr handle) where T : NSObject
		{
			var obj = GetNSObject (handle);
			if (obj is T t || obj == null)
				return (T) obj;
			// A handle seen through another binding type: wrap it.
			var ctor = typeof (T).GetConstructor (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new [] { typeof (IntPtr) }, null);
			return ctor == null ? null : (T) ctor.Invoke (new object [] { handle });
		}

		public static T GetNSObject<T> (IntPtr handle, bool owns) where T : NSObject => GetNSObject<T> (handle);

		public static INativeObject GetINativeObject (IntPtr handle, bool owns) => GetNSObject (handle);

		public static T GetINativeObject<T> (IntPtr handle, bool owns) where T : class, INativeObject
			=> GetNSObject (handle) as T ?? (GetNative (handle) as T);

		/// <summary>The native peer (stand-in object) behind a handle, if any.</summary>
		public static object GetPeer (IntPtr handle)
		{
			natives.TryGetValue (Strip (handle), out var v);
			return v;
		}

		/// <summary>
		/// Sends a message. A send to handle + 1 (an object's SuperHandle) skips the managed overrides and
		/// goes to the native class. A send to nil returns the default value.
		/// </summary>
		public static object Send (IntPtr receiver, IntPtr selector, Type returnType, params object [] args)
		{
			if (receiver == IntPtr.Zero)
				return Default (returnType);
			var name = Selector.GetName (selector);
			var isSuper = ((long) receiver & 0xF) == 1;
			var handle = Strip (receiver);

			if (((long) receiver & 0xF) == 2)
				return SendToClass (receiver, name, returnType, args);

			if (!isSuper && managed.TryGetValue (handle, out var obj)) {
				var method = FindOverride (obj.GetType (), name);
				if (method != null)
					return Convert (method.Invoke (obj, ConvertArgs (method.GetParameters (), args)), returnType);
			}
			if (natives.TryGetValue (handle, out var peer)) {
				var method = FindExport (peer.GetType (), name);
				if (method != null)
					return Convert (method.Invoke (peer, ConvertArgs (method.GetParameters (), args)), returnType);
			}
			if (name == "init" || name == "retain" || name == "autorelease")
				return Convert (handle, returnType);
			if (name == "release" || name == "dealloc")
				return Default (returnType);
			if (name == "respondsToSelector:")
				return Convert (RespondsTo (handle, Selector.GetName ((IntPtr) args [0])), returnType);
			if (managed.ContainsKey (handle) && Class.NativeType (managed [handle].ClassHandle) == null)
				return Default (returnType);
			throw new ObjCException ($"unrecognized selector sent to instance: {name}");
		}

		public static bool RespondsTo (IntPtr handle, string name)
		{
			handle = Strip (handle);
			if (managed.TryGetValue (handle, out var obj) && FindOverride (obj.GetType (), name) != null)
				return true;
			return natives.TryGetValue (handle, out var peer) && FindExport (peer.GetType (), name) != null;
		}

		static object SendToClass (IntPtr classHandle, string name, Type returnType, object [] args)
		{
			var type = Class.NativeType (classHandle);
			if (name == "alloc" || name == "new") {
				if (type == null)
					return Default (returnType);
				var handle = NewHandle ();
				natives [handle] = CreatePeer (type, handle);
				return Convert (handle, returnType);
			}
			var method = type?.GetMethods (BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault (m => m.GetCustomAttribute<ExportAttribute> ()?.Selector == name);
			if (method == null)
				throw new ObjCException ($"unrecognized selector sent to class: {name}");
			return Convert (method.Invoke (null, ConvertArgs (method.GetParameters (), args)), returnType);
		}

		static readonly ConcurrentDictionary<(Type, string), MethodInfo> overrides = new ConcurrentDictionary<(Type, string), MethodInfo> ();

		/// <summary>A method of the program's own classes (not of a binding of a native class) that exports the selector.</summary>
		static MethodInfo FindOverride (Type type, string name)
		{
			return overrides.GetOrAdd ((type, name), key => {
				for (var t = key.Item1; t != null && t != typeof (object); t = t.BaseType) {
					if (IsWrapper (t))
						continue;
					foreach (var m in t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (ExportName (m) == name)
							return m;
						foreach (var p in t.GetProperties (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
							var export = p.GetCustomAttribute<ExportAttribute> ()?.Selector ?? BaseExport (p);
							if (export == null)
								continue;
							if (export == name && p.GetMethod != null)
								return p.GetMethod;
							if (p.SetMethod != null && name == "set" + char.ToUpperInvariant (export [0]) + export.Substring (1) + ":")
								return p.SetMethod;
						}
					}
				}
				return null;
			});
		}

		static string BaseExport (PropertyInfo p)
		{
			var getter = p.GetMethod?.GetBaseDefinition ();
			if (getter == null || getter.DeclaringType == p.DeclaringType)
				return null;
			return getter.DeclaringType.GetProperty (p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetCustomAttribute<ExportAttribute> ()?.Selector;
		}

		static string ExportName (MethodInfo m)
		{
			var export = m.GetCustomAttribute<ExportAttribute> ();
			if (export != null)
				return export.Selector;
			var baseDef = m.GetBaseDefinition ();
			if (baseDef != m)
				return baseDef.GetCustomAttribute<ExportAttribute> ()?.Selector;
			// A protocol member implemented from an interface.
			foreach (var i in m.DeclaringType.GetInterfaces ()) {
				var map = m.DeclaringType.GetInterfaceMap (i);
				var index = Array.IndexOf (map.TargetMethods, m);
				if (index >= 0 && map.InterfaceMethods [index].GetCustomAttribute<ExportAttribute> () is ExportAttribute e)
					return e.Selector;
			}
			return null;
		}

		static bool IsWrapper (Type t) => t.GetCustomAttribute<RegisterAttribute> (false)?.IsWrapper == true;

		static MethodInfo FindExport (Type type, string name)
		{
			return overrides.GetOrAdd ((type, "\0" + name), key => key.Item1
				.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault (m => m.GetCustomAttribute<ExportAttribute> ()?.Selector == name));
		}

		static object [] ConvertArgs (ParameterInfo [] parameters, object [] args)
		{
			var result = new object [parameters.Length];
			for (int i = 0; i < parameters.Length; i++)
				result [i] = i < args.Length ? ConvertArg (args [i], parameters [i].ParameterType) : Default (parameters [i].ParameterType);
			return result;
		}

		static unsafe object ConvertArg (object arg, Type to)
		{
			if (arg == null || to.IsInstanceOfType (arg))
				return arg;
			if (arg is IntPtr ptr) {
				if (to == typeof (string))
					return NSString.FromHandle (ptr);
				if (typeof (Delegate).IsAssignableFrom (to))
					return ptr == IntPtr.Zero ? null : ((BlockLiteral*) ptr)->Target;
				if (typeof (NSObject).IsAssignableFrom (to) || to.IsInterface) {
					var obj = GetNSObject (ptr);
					return to.IsInstanceOfType (obj) ? obj : (typeof (NSObject).IsAssignableFrom (to) ? GetNSObjectAs (ptr, to) : obj);
				}
				if (to == typeof (bool))
					return ptr != IntPtr.Zero;
				if (to == typeof (object))
					return (object) GetNSObject (ptr) ?? GetNative (ptr);
			}
			if (arg is NSObject o && to == typeof (IntPtr))
				return o.Handle;
			if (to == typeof (nfloat))
				return (nfloat) System.Convert.ToDouble (arg is nfloat f ? (double) f : arg);
			if (arg is nfloat nf)
				return System.Convert.ChangeType ((double) nf, to);
			if (to.IsEnum)
				return Enum.ToObject (to, System.Convert.ToInt64 (arg));
			if (to == typeof (nint))
				return (nint) System.Convert.ToInt64 (arg);
			if (to == typeof (nuint))
				return (nuint) System.Convert.ToUInt64 (arg);
			if (arg is nint ni)
				return System.Convert.ChangeType ((long) ni, to);
			if (arg is nuint nu)
				return System.Convert.ChangeType ((ulong) nu, to);
			if (arg is IConvertible && typeof (IConvertible).IsAssignableFrom (to))
				return System.Convert.ChangeType (arg, to);
			return arg;
		}

		static object GetNSObjectAs (IntPtr ptr, Type to)
		{
			var m = typeof (Runtime).GetMethod (nameof (GetNSObject), 1, new [] { typeof (IntPtr) }).MakeGenericMethod (to);
			return m.Invoke (null, new object [] { ptr });
		}

		static object Convert (object value, Type to)
		{
			if (to == null || to == typeof (void))
				return null;
			if (value == null)
				return Default (to);
			if (to.IsInstanceOfType (value))
				return value;
			if (to == typeof (IntPtr)) {
				switch (value) {
				case INativeObject n: return n.Handle;
				case string s: return NSString.CreateNative (s);
				case bool b: return b ? (IntPtr) 1 : IntPtr.Zero;
				case nint ni: return (IntPtr) ni;
				}
				return (IntPtr) System.Convert.ToInt64 (value);
			}
			return ConvertArg (value, to);
		}

		static object Default (Type t) => t == null || t == typeof (void) || !t.IsValueType ? null : Activator.CreateInstance (t);

		public static void ConnectMethod (MethodInfo method, Selector selector) { }
	}

	/// <summary>Base for the stand-ins of native classes: Self is the object's handle.</summary>
	public abstract class NativeObject
	{
		public IntPtr Self { get; internal set; }

		/// <summary>Sends a message from native code back to an object (a delegate, a data source, ...).</summary>
		protected static T Send<T> (IntPtr receiver, string selector, params object [] args)
			=> (T) Runtime.Send (receiver, Selector.GetHandle (selector), typeof (T), args);

		protected static void Send (IntPtr receiver, string selector, params object [] args)
			=> Runtime.Send (receiver, Selector.GetHandle (selector), typeof (void), args);

		protected static bool RespondsTo (IntPtr receiver, string selector) => Runtime.RespondsTo (receiver, selector);
	}

	public class ObjCException : Exception
	{
		public ObjCException (string message) : base (message) { }
	}
}

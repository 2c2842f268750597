// Stand-in for the native collection view library bound by 003_EVDANOR: helpers shared by its classes
// (messages to the program's objects, index paths, making the registered cell classes).
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using Foundation;
using ObjCRuntime;

namespace EVDANOR.Native
{
	public static class Native
	{
		public static T Send<T> (IntPtr receiver, string selector, params object [] args)
			=> (T) Runtime.Send (receiver, Selector.GetHandle (selector), typeof (T), args);

		public static void Send (IntPtr receiver, string selector, params object [] args)
			=> Runtime.Send (receiver, Selector.GetHandle (selector), typeof (void), args);

		/// <summary>
		/// True when the object answers the selector itself: an optional method of a protocol that
		/// the program's class leaves to its model base class ([Model]) is not implemented.
		/// </summary>
		public static bool Implements (IntPtr receiver, string selector)
		{
			if (receiver == IntPtr.Zero || !Runtime.RespondsTo (receiver, selector))
				return false;
			var obj = Runtime.GetNSObject (receiver);
			if (obj == null)
				return true;
			for (var t = obj.GetType (); t != null && t != typeof (NSObject); t = t.BaseType) {
				foreach (var m in t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (ExportOf (m) == selector)
						return t.GetCustomAttribute<ModelAttribute> (false) == null;
				}
			}
			return true;
		}

		static string ExportOf (MethodInfo m)
		{
			var export = m.GetCustomAttribute<ExportAttribute> () ?? m.GetBaseDefinition ().GetCustomAttribute<ExportAttribute> ();
			if (export != null)
				return export.Selector;
			foreach (var i in m.DeclaringType.GetInterfaces ()) {
				var map = m.DeclaringType.GetInterfaceMap (i);
				var index = Array.IndexOf (map.TargetMethods, m);
				if (index >= 0)
					return map.InterfaceMethods [index].GetCustomAttribute<ExportAttribute> ()?.Selector;
			}
			return null;
		}

		public static NSIndexPath IndexPath (long section, long item) => NSIndexPath.FromItemSection ((nint) item, (nint) section);

		public static (long section, long item) Key (NSIndexPath indexPath) => ((long) indexPath.Section, (long) indexPath.Item);

		public static IntPtr Alloc (string nativeClass) => Send<IntPtr> (Class.GetHandle (nativeClass), "alloc");

		static readonly ConcurrentDictionary<IntPtr, Type> managedTypes = new ConcurrentDictionary<IntPtr, Type> ();

		/// <summary>
		/// Makes an object of a registered class: the native object of nativeClass (the class that
		/// the registered one derives from), wrapped by the program's managed class when the
		/// registered class is one, as the runtime does when native code creates an instance.
		/// </summary>
		public static IntPtr Create (IntPtr registeredClass, string nativeClass)
		{
			var type = managedTypes.GetOrAdd (registeredClass, h => FindType (Class.GetName (h), nativeClass));
			var handle = Alloc (nativeClass);
			if (type == null)
				return handle;
			var ctor = type.GetConstructor (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new [] { typeof (IntPtr) }, null);
			if (ctor != null)
				return ((NSObject) ctor.Invoke (new object [] { handle })).Handle;
			Runtime.UnregisterNSObject (handle);
			return ((NSObject) Activator.CreateInstance (type, true)).Handle;
		}

		static Type FindType (string name, string nativeClass)
		{
			if (name == null)
				return null;
			return AppDomain.CurrentDomain.GetAssemblies ()
				.Where (a => !a.IsDynamic && !a.GetName ().Name.StartsWith ("System", StringComparison.Ordinal) && !a.GetName ().Name.StartsWith ("Microsoft", StringComparison.Ordinal))
				.SelectMany (a => { try { return a.GetTypes (); } catch (ReflectionTypeLoadException e) { return e.Types.Where (t => t != null).ToArray (); } })
				.Where (t => !t.IsAbstract && typeof (NSObject).IsAssignableFrom (t) && RegisteredName (t) == name)
				.OrderByDescending (t => DerivesFrom (t, nativeClass))
				.FirstOrDefault ();
		}

		static string RegisteredName (Type t) => t.GetCustomAttribute<RegisterAttribute> (false)?.Name ?? t.Name;

		static bool DerivesFrom (Type t, string nativeClass)
		{
			for (; t != null; t = t.BaseType)
				if (t.GetCustomAttribute<RegisterAttribute> (false)?.Name == nativeClass)
					return true;
			return false;
		}
	}
}

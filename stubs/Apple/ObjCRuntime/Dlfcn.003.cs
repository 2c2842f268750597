// Stand-in for Dlfcn.GetStringConstant: reads an NSString constant that a native library exports.
// The native stand-ins (types marked [NativeClass]) export theirs as static string fields marked
// [Field("symbol")]; the library handle is not needed to find them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Foundation;

namespace ObjCRuntime
{
	public static partial class Dlfcn
	{
		public static NSString GetStringConstant (IntPtr handle, string symbol)
		{
			var seen = new HashSet<string> ();
			var queue = new Queue<Assembly> (AppDomain.CurrentDomain.GetAssemblies ());
			while (queue.Count > 0) {
				var asm = queue.Dequeue ();
				var name = asm.GetName ().Name;
				if (asm.IsDynamic || !seen.Add (asm.FullName) || name.StartsWith ("System", StringComparison.Ordinal) || name.StartsWith ("Microsoft", StringComparison.Ordinal))
					continue;
				foreach (var r in asm.GetReferencedAssemblies ()) {
					try { queue.Enqueue (Assembly.Load (r)); } catch { }
				}
				Type [] types;
				try { types = asm.GetTypes (); } catch (ReflectionTypeLoadException e) { types = e.Types.Where (t => t != null).ToArray (); }
				foreach (var t in types.Where (t => t.GetCustomAttribute<NativeClassAttribute> (false) != null)) {
					var field = t.GetFields (BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
						.FirstOrDefault (f => f.GetCustomAttribute<FieldAttribute> ()?.SymbolName == symbol);
					if (field?.GetValue (null) is string value)
						return new NSString (value);
				}
			}
			return null;
		}
	}
}

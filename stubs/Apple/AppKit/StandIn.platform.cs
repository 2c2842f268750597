// Part of the AppKit stand-in: the class of a controller's window or view in its nib, where the controller
// reads it as a subclass under another name than Window or View (a getter that casts base.Window or base.View).
using System;
using System.Linq;
using System.Reflection;
using Foundation;

namespace AppKit
{
	static partial class StandIn
	{
		/// <summary>The window of a window controller's nib: of the class its code reads base.Window as, or NSWindow.</summary>
		internal static NSWindow MakeWindow (NSWindowController owner)
		{
			var declared = ReadAs (owner, "get_Window", typeof (NSWindow));
			return (declared == null ? null : MakeNibObject (declared) as NSWindow) ?? new NSWindow ();
		}

		/// <summary>The subclass of baseType that a getter-only property of the owner's classes reads the base getter as, or null.</summary>
		internal static Type ReadAs (NSObject owner, string getter, Type baseType)
		{
			return OwnTypes (owner.GetType ()).SelectMany (t => t.GetProperties (Members))
				.FirstOrDefault (p => !p.CanWrite && p.PropertyType != baseType && baseType.IsAssignableFrom (p.PropertyType) && Calls (p.GetMethod, getter))?.PropertyType;
		}

		/// <summary>Whether the method's body calls a method of that name (a call or callvirt to it).</summary>
		static bool Calls (MethodInfo method, string name)
		{
			var il = method?.GetMethodBody ()?.GetILAsByteArray ();
			if (il == null)
				return false;
			for (int i = 0; i + 4 < il.Length; i++) {
				if (il [i] != 0x28 && il [i] != 0x6F)
					continue;
				try {
					if (method.Module.ResolveMethod (BitConverter.ToInt32 (il, i + 1))?.Name == name)
						return true;
				} catch (Exception) {
				}
			}
			return false;
		}
	}
}

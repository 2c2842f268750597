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

		/// <summary>
		/// A view's menu in the nib (its menu outlet): of the class that the owner's code reads the outlet's
		/// menu as (outlet.Menu cast to a subclass of NSMenu), loaded as a nib object; none when no code does.
		/// </summary>
		internal static void MakeMenu (NSObject owner, PropertyInfo outlet, NSView view, int depth)
		{
			if (view.Menu != null)
				return;
			foreach (var method in OwnTypes (owner.GetType ()).SelectMany (t => t.GetMethods (Members).Concat (t.GetProperties (Members).Select (p => p.GetMethod)))) {
				var il = method?.GetMethodBody ()?.GetILAsByteArray ();
				for (int i = 0; il != null && i + 14 < il.Length; i++) {
					if ((il [i] != 0x28 && il [i] != 0x6F) || il [i + 5] != 0x6F || (il [i + 10] != 0x74 && il [i + 10] != 0x75))
						continue;
					try {
						if (method.Module != outlet.GetMethod.Module || BitConverter.ToInt32 (il, i + 1) != outlet.GetMethod.MetadataToken || method.Module.ResolveMethod (BitConverter.ToInt32 (il, i + 6)).Name != "get_Menu")
							continue;
						var type = method.Module.ResolveType (BitConverter.ToInt32 (il, i + 11));
						if (typeof (NSMenu).IsAssignableFrom (type) && MakeNibObject (type) is NSMenu menu) {
							view.Menu = menu;
							if (!LoadNib (menu, null, depth + 1))
								menu.AwakeFromNib ();
							return;
						}
					} catch (Exception) {
					}
				}
			}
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

// Part of the AppKit stand-in: how controls ask their delegates and data sources (a message send through
// the stand-in runtime, so both a typed delegate's overrides and a weak delegate's [Export] methods answer),
// how windows, sheets, alerts and panels are shown: printed to the terminal, and what loading a nib does
// here, where there are no nib files: each outlet gets a new object of its declared class (made as from an
// archive, through its NSCoder constructor), views are placed in the owner's view, then awakeFromNib is sent.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	static partial class StandIn
	{
		/// <summary>The answer of target to the selector, or fallback when there is no target or it doesn't answer.</summary>
		public static T Ask<T> (NSObject target, string selector, T fallback, params object [] args)
		{
			if (target == null || !Runtime.RespondsTo (target.Handle, selector))
				return fallback;
			return (T) Runtime.Send (target.Handle, Selector.GetHandle (selector), typeof (T), args);
		}

		public static bool Tell (NSObject target, string selector, params object [] args)
		{
			if (target == null || !Runtime.RespondsTo (target.Handle, selector))
				return false;
			Runtime.Send (target.Handle, Selector.GetHandle (selector), typeof (void), args);
			return true;
		}

		/// <summary>Sends a control's action to its target (when it answers), e.g. an [Action] method.</summary>
		public static void SendAction (Selector action, NSObject target, NSObject sender)
		{
			if (action != null && target != null && Runtime.RespondsTo (target.Handle, action.Name))
				Runtime.Send (target.Handle, action.Handle, typeof (void), sender);
		}

		/// <summary>Shows a window, sheet, alert, panel or menu: prints "[kind] text".</summary>
		public static void Show (string kind, string text)
		{
			Console.WriteLine ($"[{kind}] {text}");
		}
	
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		/// <summary>The program's own classes of an object, most derived first (Apple's classes have no outlets).</summary>
		static IEnumerable<Type> OwnTypes (Type type)
		{
			for (var t = type; t != null && t.Assembly != typeof (StandIn).Assembly; t = t.BaseType)
				yield return t;
		}

		/// <summary>The class that a controller's View property declares (a "new View" of a subclass), or NSView.</summary>
		internal static NSView MakeView (NSObject owner)
		{
			var declared = OwnTypes (owner.GetType ()).Select (t => t.GetProperty ("View", Members)?.PropertyType)
				.FirstOrDefault (t => t != null && typeof (NSView).IsAssignableFrom (t)) ?? ReadAs (owner, "get_View", typeof (NSView));
			return (declared == null ? null : MakeNibObject (declared) as NSView) ?? new NSView ();
		}

		static NSObject MakeNibObject (Type type)
		{
			if (type.IsAbstract || type.IsInterface || type.ContainsGenericParameters || !typeof (NSObject).IsAssignableFrom (type))
				return null;
			try {
				var ctor = type.GetConstructor (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new [] { typeof (NSCoder) }, null);
				if (ctor != null)
					return (NSObject) ctor.Invoke (new object [] { new NSCoder () });
				ctor = type.GetConstructor (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				return (NSObject) ctor?.Invoke (null);
			} catch (TargetInvocationException) {
				return null;
			}
		}

		/// <summary>Loads the owner's nib: fills its empty outlets, places their views in root and sends awakeFromNib. False when the owner has no outlets.</summary>
		internal static bool LoadNib (NSObject owner, NSView root, int depth = 0)
		{
			var made = new List<NSObject> ();
			var found = false;
			foreach (var t in OwnTypes (owner.GetType ())) {
				foreach (var p in t.GetProperties (Members)) {
					if (p.GetCustomAttribute<OutletAttribute> () == null || !p.CanRead || !p.CanWrite || p.GetIndexParameters ().Length > 0)
						continue;
					found = true;
					if (p.GetValue (owner) != null)
						continue;
					var obj = MakeNibObject (p.PropertyType);
					if (obj == null)
						continue;
					p.SetValue (owner, obj);
					made.Add (obj);
					if (obj is NSView shown)
						MakeMenu (owner, p, shown, depth);
					if (obj is NSView view && root != null)
						Place (view, root);
				}
			}
			foreach (var obj in made)
				if (depth < 3 && !LoadNib (obj, obj as NSView, depth + 1))
					obj.AwakeFromNib ();
			if (found)
				owner.AwakeFromNib ();
			return found;
		}

		/// <summary>Tables, text views and collection views sit in scroll views in a nib; a table has a column.</summary>
		static void Place (NSView view, NSView root)
		{
			if (view is NSTableView table && table.TableColumns ().Length == 0)
				table.AddColumn (new NSTableColumn (string.Empty));
			if (view is NSTableView || view is NSTextView || view is NSCollectionView) {
				var scroll = new NSScrollView (new CGRect (CGPoint.Empty, root.Frame.Size));
				scroll.DocumentView = view;
				root.AddSubview (scroll);
			} else
				root.AddSubview (view);
		}
	}
}

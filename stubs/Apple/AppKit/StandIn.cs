// Part of the AppKit stand-in: how controls ask their delegates and data sources (a message send through
// the stand-in runtime, so both a typed delegate's overrides and a weak delegate's [Export] methods answer),
// and how windows, sheets, alerts and panels are shown: printed to the terminal.
using System;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	static class StandIn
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
	}
}

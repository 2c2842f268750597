// Stand-in for AppKit.NSAlert: nobody answers an alert here. Shown, it prints "[alert] message" (with its
// informative text and buttons) and answers with its first button, as pressing Return does.
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;

namespace AppKit
{
	[Register ("NSAlert", true)]
	public partial class NSAlert : NSObject
	{
		readonly List<NSButton> buttons = new List<NSButton> ();

		public NSAlert () { }
		protected NSAlert (NSObjectFlag t) : base (t) { }
		protected internal NSAlert (IntPtr handle) : base (handle) { }

		public virtual string MessageText { get; set; } = string.Empty;
		public virtual string InformativeText { get; set; } = string.Empty;
		public virtual NSImage Icon { get; set; }
		public virtual NSView AccessoryView { get; set; }
		public virtual NSButton [] Buttons => buttons.ToArray ();
		public virtual NSWindow Window { get; } = new NSPanel ();

		public virtual NSButton AddButton (string title)
		{
			var button = new NSButton { Title = title, Tag = (nint) ((long) NSAlertButtonReturn.First + buttons.Count) };
			buttons.Add (button);
			return button;
		}

		void Print ()
		{
			var text = MessageText;
			if (!string.IsNullOrEmpty (InformativeText))
				text += " — " + InformativeText;
			var titles = buttons.Count == 0 ? new [] { "OK" } : buttons.Select (b => b.Title);
			StandIn.Show ("alert", text + " [" + string.Join (" | ", titles) + "]");
		}

		/// <summary>Prints the alert; answers NSAlertButtonReturn.First (the first button).</summary>
		public virtual nint RunModal ()
		{
			Print ();
			return (nint) (long) NSAlertButtonReturn.First;
		}

		public virtual nint RunSheetModal (NSWindow window) => RunModal ();

		public virtual void BeginSheet (NSWindow window) => Print ();

		public virtual void BeginSheet (NSWindow window, Action onEnded)
		{
			Print ();
			onEnded?.Invoke ();
		}

		public virtual void Layout () { }
	}
}

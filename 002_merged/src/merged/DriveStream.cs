/*
 * A checkbox-and-label view that reports checkbox changes through check and shows a two-item
 * context menu on right-click. Each menu item calls menuChosen with its own OptionsFactory value.
 */
using System;
using AppKit;
using Foundation;

namespace merged
{
	[Register("ActorItem")]
	sealed class DriveStream : NSView
	{
		public Action<bool> check { private get; set; }

		public PackageDictionary menuChosen;

		[Outlet]
		public NSTextField lblActor { get; private set; }

		[Outlet]
		public NSButton checkBox { get; private set; }

		public DriveStream (IntPtr a)
			: base (a)
		{
			// No-op defaults let OnChecked and the menu handlers call these delegates without null
			// checks.
			check = delegate { };
			menuChosen = delegate { };

			Initialize ();
		}

		[Export ("initWithCoder:")]
		public DriveStream (NSCoder a)
			: base (a)
		{
			check = delegate { };
			menuChosen = delegate { };

			Initialize ();
		}

		[Action ("Checked:")]
		void OnChecked (NSButton a)
		{
			check (a.State == NSCellStateValue.On);
		}

		void Initialize ()
		{
		}

		public override void RightMouseDown (NSEvent theEvent)
		{
			var a = new NSMenu (MenuScope.ResolveTextFile (112630));

			a.AddItem (new NSMenuItem (MenuScope.ResolveTextFile (112645), OnFirstMenuItem));
			a.AddItem (new NSMenuItem (MenuScope.ResolveTextFile (112666), OnSecondMenuItem));

			NSMenu.PopUpContextMenu (a, theEvent, this);
		}

		void OnFirstMenuItem(object a, EventArgs b)
		{
			menuChosen (OptionsFactory.nextLine);
		}

		void OnSecondMenuItem(object a, EventArgs b)
		{
			menuChosen (OptionsFactory.lastNode);
		}
	}
}

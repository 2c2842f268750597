/*
 * Base view for a list of view models that reacts to a loaded result set and to selections.
 * UnregisterOutline passes the items to two subclass hooks, then on the main thread opens the
 * context and reports an unhandled state with the LoadComponent message and count 0. PublishIcon
 * edits a single item, or passes several to DeleteDomain when SaveDeployment allows it, or
 * otherwise builds a message; it always reports through PublishDisk on the main thread.
 * HidePciture loads the nib named by messageToken and returns the first top-level object whose
 * description contains that token.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using AppKit;
using Foundation;
using ObjCRuntime;

using norbera.presenter;

namespace merged
{
	public abstract class LineLayout<A, T1, T2> : NSView, NodeStream, DialogEventArgs where A : NSView, VectorType<T1> where T1 : DataViewModel
	{
		public event System.Action<bool> currentId = delegate { };
		private System.Action extractAction = delegate { };

		DirectoryFactory attributes;

		public object[] AllocateEditor => new object[] { };

		public System.Action DoExtract
		{
			protected get => extractAction;
			set => extractAction = value;
		}

		public DirectoryFactory sourceAttributes { get => attributes; set => attributes = value; }

		public LineLayout() : base() { }

		public LineLayout(IntPtr handle) : base(handle) { }

		[Export("initWithCoder:")]
		public LineLayout(NSCoder coder) : base(coder) { }

		protected static string messageToken = string.Empty;

		public static A HidePciture()
		{
			NSArray objects = new NSArray();
			bool loaded = NSBundle.MainBundle.LoadNibNamed(messageToken, null, out objects);
			for (uint index = 0; index < objects.Count; index++)
			{
				var handle = objects.ValueAt(index);
				if (Runtime.GetNSObject(handle).Description.Contains(messageToken)) return Runtime.GetNSObject<A>(handle);
			}
			// Returns default, null for a view type, when no top-level object matches.
			return default;
		}

		protected abstract void PublishDisk(bool handled, string message, int count);

		protected abstract void EditOutline(T2 item);

		protected abstract void OpenContext();

		public void UnregisterOutline(IList<T1> items)
		{
			ResolveImage(items);
			JoinDrive(items);
			InvokeOnMainThread(delegate
			{
				ResetState();
			});
		}

		protected abstract void JoinDrive(IList<T1> items);

		protected abstract void ResolveImage(IList<T1> items);

		protected abstract void DeleteDomain(IEnumerable<T2> items);

		protected abstract string LoadComponent { get; }

		protected abstract string SaveDisk { get; }

		protected abstract bool SaveDeployment { get; }

		protected void PublishIcon(int count, IEnumerable<T2> items)
		{
			string message = string.Empty;
			bool handled = false;
			int itemCount = items.Count();
			if (itemCount == 1)
			{
				EditOutline(items.Single());
				handled = true;
			}
			else if (itemCount > 1 && SaveDeployment)
			{
				DeleteDomain(items);
				handled = true;
			}
			else
			{
				// For example, no single item and count 3 gives string.Format(SaveDisk, 3), while
				// count 0 gives LoadComponent.
				message = count == 0 ? LoadComponent : string.Format(SaveDisk, count);
				handled = false;
			}
			InvokeOnMainThread(delegate { PublishDisk(handled, message, count); });
		}

		private void ResetState()
		{
			OpenContext();
			PublishDisk(false, LoadComponent, 0);
		}
	}
}

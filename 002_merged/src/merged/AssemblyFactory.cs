/*
 * Shows one collection-view item whose image and name label come from a SelectionType represented
 * object. Setting RepresentedObject queues a load through RunWhenAwake, so nothing touches the
 * outlets until AwakeFromNib has run. A load shows the spinner, waits for CheckPage, and then goes
 * back to the main thread. There it sets the image, updates and sizes the name label, and sets the
 * click action. A mouse press and release inside the item runs that action, which dims the image
 * while ffw runs.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Foundation;

using AppKit;

namespace merged
{
	[Register ("AttachmentCollectionItemController")]
	public sealed class AssemblyFactory : NSCollectionViewItem
	{
		NSBox boxField;
		NSView boxViewField;
		NSImageView iconImageField;
		NSImageView imageField;
		NSProgressIndicator progressIndicatorField;

		/// <summary>
		/// Holds at most one deferred action and starts as a no-op, so AwakeFromNib can call it
		/// without a null check.
		/// </summary>
		Action pendingAction;
		readonly object syncRoot;

		/// <summary>
		/// Read and written only under syncRoot. Once true, RunWhenAwake runs actions at once
		/// instead of storing them.
		/// </summary>
		bool isAwake;
		bool isMouseDown;

		/// <summary>
		/// A no-op until an image has loaded, so clicking an item that is still loading does
		/// nothing.
		/// </summary>
		Action clickAction;

		public AssemblyFactory(IntPtr handle) : base(handle)
		{
			pendingAction = () => { };
			syncRoot = new object();

			clickAction = () => { };

			Initialize();
		}

		[Export ("initWithCoder:")]
		public AssemblyFactory(NSCoder coder) : base(coder)
		{
			pendingAction = () => { };
			syncRoot = new object();

			clickAction = () => { };

			Initialize();
		}

		[Outlet]
		NSBox box
		{
			get { return boxField; }
			set { boxField = value; }
		}

		[Outlet]
		NSView boxView
		{
			get { return boxViewField; }
			set { boxViewField = value; }
		}

		[Outlet]
		NSImageView iconImage
		{
			get { return iconImageField; }
			set { iconImageField = value; }
		}
		[Outlet]
		NSImageView image
		{
			get { return imageField; }
			set { imageField = value; }
		}

		[Outlet]
		NSProgressIndicator progressIndicator
		{
			get { return progressIndicatorField; }
			set { progressIndicatorField = value; }
		}

		/// <summary>
		/// Disposes each outlet that is set and clears its reference, so later null checks see it
		/// as gone.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (image != null)
			{
				image.Dispose();
				image = null;
			}
			if (iconImage != null)
			{
				iconImage.Dispose();
				iconImage = null;
			}
			if (progressIndicator != null)
			{
				progressIndicator.Dispose();
				progressIndicator = null;
			}
			if (boxView != null)
			{
				boxView.Dispose();
				boxView = null;
			}
			if (box != null)
			{
				box.Dispose();
				box = null;
			}
		}

		void Initialize()
		{
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			// The lock ensures a RunWhenAwake call on another thread either stores its action
			// before it is replayed here or sees isAwake and runs it itself.
			lock (syncRoot)
			{
				isAwake = true;
				pendingAction();
			}
		}

		void RunWhenAwake(Action action)
		{
			lock (syncRoot)
			{
				// Once awake, the action runs on the caller's thread while the lock is held.
				// Before that, a second call overwrites the first, so only the latest load
				// survives.
				if (isAwake)
				{
					action();
					return;
				}

				// This will replace the original commands
				pendingAction = action;
			}
		}

		#region Overrides

		public override bool AcceptsFirstResponder()
		{
			return true;
		}

		/// <summary>
		/// Only records the press and does not pass it to the base class.
		/// </summary>
		public override void MouseDown(NSEvent theEvent)
		{
			isMouseDown = true;
		}

		public override void MouseExited(NSEvent theEvent)
		{
			isMouseDown = false;

			base.MouseExited(theEvent);
		}

		/// <summary>
		/// Down then up runs clickAction and skips the base. Down, exit, then up falls through to
		/// base.MouseUp, because MouseExited cleared the flag.
		/// </summary>
		public override void MouseUp(NSEvent theEvent)
		{
			if (isMouseDown)
			{
				isMouseDown = false;
				clickAction();

				return;
			}

			base.MouseUp(theEvent);
		}

		#endregion

		void ShowProgress(bool visible)
		{
			// Hidden is set first and then read back, so the animation runs only while the
			// indicator is visible.
			progressIndicator.Hidden = !visible;
			if (progressIndicator.Hidden)
				progressIndicator.StopAnimation(this);
			else
				progressIndicator.StartAnimation(this);
		}

		void UpdateName(SelectionType selection)
		{
			// A QueueType item always shows dgq. For other items the name shows only when no image
			// loaded; the empty string then hides the label.
			if (selection.dgs is QueueType)
			{
				TvName.tvName.StringValue = selection.dgq;
			}
			else
			{
				TvName.tvName.StringValue = image.Image == null ? selection.dgq : "";
			}
			TvName.tvName.Hidden = string.IsNullOrWhiteSpace(TvName.tvName.StringValue);
			TvName.tvName.TextColor = selection.dgr;
		}

		public override NSObject RepresentedObject {
			get {
				return base.RepresentedObject;
			}
			set {
				// A null value is ignored and the previous object stays.
				if (value == null)
					return;

				base.RepresentedObject = value;

				var selection = value as SelectionType;
				// Items whose dgs is null are stored but never loaded.
				if (selection.dgs == null)
					return;

				RunWhenAwake(() => LoadImage(selection));
			}
		}

		void LoadImage(SelectionType selection)
		{
			ShowProgress(true);

			// The continuation can run off the main thread, so the view updates are sent back
			// through InvokeOnMainThread.
			selection.CheckPage().ContinueWith(t => InvokeOnMainThread(() => OnImageLoaded(selection, t)));
		}

		void OnImageLoaded(SelectionType selection, Task<NSImage> task)
		{
			ShowProgress(false);
			// task.Result throws here if CheckPage failed, which skips the name and click setup
			// below.
			image.Image = task.Result;
			UpdateName(selection);
			clickAction = () => Activate(selection);

			// Measures the label text within a 400 by 400 box. The width and height constraints
			// then take exactly that size.
			var size = TvName.tvName.AttributedStringValue.BoundingRectWithSize(new CoreGraphics.CGSize(400, 400), NSStringDrawingOptions.UsesLineFragmentOrigin);

			ResourceTree.FormatMenuItem(TvName.tvName, NSLayoutAttribute.Width).Constant = size.Width;
			ResourceTree.FormatMenuItem(TvName.tvName, NSLayoutAttribute.Height).Constant = size.Height;
			if (!TvName.tvName.Hidden)
			{
				// Only while the label shows, the bottom constraint tied to a ViewLoader gets the
				// text height as its constant.
				var constraint = TvName.Constraints.Where(x => x.FirstAttribute == NSLayoutAttribute.Bottom).Where(x => x.SecondItem is ViewLoader).FirstOrDefault();
				if (constraint != null)
				{
					constraint.Constant = size.Height;
				}
			}
		}

		void Activate(SelectionType selection)
		{
			ShowProgress(true);
			image.AlphaValue = 0.25f;

			// The spinner and full opacity come back once ffw finishes, whether it succeeded or
			// failed.
			selection.ffw().ContinueWith(t => InvokeOnMainThread(() =>
			{
				ShowProgress(false);
				image.AlphaValue = 1;
			}));
		}

		#region TEMPORARY -------------------------------------------------------------

		/// <summary>
		/// Throws InvalidCastException if the item's view is not a StubContext.
		/// </summary>
		public StubContext TvName => (StubContext)View;

		#endregion
	}
}

using System;
using System.Threading;
using AppKit;
using Foundation;

namespace merged
{
	/// <summary>
	/// Written from its caller (the notes view, norbera.view.ActionQueue, which makes it the
	/// attachments grid's item prototype): one attachment tile, showing the name of the
	/// DirectoryHelper it represents in that helper's colour and, once read, its preview.
	/// </summary>
	public sealed class ProcessContext : NSCollectionViewItem
	{
		public ProcessContext () { }

		public ProcessContext (IntPtr handle) : base (handle) { }

		[Export ("initWithCoder:")]
		public ProcessContext (NSCoder coder) : base (coder) { }

		public override NSObject RepresentedObject {
			get { return base.RepresentedObject; }
			set {
				base.RepresentedObject = value;
				var tile = value as DirectoryHelper;
				if (tile == null)
					return;
				if (TextField != null) {
					TextField.StringValue = tile.Name ?? string.Empty;
					TextField.TextColor = tile.TextColor;
				}
				// The preview is read off the main thread and shown only if the tile still
				// represents the same attachment.
				tile.LoadImage (CancellationToken.None).ContinueWith (task => InvokeOnMainThread (() => {
					if (ImageView != null && RepresentedObject == tile && task.Status == System.Threading.Tasks.TaskStatus.RanToCompletion)
						ImageView.Image = task.Result;
				}));
			}
		}
	}
}

/*
 * Controller for a progress window. The title, the message text and the progress value are each
 * applied inside ResourceType.EditMenuItem callbacks. The action delegate receives
 * AspectCollection.userDataList when a title is set and AspectCollection.lockCollection when the
 * base DisconnectFunction event fires. Close runs AttachStore through the same callback path.
 */
using System;
using AppKit;
using Foundation;
using merged;

namespace OblaBex.RoomPlan.MacUI
{
	[Register("SDKUpdateViewController")]
	public sealed class ViewSet : AddinTable, ResourceQueue
	{
		private NSProgressIndicator _progressUpdate;
		private NSTextField _txtMessage;

		#region Constructors

		// Called when created from unmanaged code
		public ViewSet(IntPtr handle) : base(handle)
		{
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public ViewSet(NSCoder coder) : base(coder)
		{
		}

		public ViewSet() : base(PartitionFactory.ToggleRegistry(1917))
		{
		}
		#endregion

		#region Override Methods

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			// ClosePath invokes action directly, so action must be set before this event fires.
			this.DisconnectFunction += ClosePath;
		}

		#endregion

		#region Public Properties

		public bool EnableFile
		{
			get
			{
				return false;
			}
		}

		public Action<AspectCollection> action { private get; set; }

		public new OptionsAttribute Window
		{
			get { return (OptionsAttribute)base.Window; }
		}

		#endregion

		#region Outlets

		[Outlet]
		private NSProgressIndicator progressUpdate
		{
			get { return _progressUpdate; }
			set { _progressUpdate = value; }
		}

		[Outlet]
		private NSTextField txtMessage
		{
			get { return _txtMessage; }
			set { _txtMessage = value; }
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Disposes and clears the two outlets; each is null-checked, so a repeat call does nothing
		/// further.
		/// </summary>
		private void ReleaseOutlets()
		{
			if (txtMessage != null)
			{
				txtMessage.Dispose();
				txtMessage = null;
			}

			if (progressUpdate != null)
			{
				progressUpdate.Dispose();
				progressUpdate = null;
			}
		}

		private void ClosePath()
		{
			 action(AspectCollection.lockCollection);
		}

		private void UnregisterClient()
		{
			AttachStore();
		}

		public void ToggleRegistry(string title)
		{
			ResourceType.EditMenuItem(delegate
			{
				this.Window.Title = title;
				action(AspectCollection.userDataList);
			});
			// InsertActivator runs from the caller, outside the callback that sets the title and
			// notifies action.
			InsertActivator();
		}

		public void ConnectPath(string message)
		{
			ResourceType.EditMenuItem(delegate
			{
				this.txtMessage.StringValue = message;
			});
		}

		private void CreateGroup(float percentDone)
		{
			// Negative percent means displays a progress spinner.
			this.progressUpdate.Indeterminate = percentDone < 0.0f;
			if (!this.progressUpdate.Indeterminate)
                this.progressUpdate.DoubleValue = (double)(percentDone * 100f);
		}

		public void Close()
		{
			ResourceType.EditMenuItem(UnregisterClient);
		}

		/// <summary>
		/// Sets the progress.
		/// </summary>
		/// <param name="progress">A value from 0 to 1. Negative values mean to show a spinner rather than progress.</param>
		public void ConnectPath(float progress)
		{
			ResourceType.EditMenuItem(() => this.CreateGroup(progress));
		}

		#endregion
	}
}

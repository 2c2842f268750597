/*
 * Adds toggled audio playback to the line layout view. BatchBuildOptions either starts playing an
 * item, or stops the current one and, if that same item was chosen again, ends there. StartPlaying
 * gets a file path and a disposable resource from the item, plays the file with AVAudioPlayer, and
 * records the item as current. Setting IsPlaying to false runs stopAction, which disposes that
 * resource and then replaces itself with a no-op.
 */
using System;
using System.Linq;
using AppKit;
using Foundation;
using AVFoundation;
using norbera.presenter;


namespace merged
{
	public abstract partial class FunctionManager<A, T1, T2> : LineLayout<A, T1, T2> where A : AppKit.NSView, VectorType<T1> where T1 : norbera.presenter.DataViewModel
	{
		AVAudioPlayer audioPlayer;
		bool playing;
		System.Action stopAction;
		ActivatorInvoker currentItem;

		/// <summary>
		/// Every false assignment invokes stopAction, even a repeated one; because the delegate
		/// resets itself, the resource is disposed at most once.
		/// </summary>
		bool IsPlaying { get => playing; set { playing = value; if (!playing) stopAction.Invoke(); } }

		public FunctionManager() : base() => stopAction = delegate { };

		public FunctionManager(IntPtr handle) : base(handle) => stopAction = delegate { };

		[Export("initWithCoder:")]
		public FunctionManager(NSCoder coder) : base(coder) => stopAction = delegate { };

		void OnFinishedPlaying(object sender, EventArgs e)
		{
			IsPlaying = false;
			if (currentItem != null) currentItem.IsPlaying = false;
			ExitStore();
		}

		protected void BatchBuildOptions(ActivatorInvoker item)
		{
			try
			{
				if (IsPlaying)
				{
					this.StopPlaying();
					// Choosing the item that is already playing acts as a toggle, so playback
					// stays stopped.
					if (currentItem != null && currentItem == item)
					{
						currentItem = null;
						BuildSymbol();
						return;
					}
				}
				StartPlaying(item);
			}
			catch
			{
				// Any exception while toggling leaves the manager not playing and with no current
				// item.
				IsPlaying = false;
				currentItem = null;
			}
		}

		private void ShowError(Exception error)
		{
			var symbols = DialogQueue.FormatMenuItem(error);
			EditorOptions.ShowMessageView.Invoke(new DiskQueue(MemoryDesigner.PublishResource(146677), string.Join(Environment.NewLine, symbols.Select(symbol => symbol.variableHandle + MemoryDesigner.PublishResource(2567) + symbol.uriList)), null, null, null));
		}

		private void StartPlaying(ActivatorInvoker item)
		{
			string path;
			IDisposable resource;
			try
			{
				resource = item.BuildActivator(out path);
			}
			catch (Exception error)
			{
				ShowError(error);
				return;
			}
			stopAction = delegate
			{
				resource.Dispose();
				stopAction = delegate { };
			};
			var url = new NSUrl(path, false);
			audioPlayer = AVAudioPlayer.FromUrl(url);
			audioPlayer.FinishedPlaying += OnFinishedPlaying;
			if (!audioPlayer.PrepareToPlay() || !audioPlayer.Play())
			{
				ShowError(new InvalidOperationException(MemoryDesigner.PublishResource(146736)));
				return;
			}
			item.IsPlaying = true;
			currentItem = item;
			IsPlaying = true;

			IncreaseRegistry();
		}

		private void StopPlaying()
		{
			if (audioPlayer != null) audioPlayer.Stop();
			if (currentItem != null) currentItem.IsPlaying = false;
			IsPlaying = false;
			SelectMemory();
		}
	}
}

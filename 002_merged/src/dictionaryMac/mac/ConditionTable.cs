/*
 * Adds single-item audio playback with AVAudioPlayer to a table view. ReduceEmulator toggles
 * playback for an item, and StartPlayback gets a file path and a disposable source from that item.
 * Playback ends through StopPlayback or the player's finish event. Whenever Playing turns false,
 * its setter releases the source. Subclasses react through four empty hooks: ListCondition on
 * start, DisableFunction on stop, ViewEditor on finish, and LoadProject when the current item is
 * toggled off.
 */
using System;
using System.Linq;
using AppKit;
using AVFoundation;
using Foundation;
using merged;
using MenuScope = merged.MenuScope;
namespace dictionaryMac.mac
{
	/// <summary>
	/// This is an extended version of CommandCollection&lt;A,B,C&gt; that also uses an AVAudioPlayer in
	/// order to play audio items.
	/// </summary>
	public abstract class ConditionTable<A,T1,T2>: CommandCollection<A, T1,T2> where A: NSView, ReferenceLoader<T1> where T1: norbera.presenter.DataViewModel
	{
		AVAudioPlayer player;
		bool playing = false;
		/// <summary>
		/// Starts as a no-op, so setting Playing to false before any playback does nothing extra.
		/// </summary>
		Action releaseSource;
		ActionManager currentItem;

		public ConditionTable() : base()
		{
			releaseSource = new Action(() => {});
		}

		public ConditionTable(IntPtr handle) : base(handle)
		{
			releaseSource = new Action(() => {});
		}

		[Export("initWithCoder:")]
		public ConditionTable(NSCoder coder) : base(coder)
		{
			releaseSource = new Action(() => {});
		}

		/// <summary>
		/// Setting false runs releaseSource, while setting true leaves it untouched.
		/// </summary>
		bool Playing
		{
			get => playing; set
			{
				if (!(playing = value))
					releaseSource();
			}
		}

		/// <summary>
		/// Clears the play flag and the item's IsPlaying but keeps currentItem. A later click on
		/// that item therefore starts it again instead of stopping it.
		/// </summary>
		void OnFinishedPlaying(object sender, EventArgs e)
		{
			Playing = false;

			if (currentItem != null)
				currentItem.IsPlaying = false;

			ViewEditor();
		}

		protected virtual void ViewEditor()
		{
		}

		protected virtual void LoadProject()
		{
		}

		/// <summary>
		/// With A playing, passing A stops it and clears currentItem, and passing B stops A and
		/// then starts B. With nothing playing, the item simply starts. Any exception resets the
		/// flag and the current item.
		/// </summary>
		protected void ReduceEmulator(ActionManager item)
		{
			try
			{
				if (Playing)
				{
					StopPlayback(); if(currentItem != null && currentItem == item)
					{
						currentItem = null;
						LoadProject();
						return;
					}
				}

				StartPlayback(item);
			}
			catch
			{
				Playing = false;
				currentItem = null;
			}
		}

		/// <summary>
		/// Lists each detail as its nextLine, a looked-up separator and its lastNode, one per line,
		/// under a looked-up title.
		/// </summary>
		void ShowError(Exception error)
		{
			var details = NetworkEditor.ekq(error);
			TextFileInfo messages = IconStream.nextLine.message;
			string title = MenuScope.ResolveTextFile(114931);
			messages.ResolveTextFile(title, string.Join(Environment.NewLine,
				from i in details
					select i.nextLine+MenuScope.ResolveTextFile(2392)+i.lastNode));
		}

		void StartPlayback(ActionManager item)
		{
			IDisposable source;
			string path; try
			{
				source = item.SplitCommand(out path);
			}
			catch (Exception ex)
			{
				ShowError(ex);

				return;
			}
			// The closure disposes the source once and then replaces itself with a no-op, so later
			// Playing=false calls do not dispose it again.
			releaseSource = () =>
			{
				source.Dispose();
				releaseSource = () => {};
			};
			var url = new NSUrl(new NSString(path), false);
			player = AVAudioPlayer.FromUrl(url);
			player.FinishedPlaying += OnFinishedPlaying;

			// On failure the item is not marked as playing, and currentItem keeps its previous
			// value.
			if (!player.PrepareToPlay() || !player.Play())
			{
				ShowError(new InvalidOperationException(MenuScope.ResolveTextFile(114990)));

				return;
			}

			item.IsPlaying = true;
			currentItem = item;
			Playing = true;
			ListCondition();
		}

		protected virtual void ListCondition()
		{
		}

		/// <summary>
		/// Setting Playing to false here releases the source before DisableFunction runs.
		/// </summary>
		void StopPlayback()
		{
			if (player != null)
				player.Stop();

			if (currentItem != null)
				currentItem.IsPlaying = false;

			Playing = false;
			DisableFunction();
		}

		protected virtual void DisableFunction()
		{
		}
	}
}

/*
 * Drives a loading screen whose 24 image views act as step indicators: a repeating half-second
 * timer shows images 0 through progressStep and hides the rest. BuildDisk starts the timer either
 * looping the step on its own or leaving it to the Progress setter and stopping once it reaches
 * 24; RemoveDomain stops it early. progressImages is filled in AwakeFromNib, so IsHidden and the
 * timer depend on the nib having loaded.
 */
using System;
using System.Collections.Generic;
using Foundation;
using AppKit;

namespace merged
{
	[Register ("LoadingScreenController")]
	public sealed class VectorLayout : NSViewController
	{
		List<NSImageView> progressImages;
		NSTimer animationTimer;

		int progressStep;

		public VectorLayout (IntPtr handle) : base(handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public VectorLayout (NSCoder coder) : base(coder)
		{
			Initialize ();
		}

		public VectorLayout () :  base(PartitionFactory.ToggleRegistry(145675), NSBundle.MainBundle)
		{
			Initialize ();
		}

		void Initialize()
		{	
		}

		//strongly typed view accessor
		public new QueueTree View {
			// The cast throws if the loaded view is not a QueueTree.
			get {
				return (QueueTree)base.View;
			}
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

			CollectProgressImages ();
		}

		void CollectProgressImages()
		{
			// List order decides lighting order: progress1 is index 0 and lights first, progress24
			// is index 23 and lights last.
			progressImages = new List<NSImageView> ();
			progressImages.Add (progress1);
			progressImages.Add (progress2);
			progressImages.Add (progress3);
			progressImages.Add (progress4);
			progressImages.Add (progress5);
			progressImages.Add (progress6);
			progressImages.Add (progress7);
			progressImages.Add (progress8);
			progressImages.Add (progress9);
			progressImages.Add (progress10);
			progressImages.Add (progress11);
			progressImages.Add (progress12);
			progressImages.Add (progress13);
			progressImages.Add (progress14);
			progressImages.Add (progress15);
			progressImages.Add (progress16);
			progressImages.Add (progress17);
			progressImages.Add (progress18);
			progressImages.Add (progress19);
			progressImages.Add (progress20);
			progressImages.Add (progress21);
			progressImages.Add (progress22);
			progressImages.Add (progress23);
			progressImages.Add (progress24);
		}

		public bool IsHidden {
			set {
				View.Hidden = value;
				// Showing the view again does not reveal the images; they come back at the next
				// timer tick.
				if (value) {
					foreach (var image in progressImages) {
						image.Hidden = true;
					}
				}
			}
		}

		public string ProgressText {
			set {
				lblProgress.StringValue = value;
			}
		}

		public double Progress {
			set {
				// Maps a 0–1 fraction onto a step, e.g. 0.5 gives 12, so images 0–12 show; 1.0
				// gives 24, which shows all and lets a non-restarting timer stop.
				progressStep = (int)Math.Floor (value * 24);
			}
		}

		public void RemoveDomain()
		{
			if (animationTimer == null)
				return;
			
			animationTimer.Invalidate ();
			// Clearing the field lets the next BuildDisk create a fresh timer.
			animationTimer = null;
		}

		public void BuildDisk(bool restart)
		{
			// While a timer is still valid the call does nothing, so it neither resets the step
			// nor switches mode.
			if (animationTimer != null) {
				if (animationTimer.IsValid) {
					return;
				}
			}
			progressStep = 0;

			AssemblyToken advance;
			// In looping mode the step runs 0 to 23 and wraps to 0, so the display grows to 24
			// images and then drops back to one.
			if (restart) {
				advance = () => {
					progressStep = (progressStep + 1) % 24;
				};
			} else {
				// In this mode only Progress moves the step; the timer ends on the tick after the
				// step equals 24.
				advance = () => {
					if (progressStep == 24) {
						RemoveDomain ();
					}
				};
			}

			// Refreshing before advancing means the full 24-image frame is drawn before a
			// non-restarting timer is stopped.
			animationTimer = NSTimer.CreateRepeatingScheduledTimer (0.5, timer => {
				RefreshProgressImages ();
				advance ();
			});
		}

		void RefreshProgressImages()
		{
			for (var i = 0; i < 24; i++) {
				// The comparison is inclusive, so step 0 already shows the first image and a
				// negative step hides all of them.
				if (i <= progressStep) {
					progressImages [i].Hidden = false;
				} else {
					progressImages [i].Hidden = true;
				}
			}
		}

		[Outlet]
		NSTextField lblProgress { get; set; }

		[Outlet]
		NSImageView progress1 { get; set; }

		[Outlet]
		NSImageView progress10 { get; set; }

		[Outlet]
		NSImageView progress11 { get; set; }

		[Outlet]
		NSImageView progress12 { get; set; }

		[Outlet]
		NSImageView progress13 { get; set; }

		[Outlet]
		NSImageView progress14 { get; set; }

		[Outlet]
		NSImageView progress15 { get; set; }

		[Outlet]
		NSImageView progress16 { get; set; }

		[Outlet]
		NSImageView progress17 { get; set; }

		[Outlet]
		NSImageView progress18 { get; set; }

		[Outlet]
		NSImageView progress19 { get; set; }

		[Outlet]
		NSImageView progress2 { get; set; }

		[Outlet]
		NSImageView progress20 { get; set; }

		[Outlet]
		NSImageView progress21 { get; set; }

		[Outlet]
		NSImageView progress22 { get; set; }

		[Outlet]
		NSImageView progress23 { get; set; }

		[Outlet]
		NSImageView progress24 { get; set; }

		[Outlet]
		NSImageView progress3 { get; set; }

		[Outlet]
		NSImageView progress4 { get; set; }

		[Outlet]
		NSImageView progress5 { get; set; }

		[Outlet]
		NSImageView progress6 { get; set; }

		[Outlet]
		NSImageView progress7 { get; set; }

		[Outlet]
		NSImageView progress8 { get; set; }

		[Outlet]
		NSImageView progress9 { get; set; }

		/// <summary>
		/// Disposes the label and all 24 image outlets and nulls them; progressImages still holds
		/// references to the disposed views afterward.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (lblProgress != null) {
				lblProgress.Dispose ();
				lblProgress = null;
			}

			if (progress1 != null) {
				progress1.Dispose ();
				progress1 = null;
			}

			if (progress2 != null) {
				progress2.Dispose ();
				progress2 = null;
			}

			if (progress3 != null) {
				progress3.Dispose ();
				progress3 = null;
			}

			if (progress4 != null) {
				progress4.Dispose ();
				progress4 = null;
			}

			if (progress5 != null) {
				progress5.Dispose ();
				progress5 = null;
			}

			if (progress6 != null) {
				progress6.Dispose ();
				progress6 = null;
			}

			if (progress7 != null) {
				progress7.Dispose ();
				progress7 = null;
			}

			if (progress8 != null) {
				progress8.Dispose ();
				progress8 = null;
			}

			if (progress9 != null) {
				progress9.Dispose ();
				progress9 = null;
			}

			if (progress10 != null) {
				progress10.Dispose ();
				progress10 = null;
			}

			if (progress11 != null) {
				progress11.Dispose ();
				progress11 = null;
			}

			if (progress12 != null) {
				progress12.Dispose ();
				progress12 = null;
			}

			if (progress13 != null) {
				progress13.Dispose ();
				progress13 = null;
			}

			if (progress14 != null) {
				progress14.Dispose ();
				progress14 = null;
			}

			if (progress15 != null) {
				progress15.Dispose ();
				progress15 = null;
			}

			if (progress16 != null) {
				progress16.Dispose ();
				progress16 = null;
			}

			if (progress17 != null) {
				progress17.Dispose ();
				progress17 = null;
			}

			if (progress18 != null) {
				progress18.Dispose ();
				progress18 = null;
			}

			if (progress19 != null) {
				progress19.Dispose ();
				progress19 = null;
			}

			if (progress20 != null) {
				progress20.Dispose ();
				progress20 = null;
			}

			if (progress21 != null) {
				progress21.Dispose ();
				progress21 = null;
			}

			if (progress22 != null) {
				progress22.Dispose ();
				progress22 = null;
			}

			if (progress23 != null) {
				progress23.Dispose ();
				progress23 = null;
			}

			if (progress24 != null) {
				progress24.Dispose ();
				progress24 = null;
			}
		}
	}
}

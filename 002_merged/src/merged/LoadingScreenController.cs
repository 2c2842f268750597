/*
 * Drives a loading screen in which a label shows a status message and a sequence of 24 progress
 * images fills in step by step. After the XIB wakes, the image outlets are gathered in order into
 * a list. A repeating half-second timer then reveals every image up to the current step. Callers
 * either let the timer loop through the steps or, in non-looping mode, push the step forward
 * through Progress until it reaches the end and the timer stops itself.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;

namespace merged
{
	/// <summary>
	/// Loading screen showing a status message and a ring of progress images.
	/// </summary>
	[Register("LoadingScreenController")]
	public sealed class LoadingScreenController : NSViewController
	{
		/// <summary>
		/// Number of progress images and of steps. Display indices run from 0 to StepCount-1, and
		/// StepCount itself marks completion in non-looping mode.
		/// </summary>
		const int StepCount = 24;

		/// <summary>
		/// Filled in AwakeFromNib. Index 0 holds progress1 and index 23 holds progress24.
		/// </summary>
		List<NSImageView> progressImages;
		/// <summary>
		/// Null when no animation has been started or after StopAnimation. StartAnimation will not
		/// create a second timer while this one is still valid.
		/// </summary>
		NSTimer animationTimer;
		/// <summary>
		/// Highest image index that is shown. It is written by StartAnimation, by the looping tick
		/// and by Progress.
		/// </summary>
		int currentStep;

		#region Constructors

		// Called when created from unmanaged code
		public LoadingScreenController(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public LoadingScreenController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		// Call to load from the XIB/NIB file
		public LoadingScreenController() : base(WindowSite.FormatMenuItem(135294), NSBundle.MainBundle)
		{
			Initialize();
		}

		#endregion

		void Initialize()
		{
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			// Outlets are connected only once the nib is loaded, so the list cannot be built in
			// the constructors, whose Initialize is empty.
			CollectProgressImages();
		}

		void CollectProgressImages()
		{
			// Order matters here, not the outlet declaration order below. A list index is the step
			// at which that image appears.
			progressImages = new List<NSImageView>
			{
				progress1, progress2, progress3, progress4, progress5, progress6,
				progress7, progress8, progress9, progress10, progress11, progress12,
				progress13, progress14, progress15, progress16, progress17, progress18,
				progress19, progress20, progress21, progress22, progress23, progress24
			};
		}

		//strongly typed view accessor
		public new ResourceSet View
		{
			get {
				return (ResourceSet)base.View;
			}
		}

		public bool IsHidden
		{
			set
			{
				View.Hidden = value;
				// Hiding clears every image so that a later show starts blank. Showing does not
				// reveal them again; the next timer firing does that. This relies on AwakeFromNib
				// having built the list.
				if (value)
				{
					foreach (NSImageView image in progressImages)
						image.Hidden = true;
				}
			}
		}

		public string Message
		{
			set
			{
				lblProgress.StringValue = value;
			}
		}

		public double Progress
		{
			set
			{
				// Maps a fraction to a step. For example, 0.5 * 24 = 12, so images 0 to 12 show on
				// the next firing, and 1.0 gives 24, which ends a non-looping animation. Values
				// above 1 show all images, and negative values such as -0.1 give -3, which shows
				// none.
				currentStep = (int)Math.Floor(value * StepCount);
			}
		}

		public void StopAnimation()
		{
			// Calling this again after a stop does nothing. The null reset lets StartAnimation
			// create a fresh timer.
			if (animationTimer == null)
				return;

			animationTimer.Invalidate();
			animationTimer = null;
		}

		public void StartAnimation(bool loop)
		{
			// A running valid timer is left alone, and its step is not reset to 0.
			if (animationTimer != null && animationTimer.IsValid)
				return;

			currentStep = 0;

			LineLayout tick;
			if (loop)
			{
				// Looping wraps step 23 back to 0, so the first image stays visible while the rest
				// refill from the start.
				tick = () => currentStep = (currentStep + 1) % StepCount;
			}
			else
			{
				// Non-looping mode never advances the step itself. It waits for Progress to set
				// StepCount and then stops the timer.
				tick = () =>
				{
					if (currentStep == StepCount)
						StopAnimation();
				};
			}

			// Fires every 0.5 seconds. Images are updated before the tick, so the full state at
			// step 24 is drawn on the same firing that stops the timer.
			animationTimer = NSTimer.CreateRepeatingScheduledTimer(0.5, timer =>
			{
				UpdateProgressImages();
				tick();
			});
		}

		void UpdateProgressImages()
		{
			// Image i is visible when i <= currentStep, so step 3 shows images 0 to 3. The loop is
			// bounded by StepCount, so a step above 23 never indexes past the list.
			for (int i = 0; i < StepCount; i++)
				progressImages[i].Hidden = i > currentStep;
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

		void ReleaseDesignerOutlets()
		{
			// Disposes each connected outlet and clears its reference. Outlets that are already
			// null are skipped.
			if (lblProgress != null) { lblProgress.Dispose(); lblProgress = null; }
			if (progress1 != null) { progress1.Dispose(); progress1 = null; }
			if (progress2 != null) { progress2.Dispose(); progress2 = null; }
			if (progress3 != null) { progress3.Dispose(); progress3 = null; }
			if (progress4 != null) { progress4.Dispose(); progress4 = null; }
			if (progress5 != null) { progress5.Dispose(); progress5 = null; }
			if (progress6 != null) { progress6.Dispose(); progress6 = null; }
			if (progress7 != null) { progress7.Dispose(); progress7 = null; }
			if (progress8 != null) { progress8.Dispose(); progress8 = null; }
			if (progress9 != null) { progress9.Dispose(); progress9 = null; }
			if (progress10 != null) { progress10.Dispose(); progress10 = null; }
			if (progress11 != null) { progress11.Dispose(); progress11 = null; }
			if (progress12 != null) { progress12.Dispose(); progress12 = null; }
			if (progress13 != null) { progress13.Dispose(); progress13 = null; }
			if (progress14 != null) { progress14.Dispose(); progress14 = null; }
			if (progress15 != null) { progress15.Dispose(); progress15 = null; }
			if (progress16 != null) { progress16.Dispose(); progress16 = null; }
			if (progress17 != null) { progress17.Dispose(); progress17 = null; }
			if (progress18 != null) { progress18.Dispose(); progress18 = null; }
			if (progress19 != null) { progress19.Dispose(); progress19 = null; }
			if (progress20 != null) { progress20.Dispose(); progress20 = null; }
			if (progress21 != null) { progress21.Dispose(); progress21 = null; }
			if (progress22 != null) { progress22.Dispose(); progress22 = null; }
			if (progress23 != null) { progress23.Dispose(); progress23 = null; }
			if (progress24 != null) { progress24.Dispose(); progress24 = null; }
		}
	}
}

using System;
using System.Collections.Generic;
using Foundation;
using AppKit;
using System.Linq;
using hitagux.Mac;

namespace merged
{
    /// <summary>
    /// Registered under the name the XIB uses. The handle and coder constructors let AppKit create
    /// this controller from the nib.
    /// </summary>
    [Register ("LoadingScreenController")]
    public sealed class ReferenceResolver : NSViewController
    {

	    #region Constructors

        // Called when created from unmanaged code
        public ReferenceResolver (IntPtr handle) : base (handle)
        {
            Initialize ();
        }

        // Called when created directly from a XIB file
        [Export ("initWithCoder:")]
        public ReferenceResolver (NSCoder coder) : base (coder)
        {
            Initialize ();
        }

        // Call to load from the XIB/NIB file
        public ReferenceResolver () : base (MemoryDesigner.PublishResource(138194), NSBundle.MainBundle)
        {
            Initialize ();
        }

        // Shared initialization code
        void Initialize ()
		{
		}

		#endregion

		#region Lifecycle Management

		public override void AwakeFromNib()
        {
            base.AwakeFromNib();

			// Outlets are connected only once the nib has woken, so the list cannot be built any
			// earlier.
			CollectProgressViews();
		}

		/// <summary>
		/// List index i holds progress(i+1). UpdateProgressViews reads exactly 24 entries, so every
		/// outlet must be connected.
		/// </summary>
		void CollectProgressViews()
		{
			progressViews = new List<NSImageView>();
			progressViews.Add(progress1);
			progressViews.Add(progress2);
			progressViews.Add(progress3);
			progressViews.Add(progress4);
			progressViews.Add(progress5);
			progressViews.Add(progress6);
			progressViews.Add(progress7);
			progressViews.Add(progress8);
			progressViews.Add(progress9);
			progressViews.Add(progress10);
			progressViews.Add(progress11);
			progressViews.Add(progress12);
			progressViews.Add(progress13);
			progressViews.Add(progress14);
			progressViews.Add(progress15);
			progressViews.Add(progress16);
			progressViews.Add(progress17);
			progressViews.Add(progress18);
			progressViews.Add(progress19);
			progressViews.Add(progress20);
			progressViews.Add(progress21);
			progressViews.Add(progress22);
			progressViews.Add(progress23);
			progressViews.Add(progress24);
		}

		#endregion
		public new DiskInvoker View
		{
			// Throws InvalidCastException if the nib's root view is not a DiskInvoker.
			get => (DiskInvoker)base.View;
		}

		public bool IsHidden
		{
			// Hiding also hides every progress image. Showing does not restore them; they reappear
			// on the next timer tick.
			set
			{
				View.Hidden = value;
				if (value)
					foreach (NSImageView image in progressViews)
						image.Hidden = true;
			}
		}

		public string Message
		{
			set => lblProgress.StringValue = value;
		}

		/// <summary>
		/// Index of the last visible progress image. Image i shows when i &lt;= acc, so 0 still
		/// shows one image.
		/// </summary>
		int acc;
		public double Progress
		{
			set
			{
				// For example, 0.5 gives 12, which shows images 0 to 12 (thirteen in all), and 1.0
				// gives 24, which shows all. Start resets this to 0, so set it after Start.
				acc = (int)Math.Floor(value * 24);
			}
		}

		NSTimer timer;
		public void Stop()
		{
			// Calling Stop again after the timer is gone does nothing.
			if (timer is null) return;
			timer.Invalidate();
			timer = null;
		}

		public void Start(bool loop)
		{
			var context = new TimerContext();
			context.loader = this;
			// A running timer is left alone: acc is not reset and the step is not switched.
			if (!(timer is null))
				if (timer.IsValid) return;
			acc = 0;
			if (loop)
				context.step = new ContextEventArgs(context.Advance);
			else
				context.step =  new ContextEventArgs(context.StopWhenComplete);
			// Ticks every 0.5 s on the current run loop. One full looping cycle of 24 ticks takes
			// 12 s.
			timer = NSTimer.CreateRepeatingScheduledTimer(0.5, context.Tick);
		}

		void UpdateProgressViews()
		{
			for (int i=0; i < 24; i++)
			{
				if (i <= acc)
					progressViews[i].Hidden = false;
				else
					progressViews[i].Hidden = true;
			}
		}

		List<NSImageView> progressViews;

		#region Outlets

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
			if (lblProgress != null)
			{
				lblProgress.Dispose();
				lblProgress = null;
			}

			if (progress1 != null)
			{
				progress1.Dispose();
				progress1 = null;
			}

			if (progress2 != null)
			{
				progress2.Dispose();
				progress2 = null;
			}

			if (progress3 != null)
			{
				progress3.Dispose();
				progress3 = null;
			}

			if (progress4 != null)
			{
				progress4.Dispose();
				progress4 = null;
			}

			if (progress5 != null)
			{
				progress5.Dispose();
				progress5 = null;
			}

			if (progress6 != null)
			{
				progress6.Dispose();
				progress6 = null;
			}

			if (progress7 != null)
			{
				progress7.Dispose();
				progress7 = null;
			}

			if (progress8 != null)
			{
				progress8.Dispose();
				progress8 = null;
			}

			if (progress9 != null)
			{
				progress9.Dispose();
				progress9 = null;
			}

			if (progress10 != null)
			{
				progress10.Dispose();
				progress10 = null;
			}

			if (progress11 != null)
			{
				progress11.Dispose();
				progress11 = null;
			}

			if (progress12 != null)
			{
				progress12.Dispose();
				progress12 = null;
			}

			if (progress13 != null)
			{
				progress13.Dispose();
				progress13 = null;
			}

			if (progress14 != null)
			{
				progress14.Dispose();
				progress14 = null;
			}

			if (progress15 != null)
			{
				progress15.Dispose();
				progress15 = null;
			}

			if (progress16 != null)
			{
				progress16.Dispose();
				progress16 = null;
			}

			if (progress17 != null)
			{
				progress17.Dispose();
				progress17 = null;
			}

			if (progress18 != null)
			{
				progress18.Dispose();
				progress18 = null;
			}

			if (progress19 != null)
			{
				progress19.Dispose();
				progress19 = null;
			}

			if (progress20 != null)
			{
				progress20.Dispose();
				progress20 = null;
			}

			if (progress21 != null)
			{
				progress21.Dispose();
				progress21 = null;
			}

			if (progress22 != null)
			{
				progress22.Dispose();
				progress22 = null;
			}

			if (progress23 != null)
			{
				progress23.Dispose();
				progress23 = null;
			}

			if (progress24 != null)
			{
				progress24.Dispose();
				progress24 = null;
			}
		}

		#endregion

		#region inner classes
		sealed class TimerContext
		{
			public merged.ReferenceResolver loader;
			public ContextEventArgs step;
			public void Advance()
			{
				// Wraps 23 back to 0, so in loop mode acc never reaches 24 and one to 24 images
				// show.
				loader.acc = (loader.acc + 1) % 24;
			}

			public void StopWhenComplete()
			{
				// Only an acc of exactly 24 stops the timer. Setting Progress to 1.0 gives that,
				// because this step never changes acc.
				if (loader.acc == 24)
					loader.Stop();
			}

			public void Tick(NSTimer timer)
			{
				// Views are updated before the step runs, so each tick shows the value from before
				// that tick.
				loader.UpdateProgressViews();
				step();
			}
		}
		#endregion
	}
}

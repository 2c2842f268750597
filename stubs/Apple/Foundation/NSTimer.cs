// Stand-in for Foundation.NSTimer: fires its action on the stand-in's main loop.
using System;
using System.Threading;

namespace Foundation
{
	[Register ("NSTimer", true)]
	public partial class NSTimer : NSObject
	{
		Timer timer;
		readonly Action<NSTimer> action;
		readonly bool repeats;

		protected internal NSTimer (IntPtr handle) : base (handle) { }

		NSTimer (double seconds, bool repeats, Action<NSTimer> action)
		{
			this.action = action;
			this.repeats = repeats;
			TimeInterval = seconds;
			FireDate = DateTime.Now.AddSeconds (seconds);
		}

		public double TimeInterval { get; }
		public DateTime FireDate { get; private set; }
		public bool IsValid { get; private set; }
		public NSObject UserInfo { get; set; }

		NSTimer Schedule ()
		{
			IsValid = true;
			var period = TimeSpan.FromSeconds (Math.Max (TimeInterval, 0.0001));
			timer = new Timer (_ => BeginInvokeOnMainThread (Fire), null, period, repeats ? period : Timeout.InfiniteTimeSpan);
			return this;
		}

		public void Fire ()
		{
			if (!IsValid)
				return;
			if (!repeats)
				Invalidate ();
			FireDate = DateTime.Now.AddSeconds (TimeInterval);
			action?.Invoke (this);
		}

		public void Invalidate ()
		{
			IsValid = false;
			timer?.Dispose ();
			timer = null;
		}

		public static NSTimer CreateScheduledTimer (double seconds, bool repeats, Action<NSTimer> block) => new NSTimer (seconds, repeats, block).Schedule ();
		public static NSTimer CreateScheduledTimer (double seconds, Action<NSTimer> block) => CreateScheduledTimer (seconds, false, block);
		public static NSTimer CreateScheduledTimer (TimeSpan when, Action<NSTimer> block) => CreateScheduledTimer (when.TotalSeconds, false, block);
		public static NSTimer CreateRepeatingScheduledTimer (double seconds, Action<NSTimer> block) => CreateScheduledTimer (seconds, true, block);
		public static NSTimer CreateRepeatingScheduledTimer (TimeSpan when, Action<NSTimer> block) => CreateScheduledTimer (when.TotalSeconds, true, block);

		protected override void Dispose (bool disposing)
		{
			Invalidate ();
			base.Dispose (disposing);
		}
	}
}

// Stand-in for AVFoundation.AVAudioPlayer: there is no sound device here. A player opens the file, knows a
// WAV file's duration, and "plays" for that long (at once for other formats) before FinishedPlaying is raised
// on the main loop.
using System;
using System.IO;
using System.Threading;
using Foundation;

namespace AVFoundation
{
	[Register ("AVAudioPlayer", true)]
	public partial class AVAudioPlayer : NSObject
	{
		Timer timer;
		DateTime started;

		protected internal AVAudioPlayer (IntPtr handle) : base (handle) { }
		AVAudioPlayer (byte [] data, NSUrl url)
		{
			Url = url;
			Data = data;
			Duration = WavDuration (data);
		}

		public static AVAudioPlayer FromUrl (NSUrl url) => FromUrl (url, out _);

		public static AVAudioPlayer FromUrl (NSUrl url, out NSObject error)
		{
			error = null;
			var path = url?.Path;
			if (path == null || !File.Exists (path)) {
				error = new NSString ("The file couldn't be opened.");
				return null;
			}
			return new AVAudioPlayer (File.ReadAllBytes (path), url);
		}

		public static AVAudioPlayer FromData (NSData data) => data == null ? null : new AVAudioPlayer (data.ToArray (), null);

		public NSUrl Url { get; }
		public byte [] Data { get; }
		public double Duration { get; }
		public bool Playing { get; private set; }
		public NSObject WeakDelegate { get; set; }

		public double CurrentTime {
			get => Playing ? Math.Min (Duration, (DateTime.Now - started).TotalSeconds) : position;
			set => position = value;
		}
		double position;

		public event EventHandler<AVStatusEventArgs> FinishedPlaying;

		public bool PrepareToPlay () => true;

		public bool Play ()
		{
			if (Playing)
				return true;
			Playing = true;
			started = DateTime.Now.AddSeconds (-position);
			var left = TimeSpan.FromSeconds (Math.Max (0, Duration - position));
			timer = new Timer (_ => BeginInvokeOnMainThread (Finish), null, left, Timeout.InfiniteTimeSpan);
			return true;
		}

		void Finish ()
		{
			if (!Playing)
				return;
			Playing = false;
			position = 0;
			timer?.Dispose ();
			FinishedPlaying?.Invoke (this, new AVStatusEventArgs (true));
		}

		public void Pause ()
		{
			if (!Playing)
				return;
			position = CurrentTime;
			Playing = false;
			timer?.Dispose ();
		}

		public void Stop ()
		{
			Pause ();
		}

		static double WavDuration (byte [] b)
		{
			if (b == null || b.Length < 44 || b [0] != 'R' || b [1] != 'I' || b [2] != 'F' || b [3] != 'F')
				return 0;
			int byteRate = 0;
			for (int i = 12; i + 8 <= b.Length;) {
				var id = System.Text.Encoding.ASCII.GetString (b, i, 4);
				var size = BitConverter.ToInt32 (b, i + 4);
				if (id == "fmt " && i + 20 <= b.Length)
					byteRate = BitConverter.ToInt32 (b, i + 16);
				else if (id == "data")
					return byteRate > 0 ? (double) Math.Min (size, b.Length - i - 8) / byteRate : 0;
				i += 8 + size + (size & 1);
			}
			return 0;
		}

		protected override void Dispose (bool disposing)
		{
			timer?.Dispose ();
			base.Dispose (disposing);
		}
	}

	public partial class AVStatusEventArgs : EventArgs
	{
		public AVStatusEventArgs (bool status) { Status = status; }
		public bool Status { get; }
	}
}

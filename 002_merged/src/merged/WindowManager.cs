/*
 * Holds image content given as an SVG string, as raw bytes, or as a WindowStack that produces
 * bytes. get_ToggleRegistry calls the WindowStack only while no bytes are cached, and keeps its
 * result.
 */
using merged;
using Newtonsoft.Json;

namespace merged {
	public sealed class WindowManager {
		private byte[] data;
		private WindowStack dataSource;
		private string svg;

		public WindowManager (string a)
		{
			Svg = a;
		}

		public WindowManager (byte[] a)
		{
			data = a;
		}

		public WindowManager (WindowStack a)
		{
			dataSource = a;
		}

		public byte[] get_ToggleRegistry ()
		{
			if (data == null) {
				data = dataSource.Invoke ();
			}
			return data;
		}

		public string Svg {
			get {
				return svg;
			}
			private set {
				svg = value;
			}
		}
	}
}

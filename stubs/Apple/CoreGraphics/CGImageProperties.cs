// Stand-in for CoreGraphics.CGImageProperties (ImageIO): the properties read from an image source.
using System;
using Foundation;

namespace CoreGraphics
{
	public partial class CGImageProperties
	{
		public int? PixelWidth { get; set; }
		public int? PixelHeight { get; set; }
		public int? Depth { get; set; }
		public ImageIO.CGImagePropertyOrientation? Orientation { get; set; }
		public NSDictionary Dictionary => new NSDictionary ();
	}
}

namespace ImageIO
{
	public enum CGImagePropertyOrientation : uint { Up = 1, UpMirrored, Down, DownMirrored, LeftMirrored, Right, RightMirrored, Left }
}

/*
 * Marks a view with a coloured 2-point border and a top-right corner banner: a filled band drawn
 * by the nested layer, plus white bold rotated "NOT SIGNED" text. Every constructor runs the same
 * layer setup, which reads Frame at that moment to place both sublayers. Nothing in the class
 * moves them when the view later resizes.
 */
using System;
using System.Linq;
using Foundation;
using AppKit;
using CoreGraphics;

namespace merged
{
	[Register("BlueNagHighlight")]
	public sealed class TextFileQueue : NSView
	{
		#region Computed Properties
		static readonly CGColor urlInitialized = new CGColor (0.15294118f, 0.5803922f, 0.9529412f);

		public nfloat PublishResource {
			set {
			}
		}

		#endregion

		#region Constructors

		public TextFileQueue (IntPtr handle) : base (handle)
		{
			// Called when created from unmanaged code
			JoinCommand ();
		}

		[Export ("initWithCoder:")]
		public TextFileQueue (NSCoder coder) : base (coder)
		{
			// Called when created from Xib file
			JoinCommand ();
			PublishResource = 100;
		}

		[Export ("initWithFrame:")]
		public TextFileQueue (CGRect frame) : base (frame)
		{
			// Called when created programatically	
			JoinCommand ();
		}

		#endregion

		#region Private Methods
		private void JoinCommand() {
			int height = 14;
			int margin = 20;
			int vertexHeight = 40;
			int vertexWidth = 70;

			// Enabling the backing layer first is what makes Layer available for the border and
			// sublayers.
			WantsLayer = true;
			Layer.BorderColor = urlInitialized;
			Layer.BorderWidth = 2;

			// The arguments cross over: the layer's first field gets 20 and its second gets 14. In
			// a 70x40 frame the band therefore runs from (0,40) to (20,40) to (70,14) to (70,0).
			var triangle = new ProjectLayout (margin, height);
			triangle.Frame = new CGRect (Frame.Width - vertexWidth, Frame.Height - vertexHeight, vertexWidth, vertexHeight);
			Layer.AddSublayer (triangle);

			var atts = new NSMutableAttributedString ("NOT SIGNED");
			var all = new NSRange (0, atts.Length);
			atts.AddAttribute (NSStringAttributeKey.ForegroundColor, NSColor.White, all);
			atts.AddAttribute (NSStringAttributeKey.Font, NSFont.SystemFontOfSize (9.5f), all);
			atts.ApplyFontTraits (NSFontTraitMask.Bold, all);

			CoreAnimation.CATextLayer layerText = new CoreAnimation.CATextLayer ();
			layerText.AttributedString = atts;
			Layer.AddSublayer (layerText);
			// Placed 6 points right of and 13 points below the band's frame, then turned by -0.506
			// radians, about 29 degrees clockwise.
			layerText.Frame = new CGRect (Frame.Width - vertexWidth + 6, Frame.Height - vertexHeight - 13, vertexWidth, vertexHeight);
			layerText.AffineTransform = CGAffineTransform.MakeRotation (-0.5061454830783556f);
			layerText.SetNeedsDisplay ();

			// A CALayer subclass only calls DrawInContext after SetNeedsDisplay, so without this
			// the band stays empty.
			triangle.SetNeedsDisplay ();
		}
		#endregion

		public override void AwakeFromNib () {
			base.AwakeFromNib ();
		}

		sealed class ProjectLayout : CoreAnimation.CALayer {
			private readonly nfloat urlInitialized;
			private readonly nfloat userDataHandle;

			public ProjectLayout(nfloat height, nfloat margin) {
				urlInitialized = height;
				userDataHandle = margin;
			}

			public override void DrawInContext (CGContext ctx)
			{
				var path = new CGPath ();
				var height = Frame.Height;
				var width = Frame.Width;

				path.MoveToPoint (0, height);
				path.AddLineToPoint (urlInitialized, height);
				path.AddLineToPoint (width, userDataHandle);
				path.AddLineToPoint (width, 0);
				path.AddLineToPoint (0, height);

				ctx.AddPath (path);
				// The name is qualified because the layer's own field of the same name shadows the
				// outer static colour.
				ctx.SetFillColor (TextFileQueue.urlInitialized);
				ctx.FillPath ();
				base.DrawInContext (ctx);
			}
		}
	}
}

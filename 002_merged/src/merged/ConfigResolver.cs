/*
 * A registered NSView that draws a 2-point blue border plus a filled corner ribbon carrying a
 * rotated white bold label. Every constructor runs SetupHighlight, which positions the sublayers
 * once from the frame at construction. A later resize therefore does not move the ribbon or the
 * label.
 */
using System;
using AppKit;
using CoreGraphics;
using CoreAnimation;
using Foundation;
namespace merged
{
	[Foundation.Register("BlueNagHighlight")]
	public sealed class ConfigResolver : NSView
	{
		/// <summary>
		/// Opaque RGB color shared by the border and the ribbon fill.
		/// </summary>
		private static readonly CGColor HighlightColor = new CGColor(0.15294118f, 0.5803922f, 0.9529412f);
		public ConfigResolver(IntPtr handle) : base(handle)
		{
			SetupHighlight();
		}
		[Foundation.Export("initWithCoder:")]
		public ConfigResolver(Foundation.NSCoder coder) : base(coder)
		{
			SetupHighlight();
			set_CloseDisk(100);
		}
		[Foundation.Export("initWithFrame:")]
		public ConfigResolver(CGRect frame) : base(frame)
		{
			SetupHighlight();
		}
		public void set_CloseDisk(nfloat value)
		{
		}
		private void SetupHighlight()
		{
			var cornerY = 14;
			var cornerX = 20;
			var ribbonHeight = 40;
			var ribbonWidth = 70;
			WantsLayer = true;
			Layer.BorderColor = HighlightColor;
			Layer.BorderWidth = 2;
			// The ribbon is offset by its own size from the far edges; with a 300x200 frame it
			// sits at (230, 160), 70 wide and 40 tall.
			var corner = new CornerLayer(cornerX, cornerY) { Frame = new CGRect(Frame.Width - ribbonWidth, Frame.Height - ribbonHeight, ribbonWidth, ribbonHeight) };
			Layer.AddSublayer(corner);
			var text = new NSMutableAttributedString(DriveTree.CloseDisk(269405));
			NSRange range = new NSRange(0, text.Length);
			text.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.White, range);
			text.AddAttribute(NSStringAttributeKey.Font, NSFont.SystemFontOfSize(9.5f), range);
			text.ApplyFontTraits(NSFontTraitMask.Bold, range);
			var textLayer = new CATextLayer() { AttributedString = text };
			Layer.AddSublayer(textLayer);
			// The label is shifted 6 right and 13 down from the ribbon's origin; for a 300x200
			// frame that is (236, 147).
			textLayer.Frame = new CGRect((Frame.Width - ribbonWidth) + 6, (Frame.Height - ribbonHeight) - 13, ribbonWidth, ribbonHeight);
			// -0.5061454830783556 radians is -29 degrees, tilting the label along the ribbon's
			// slanted edge.
			textLayer.AffineTransform = CGAffineTransform.MakeRotation(-0.5061454830783556f);
			textLayer.SetNeedsDisplay();
			corner.SetNeedsDisplay();
		}
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
		}
		private sealed class CornerLayer : CALayer
		{
			private readonly nfloat topEdgeX;
			private readonly nfloat rightEdgeY;
			public CornerLayer(nfloat topX, nfloat rightY)
			{
				this.topEdgeX = topX;
				this.rightEdgeY = rightY;
			}
			/// <summary>
			/// With the 70x40 ribbon and corner values 20/14, the path runs (0,40) → (20,40) →
			/// (70,14) → (70,0) → back to (0,40). This fills a slanted band. The drawing only
			/// happens because SetupHighlight calls SetNeedsDisplay.
			/// </summary>
			public override void DrawInContext(CGContext ctx)
			{
				var path = new CGPath();
				var height = Frame.Height;
				var width = Frame.Width;
				path.MoveToPoint(0, height);
				path.AddLineToPoint(topEdgeX, height);
				path.AddLineToPoint(width, rightEdgeY);
				path.AddLineToPoint(width, 0);
				path.AddLineToPoint(0, height);
				ctx.AddPath(path);
				ctx.SetFillColor(ConfigResolver.HighlightColor);
				ctx.FillPath();
				base.DrawInContext(ctx);
			}
		}
	}
}

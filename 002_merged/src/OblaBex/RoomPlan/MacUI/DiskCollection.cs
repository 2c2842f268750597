/*
 * Draws a bordered view with a filled, slanted ribbon and a rotated white bold caption near its
 * (Width, Height) corner. Every constructor calls Initialize, which turns on layer backing and
 * sets the border. It then adds two sublayers sized from the view's frame at that moment: a
 * TreeNodeTree that fills its own path, and a CATextLayer that holds the caption.
 */
using System;
using AppKit;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using merged;

namespace OblaBex.RoomPlan.MacUI
{
	[Register("BlueNagHighlight")]
	public sealed class DiskCollection : NSView
	{
        /// <summary>
        /// One color serves both the 2-point border and the ribbon fill, so changing it changes
        /// both.
        /// </summary>
        static readonly CGColor kRedNagBorderColor = new CGColor((nfloat)(39.0 / 255.0), (nfloat)(148.0 / 255.0), (nfloat)(243.0 / 255.0));

		#region Constructor

		public DiskCollection (IntPtr handle) : base (handle)
		{
			this.Initialize();
		}

		[Export("initWithCoder:")]
        public DiskCollection(NSCoder coder)
            : base(coder)
		{
			this.Initialize();
		    this.ToggleRegistry = 100;
		}

        [Export("initWithFrame:")]
        public DiskCollection(CGRect aRect)
            : base(aRect)
		{
			this.Initialize();
		}
		#endregion

	    public nfloat ToggleRegistry
		{
			set
			{
			}
		}
        
		private void Initialize()
		{
			// Ribbon geometry in points: ribbonWidth and ribbonOffset shape the path inside the
			// ribbon layer, and ribbonTextWidth and ribbonHeight size both sublayers.
			int ribbonOffset = 14; 
			int ribbonWidth = 20; 
			int ribbonHeight = 40;
			int ribbonTextWidth = 70;

		    // Setting WantsLayer makes AppKit create the backing layer that the following lines
		    // configure.
		    this.WantsLayer = true;

			// Draw the border rectangle
			this.Layer.BorderColor = kRedNagBorderColor;
			this.Layer.BorderWidth = 2;

			// Draw the slanted ribbon
			var ribbonLayer = new TreeNodeTree(ribbonWidth, ribbonOffset);
		    // For a 400x300 frame the ribbon lands at (330, 260), sized 70x40. It is computed from
		    // Frame at construction, so later resizing does not move it.
		    ribbonLayer.Frame = new CGRect(this.Frame.Width - ribbonTextWidth, this.Frame.Height-ribbonHeight, ribbonTextWidth, ribbonHeight);

			this.Layer.AddSublayer(ribbonLayer);

			// Add text to the slantd ribbon
			var ribbonText = new NSMutableAttributedString(PartitionFactory.ToggleRegistry(2158));

			var fullRange = new NSRange(0, ribbonText.Length);
			ribbonText.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.White, fullRange);
			ribbonText.AddAttribute(NSStringAttributeKey.Font, NSFont.SystemFontOfSize(9.5f), fullRange);
			ribbonText.ApplyFontTraits(NSFontTraitMask.Bold, fullRange);

			var textLayer = new CATextLayer();
			textLayer.AttributedString = ribbonText;

			this.Layer.AddSublayer(textLayer);

			// The caption frame sits 6 points right and 13 lower than the ribbon frame. In the
			// 400x300 example that is (336, 247).
			textLayer.Frame = new CGRect(this.Frame.Width - ribbonTextWidth + 6, this.Frame.Height-ribbonHeight-13, ribbonTextWidth, ribbonHeight);
            
			// Converts -29 degrees to radians. The rotation turns about the layer's anchor point,
			// which is its centre by default.
			textLayer.AffineTransform = CGAffineTransform.MakeRotation((nfloat)(-29.0 * Math.PI / 180.0));
			textLayer.SetNeedsDisplay();

			// A CALayer subclass draws only when display is requested, so without this
			// DrawInContext never runs and the ribbon stays unfilled.
			ribbonLayer.SetNeedsDisplay();
        }

	    public override void AwakeFromNib()
	    {
	        base.AwakeFromNib();
	    }

        /// <summary>
        /// Layer that fills a four-sided path built from its own frame size and the width and
        /// offset given at construction.
        /// </summary>
        private sealed class TreeNodeTree : CALayer
        {
            private readonly nfloat _ribbonWidth;
            private readonly nfloat _ribbonOffset;

            public TreeNodeTree (nfloat width, nfloat offset)
            {
                this._ribbonWidth = width;
                this._ribbonOffset = offset;
            }

            public override void DrawInContext (CGContext ctx)
            {
                var keyCapRibbonPath = new CGPath();

                var height = this.Frame.Height;
                var width = this.Frame.Width;

                // With a 70x40 frame, width 20 and offset 14, the path runs (0,40), (20,40),
                // (70,14), (70,0) and back to the start, a band slanting toward one corner.
                keyCapRibbonPath.MoveToPoint(0, height);
                keyCapRibbonPath.AddLineToPoint(this._ribbonWidth, height);
                keyCapRibbonPath.AddLineToPoint(width, this._ribbonOffset);
                keyCapRibbonPath.AddLineToPoint(width, 0);
                keyCapRibbonPath.AddLineToPoint(0, height);

                ctx.AddPath(keyCapRibbonPath);
                ctx.SetFillColor(kRedNagBorderColor);
                ctx.FillPath();

                base.DrawInContext(ctx);
            }

		}
	}
}

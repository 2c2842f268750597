// Stand-in for CoreAnimation.CALayer and CATextLayer: layers keep their geometry, sublayers, colors and
// contents; DrawInContext runs (on a context that draws nothing) when a layer marked for display is displayed.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;

namespace CoreAnimation
{
	[Register ("CALayer", true)]
	public partial class CALayer : NSObject
	{
		readonly List<CALayer> sublayers = new List<CALayer> ();
		CGRect frame;

		public CALayer () { }
		public CALayer (NSCoder coder) : base (NSObjectFlag.Empty) { }
		protected CALayer (NSObjectFlag t) : base (t) { }
		protected internal CALayer (IntPtr handle) : base (handle) { }
		public CALayer (CALayer other) { frame = other.frame; BackgroundColor = other.BackgroundColor; }

		public static CALayer Create () => new CALayer ();

		public virtual CGRect Frame {
			get => frame;
			set {
				frame = value;
				Bounds = new CGRect (Bounds.Location, value.Size);
			}
		}
		public virtual CGRect Bounds { get; set; }
		public virtual CGPoint Position { get => new CGPoint (frame.GetMidX (), frame.GetMidY ()); set => frame = new CGRect (value.X - frame.Width / 2, value.Y - frame.Height / 2, frame.Width, frame.Height); }
		public virtual CGColor BackgroundColor { get; set; }
		public virtual CGColor BorderColor { get; set; }
		public virtual nfloat BorderWidth { get; set; }
		public virtual nfloat CornerRadius { get; set; }
		public virtual float Opacity { get; set; } = 1;
		public virtual bool Hidden { get; set; }
		public virtual NSObject Contents { get; set; }
		public virtual string Name { get; set; }
		public virtual CALayer Mask { get; set; }
		public virtual CATransform3D Transform { get; set; } = CATransform3D.Identity;
		public virtual CGAffineTransform AffineTransform { get; set; } = CGAffineTransform.MakeIdentity ();
		public NSObject WeakDelegate { get; set; }
		public virtual CALayer SuperLayer { get; private set; }

		public virtual void AddSublayer (CALayer layer)
		{
			layer.RemoveFromSuperLayer ();
			sublayers.Add (layer);
			layer.SuperLayer = this;
		}

		public virtual void RemoveFromSuperLayer ()
		{
			SuperLayer?.sublayers.Remove (this);
			SuperLayer = null;
		}

		public bool NeedsDisplay { get; private set; }
		public virtual void SetNeedsDisplay () => NeedsDisplay = true;
		public virtual void SetNeedsDisplayInRect (CGRect r) => NeedsDisplay = true;
		public virtual void LayoutIfNeeded () => LayoutSublayers ();
		public virtual void LayoutSublayers () { }

		/// <summary>Displays the layer if it is marked: DrawInContext runs on a context that draws nothing.</summary>
		public virtual void DisplayIfNeeded ()
		{
			if (NeedsDisplay)
				Display ();
			foreach (var l in sublayers.ToArray ())
				l.DisplayIfNeeded ();
		}

		public virtual void Display ()
		{
			NeedsDisplay = false;
			using (var context = new CGContext ())
				DrawInContext (context);
		}

		public virtual void DrawInContext (CGContext ctx) { }

		public virtual bool ContainsPoint (CGPoint p) => Bounds.Contains (p);
	}

	[Register ("CATextLayer", true)]
	public partial class CATextLayer : CALayer
	{
		public CATextLayer () { }
		public CATextLayer (NSCoder coder) : base (coder) { }
		protected CATextLayer (NSObjectFlag t) : base (t) { }
		protected internal CATextLayer (IntPtr handle) : base (handle) { }

		public static NSString AlignmentCenter { get; } = new NSString ("center");

		public virtual string String { get => (WeakString as NSAttributedString)?.Value ?? WeakString?.ToString (); set => WeakString = value == null ? null : new NSString (value); }
		public virtual NSAttributedString AttributedString { get => WeakString as NSAttributedString; set => WeakString = value; }
		public virtual NSObject WeakString { get; set; }
		public virtual nfloat FontSize { get; set; } = 36;
		public virtual NSObject WeakFont { get; set; }
		public virtual CGColor ForegroundColor { get; set; }
		public virtual string AlignmentMode { get; set; } = "natural";
		public virtual bool Wrapped { get; set; }
		public void SetFont (string fontName) => WeakFont = new NSString (fontName);
		public void SetFont (AppKit.NSFont font) => WeakFont = font;
	}

	[Register ("CAAnimation", true)]
	public partial class CAAnimation : NSObject
	{
		public CAAnimation () { }
		protected internal CAAnimation (IntPtr handle) : base (handle) { }
		public virtual double Duration { get; set; }
	}

	public partial struct CATransform3D
	{
		public nfloat m11, m12, m13, m14, m21, m22, m23, m24, m31, m32, m33, m34, m41, m42, m43, m44;
		public static readonly CATransform3D Identity = new CATransform3D { m11 = 1, m22 = 1, m33 = 1, m44 = 1 };
		public bool IsIdentity => Equals (Identity);
		public static CATransform3D MakeScale (nfloat sx, nfloat sy, nfloat sz) => new CATransform3D { m11 = sx, m22 = sy, m33 = sz, m44 = 1 };
		public static CATransform3D MakeTranslation (nfloat tx, nfloat ty, nfloat tz) => new CATransform3D { m11 = 1, m22 = 1, m33 = 1, m44 = 1, m41 = tx, m42 = ty, m43 = tz };
	}
}

// Stand-in for AppKit.NSProgressIndicator: keeps its range, value and whether it animates.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	[Register ("NSProgressIndicator", true)]
	public partial class NSProgressIndicator : NSView
	{
		double value;

		public NSProgressIndicator () { }
		public NSProgressIndicator (NSCoder coder) : base (coder) { }
		protected NSProgressIndicator (NSObjectFlag t) : base (t) { }
		protected internal NSProgressIndicator (IntPtr handle) : base (handle) { }
		public NSProgressIndicator (CGRect frameRect) : base (frameRect) { }

		public virtual bool Indeterminate { get; set; } = true;
		public virtual double MinValue { get; set; }
		public virtual double MaxValue { get; set; } = 100;
		public virtual double DoubleValue { get => value; set => this.value = Math.Max (MinValue, Math.Min (MaxValue, value)); }
		public virtual NSProgressIndicatorStyle Style { get; set; }
		public virtual NSControlSize ControlSize { get; set; }
		public bool IsAnimating { get; private set; }

		public virtual void StartAnimation (NSObject sender) => IsAnimating = true;
		public virtual void StopAnimation (NSObject sender) => IsAnimating = false;
		public virtual void SizeToFit () { }
	}
}

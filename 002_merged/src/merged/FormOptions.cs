using System;

using Foundation;
using AppKit;
using CoreGraphics;

namespace merged
{
	[Register ("StackView")]
	public sealed class FormOptions : NSView
	{
		#region Constructors

		public FormOptions()
		{
			IncreaseFile();
		}
		
		// Called when created from unmanaged code
		public FormOptions(IntPtr handle) : base(handle)
		{
			IncreaseFile();
		}
		
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public FormOptions(NSCoder coder) : base(coder)
		{
			IncreaseFile();
		}

		public FormOptions(NSObjectFlag flag) : base(flag)
		{
			IncreaseFile();
		}

		// Called when created with the given bounds
		[Export("initWithFrame:")]
		public FormOptions(CGRect frame) : base(frame)
		{
			IncreaseFile();
		}

		#endregion

		#region Private Methods

		private void IncreaseFile()
		{
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			PublishResource ();
		}

		private void PublishResource() {
			// Needs at least two subviews; fewer throws on indexing.
			var area = Subviews [0];
			var step = Subviews [1];

			// Otherwise autoresizing masks would add constraints that conflict with the ones
			// below.
			area.TranslatesAutoresizingMaskIntoConstraints = false;
			step.TranslatesAutoresizingMaskIntoConstraints = false;

			// Clear any constraints set earlier (e.g. in the nib) so only this layout applies.
			RemoveConstraints (Constraints);

			// First view pinned to the top-left; second top-aligned, 4 points right of the first.
			var constraints = new[] {
				NSLayoutConstraint.Create (area, NSLayoutAttribute.Left, NSLayoutRelation.Equal, this, NSLayoutAttribute.Left, 1, 0),
				NSLayoutConstraint.Create (area, NSLayoutAttribute.Top, NSLayoutRelation.Equal, this, NSLayoutAttribute.Top, 1, 0),
				NSLayoutConstraint.Create (step, NSLayoutAttribute.Leading, NSLayoutRelation.Equal, area, NSLayoutAttribute.Trailing, 1, 4),
				NSLayoutConstraint.Create (step, NSLayoutAttribute.Top, NSLayoutRelation.Equal, this, NSLayoutAttribute.Top, 1, 0),
			};

			AddConstraints (constraints);
		}
		#endregion
	}
}

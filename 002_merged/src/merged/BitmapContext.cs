using System;

using Foundation;
using AppKit;
using CoreGraphics;

namespace merged
{
	/// <summary>
	/// Lays out exactly two subviews side by side, 4 points apart, both pinned to the top.
	/// </summary>
	[Register ("StackView")]
	public sealed class BitmapContext : NSView
	{
		#region Constructors

		public BitmapContext() {
			Initialize ();
		}
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public BitmapContext (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		public BitmapContext (NSObjectFlag t) : base(t)
		{
			Initialize ();
		}
		
		public BitmapContext(IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		[Export ("initWithFrame:")]
		public BitmapContext (CGRect frame) : base (frame)
		{
			Initialize ();
		}

		#endregion

		private void Initialize ()
		{
		}

		public override void AwakeFromNib() {
			base.AwakeFromNib ();
			SetupConstraints ();
		}
		
		/// <summary>
		/// Requires at least two subviews; fewer throws when indexing Subviews.
		/// </summary>
		void SetupConstraints() {
			// Find both sub views
			NSView leftView = Subviews[0];
			NSView rightView = Subviews[1];
			
			// set their translatesAutoresizingMaskIntoConstraints to NO
			leftView.TranslatesAutoresizingMaskIntoConstraints = false;
			rightView.TranslatesAutoresizingMaskIntoConstraints = false;

			// Remove all constraints set from the Interface Builder
			RemoveConstraints (Constraints);
			
			// Add new constraints
			var constraints = new [] {
				// set leftView constraints
				NSLayoutConstraint.Create (leftView, NSLayoutAttribute.Left, NSLayoutRelation.Equal, this, NSLayoutAttribute.Left, 1f, 0f),
				NSLayoutConstraint.Create (leftView, NSLayoutAttribute.Top, NSLayoutRelation.Equal, this, NSLayoutAttribute.Top, 1f, 0f),
				
				// Add Space between left and right view
				NSLayoutConstraint.Create (rightView,
				                           NSLayoutAttribute.Leading,
				                           NSLayoutRelation.Equal, 
				                           leftView,
				                           NSLayoutAttribute.Trailing,
				                           1f,
				                           4f),
				
				// set rightView constraints
				NSLayoutConstraint.Create (rightView, NSLayoutAttribute.Top, NSLayoutRelation.Equal, this, NSLayoutAttribute.Top, 1f, 0f)
			};
			
			// Add the constraints to the StackView
			AddConstraints (constraints);
		}
	}
}

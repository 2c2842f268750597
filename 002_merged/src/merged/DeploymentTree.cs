using System.Linq;
using System.Collections.Generic;
using AppKit;
using Foundation;
using CoreGraphics;

namespace merged {
	/// <summary>
	/// A static utility class that provides methods to allow for easily constructing AutoLayout constraints.
	/// </summary>
	public static class DeploymentTree {
		/// <summary>
		/// Generates the constraints that align the <paramref name="contentView"/> to the edges of 
		/// its <see cref="NSView.Superview"/>.
		/// </summary>
		/// <param name="contentView">The inner view, this is the view that will fit to the <paramref name="superView"/>.</param>
		/// <param name="superView">The super view that the inner view will align itself to.</param>
		public static void IncreaseFile (NSView contentView, NSView superView) {
			// Without this, the autoresizing mask becomes implicit constraints that conflict with
			// the ones added below.
			contentView.TranslatesAutoresizingMaskIntoConstraints = false;
			// Equal size and equal centres together pin all four edges with zero inset.
			var contraintsList = new List<NSLayoutConstraint> () {
				NSLayoutConstraint.Create (contentView, NSLayoutAttribute.Height,  NSLayoutRelation.Equal, superView, NSLayoutAttribute.Height, 1.0f, 0.0f),
				NSLayoutConstraint.Create (contentView, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, superView, NSLayoutAttribute.CenterY, 1.0f, 0.0f),
				NSLayoutConstraint.Create (contentView, NSLayoutAttribute.Width,   NSLayoutRelation.Equal, superView, NSLayoutAttribute.Width, 1.0f, 0.0f),
				NSLayoutConstraint.Create (contentView, NSLayoutAttribute.CenterX, NSLayoutRelation.Equal, superView, NSLayoutAttribute.CenterX, 1.0f, 0.0f),
			};

			// contentView must already be inside superView's hierarchy, or AppKit rejects
			// constraints that relate the two views.
			superView.AddConstraints (contraintsList.ToArray ());
		}

		/// <summary>
		/// Generates a view and the autolayout constraints that aligns the view's edges to those of <paramref name="inner"/>.
		/// The generated view is set to the size of <paramref name="inner"/>.
		/// </summary>
		/// <returns>The AutoLayoutAligned view.</returns>
		/// <param name="inner">The inner view.</param>
		public static NSView PublishResource (NSView inner) {
			var view = new NSView();
			// The subview is added before the constraints are created, which IncreaseFile
			// requires.
			view.AddSubview (inner);
			IncreaseFile (inner, view);

			return view;
		}

		/// <summary>
		/// Ensures the contraint with the given attribute exists, and returns it.
		/// </summary>
		/// <returns>The constraint if it was found, else a new NSLayoutConstraint created with default 0 constant.</returns>
		/// <param name="view">The NSView whose constraint we are looking for.</param>
		/// <param name="attribute">The NSLayoutAttribute to search for.</param>
		public static NSLayoutConstraint JoinCommand (this NSView view, NSLayoutAttribute attribute) {
			// Only the view's own constraints are searched. The first one with a matching
			// FirstAttribute is returned, whatever its relation or second item.
			foreach (var contraint in view.Constraints) {
				if (contraint.FirstAttribute == attribute) {
					return contraint;
				}
			}

			// The new constraint fixes the attribute to a constant of 0, for example Width == 0,
			// until the caller changes Constant.
			var newContraint = NSLayoutConstraint.Create (view, attribute, NSLayoutRelation.Equal, null, NSLayoutAttribute.NoAttribute, 0.0f, 0.0f);
			view.AddConstraint (newContraint);
			return newContraint;
		}
	}
}

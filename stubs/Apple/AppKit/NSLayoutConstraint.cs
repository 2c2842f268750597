// Stand-in for AppKit.NSLayoutConstraint and the layout anchors: a constraint keeps its items, attributes,
// relation, multiplier, constant and priority (no layout engine solves them here).
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	[Register ("NSLayoutConstraint", true)]
	public partial class NSLayoutConstraint : NSObject
	{
		public NSLayoutConstraint () { }
		public NSLayoutConstraint (NSCoder coder) : base (NSObjectFlag.Empty) { }
		protected NSLayoutConstraint (NSObjectFlag t) : base (t) { }
		protected internal NSLayoutConstraint (IntPtr handle) : base (handle) { }

		public static NSLayoutConstraint Create (NSObject view1, NSLayoutAttribute attribute1, NSLayoutRelation relation, NSObject view2, NSLayoutAttribute attribute2, nfloat multiplier, nfloat constant)
			=> new NSLayoutConstraint { FirstItem = view1, FirstAttribute = attribute1, Relation = relation, SecondItem = view2, SecondAttribute = attribute2, Multiplier = multiplier, Constant = constant };

		public static NSLayoutConstraint Create (NSObject view1, NSLayoutAttribute attribute1, NSLayoutRelation relation, nfloat multiplier, nfloat constant)
			=> Create (view1, attribute1, relation, null, NSLayoutAttribute.NoAttribute, multiplier, constant);

		public static NSLayoutConstraint Create (NSObject view1, NSLayoutAttribute attribute1, NSLayoutRelation relation)
			=> Create (view1, attribute1, relation, null, NSLayoutAttribute.NoAttribute, 1, 0);

		public static NSLayoutConstraint [] FromVisualFormat (string format, NSLayoutFormatOptions formatOptions, NSDictionary metrics, NSDictionary views) => Array.Empty<NSLayoutConstraint> ();

		public static NSLayoutConstraint [] FromVisualFormat (string format, NSLayoutFormatOptions formatOptions, params object [] viewsAndMetrics) => Array.Empty<NSLayoutConstraint> ();

		public virtual NSObject FirstItem { get; private set; }
		public virtual NSObject SecondItem { get; private set; }
		public virtual NSLayoutAttribute FirstAttribute { get; private set; }
		public virtual NSLayoutAttribute SecondAttribute { get; private set; }
		public virtual NSLayoutRelation Relation { get; private set; }
		public virtual nfloat Multiplier { get; private set; } = 1;
		public virtual nfloat Constant { get; set; }
		public virtual float Priority { get; set; } = 1000;
		public virtual bool Active { get; set; }
		public virtual string Identifier { get; set; }
		public NSObject Item1 => FirstItem;
		public NSObject Item2 => SecondItem;

		/// <summary>The animator proxy: the constraint itself, so changes apply at once.</summary>
		public virtual NSLayoutConstraint Animator => this;

		public override string Description => $"{FirstItem?.GetType ().Name}.{FirstAttribute} {Relation} {SecondItem?.GetType ().Name}.{SecondAttribute} * {Multiplier} + {Constant}";
	}

	[Flags]
	public enum NSLayoutFormatOptions : ulong { None = 0, AlignAllLeft = 2, AlignAllRight = 4, AlignAllTop = 8, AlignAllBottom = 16, AlignAllCenterX = 512, AlignAllCenterY = 1024 }

	[Register ("NSLayoutAnchor", true)]
	public partial class NSLayoutAnchor<AnchorType> : NSObject where AnchorType : NSObject
	{
		internal readonly NSView view;
		internal readonly NSLayoutAttribute attribute;

		internal NSLayoutAnchor (NSView view, NSLayoutAttribute attribute) { this.view = view; this.attribute = attribute; }

		NSLayoutConstraint Make (NSLayoutRelation relation, NSLayoutAnchor<AnchorType> anchor, nfloat constant)
			=> NSLayoutConstraint.Create (view, attribute, relation, anchor?.view, anchor?.attribute ?? NSLayoutAttribute.NoAttribute, 1, constant);

		public virtual NSLayoutConstraint ConstraintEqualToAnchor (NSLayoutAnchor<AnchorType> anchor) => Make (NSLayoutRelation.Equal, anchor, 0);
		public virtual NSLayoutConstraint ConstraintEqualToAnchor (NSLayoutAnchor<AnchorType> anchor, nfloat constant) => Make (NSLayoutRelation.Equal, anchor, constant);
		public virtual NSLayoutConstraint ConstraintGreaterThanOrEqualToAnchor (NSLayoutAnchor<AnchorType> anchor) => Make (NSLayoutRelation.GreaterThanOrEqual, anchor, 0);
		public virtual NSLayoutConstraint ConstraintGreaterThanOrEqualToAnchor (NSLayoutAnchor<AnchorType> anchor, nfloat constant) => Make (NSLayoutRelation.GreaterThanOrEqual, anchor, constant);
		public virtual NSLayoutConstraint ConstraintLessThanOrEqualToAnchor (NSLayoutAnchor<AnchorType> anchor) => Make (NSLayoutRelation.LessThanOrEqual, anchor, 0);
		public virtual NSLayoutConstraint ConstraintLessThanOrEqualToAnchor (NSLayoutAnchor<AnchorType> anchor, nfloat constant) => Make (NSLayoutRelation.LessThanOrEqual, anchor, constant);
	}

	[Register ("NSLayoutXAxisAnchor", true)]
	public partial class NSLayoutXAxisAnchor : NSLayoutAnchor<NSLayoutXAxisAnchor>
	{
		internal NSLayoutXAxisAnchor (NSView view, NSLayoutAttribute attribute) : base (view, attribute) { }
	}

	[Register ("NSLayoutYAxisAnchor", true)]
	public partial class NSLayoutYAxisAnchor : NSLayoutAnchor<NSLayoutYAxisAnchor>
	{
		internal NSLayoutYAxisAnchor (NSView view, NSLayoutAttribute attribute) : base (view, attribute) { }
	}

	[Register ("NSLayoutDimension", true)]
	public partial class NSLayoutDimension : NSLayoutAnchor<NSLayoutDimension>
	{
		internal NSLayoutDimension (NSView view, NSLayoutAttribute attribute) : base (view, attribute) { }
	}
}

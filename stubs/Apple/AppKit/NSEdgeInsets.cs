// Stand-in for AppKit.NSEdgeInsets: insets of a rectangle's edges.
using System;

namespace AppKit
{
	public partial struct NSEdgeInsets
	{
		public nfloat Top, Left, Bottom, Right;
		public NSEdgeInsets (nfloat top, nfloat left, nfloat bottom, nfloat right) { Top = top; Left = left; Bottom = bottom; Right = right; }
	}
}

// Stand-in for AppKit.NSEdgeInsets: the insets of a section in 003_EVDANOR's grid layout.
using System;

namespace AppKit
{
	public partial struct NSEdgeInsets
	{
		public nfloat Top;
		public nfloat Left;
		public nfloat Bottom;
		public nfloat Right;

		public NSEdgeInsets (nfloat top, nfloat left, nfloat bottom, nfloat right)
		{
			Top = top;
			Left = left;
			Bottom = bottom;
			Right = right;
		}
	}
}

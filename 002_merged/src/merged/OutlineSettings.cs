/*
 * Declares an AppKit view registered for nib loading; both its native-handle and coder
 * constructors call Initialize, which does nothing.
 */
using System;
using System.Runtime.CompilerServices;
using AppKit;
using CoreGraphics;
using ExifLib;
using Foundation;
using norbera.presenter;

namespace merged
{
	[Register("MetadataInfoView")]
	public sealed class OutlineSettings : NSView
	{
		public OutlineSettings(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public OutlineSettings(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		void Initialize()
		{
		}
	}
}

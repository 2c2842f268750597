using System;
using ApiDefinitions;
using AppKit;
using Foundation;
using ObjCRuntime;

namespace EVDANOR
{
	#region ValleLioDelegate

	// Need to suppor the iOS "convention" of protocol INTERFACE + EXTENSIONS (same name, with _Extensions on the end)
	public static class ValleLioDelegate_Extensions {
		/// <summary>
		/// Every extension here sends its selector to the native delegate without checking whether
		/// the delegate responds to it. Callers are expected to check this first, because an
		/// optional method that is not implemented fails at runtime.
		/// </summary>
		public static void mouseDownInItemAtIndexPath (this IValleLioDelegate This, ValleLio collectionView, NSIndexPath indexPath)
		{
			if (collectionView == null)
				throw new ArgumentNullException ("collectionView");
			if (indexPath == null)
				throw new ArgumentNullException ("indexPath");
			Messaging.void_objc_msgSend_IntPtr_IntPtr (This.Handle, Selector.GetHandle ("collectionView:mouseDownInItemAtIndexPath:"), collectionView.Handle, indexPath.Handle);
		}

		public static void mouseUpInItemAtIndexPath (this IValleLioDelegate This, ValleLio collectionView, NSIndexPath indexPath)
		{
			if (collectionView == null)
				throw new ArgumentNullException ("collectionView");
			if (indexPath == null)
				throw new ArgumentNullException ("indexPath");
			Messaging.void_objc_msgSend_IntPtr_IntPtr (This.Handle, Selector.GetHandle ("collectionView:mouseUpInItemAtIndexPath:"), collectionView.Handle, indexPath.Handle);
		}

		/// <summary>
		/// Returns the native BOOL as it stands. No default applies when the delegate leaves the
		/// method out.
		/// </summary>
		public static bool shouldSelectItemAtIndexPath (this IValleLioDelegate This, ValleLio collectionView, NSIndexPath indexPath)
		{
			if (collectionView == null)
				throw new ArgumentNullException ("collectionView");
			if (indexPath == null)
				throw new ArgumentNullException ("indexPath");
			bool __ret = Messaging.bool_objc_msgSend_IntPtr_IntPtr (This.Handle, Selector.GetHandle ("collectionView:shouldSelectItemAtIndexPath:"), collectionView.Handle, indexPath.Handle);
			return __ret;
		}

		public static void didSelectItemAtIndexPath (this IValleLioDelegate This, ValleLio collectionView, NSIndexPath indexPath)
		{
			if (collectionView == null)
				throw new ArgumentNullException ("collectionView");
			if (indexPath == null)
				throw new ArgumentNullException ("indexPath");
			Messaging.void_objc_msgSend_IntPtr_IntPtr (This.Handle, Selector.GetHandle ("collectionView:didSelectItemAtIndexPath:"), collectionView.Handle, indexPath.Handle);
		}

		public static bool shouldDeselectItemAtIndexPath (this IValleLioDelegate This, ValleLio collectionView, NSIndexPath indexPath)
		{
			if (collectionView == null)
				throw new ArgumentNullException ("collectionView");
			if (indexPath == null)
				throw new ArgumentNullException ("indexPath");
			bool __ret = Messaging.bool_objc_msgSend_IntPtr_IntPtr (This.Handle, Selector.GetHandle ("collectionView:shouldDeselectItemAtIndexPath:"), collectionView.Handle, indexPath.Handle);
			return __ret;
		}

		public static void didDeselectItemAtIndexPath (this IValleLioDelegate This, ValleLio collectionView, NSIndexPath indexPath)
		{
			if (collectionView == null)
				throw new ArgumentNullException ("collectionView");
			if (indexPath == null)
				throw new ArgumentNullException ("indexPath");
			Messaging.void_objc_msgSend_IntPtr_IntPtr (This.Handle, Selector.GetHandle ("collectionView:didDeselectItemAtIndexPath:"), collectionView.Handle, indexPath.Handle);
		}

		public static void didDoubleClickItemAtIndexPath (this IValleLioDelegate This, ValleLio collectionView, NSIndexPath indexPath)
		{
			if (collectionView == null)
				throw new ArgumentNullException ("collectionView");
			if (indexPath == null)
				throw new ArgumentNullException ("indexPath");
			Messaging.void_objc_msgSend_IntPtr_IntPtr (This.Handle, Selector.GetHandle ("collectionView:didDoubleClickItemAtIndexPath:"), collectionView.Handle, indexPath.Handle);
		}

		public static void didRightClickItemAtIndexPath (this IValleLioDelegate This, ValleLio collectionView, NSIndexPath indexPath)
		{
			if (collectionView == null)
				throw new ArgumentNullException ("collectionView");
			if (indexPath == null)
				throw new ArgumentNullException ("indexPath");
			Messaging.void_objc_msgSend_IntPtr_IntPtr (This.Handle, Selector.GetHandle ("collectionView:didRightClickItemAtIndexPath:"), collectionView.Handle, indexPath.Handle);
		}

		public static bool shouldScrollToItemAtIndexPath (this IValleLioDelegate This, ValleLio collectionView, NSIndexPath indexPath)
		{
			if (collectionView == null)
				throw new ArgumentNullException ("collectionView");
			if (indexPath == null)
				throw new ArgumentNullException ("indexPath");
			bool __ret = Messaging.bool_objc_msgSend_IntPtr_IntPtr (This.Handle, Selector.GetHandle ("collectionView:shouldScrollToItemAtIndexPath:"), collectionView.Handle, indexPath.Handle);
			return __ret;
		}

		public static void didScrollToItemAtIndexPath (this IValleLioDelegate This, ValleLio collectionView, NSIndexPath indexPath)
		{
			if (collectionView == null)
				throw new ArgumentNullException ("collectionView");
			if (indexPath == null)
				throw new ArgumentNullException ("indexPath");
			Messaging.void_objc_msgSend_IntPtr_IntPtr (This.Handle, Selector.GetHandle ("collectionView:didScrollToItemAtIndexPath:"), collectionView.Handle, indexPath.Handle);
		}

		/// <summary>
		/// The cell is checked as well, because all three handles are passed through to the native
		/// method.
		/// </summary>
		public static void didEndDisplayingCell (this IValleLioDelegate This, ValleLio collectionView, ValleLioCell cell, NSIndexPath indexPath)
		{
			if (collectionView == null)
				throw new ArgumentNullException ("collectionView");
			if (cell == null)
				throw new ArgumentNullException ("cell");
			if (indexPath == null)
				throw new ArgumentNullException ("indexPath");
			// This uses the selector with three arguments, and the C# method name covers only part
			// of it.
			Messaging.void_objc_msgSend_IntPtr_IntPtr_IntPtr (This.Handle, Selector.GetHandle ("collectionView:didEndDisplayingCell:forItemAtIndexPath:"), collectionView.Handle, cell.Handle, indexPath.Handle);
		}
	}

	#endregion
	
	#region ValleLioDelegateWrapper
	
	/// <summary>
	/// Holds no members of its own. The optional delegate calls are all reached through the
	/// extension methods.
	/// </summary>
	sealed class ValleLioDelegateWrapper : BaseWrapper, IValleLioDelegate {
		public ValleLioDelegateWrapper (IntPtr handle) : base (handle, false) {}
		[Preserve (Conditional=true)]
		public ValleLioDelegateWrapper (IntPtr handle, bool owns) : base (handle, owns) {}
	}
	#endregion
}

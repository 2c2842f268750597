/*
 * Gives the managed side of a collection-view delegate protocol. A concrete model class has eleven
 * optional callbacks about item selection, mouse clicks, scrolling and cells leaving the display.
 * A static extension class sends each of those messages to any object implementing the delegate
 * interface. An empty wrapper stands for a native object that implements it. The callbacks named
 * with a should prefix return a bool to the native caller, while the rest return nothing.
 * Extension methods throw ArgumentNullException for a null reference argument before any message
 * is sent.
 */
using System;
using System.ComponentModel;
using ApiDefinitions;
using AppKit;
using Foundation;
using ObjCRuntime;

namespace EVDANOR
{
	#region EVDANORCollectionViewDelegate

	/// <summary>
	/// Model for the delegate protocol. Every method is optional: a subclass overrides the ones it
	/// answers, and the base bodies throw, so overrides must not call base.
	/// </summary>
	[Protocol]
	[Register ("ValleLioDelegate", false)]
	[Model]
	public class EVDANORCollectionViewDelegate : NSObject, IJNWCollectionViewDelegate
	{
		/// <summary>
		/// Unlike the data-source model, this class is concrete and can be created directly; init
		/// goes to whichever implementation IsDirectBinding selects.
		/// </summary>
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("init")]
		public EVDANORCollectionViewDelegate () : base (NSObjectFlag.Empty)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
			if (IsDirectBinding) {
				InitializeHandle (Messaging.IntPtr_objc_msgSend (this.Handle, Selector.GetHandle ("init")), "init");
			} else {
				InitializeHandle (Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
			}
		}

		/// <summary>
		/// Lets a subclass skip the init message while still recording the dispatch mode.
		/// </summary>
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected EVDANORCollectionViewDelegate (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}

		/// <summary>
		/// Wraps an existing native delegate object by handle, without sending an initializer.
		/// </summary>
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected internal EVDANORCollectionViewDelegate (IntPtr handle) : base (handle)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}

		/// <summary>
		/// The managed name keeps only the second part of the selector, so the collection view
		/// arrives as the first argument rather than as part of the name.
		/// </summary>
		[Export ("collectionView:didDeselectItemAtIndexPath:")]
		public virtual void didDeselectItemAtIndexPath (EVDANORCollectionView collectionView, NSIndexPath indexPath)
		{
			throw new You_Should_Not_Call_base_In_This_Method ();
		}

		[Export ("collectionView:didDoubleClickItemAtIndexPath:")]
		public virtual void didDoubleClickItemAtIndexPath (EVDANORCollectionView collectionView, NSIndexPath indexPath)
		{
			throw new You_Should_Not_Call_base_In_This_Method ();
		}

		/// <summary>
		/// The only callback here that also receives the cell itself, along with the index path it
		/// was shown for.
		/// </summary>
		[Export ("collectionView:didEndDisplayingCell:forItemAtIndexPath:")]
		public virtual void didEndDisplayingCell (EVDANORCollectionView collectionView, EVDANORCollectionViewCell cell, NSIndexPath indexPath)
		{
			throw new You_Should_Not_Call_base_In_This_Method ();
		}

		[Export ("collectionView:didRightClickItemAtIndexPath:")]
		public virtual void didRightClickItemAtIndexPath (EVDANORCollectionView collectionView, NSIndexPath indexPath)
		{
			throw new You_Should_Not_Call_base_In_This_Method ();
		}

		[Export ("collectionView:didScrollToItemAtIndexPath:")]
		public virtual void didScrollToItemAtIndexPath (EVDANORCollectionView collectionView, NSIndexPath indexPath)
		{
			throw new You_Should_Not_Call_base_In_This_Method ();
		}

		[Export ("collectionView:didSelectItemAtIndexPath:")]
		public virtual void didSelectItemAtIndexPath (EVDANORCollectionView collectionView, NSIndexPath indexPath)
		{
			throw new You_Should_Not_Call_base_In_This_Method ();
		}

		/// <summary>
		/// Mouse down and mouse up come as separate callbacks, each with the index path of the item
		/// under the event.
		/// </summary>
		[Export ("collectionView:mouseDownInItemAtIndexPath:")]
		public virtual void mouseDownInItemAtIndexPath (EVDANORCollectionView collectionView, NSIndexPath indexPath)
		{
			throw new You_Should_Not_Call_base_In_This_Method ();
		}

		[Export ("collectionView:mouseUpInItemAtIndexPath:")]
		public virtual void mouseUpInItemAtIndexPath (EVDANORCollectionView collectionView, NSIndexPath indexPath)
		{
			throw new You_Should_Not_Call_base_In_This_Method ();
		}

		/// <summary>
		/// A subclass that answers one of the should callbacks must return its own decision, since
		/// this body throws instead of supplying a default.
		/// </summary>
		[Export ("collectionView:shouldDeselectItemAtIndexPath:")]
		public virtual bool shouldDeselectItemAtIndexPath (EVDANORCollectionView collectionView, NSIndexPath indexPath)
		{
			throw new You_Should_Not_Call_base_In_This_Method ();
		}

		[Export ("collectionView:shouldScrollToItemAtIndexPath:")]
		public virtual bool shouldScrollToItemAtIndexPath (EVDANORCollectionView collectionView, NSIndexPath indexPath)
		{
			throw new You_Should_Not_Call_base_In_This_Method ();
		}

		[Export ("collectionView:shouldSelectItemAtIndexPath:")]
		public virtual bool shouldSelectItemAtIndexPath (EVDANORCollectionView collectionView, NSIndexPath indexPath)
		{
			throw new You_Should_Not_Call_base_In_This_Method ();
		}
	}

	// Need to suppor the iOS "convention" of protocol INTERFACE + EXTENSIONS (same name, with _Extensions on the end)
	public static class EVDANORCollectionViewDelegate_Extensions {
		/// <summary>
		/// Each method in this class sends its selector to This.Handle through objc_msgSend. The
		/// call therefore reaches whatever implementation the object's class registers, including a
		/// managed override. Null checks run first, so an ArgumentNullException leaves the delegate
		/// uncalled.
		/// </summary>
		public static void mouseDownInItemAtIndexPath (this IJNWCollectionViewDelegate This, EVDANORCollectionView collectionView, NSIndexPath indexPath)
		{
			if (collectionView == null)
				throw new ArgumentNullException ("collectionView");
			if (indexPath == null)
				throw new ArgumentNullException ("indexPath");
			Messaging.void_objc_msgSend_IntPtr_IntPtr (This.Handle, Selector.GetHandle ("collectionView:mouseDownInItemAtIndexPath:"), collectionView.Handle, indexPath.Handle);
		}

		public static void mouseUpInItemAtIndexPath (this IJNWCollectionViewDelegate This, EVDANORCollectionView collectionView, NSIndexPath indexPath)
		{
			if (collectionView == null)
				throw new ArgumentNullException ("collectionView");
			if (indexPath == null)
				throw new ArgumentNullException ("indexPath");
			Messaging.void_objc_msgSend_IntPtr_IntPtr (This.Handle, Selector.GetHandle ("collectionView:mouseUpInItemAtIndexPath:"), collectionView.Handle, indexPath.Handle);
		}

		/// <summary>
		/// Returns the delegate's native boolean answer converted to a C# bool.
		/// </summary>
		public static bool shouldSelectItemAtIndexPath (this IJNWCollectionViewDelegate This, EVDANORCollectionView collectionView, NSIndexPath indexPath)
		{
			if (collectionView == null)
				throw new ArgumentNullException ("collectionView");
			if (indexPath == null)
				throw new ArgumentNullException ("indexPath");
			bool __ret = Messaging.bool_objc_msgSend_IntPtr_IntPtr (This.Handle, Selector.GetHandle ("collectionView:shouldSelectItemAtIndexPath:"), collectionView.Handle, indexPath.Handle);
			return __ret;
		}

		/// <summary>
		/// Same pattern as the mouse methods: two null checks, then one message with two object
		/// arguments and no reply.
		/// </summary>
		public static void didSelectItemAtIndexPath (this IJNWCollectionViewDelegate This, EVDANORCollectionView collectionView, NSIndexPath indexPath)
		{
			if (collectionView == null)
				throw new ArgumentNullException ("collectionView");
			if (indexPath == null)
				throw new ArgumentNullException ("indexPath");
			Messaging.void_objc_msgSend_IntPtr_IntPtr (This.Handle, Selector.GetHandle ("collectionView:didSelectItemAtIndexPath:"), collectionView.Handle, indexPath.Handle);
		}

		/// <summary>
		/// The deselect pair mirrors the select pair: the bool query, then the notification without
		/// a reply.
		/// </summary>
		public static bool shouldDeselectItemAtIndexPath (this IJNWCollectionViewDelegate This, EVDANORCollectionView collectionView, NSIndexPath indexPath)
		{
			if (collectionView == null)
				throw new ArgumentNullException ("collectionView");
			if (indexPath == null)
				throw new ArgumentNullException ("indexPath");
			bool __ret = Messaging.bool_objc_msgSend_IntPtr_IntPtr (This.Handle, Selector.GetHandle ("collectionView:shouldDeselectItemAtIndexPath:"), collectionView.Handle, indexPath.Handle);
			return __ret;
		}

		public static void didDeselectItemAtIndexPath (this IJNWCollectionViewDelegate This, EVDANORCollectionView collectionView, NSIndexPath indexPath)
		{
			if (collectionView == null)
				throw new ArgumentNullException ("collectionView");
			if (indexPath == null)
				throw new ArgumentNullException ("indexPath");
			Messaging.void_objc_msgSend_IntPtr_IntPtr (This.Handle, Selector.GetHandle ("collectionView:didDeselectItemAtIndexPath:"), collectionView.Handle, indexPath.Handle);
		}

		/// <summary>
		/// Double and right clicks use the same two-argument message shape as selection.
		/// </summary>
		public static void didDoubleClickItemAtIndexPath (this IJNWCollectionViewDelegate This, EVDANORCollectionView collectionView, NSIndexPath indexPath)
		{
			if (collectionView == null)
				throw new ArgumentNullException ("collectionView");
			if (indexPath == null)
				throw new ArgumentNullException ("indexPath");
			Messaging.void_objc_msgSend_IntPtr_IntPtr (This.Handle, Selector.GetHandle ("collectionView:didDoubleClickItemAtIndexPath:"), collectionView.Handle, indexPath.Handle);
		}

		public static void didRightClickItemAtIndexPath (this IJNWCollectionViewDelegate This, EVDANORCollectionView collectionView, NSIndexPath indexPath)
		{
			if (collectionView == null)
				throw new ArgumentNullException ("collectionView");
			if (indexPath == null)
				throw new ArgumentNullException ("indexPath");
			Messaging.void_objc_msgSend_IntPtr_IntPtr (This.Handle, Selector.GetHandle ("collectionView:didRightClickItemAtIndexPath:"), collectionView.Handle, indexPath.Handle);
		}

		/// <summary>
		/// Scroll query returning the delegate's bool answer, paired with the notification below.
		/// </summary>
		public static bool shouldScrollToItemAtIndexPath (this IJNWCollectionViewDelegate This, EVDANORCollectionView collectionView, NSIndexPath indexPath)
		{
			if (collectionView == null)
				throw new ArgumentNullException ("collectionView");
			if (indexPath == null)
				throw new ArgumentNullException ("indexPath");
			bool __ret = Messaging.bool_objc_msgSend_IntPtr_IntPtr (This.Handle, Selector.GetHandle ("collectionView:shouldScrollToItemAtIndexPath:"), collectionView.Handle, indexPath.Handle);
			return __ret;
		}

		public static void didScrollToItemAtIndexPath (this IJNWCollectionViewDelegate This, EVDANORCollectionView collectionView, NSIndexPath indexPath)
		{
			if (collectionView == null)
				throw new ArgumentNullException ("collectionView");
			if (indexPath == null)
				throw new ArgumentNullException ("indexPath");
			Messaging.void_objc_msgSend_IntPtr_IntPtr (This.Handle, Selector.GetHandle ("collectionView:didScrollToItemAtIndexPath:"), collectionView.Handle, indexPath.Handle);
		}

		/// <summary>
		/// Checks all three reference arguments in parameter order, so the exception names the
		/// first null one. It then sends the single three-argument message in this class.
		/// </summary>
		public static void didEndDisplayingCell (this IJNWCollectionViewDelegate This, EVDANORCollectionView collectionView, EVDANORCollectionViewCell cell, NSIndexPath indexPath)
		{
			if (collectionView == null)
				throw new ArgumentNullException ("collectionView");
			if (cell == null)
				throw new ArgumentNullException ("cell");
			if (indexPath == null)
				throw new ArgumentNullException ("indexPath");
			Messaging.void_objc_msgSend_IntPtr_IntPtr_IntPtr (This.Handle, Selector.GetHandle ("collectionView:didEndDisplayingCell:forItemAtIndexPath:"), collectionView.Handle, cell.Handle, indexPath.Handle);
		}
	}

	#endregion
	
	#region EVDANORCollectionViewDelegateWrapper
	
	/// <summary>
	/// Carries no forwarding members of its own, since every delegate method is optional. Those
	/// methods remain reachable through the extension methods above, which accept this wrapper
	/// through the interface.
	/// </summary>
	sealed class EVDANORCollectionViewDelegateWrapper : BaseWrapper, IJNWCollectionViewDelegate {
		public EVDANORCollectionViewDelegateWrapper (IntPtr handle) : base (handle, false) {}
		/// <summary>
		/// The Preserve attribute keeps this constructor through linking whenever the wrapper type
		/// itself is kept.
		/// </summary>
		[Preserve (Conditional=true)]
		public EVDANORCollectionViewDelegateWrapper (IntPtr handle, bool owns) : base (handle, owns) {}
	}
	#endregion
}

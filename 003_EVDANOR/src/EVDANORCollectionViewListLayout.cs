/*
 * Exposes the native list layout's row height, sticky-header flag, vertical spacing and delegate
 * as managed properties. Each accessor sends a cached selector, choosing by IsDirectBinding, which
 * every constructor sets: the object's own handle, or for an app subclass, the native superclass
 * through objc_msgSendSuper. The delegate is reached through WeakDelegate. WeakDelegate also keeps
 * the last delegate object in a managed field, which Dispose clears once the native handle is
 * gone.
 */
using System;
using System.ComponentModel;
using Foundation;
using ObjCRuntime;
using CoreFoundation;
using AppKit;
using CoreAnimation;
using CoreGraphics;

namespace EVDANOR
{
	// @interface EVDANORCollectionViewListLayout : EVDANORCollectionViewLayout
	[Register ("EVDANORCollectionViewListLayout", true)]
	public class EVDANORCollectionViewListLayout : EVDANORCollectionViewLayout
	{
		/// <summary>
		/// Selector names for each property accessor; the handles below are looked up from these
		/// once, when the type is first used, and shared by every instance.
		/// </summary>
		const string selDelegate = "delegate";
		const string selRowHeight = "rowHeight";
		const string selSetDelegate_ = "setDelegate:";
		const string selSetRowHeight_ = "setRowHeight:";
		const string selSetStickyHeaders_ = "setStickyHeaders:";
		const string selSetVerticalSpacing_ = "setVerticalSpacing:";
		const string selStickyHeaders = "stickyHeaders";
		const string selVerticalSpacing = "verticalSpacing";

		static readonly IntPtr selDelegateHandle = Selector.GetHandle (selDelegate);
		static readonly IntPtr selRowHeightHandle = Selector.GetHandle (selRowHeight);
		static readonly IntPtr selSetDelegate_Handle = Selector.GetHandle (selSetDelegate_);
		static readonly IntPtr selSetRowHeight_Handle = Selector.GetHandle (selSetRowHeight_);
		static readonly IntPtr selSetStickyHeaders_Handle = Selector.GetHandle (selSetStickyHeaders_);
		static readonly IntPtr selSetVerticalSpacing_Handle = Selector.GetHandle (selSetVerticalSpacing_);
		static readonly IntPtr selStickyHeadersHandle = Selector.GetHandle (selStickyHeaders);
		static readonly IntPtr selVerticalSpacingHandle = Selector.GetHandle (selVerticalSpacing);
		/// <summary>
		/// Native class handle returned by ClassHandle, tying this managed type to the native class
		/// of the same name.
		/// </summary>
		static readonly IntPtr class_ptr = Class.GetHandle ("EVDANORCollectionViewListLayout");

		/// <summary>
		/// Holds the delegate last read or set, so the managed object stays reachable while the
		/// native delegate property keeps only a weak reference.
		/// </summary>
		object __mt_WeakDelegate_var;

		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("init")]
		public EVDANORCollectionViewListLayout ()
			: base (NSObjectFlag.Empty)
		{
			IsDirectBinding = (GetType ().Assembly == global::ApiDefinitions.Messaging.this_assembly);
			// As in the other model types, a direct instance sends init to its own handle, while a
			// subclass reaches the native superclass's init through SuperHandle.
			if (IsDirectBinding) {
				InitializeHandle (global::ApiDefinitions.Messaging.IntPtr_objc_msgSend (this.Handle, Selector.GetHandle ("init")), "init");
			} else {
				InitializeHandle (global::ApiDefinitions.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
			}
		}

		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected EVDANORCollectionViewListLayout (NSObjectFlag t)
			: base (t)
		{
			IsDirectBinding = (GetType ().Assembly == global::ApiDefinitions.Messaging.this_assembly);
		}

		/// <summary>
		/// Adopts an existing native object from its handle without sending init.
		/// </summary>
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected internal EVDANORCollectionViewListLayout (IntPtr handle) : base (handle)
		{
			IsDirectBinding = (GetType ().Assembly == global::ApiDefinitions.Messaging.this_assembly);
		}

		public override IntPtr ClassHandle {
			get { return class_ptr; }
		}

		// @property (nonatomic, weak) id<EVDANORCollectionViewListLayoutDelegate> delegate;
		public EVDANORCollectionViewListLayoutDelegate Delegate {
			// The as cast gives null when the native delegate is some other object that is not an
			// EVDANORCollectionViewListLayoutDelegate, even though WeakDelegate is not null.
			get { return WeakDelegate as EVDANORCollectionViewListLayoutDelegate; }
			// Assigning null clears the native delegate, because WeakDelegate sends a zero handle.
			set { WeakDelegate = value; }
		}

		// @property (nonatomic, assign) nfloat rowHeight;
		public virtual nfloat RowHeight {
			[Export ("rowHeight")]
			get {
				// A subclass reads through objc_msgSendSuper, so a managed override of rowHeight
				// that calls base does not end up calling itself again. nfloat is a double in a
				// 64-bit process and a float in a 32-bit one.
				if (IsDirectBinding)
					return global::ApiDefinitions.Messaging.nfloat_objc_msgSend (this.Handle, selRowHeightHandle);
				return global::ApiDefinitions.Messaging.nfloat_objc_msgSendSuper (this.SuperHandle, selRowHeightHandle);
			}
			[Export ("setRowHeight:")]
			set {
				if (IsDirectBinding)
					global::ApiDefinitions.Messaging.void_objc_msgSend_nfloat (this.Handle, selSetRowHeight_Handle, value);
				else
					global::ApiDefinitions.Messaging.void_objc_msgSendSuper_nfloat (this.SuperHandle, selSetRowHeight_Handle, value);
			}
		}

		// @property (nonatomic, assign) BOOL stickyHeaders;
		public virtual bool StickyHeaders {
			[Export ("stickyHeaders")]
			get {
				if (IsDirectBinding)
					return global::ApiDefinitions.Messaging.bool_objc_msgSend (this.Handle, selStickyHeadersHandle);
				return global::ApiDefinitions.Messaging.bool_objc_msgSendSuper (this.SuperHandle, selStickyHeadersHandle);
			}
			[Export ("setStickyHeaders:")]
			set {
				// The setter takes the same branch as the getter, so a subclass's override of
				// setStickyHeaders: is not re-entered from base.
				if (IsDirectBinding)
					global::ApiDefinitions.Messaging.void_objc_msgSend_bool (this.Handle, selSetStickyHeaders_Handle, value);
				else
					global::ApiDefinitions.Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetStickyHeaders_Handle, value);
			}
		}

		// @property (nonatomic, assign) nfloat verticalSpacing;
		public virtual nfloat VerticalSpacing {
			[Export ("verticalSpacing")]
			get {
				if (IsDirectBinding)
					return global::ApiDefinitions.Messaging.nfloat_objc_msgSend (this.Handle, selVerticalSpacingHandle);
				return global::ApiDefinitions.Messaging.nfloat_objc_msgSendSuper (this.SuperHandle, selVerticalSpacingHandle);
			}
			[Export ("setVerticalSpacing:")]
			set {
				if (IsDirectBinding)
					global::ApiDefinitions.Messaging.void_objc_msgSend_nfloat (this.Handle, selSetVerticalSpacing_Handle, value);
				else
					global::ApiDefinitions.Messaging.void_objc_msgSendSuper_nfloat (this.SuperHandle, selSetVerticalSpacing_Handle, value);
			}
		}

		public virtual NSObject WeakDelegate {
			[Export ("delegate", ArgumentSemantic.Weak)]
			get {
				NSObject ret;
				if (IsDirectBinding)
					ret = Runtime.GetNSObject (global::ApiDefinitions.Messaging.IntPtr_objc_msgSend (this.Handle, selDelegateHandle));
				else
					ret = Runtime.GetNSObject (global::ApiDefinitions.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selDelegateHandle));
				// MarkDirty flags that this object carries managed state. The result is then
				// cached, so the delegate object stays referenced from managed code.
				MarkDirty ();
				__mt_WeakDelegate_var = ret;
				return ret;
			}
			[Export ("setDelegate:", ArgumentSemantic.Weak)]
			set {
				// A null value is sent as IntPtr.Zero, which clears the native property rather
				// than throwing.
				if (IsDirectBinding)
					global::ApiDefinitions.Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetDelegate_Handle, value == null ? IntPtr.Zero : value.Handle);
				else
					global::ApiDefinitions.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetDelegate_Handle, value == null ? IntPtr.Zero : value.Handle);
				MarkDirty ();
				__mt_WeakDelegate_var = value;
			}
		}

		protected override void Dispose (bool disposing)
		{
			base.Dispose (disposing);
			// base.Dispose runs first. The cached delegate is dropped only once the handle has
			// been zeroed, so the delegate stays referenced for as long as the native object may
			// still call it.
			if (Handle == IntPtr.Zero) {
				__mt_WeakDelegate_var = null;
			}
		}
	}
}

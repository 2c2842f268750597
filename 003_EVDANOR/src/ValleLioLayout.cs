/*
 * Wraps the native ValleLioLayout class as a managed object whose members each forward one
 * Objective-C message. These messages prepare and invalidate the layout, answer geometry queries
 * such as content size and section rectangles, return layout attributes for items and
 * supplementary items, and find the next item in a direction. Every member sends either to its own
 * handle or to the superclass handle, chosen by IsDirectBinding, which every constructor sets.
 * Members that pass NSInteger-sized values pick 32- or 64-bit messaging by IntPtr.Size. The
 * collectionView getter also keeps its result in a field that Dispose clears.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.CodeDom.Compiler;

using CoreAnimation;
using AppKit;
using Foundation;
using ObjCRuntime;
using CoreGraphics;

namespace EVDANOR
{
	/// <summary>
	/// Registered under the native name ValleLioLayout, so managed subclasses become native
	/// subclasses of that class and Objective-C callers reach their exported overrides.
	/// </summary>
	[Register("ValleLioLayout", true)]
	public class EVDANORCollectionViewLayout : NSObject
	{
		/// <summary>
		/// Keeps the last wrapper returned by CollectionView referenced from this object; only that
		/// getter sets it and Dispose clears it.
		/// </summary>
		object __mt_CollectionView_var;
		
		/// <summary>
		/// Selector handles are resolved once per process and shared by all instances.
		/// </summary>
		static readonly IntPtr selCollectionView = Selector.GetHandle("collectionView");
		static readonly IntPtr selContentSize = Selector.GetHandle("contentSize");
		static readonly IntPtr selIndexPathForNextItemInDirectionCurrentIndexPath_ = Selector.GetHandle("indexPathForNextItemInDirection:currentIndexPath:");
		static readonly IntPtr selIndexPathsForItemsInRect_ = Selector.GetHandle("indexPathsForItemsInRect:");
		static readonly IntPtr selInvalidateLayout = Selector.GetHandle("invalidateLayout");
		static readonly IntPtr selLayoutAttributesForItemAtIndexPath_ = Selector.GetHandle("layoutAttributesForItemAtIndexPath:");
		static readonly IntPtr selLayoutAttributesForSupplementaryItemInSectionKind_ = Selector.GetHandle("layoutAttributesForSupplementaryItemInSection:kind:");
		static readonly IntPtr selPrepareLayout = Selector.GetHandle("prepareLayout");
		static readonly IntPtr selRectForSectionAtIndex_ = Selector.GetHandle("rectForSectionAtIndex:");
		static readonly IntPtr selScrollDirection = Selector.GetHandle("scrollDirection");
		static readonly IntPtr selShouldApplyExistingLayoutAttributesOnLayout = Selector.GetHandle("shouldApplyExistingLayoutAttributesOnLayout");
		static readonly IntPtr selShouldInvalidateLayoutForBoundsChange_ = Selector.GetHandle("shouldInvalidateLayoutForBoundsChange:");
		/// <summary>
		/// Native class handle looked up by name; ClassHandle returns it so the runtime treats this
		/// wrapper as ValleLioLayout.
		/// </summary>
		static readonly IntPtr class_ptr = Class.GetHandle("ValleLioLayout");

		[Export("init")]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public EVDANORCollectionViewLayout() : base(NSObjectFlag.Empty)
		{
			// IsDirectBinding is true only when the object's runtime type is declared in this
			// binding's own assembly. A managed subclass from another assembly gets false, so its
			// calls go to the superclass implementation through SuperHandle. Sending to its own
			// handle would dispatch back into its managed override and recurse.
			IsDirectBinding = GetType().Assembly == ApiDefinitions.Messaging.this_assembly;
			
			if (IsDirectBinding)
			{
				// The NSObjectFlag.Empty base call allocates without initializing, so init is sent
				// here and the handle it returns is passed to InitializeHandle.
				InitializeHandle(ApiDefinitions.Messaging.IntPtr_objc_msgSend(this.Handle, Selector.GetHandle("init")), "init");
			}
			else
			{
				InitializeHandle(ApiDefinitions.Messaging.IntPtr_objc_msgSendSuper(this.SuperHandle, Selector.GetHandle("init")), "init");
			}
		}
		
		/// <summary>
		/// For subclasses that run their own native initializer; this constructor only sets the
		/// binding mode.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected EVDANORCollectionViewLayout (NSObjectFlag t) : base(t)
		{
			IsDirectBinding = GetType().Assembly == ApiDefinitions.Messaging.this_assembly;
		}

		/// <summary>
		/// Wraps an existing native object, as Runtime.GetNSObject does for the handles returned by
		/// the messages below.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected internal EVDANORCollectionViewLayout(IntPtr handle) : base(handle)
		{
			IsDirectBinding = GetType().Assembly == ApiDefinitions.Messaging.this_assembly;
		}
		
		public override IntPtr ClassHandle {
			get {
				return class_ptr;
			}

		}
		
		[Export("indexPathForNextItemInDirection:currentIndexPath:")]
		public virtual NSIndexPath IndexPathForNextItemInDirection(EVDANORCollectionViewDirection direction, NSIndexPath currentIndexPath)
		{
			if (currentIndexPath == null)
				throw new ArgumentNullException("currentIndexPath");
			if (IsDirectBinding)
			{
				// The direction enum travels as an NSInteger: 64 bits wide when IntPtr.Size is 8,
				// otherwise cast down to int. A direction of value 2, for example, is sent as 2L
				// on 64-bit and as 2 on 32-bit.
				if (IntPtr.Size == 8)
				{
					return Runtime.GetNSObject<NSIndexPath>(ApiDefinitions.Messaging.IntPtr_objc_msgSend_Int64_IntPtr(this.Handle, selIndexPathForNextItemInDirectionCurrentIndexPath_, (long)direction, currentIndexPath.Handle));
				}
				else
				{
					return Runtime.GetNSObject<NSIndexPath>(ApiDefinitions.Messaging.IntPtr_objc_msgSend_int_IntPtr(this.Handle, selIndexPathForNextItemInDirectionCurrentIndexPath_, (int)(long)direction, currentIndexPath.Handle));
				}
			}
			else
			{
				if (IntPtr.Size == 8)
				{
					return Runtime.GetNSObject<NSIndexPath>(ApiDefinitions.Messaging.IntPtr_objc_msgSendSuper_Int64_IntPtr(this.SuperHandle, selIndexPathForNextItemInDirectionCurrentIndexPath_, (long)direction, currentIndexPath.Handle));
				}
				else
				{
					return Runtime.GetNSObject<NSIndexPath>(ApiDefinitions.Messaging.IntPtr_objc_msgSendSuper_int_IntPtr(this.SuperHandle, selIndexPathForNextItemInDirectionCurrentIndexPath_, (int)(long)direction, currentIndexPath.Handle));
				}
			}
		}
		
		[Export("indexPathsForItemsInRect:")]
		public virtual NSObject[] IndexPathsForItemsInRect(CGRect rect)
		{
			if (IsDirectBinding)
			{
				// The native array becomes a managed array typed NSObject, so callers cast each
				// element themselves.
				return NSArray.ArrayFromHandle<NSObject>(ApiDefinitions.Messaging.IntPtr_objc_msgSend_CGRect(this.Handle, selIndexPathsForItemsInRect_, rect));
			}
			else
			{
				return NSArray.ArrayFromHandle<NSObject>(ApiDefinitions.Messaging.IntPtr_objc_msgSendSuper_CGRect(this.SuperHandle, selIndexPathsForItemsInRect_, rect));
			}
		}
		
		/// <summary>
		/// Exported as invalidateLayout even though the managed name differs, so native and managed
		/// callers use different names for the same message.
		/// </summary>
		[Export("invalidateLayout")]
		public virtual void InvalidateLayout_requires_super()
		{
			if (IsDirectBinding)
			{
				ApiDefinitions.Messaging.void_objc_msgSend(this.Handle, selInvalidateLayout);
			}
			else
			{
				ApiDefinitions.Messaging.void_objc_msgSendSuper(this.SuperHandle, selInvalidateLayout);
			}
		}
		
		[Export("layoutAttributesForItemAtIndexPath:")]
		public virtual ValleLioLayoutAttributes LayoutAttributesForItemAtIndexPath(NSIndexPath indexPath)
		{
			if (indexPath == null)
				throw new ArgumentNullException("indexPath");
			if (IsDirectBinding)
			{
				return Runtime.GetNSObject<ValleLioLayoutAttributes>(ApiDefinitions.Messaging.IntPtr_objc_msgSend_IntPtr(this.Handle, selLayoutAttributesForItemAtIndexPath_, indexPath.Handle));
			}
			else
			{
				return Runtime.GetNSObject<ValleLioLayoutAttributes>(ApiDefinitions.Messaging.IntPtr_objc_msgSendSuper_IntPtr(this.SuperHandle, selLayoutAttributesForItemAtIndexPath_, indexPath.Handle));
			}
		}
		
		[Export("layoutAttributesForSupplementaryItemInSection:kind:")]
		public virtual ValleLioLayoutAttributes LayoutAttributesForSupplementaryItemInSection(nint section, string kind)
		{
			if (kind == null)
				throw new ArgumentNullException("kind");
			// The managed string is copied into a temporary native NSString owned by this method.
			// It is released only after the reply has been wrapped, so the native call never sees
			// a freed argument.
			IntPtr arg1 = NSString.CreateNative(kind);
			ValleLioLayoutAttributes ret;
			if (IsDirectBinding)
			{
				ret = Runtime.GetNSObject<ValleLioLayoutAttributes>(ApiDefinitions.Messaging.IntPtr_objc_msgSend_nint_IntPtr(this.Handle, selLayoutAttributesForSupplementaryItemInSectionKind_, section, arg1));
			}
			else
			{
				ret = Runtime.GetNSObject<ValleLioLayoutAttributes>(ApiDefinitions.Messaging.IntPtr_objc_msgSendSuper_nint_IntPtr(this.SuperHandle, selLayoutAttributesForSupplementaryItemInSectionKind_, section, arg1));
			}
			NSString.ReleaseNative(arg1);
			return ret;
		}
		
		/// <summary>
		/// A subclass override that calls this base method reaches the native prepareLayout through
		/// SuperHandle.
		/// </summary>
		[Export("prepareLayout")]
		public virtual void PrepareLayout()
		{
			if (IsDirectBinding)
			{
				ApiDefinitions.Messaging.void_objc_msgSend(this.Handle, selPrepareLayout);
			}
			else
			{
				ApiDefinitions.Messaging.void_objc_msgSendSuper(this.SuperHandle, selPrepareLayout);
			}
		}
		
		[Export("rectForSectionAtIndex:")]
		public virtual CGRect RectForSectionAtIndex(nint index)
		{
			if (IsDirectBinding)
			{
				CGRect ret;
				// Both word sizes use the stret entry point, which writes the returned rectangle
				// into ret rather than returning it directly.
				if (IntPtr.Size == 8)
				{
					ApiDefinitions.Messaging.CGRect_objc_msgSend_stret_nint(out ret, this.Handle, selRectForSectionAtIndex_, index);
				}
				else
				{
					ApiDefinitions.Messaging.CGRect_objc_msgSend_stret_nint(out ret, this.Handle, selRectForSectionAtIndex_, index);
				}
				return ret;
			}
			else
			{
				CGRect ret;
				if (IntPtr.Size == 8)
				{
					ApiDefinitions.Messaging.CGRect_objc_msgSendSuper_stret_nint(out ret, this.SuperHandle, selRectForSectionAtIndex_, index);
				}
				else
				{
					ApiDefinitions.Messaging.CGRect_objc_msgSendSuper_stret_nint(out ret, this.SuperHandle, selRectForSectionAtIndex_, index);
				}
				return ret;
			}
		}
		
		[Export("shouldInvalidateLayoutForBoundsChange:")]
		public virtual bool ShouldInvalidateLayoutForBoundsChange(CGRect newBounds)
		{
			if (IsDirectBinding)
			{
				return ApiDefinitions.Messaging.bool_objc_msgSend_CGRect(this.Handle, selShouldInvalidateLayoutForBoundsChange_, newBounds);
			}
			else
			{
				return ApiDefinitions.Messaging.bool_objc_msgSendSuper_CGRect(this.SuperHandle, selShouldInvalidateLayoutForBoundsChange_, newBounds);
			}
		}

		public virtual EVDANORCollectionView CollectionView
		{
			// With weak semantics the native layout does not retain its collection view, so the
			// result can be null once the view is gone.
			[Export("collectionView", ArgumentSemantic.Weak)]
			get {
				EVDANORCollectionView ret;
				if (IsDirectBinding)
				{
					ret = Runtime.GetNSObject<EVDANORCollectionView>(ApiDefinitions.Messaging.IntPtr_objc_msgSend(this.Handle, selCollectionView));
				}
				else
				{
					ret = Runtime.GetNSObject<EVDANORCollectionView>(ApiDefinitions.Messaging.IntPtr_objc_msgSendSuper(this.SuperHandle, selCollectionView));
				}
				// MarkDirty flags this wrapper as holding managed state, and the field keeps the
				// returned wrapper reachable from this layout.
				MarkDirty();
				__mt_CollectionView_var = ret;
				return ret;
			}
		}
		
		public virtual CGSize ContentSize {
			[Export("contentSize")]
			get {
				if (IsDirectBinding)
				{
					// Unlike the rectangle getters, the size comes back through the plain,
					// non-stret entry point on both word sizes.
					if (IntPtr.Size == 8)
					{
						return ApiDefinitions.Messaging.CGSize_objc_msgSend(this.Handle, selContentSize);
					}
					else
					{
						return ApiDefinitions.Messaging.CGSize_objc_msgSend(this.Handle, selContentSize);
					}
				}
				else
				{
					if (IntPtr.Size == 8)
					{
						return ApiDefinitions.Messaging.CGSize_objc_msgSendSuper(this.SuperHandle, selContentSize);
					}
					else
					{
						return ApiDefinitions.Messaging.CGSize_objc_msgSendSuper(this.SuperHandle, selContentSize);
					}
				}
			}
		}
		
		public virtual EVDANORCollectionViewScrollDirection ScrollDirection {
			[Export("scrollDirection")]
			get {
				EVDANORCollectionViewScrollDirection ret;
				if (IsDirectBinding)
				{
					// The NSInteger-sized reply is read as Int64 on 64-bit, or read as int and
					// widened to long on 32-bit, and then cast to the enum. A native reply of 1
					// becomes the enum member with value 1 either way.
					if (IntPtr.Size == 8)
					{
						ret = (EVDANORCollectionViewScrollDirection)ApiDefinitions.Messaging.Int64_objc_msgSend(this.Handle, selScrollDirection);
					}
					else
					{
						ret = (EVDANORCollectionViewScrollDirection)(long)ApiDefinitions.Messaging.int_objc_msgSend(this.Handle, selScrollDirection);
					}
				}
				else
				{
					if (IntPtr.Size == 8)
					{
						ret = (EVDANORCollectionViewScrollDirection)ApiDefinitions.Messaging.Int64_objc_msgSendSuper(this.SuperHandle, selScrollDirection);
					}
					else
					{
						ret = (EVDANORCollectionViewScrollDirection)(long)ApiDefinitions.Messaging.int_objc_msgSendSuper(this.SuperHandle, selScrollDirection);
					}
				}
				return ret;
			}
		}
		
		public virtual bool ShouldApplyExistingLayoutAttributesOnLayout {
			[Export("shouldApplyExistingLayoutAttributesOnLayout")]
			get {
				if (IsDirectBinding)
				{
					return ApiDefinitions.Messaging.bool_objc_msgSend(this.Handle, selShouldApplyExistingLayoutAttributesOnLayout);
				}
				else
				{
					return ApiDefinitions.Messaging.bool_objc_msgSendSuper(this.SuperHandle, selShouldApplyExistingLayoutAttributesOnLayout);
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			// The cached collection view is dropped only once the native handle has been released;
			// a dispose that leaves the handle in place keeps it.
			if (Handle == IntPtr.Zero)
			{
				__mt_CollectionView_var = null;
			}
		}
	}
}

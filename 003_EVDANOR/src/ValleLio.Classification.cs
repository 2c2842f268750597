/*
 * Sends three selectors about selectable items and index-path validity straight to an
 * EVDANORCollectionView's native object, and turns each answer into a managed value. Each method
 * checks its index path for null and passes that path's handle with a cached selector. It then
 * either wraps the returned pointer as an NSIndexPath or returns the native boolean.
 */
using System;
using System.CodeDom.Compiler;

using CoreAnimation;
using AppKit;
using Foundation;
using ObjCRuntime;
using CoreGraphics;

namespace EVDANOR
{
	/// <summary>
	/// Extension methods over ValleLio for moving between selectable items and checking item
	/// positions. They always message the instance directly, with no superclass path.
	/// </summary>
	public static class ValleLio_
	{
		/// <summary>
		/// Selector handles are resolved once, when the class is first used, and every call below
		/// shares them.
		/// </summary>
		static readonly IntPtr selIndexPathForNextSelectableItemAfterIndexPath_ = Selector.GetHandle("indexPathForNextSelectableItemAfterIndexPath:");
		static readonly IntPtr selIndexPathForNextSelectableItemBeforeIndexPath_ = Selector.GetHandle("indexPathForNextSelectableItemBeforeIndexPath:");
		static readonly IntPtr selValidateIndexPath_ = Selector.GetHandle("validateIndexPath:");
		static readonly IntPtr class_ptr = Class.GetHandle("global::EVDANOR.ValleLio");
		
		[Export("indexPathForNextSelectableItemAfterIndexPath:")]
		public static NSIndexPath IndexPathForNextSelectableItemAfterIndexPath(this EVDANORCollectionView This, NSIndexPath indexPath)
		{
			// A null index path throws before any native call is made.
			if (indexPath == null)
				throw new ArgumentNullException("indexPath");
			// Runtime.GetNSObject wraps a nil native result as null, so callers must be ready for
			// a null index path.
			return Runtime.GetNSObject<NSIndexPath>(ApiDefinitions.Messaging.IntPtr_objc_msgSend_IntPtr(This.Handle, selIndexPathForNextSelectableItemAfterIndexPath_, indexPath.Handle));
		}
		
		[Export("indexPathForNextSelectableItemBeforeIndexPath:")]
		public static NSIndexPath IndexPathForNextSelectableItemBeforeIndexPath(this EVDANORCollectionView This, NSIndexPath indexPath)
		{
			if (indexPath == null)
				throw new ArgumentNullException("indexPath");
			return Runtime.GetNSObject<NSIndexPath>(ApiDefinitions.Messaging.IntPtr_objc_msgSend_IntPtr(This.Handle, selIndexPathForNextSelectableItemBeforeIndexPath_, indexPath.Handle));
		}
		
		[Export("validateIndexPath:")]
		public static bool ValidateIndexPath(this EVDANORCollectionView This, NSIndexPath indexPath)
		{
			if (indexPath == null)
				throw new ArgumentNullException("indexPath");
			// The native BOOL is marshalled straight to bool, and no wrapper object is created.
			return ApiDefinitions.Messaging.bool_objc_msgSend_IntPtr(This.Handle, selValidateIndexPath_, indexPath.Handle);
		}
	}
}

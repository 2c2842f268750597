/*
 * Binds a native grid layout class to managed code: each property forwards its get or set to the
 * native object by sending a selector, either straight to Handle or, for types from other
 * assemblies, through SuperHandle to the native implementation. The native delegate property uses
 * assign semantics, so the managed side also keeps the last delegate it read or wrote in a field,
 * and drops it once the native handle is gone. Block trampoline helpers, a handle to the running
 * program's own symbols, and three NSInteger-sized enums for directions, scroll axes and scroll
 * positions complete the file.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using ApiDefinitions;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace EVDANOR {	

	[Register ("EVDANORCollectionViewGridLayout", true)]
	public class EVDANORCollectionViewGridLayout : EVDANORCollectionViewLayout {
	
		private const string selDelegate = "delegate";
		private const string selItemHorizontalMargin = "itemHorizontalMargin";
		private const string selItemPaddingEnabled = "itemPaddingEnabled";
		private const string selItemSize = "itemSize";
		private const string selSetDelegate_ = "setDelegate:";
		private const string selSetItemHorizontalMargin_ = "setItemHorizontalMargin:";
		private const string selSetItemPaddingEnabled_ = "setItemPaddingEnabled:";
		private const string selSetItemSize_ = "setItemSize:";
		private const string selSetVerticalSpacing_ = "setVerticalSpacing:";
		private const string selVerticalSpacing = "verticalSpacing";
	
		/// <summary>
		/// Selector handles are resolved once, when the type is first used, so every property call
		/// reuses them instead of looking the name up again.
		/// </summary>
		static readonly IntPtr selDelegateHandle = Selector.GetHandle ("delegate");
		static readonly IntPtr selItemHorizontalMarginHandle = Selector.GetHandle ("itemHorizontalMargin");
		static readonly IntPtr selItemPaddingEnabledHandle = Selector.GetHandle ("itemPaddingEnabled");
		static readonly IntPtr selItemSizeHandle = Selector.GetHandle ("itemSize");
		static readonly IntPtr selSetDelegate_Handle = Selector.GetHandle ("setDelegate:");
		static readonly IntPtr selSetItemHorizontalMargin_Handle = Selector.GetHandle ("setItemHorizontalMargin:");
		static readonly IntPtr selSetItemPaddingEnabled_Handle = Selector.GetHandle ("setItemPaddingEnabled:");
		static readonly IntPtr selSetItemSize_Handle = Selector.GetHandle ("setItemSize:");
		static readonly IntPtr selSetVerticalSpacing_Handle = Selector.GetHandle ("setVerticalSpacing:");
		static readonly IntPtr selVerticalSpacingHandle = Selector.GetHandle ("verticalSpacing");
		/// <summary>
		/// ClassHandle returns the native class registered under the same name as in Register; the
		/// runtime uses it when it allocates or identifies instances.
		/// </summary>
		static readonly IntPtr class_ptr = Class.GetHandle ("EVDANORCollectionViewGridLayout");
		public override IntPtr ClassHandle { get { return class_ptr; } }

		/// <summary>
		/// Strong managed reference to the delegate: the native property does not retain it, so
		/// without this field the managed wrapper could be collected while the layout still points
		/// at it.
		/// </summary>
		object __mt_WeakDelegate_var;

		/// <summary>
		/// Typed view over WeakDelegate; returns null when the stored object is not a
		/// EVDANORCollectionViewGridLayoutDelegate.
		/// </summary>
		public EVDANORCollectionViewGridLayoutDelegate Delegate {
			// The as-cast means a WeakDelegate of any other type reads back as null rather than
			// throwing.
			get { return WeakDelegate as EVDANORCollectionViewGridLayoutDelegate; }
			set { WeakDelegate = value; }
		}
		
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("init")]
		public EVDANORCollectionViewGridLayout () : base (NSObjectFlag.Empty)
		{
			// IsDirectBinding is true only when the instance's type comes from this binding's
			// assembly; otherwise calls go through objc_msgSendSuper so they reach the native
			// implementation and not exports overridden in the subclass.
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
			if (IsDirectBinding) {
				// The pointer returned by init becomes the managed object's handle.
				InitializeHandle (Messaging.IntPtr_objc_msgSend (this.Handle, Selector.GetHandle ("init")), "init");
			} else {
				InitializeHandle (Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
			}
		}

		/// <summary>
		/// The NSObjectFlag constructor skips the native init, so a subclass can run its own
		/// initialiser instead.
		/// </summary>
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected EVDANORCollectionViewGridLayout (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}

		/// <summary>
		/// Wraps an existing native instance; the handle must already point at a
		/// EVDANORCollectionViewGridLayout.
		/// </summary>
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected internal EVDANORCollectionViewGridLayout (IntPtr handle) : base (handle)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}

		[Export ("delegate", ArgumentSemantic.Assign)]
		public virtual NSObject WeakDelegate {
			get {
				NSObject ret;
				if (IsDirectBinding) {
					// Runtime.GetNSObject maps the native pointer to its managed wrapper; a nil
					// delegate comes back as null.
					ret = Runtime.GetNSObject (Messaging.IntPtr_objc_msgSend (this.Handle, selDelegateHandle));
				} else {
					ret = Runtime.GetNSObject (Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selDelegateHandle));
				}
				MarkDirty ();
				// Caching on read as well keeps whatever object the native side currently holds
				// referenced from managed code.
				__mt_WeakDelegate_var = ret;
				return ret;
			}
			set {
				if (IsDirectBinding) {
					// A null value is sent as IntPtr.Zero, which clears the native delegate.
					Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetDelegate_Handle, value == null ? IntPtr.Zero : value.Handle);
				} else {
					Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetDelegate_Handle, value == null ? IntPtr.Zero : value.Handle);
				}
				MarkDirty ();
				__mt_WeakDelegate_var = value;
			}
		}

		[Export ("itemHorizontalMargin")]
		public virtual nfloat ItemHorizontalMargin {
			get {
				if (IsDirectBinding) {
					return Messaging.nfloat_objc_msgSend (this.Handle, selItemHorizontalMarginHandle);
				} else {
					return Messaging.nfloat_objc_msgSendSuper (this.SuperHandle, selItemHorizontalMarginHandle);
				}
			}
			set {
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_nfloat (this.Handle, selSetItemHorizontalMargin_Handle, value);
				} else {
					Messaging.void_objc_msgSendSuper_nfloat (this.SuperHandle, selSetItemHorizontalMargin_Handle, value);
				}
			}
		}

		[Export ("itemPaddingEnabled")]
		public virtual bool ItemPaddingEnabled {
			get {
				if (IsDirectBinding) {
					return Messaging.bool_objc_msgSend (this.Handle, selItemPaddingEnabledHandle);
				} else {
					return Messaging.bool_objc_msgSendSuper (this.SuperHandle, selItemPaddingEnabledHandle);
				}
			}
			set {
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_bool (this.Handle, selSetItemPaddingEnabled_Handle, value);
				} else {
					Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetItemPaddingEnabled_Handle, value);
				}
			}
		}

		[Export ("itemSize", ArgumentSemantic.Assign)]
		public virtual CGSize ItemSize {
			get {
				if (IsDirectBinding) {
					return IntPtr.Size == 8 ? Messaging.CGSize_objc_msgSend(this.Handle, selItemSizeHandle) : Messaging.CGSize_objc_msgSend(this.Handle, selItemSizeHandle);
				} else {
					return IntPtr.Size == 8 ? Messaging.CGSize_objc_msgSendSuper(this.SuperHandle, selItemSizeHandle) : Messaging.CGSize_objc_msgSendSuper(this.SuperHandle, selItemSizeHandle);
				}
			}
			set {
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_CGSize (this.Handle, selSetItemSize_Handle, value);
				} else {
					Messaging.void_objc_msgSendSuper_CGSize (this.SuperHandle, selSetItemSize_Handle, value);
				}
			}
		}

		[Export ("verticalSpacing")]
		public virtual nfloat VerticalSpacing {
			get {
				if (IsDirectBinding) {
					return Messaging.nfloat_objc_msgSend (this.Handle, selVerticalSpacingHandle);
				} else {
					return Messaging.nfloat_objc_msgSendSuper (this.SuperHandle, selVerticalSpacingHandle);
				}
			}
			set {
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_nfloat (this.Handle, selSetVerticalSpacing_Handle, value);
				} else {
					Messaging.void_objc_msgSendSuper_nfloat (this.SuperHandle, selSetVerticalSpacing_Handle, value);
				}
			}
		}
		
		protected override void Dispose (bool disposing)
		{
			base.Dispose (disposing);
			// The delegate reference is dropped only once the handle is zero, since while the
			// native object lives it may still call its delegate.
			if (this.Handle == IntPtr.Zero) {
				__mt_WeakDelegate_var = null;
			}
		}
	}
}

namespace ObjCRuntime {

	static partial class Trampolines {
		/// <summary>
		/// _Block_copy and _Block_release adjust the reference count of a native block.
		/// </summary>
		[DllImport ("/usr/lib/libobjc.dylib")]
		extern static IntPtr _Block_copy (IntPtr ptr);
	
		[DllImport ("/usr/lib/libobjc.dylib")]
		extern static void _Block_release (IntPtr ptr);
	
		/// <summary>
		/// Cdecl signature of a block's invoke function: the block pointer comes first, then the
		/// bool argument.
		/// </summary>
		[UnmanagedFunctionPointer (CallingConvention.Cdecl)]
		internal delegate void DActionArity1V0 (IntPtr block, bool obj);
		static internal partial class SDActionArity1V0 {
			static internal readonly DActionArity1V0 Handler = Invoke;
	    
			static DActionArity1V0 a;
			
		}
		
		internal partial class NIDActionArity1V0 {
			/// <summary>
			/// blockPtr is the native block this wrapper holds; the finalizer releases it when the
			/// wrapper is collected.
			/// </summary>
			IntPtr blockPtr;
			DActionArity1V0 invoker;
	
			[Preserve (Conditional = true)]
			~NIDActionArity1V0 ()
			{
				_Block_release (blockPtr);
			}
	
			[Preserve (Conditional = true)]
			public unsafe static Action <bool> Create (IntPtr block)
			{
				// Create hands back the bound Invoke method as an Action<bool>, so managed callers
				// call the native block like any delegate, and the wrapper, with its block, lives
				// as long as that Action is referenced.
				return new NIDActionArity1V0 ((BlockLiteral *) (void *) block).Invoke;
			}
	
			[Preserve (Conditional = true)]
			void Invoke (bool obj)
			{
				// The block pointer is passed as the first argument, as the block calling
				// convention requires.
				invoker (blockPtr, obj);
			}
		}
	}
	
	static class Libraries {
		public static class __Internal {
			
			/// <summary>
			/// dlopen with a null path returns a handle to the main program itself, so symbols
			/// linked into the app can be looked up through it.
			/// </summary>
			public static readonly IntPtr Handle = Dlfcn.dlopen (null, 0);

		}
	}
}

namespace EVDANOR {
	
	// typedef NS_ENUM (NSInteger, EVDANORCollectionViewDirection) {
	[Native]
	public enum EVDANORCollectionViewDirection : long {
		/// <summary>
		/// These values must match the native NS_ENUM; the long backing type and [Native] give them
		/// NSInteger width.
		/// </summary>
		Left = 0,
		Right = 1,
		Up = 2,
		Down = 3
	}
	
	// typedef NS_ENUM (NSInteger, EVDANORCollectionViewScrollDirection) {
	[Native]
	public enum EVDANORCollectionViewScrollDirection : long {
		Vertical = 0,
		Horizontal = 1,
		Both = 2
	}
	
	// typedef NS_ENUM (NSInteger, EVDANORCollectionViewScrollPosition) {
	[Native]
	public enum EVDANORCollectionViewScrollPosition : long {
		None = 0,
		Nearest = 1,
		Top = 2,
		Middle = 3,
		Bottom = 4
	}
}

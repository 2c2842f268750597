/*
 * Wraps the native ValleLioLayoutAttributes class and exposes three read-write values for an item:
 * alpha, frame and z-index. Each accessor sends the matching getter or setter selector to the
 * object's own handle or to the superclass handle, chosen by IsDirectBinding. Each constructor
 * computes IsDirectBinding the same way the layout wrapper does.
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
	/// Managed proxy for the native ValleLioLayoutAttributes class. Every property forwards to the
	/// native object, so values live on the native side and are never cached here.
	/// </summary>
	[Register("ValleLioLayoutAttributes", true)]
	public class ValleLioLayoutAttributes : NSObject
	{
		/// <summary>
		/// Selectors for the three getter and setter pairs, resolved once and shared by all
		/// instances.
		/// </summary>
		static readonly IntPtr selAlpha = Selector.GetHandle("alpha");
		static readonly IntPtr selFrame = Selector.GetHandle("frame");
		static readonly IntPtr selSetAlpha_ = Selector.GetHandle("setAlpha:");
		static readonly IntPtr selSetFrame_ = Selector.GetHandle("setFrame:");
		static readonly IntPtr selSetZIndex_ = Selector.GetHandle("setZIndex:");
		static readonly IntPtr selZIndex = Selector.GetHandle("zIndex");
		static readonly IntPtr class_ptr = Class.GetHandle("ValleLioLayoutAttributes");

		[Export("init")]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public ValleLioLayoutAttributes() : base(NSObjectFlag.Empty)
		{
			// Objects whose type comes from another assembly send to SuperHandle, so a managed
			// override of these properties can call the base accessor without re-entering itself.
			IsDirectBinding = GetType().Assembly == ApiDefinitions.Messaging.this_assembly;
			
			if (IsDirectBinding)
			{
				// The base call skipped native initialization, so init runs here and
				// InitializeHandle adopts the handle it returns.
				InitializeHandle(ApiDefinitions.Messaging.IntPtr_objc_msgSend(this.Handle, Selector.GetHandle("init")), "init");
			}
			else
			{
				InitializeHandle(ApiDefinitions.Messaging.IntPtr_objc_msgSendSuper(this.SuperHandle, Selector.GetHandle("init")), "init");
			}
		}
		
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected ValleLioLayoutAttributes (NSObjectFlag t) : base(t)
		{
			IsDirectBinding = GetType().Assembly == ApiDefinitions.Messaging.this_assembly;
		}

		/// <summary>
		/// Used when the runtime wraps a native attributes object, such as those returned by the
		/// layout's attribute queries.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected internal ValleLioLayoutAttributes(IntPtr handle) : base(handle)
		{
			IsDirectBinding = GetType().Assembly == ApiDefinitions.Messaging.this_assembly;
		}
		
		public override IntPtr ClassHandle {
			get {
				return class_ptr;
			}

		}
		
		/// <summary>
		/// Alpha is an nfloat, so its width follows the process: 32 bits in a 32-bit process and 64
		/// bits in a 64-bit one.
		/// </summary>
		public virtual nfloat Alpha {
			[Export("alpha")]
			get {
				if (IsDirectBinding)
				{
					return ApiDefinitions.Messaging.nfloat_objc_msgSend(this.Handle, selAlpha);
				}
				else
				{
					return ApiDefinitions.Messaging.nfloat_objc_msgSendSuper(this.SuperHandle, selAlpha);
				}
			}
			[Export("setAlpha:")]
			set {
				if (IsDirectBinding)
				{
					ApiDefinitions.Messaging.void_objc_msgSend_nfloat(this.Handle, selSetAlpha_, value);
				}
				else
				{
					ApiDefinitions.Messaging.void_objc_msgSendSuper_nfloat(this.SuperHandle, selSetAlpha_, value);
				}
			}
		}
		
		/// <summary>
		/// Assign semantics: the CGRect is copied by value both ways, so changing a returned rect
		/// does not change the native frame until it is set back.
		/// </summary>
		public virtual CGRect Frame {
			[Export("frame", ArgumentSemantic.Assign)]
			get {
				if (IsDirectBinding)
				{
					CGRect ret;
					// Both word sizes use the stret entry point, which writes the rectangle into
					// ret.
					if (IntPtr.Size == 8)
					{
						ApiDefinitions.Messaging.CGRect_objc_msgSend_stret(out ret, this.Handle, selFrame);
					}
					else
					{
						ApiDefinitions.Messaging.CGRect_objc_msgSend_stret(out ret, this.Handle, selFrame);
					}
					return ret;
				}
				else
				{
					CGRect ret;
					if (IntPtr.Size == 8)
					{
						ApiDefinitions.Messaging.CGRect_objc_msgSendSuper_stret(out ret, this.SuperHandle, selFrame);
					}
					else
					{
						ApiDefinitions.Messaging.CGRect_objc_msgSendSuper_stret(out ret, this.SuperHandle, selFrame);
					}
					return ret;
				}
			}
			[Export("setFrame:", ArgumentSemantic.Assign)]
			set {
				if (IsDirectBinding)
				{
					ApiDefinitions.Messaging.void_objc_msgSend_CGRect(this.Handle, selSetFrame_, value);
				}
				else
				{
					ApiDefinitions.Messaging.void_objc_msgSendSuper_CGRect(this.SuperHandle, selSetFrame_, value);
				}
			}
		}
		
		/// <summary>
		/// ZIndex is an nint, sent and read at NSInteger width through the nint messaging variants.
		/// </summary>
		public virtual nint ZIndex {
			[Export("zIndex")]
			get {
				if (IsDirectBinding)
				{
					return ApiDefinitions.Messaging.nint_objc_msgSend(this.Handle, selZIndex);
				}
				else
				{
					return ApiDefinitions.Messaging.nint_objc_msgSendSuper(this.SuperHandle, selZIndex);
				}
			}
			[Export("setZIndex:")]
			set {
				if (IsDirectBinding)
				{
					ApiDefinitions.Messaging.void_objc_msgSend_nint(this.Handle, selSetZIndex_, value);
				}
				else
				{
					ApiDefinitions.Messaging.void_objc_msgSendSuper_nint(this.SuperHandle, selSetZIndex_, value);
				}
			}
		}
	}
}

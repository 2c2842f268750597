/*
 * Binds a native clip view subclass to managed code, exposing an animated scroll-to-rect call and
 * a deceleration-rate property. Each member picks a dispatch path from IsDirectBinding, which
 * every constructor sets. Direct instances get objc_msgSend on their own handle. Managed
 * subclasses from another assembly get objc_msgSendSuper on the superclass handle. Selector
 * handles are looked up once in static fields and reused on every call.
 */
using System;
using System.ComponentModel;
using ApiDefinitions;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace EVDANOR
{
	[Register("EVDANORClipView", true)]
	public class EVDANORClipView : NSClipView
	{
		const string selDecelerationRate = "decelerationRate";
		const string selScrollRectToVisibleAnimatedCompletion_ = "scrollRectToVisible:animated:completion:";
		const string selSetDecelerationRate_ = "setDecelerationRate:";

		static readonly IntPtr selDecelerationRateHandle = Selector.GetHandle (selDecelerationRate);
		/// <summary>
		/// The constant this reads is declared further down the class; a const is a compile-time
		/// value, so its position does not affect this static initializer.
		/// </summary>
		static readonly IntPtr selScrollRectToVisibleAnimated_Handle = Selector.GetHandle (selScrollRectToVisibleAnimated_);
		static readonly IntPtr selScrollRectToVisibleAnimatedCompletion_Handle = Selector.GetHandle (selScrollRectToVisibleAnimatedCompletion_);
		static readonly IntPtr selSetDecelerationRate_Handle = Selector.GetHandle (selSetDecelerationRate_);
		/// <summary>
		/// Looked up by the registered name, so it must stay equal to the name in the Register
		/// attribute.
		/// </summary>
		static readonly IntPtr class_ptr = Class.GetHandle ("EVDANORClipView");

		public override IntPtr ClassHandle {
			get { return class_ptr; }
		}

		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("init")]
		public EVDANORClipView () : base (NSObjectFlag.Empty)
		{
			// True only when the runtime type is defined in the same assembly as Messaging. A
			// subclass from another assembly gets false, so calls go to SuperHandle and run the
			// native implementation instead of looping back into that subclass's exported
			// overrides.
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
			if (IsDirectBinding) {
				InitializeHandle (Messaging.IntPtr_objc_msgSend (this.Handle, Selector.GetHandle ("init")), "init");
			} else {
				InitializeHandle (Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
			}
		}

		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("initWithCoder:")]
		public EVDANORClipView (NSCoder coder) : base (NSObjectFlag.Empty)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
			if (IsDirectBinding) {
				InitializeHandle (Messaging.IntPtr_objc_msgSend_IntPtr (this.Handle, Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
			} else {
				InitializeHandle (Messaging.IntPtr_objc_msgSendSuper_IntPtr (this.SuperHandle, Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
			}
		}

		/// <summary>
		/// For subclasses that run their own native initializer: no init message is sent here, only
		/// the dispatch mode is recorded.
		/// </summary>
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected EVDANORClipView (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}

		/// <summary>
		/// Wraps an already existing native object by its handle, so no initializer is sent.
		/// </summary>
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected internal EVDANORClipView (IntPtr handle) : base (handle)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}
		
		[Export("scrollRectToVisible:animated:")]
		public virtual bool ScrollRectToVisible (CGRect rect, bool animated)
		{
			// The native result is returned unchanged.
			if (IsDirectBinding) {
				return Messaging.bool_objc_msgSend_CGRect_bool (this.Handle, selScrollRectToVisibleAnimated_Handle, rect, animated);
			} else {
				return Messaging.bool_objc_msgSendSuper_CGRect_bool (this.SuperHandle, selScrollRectToVisibleAnimated_Handle, rect, animated);
			}
		}
		const string selScrollRectToVisibleAnimated_ = "scrollRectToVisible:animated:";
		
		public virtual nfloat DecelerationRate {
			[Export("decelerationRate")]
			get {
				if (IsDirectBinding) {
					return Messaging.nfloat_objc_msgSend (this.Handle, selDecelerationRateHandle);
				} else {
					return Messaging.nfloat_objc_msgSendSuper (this.SuperHandle, selDecelerationRateHandle);
				}
			}
			[Export("setDecelerationRate:")]
			set {
				// The setter has no range check of its own; whatever value is given is passed to
				// the native setter.
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_nfloat (this.Handle, selSetDecelerationRate_Handle, value);
				} else {
					Messaging.void_objc_msgSendSuper_nfloat (this.SuperHandle, selSetDecelerationRate_Handle, value);
				}
			}
		}
	}
}

/*
 * Binds a native scroll view subclass whose clipView accessor returns the clip view type bound
 * alongside it. The getter maps the native pointer to a managed wrapper. When the new
 * reference-counting mode is off, it also stores that wrapper in a field so it stays reachable
 * from this object. Dispose clears the field once the native handle is gone. Constructors set the
 * same direct-or-super dispatch flag that every call uses.
 */
using System;
using System.ComponentModel;
using ApiDefinitions;
using AppKit;
using Foundation;
using ObjCRuntime;

namespace EVDANOR
{
	[Register("EVDANORScrollView", true)]
	public class EVDANORScrollView : NSScrollView
	{
		const string selClipView = "clipView";

		static readonly IntPtr selClipViewHandle = Selector.GetHandle (selClipView);
		static readonly IntPtr class_ptr = Class.GetHandle ("EVDANORScrollView");

		/// <summary>
		/// Written only by the ClipView getter and cleared in Dispose. This reference keeps the
		/// last returned wrapper reachable for as long as this object is.
		/// </summary>
		object __mt_ClipView_var;

		public override IntPtr ClassHandle {
			get { return class_ptr; }
		}

		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("init")]
		public EVDANORScrollView () : base (NSObjectFlag.Empty)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
			if (IsDirectBinding) {
				InitializeHandle (Messaging.IntPtr_objc_msgSend (this.Handle, Selector.GetHandle ("init")), "init");
			} else {
				InitializeHandle (Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
			}
		}

		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("initWithCoder:")]
		public EVDANORScrollView (NSCoder coder) : base (NSObjectFlag.Empty)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
			if (IsDirectBinding) {
				InitializeHandle (Messaging.IntPtr_objc_msgSend_IntPtr (this.Handle, Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
			} else {
				InitializeHandle (Messaging.IntPtr_objc_msgSendSuper_IntPtr (this.SuperHandle, Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
			}
		}

		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected EVDANORScrollView (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}

		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected internal EVDANORScrollView (IntPtr handle) : base (handle)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}
		
		public virtual EVDANORClipView ClipView {
			[Export("clipView")]
			get {
				EVDANORClipView __ret;
				if (IsDirectBinding) {
					// Runtime.GetNSObject yields null when the native call returns nil. Otherwise
					// it returns the managed wrapper for that pointer, typed as the bound clip
					// view.
					__ret = Runtime.GetNSObject<EVDANORClipView>(Messaging.IntPtr_objc_msgSend (this.Handle, selClipViewHandle));
				} else {
					__ret = Runtime.GetNSObject<EVDANORClipView>(Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selClipViewHandle));
				}
				// The wrapper is cached only in the older reference-counting mode; with the new
				// mode on, the field is left as it was.
				if (!NSObject.IsNewRefcountEnabled ()) {
					__mt_ClipView_var = __ret;
				}
				return __ret;
			}
		}

		protected override void Dispose (bool disposing)
		{
			base.Dispose (disposing);
			// The field is cleared only after the base has released the native object and zeroed
			// Handle. While the handle is still live, the cached wrapper is kept.
			if (this.Handle == IntPtr.Zero) {
				__mt_ClipView_var = null;
			}
		}
	}
}

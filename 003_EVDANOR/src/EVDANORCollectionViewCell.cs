using System;
using System.ComponentModel;
using ApiDefinitions;
using AppKit;
using Foundation;
using ObjCRuntime;

namespace EVDANOR
{
	/// <summary>
	/// Managed binding for the native ValleLioCell (see the definition in ValleLioCell.cs). The
	/// collection view makes one of the registered class per visible item and lays it out; the
	/// content view fills the cell.
	/// </summary>
	[Register("ValleLioCell", true)]
	public class EVDANORCollectionViewCell : NSView
	{
		static readonly IntPtr selContentViewHandle = Selector.GetHandle ("contentView");
		static readonly IntPtr selSetContentView_Handle = Selector.GetHandle ("setContentView:");
		static readonly IntPtr class_ptr = Class.GetHandle ("ValleLioCell");

		public override IntPtr ClassHandle { get { return class_ptr; } }

		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("init")]
		public EVDANORCollectionViewCell () : base (NSObjectFlag.Empty)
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
		public EVDANORCollectionViewCell (NSCoder coder) : base (NSObjectFlag.Empty)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
			if (IsDirectBinding) {
				InitializeHandle (Messaging.IntPtr_objc_msgSend_IntPtr (this.Handle, Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
			} else {
				InitializeHandle (Messaging.IntPtr_objc_msgSendSuper_IntPtr (this.SuperHandle, Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
			}
		}

		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected EVDANORCollectionViewCell (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}

		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected internal EVDANORCollectionViewCell (IntPtr handle) : base (handle)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}

		/// <summary>
		/// Strong semantics: the native cell keeps the view it is given; null clears it.
		/// </summary>
		public virtual NSView ContentView {
			[Export ("contentView", ArgumentSemantic.Strong)]
			get {
				if (IsDirectBinding) {
					return Runtime.GetNSObject<NSView> (Messaging.IntPtr_objc_msgSend (this.Handle, selContentViewHandle));
				} else {
					return Runtime.GetNSObject<NSView> (Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selContentViewHandle));
				}
			}
			[Export ("setContentView:", ArgumentSemantic.Strong)]
			set {
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetContentView_Handle, value == null ? IntPtr.Zero : value.Handle);
				} else {
					Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetContentView_Handle, value == null ? IntPtr.Zero : value.Handle);
				}
			}
		}
	}
}

/*
 * Exposes a native Objective-C class registered as BreakpadClient to managed code, and each
 * managed method sends the matching Objective-C message to the native object. Every method chooses
 * between objc_msgSend on Handle and objc_msgSendSuper on SuperHandle according to
 * IsDirectBinding, which the constructors set by comparing the runtime type's assembly with the
 * binding's own. Initalise and Dump take a folder path, sent as a temporary native NSString, and
 * an Action<string>, wrapped in a stack-allocated block whose invoke function is
 * Trampolines.SDActionArity1V0.Handler.
 */
using System;
using System.ComponentModel;
using Foundation;
using ObjCRuntime;
using AppKit;

namespace BreakpadClientSharp
{
	// @interface BreakpadClient : NSObject
	[Register("BreakpadClient", true)]
	public unsafe class BreakpadClient : NSObject
	{
		const string selDump_AndCallbackWithID_ = "dump:andCallbackWithID:";
		const string selFinalise = "finalise";
		const string selInitalise_AndCallback_ = "initalise:andCallback:";
		const string selTriggerfailure = "triggerfailure";
		const string selTriggerthreadfailure = "triggerthreadfailure";

		/// <summary>
		/// Resolved once when the type is initialised; ClassHandle returns it so the runtime pairs
		/// this managed type with the native class of that name.
		/// </summary>
		static readonly IntPtr class_ptr = Class.GetHandle("BreakpadClient");

		public override IntPtr ClassHandle { get { return class_ptr; } }

		#region Constructors
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[Export("init")]
		public BreakpadClient() : base(NSObjectFlag.Empty)
		{
			// True only when the runtime type is declared in the binding's own assembly; a
			// subclass from another assembly gets false, so its calls go through objc_msgSendSuper
			// to reach the native implementation.
			IsDirectBinding = GetType().Assembly == ApiDefinition.Messaging.this_assembly;
			
			if (IsDirectBinding) {
				// In the direct case init is sent to the allocated handle and its result becomes
				// this object's handle.
				InitializeHandle(ApiDefinition.Messaging.IntPtr_objc_msgSend(this.Handle, Selector.GetHandle("init")), "init");
			} else {
				InitializeHandle(ApiDefinition.Messaging.IntPtr_objc_msgSendSuper(this.SuperHandle, Selector.GetHandle("init")), "init");
			}
		}
		#endregion

		/// <summary>
		/// Sets only IsDirectBinding and sends no init, so a subclass using this constructor must
		/// initialise the native side itself.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected BreakpadClient(NSObjectFlag t) : base(t)
		{
			IsDirectBinding = GetType().Assembly == ApiDefinition.Messaging.this_assembly;
		}

		// The IntPtr constructors are required for a coded type, so it can participate in the `Runtime.GetNSObject (IntPtr)` (the native-to-managed map).
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected internal BreakpadClient(IntPtr handle) : base(handle)
		{
			IsDirectBinding = GetType().Assembly == ApiDefinition.Messaging.this_assembly;
		}
		#region Methods
		/// <summary>
		/// Each selector handle is looked up once in a static initialiser and reused on every call.
		/// </summary>
		static readonly IntPtr selDump_AndCallbackWithID_Handle = Selector.GetHandle("dump:andCallbackWithID:");
		[Export("dump:andCallbackWithID:")]
		public virtual void Dump (string dumpFolder, [ObjCRuntime.BlockProxy (typeof (ObjCRuntime.Trampolines.NIDActionArity1V0))] System.Action<System.String> callback)
		{
			// Both checks run before any native allocation, so a null argument throws with nothing
			// left to release.
			if (dumpFolder == null)
				throw new ArgumentNullException ("dumpFolder");
			if (callback == null)
				throw new ArgumentNullException ("callback");
			// CreateNative gives a native string owned here, which is released once the message
			// returns.
			var nsdumpFolder = NSString.CreateNative (dumpFolder);
			BlockLiteral* block_ptr_callback;
			BlockLiteral block_callback;
			// The block lives in this method's stack frame; SetupBlock stores callback as its
			// target and the shared handler as its invoke function.
			block_callback = new BlockLiteral ();
			block_ptr_callback = &block_callback;
			block_callback.SetupBlock (Trampolines.SDActionArity1V0.Handler, callback);
			if (IsDirectBinding) {
				ApiDefinition.Messaging.void_objc_msgSend_IntPtr_IntPtr (this.Handle, selDump_AndCallbackWithID_Handle, nsdumpFolder, (IntPtr) block_ptr_callback);
			} else {
				ApiDefinition.Messaging.void_objc_msgSendSuper_IntPtr_IntPtr (this.SuperHandle, selDump_AndCallbackWithID_Handle, nsdumpFolder, (IntPtr) block_ptr_callback);
			}
			// Both cleanups run right after the message returns, so native code that keeps the
			// path or the block past this call has to take its own copy.
			NSString.ReleaseNative (nsdumpFolder);
			block_ptr_callback->CleanupBlock ();
		}
		static readonly IntPtr selFinaliseHandle = Selector.GetHandle("finalise");
		[Export("finalise")]
		public virtual void Finalise ()
		{
			// No arguments are marshalled; only the send style changes.
			if (IsDirectBinding) {
				ApiDefinition.Messaging.void_objc_msgSend (this.Handle, selFinaliseHandle);
			} else {
				ApiDefinition.Messaging.void_objc_msgSendSuper (this.SuperHandle, selFinaliseHandle);
			}
		}
		static readonly IntPtr selInitalise_AndCallback_Handle = Selector.GetHandle("initalise:andCallback:");
		[Export("initalise:andCallback:")]
		public virtual void Initalise (string dumpFolder, [ObjCRuntime.BlockProxy (typeof (ObjCRuntime.Trampolines.NIDActionArity1V0))] System.Action<System.String> callback)
		{
			if (dumpFolder == null)
				throw new ArgumentNullException ("dumpFolder");
			if (callback == null)
				throw new ArgumentNullException ("callback");
			// Marshalled the same way as Dump: temporary NSString, stack block, cleanup after the
			// send.
			var nsdumpFolder = NSString.CreateNative (dumpFolder);
			BlockLiteral* block_ptr_callback;
			BlockLiteral block_callback;
			block_callback = new BlockLiteral ();
			block_ptr_callback = &block_callback;
			block_callback.SetupBlock (Trampolines.SDActionArity1V0.Handler, callback);
			if (IsDirectBinding) {
				ApiDefinition.Messaging.void_objc_msgSend_IntPtr_IntPtr (this.Handle, selInitalise_AndCallback_Handle, nsdumpFolder, (IntPtr) block_ptr_callback);
			} else {
				ApiDefinition.Messaging.void_objc_msgSendSuper_IntPtr_IntPtr (this.SuperHandle, selInitalise_AndCallback_Handle, nsdumpFolder, (IntPtr) block_ptr_callback);
			}
			NSString.ReleaseNative (nsdumpFolder);
			block_ptr_callback->CleanupBlock ();
		}
		static readonly IntPtr selTriggerfailureHandle = Selector.GetHandle("triggerfailure");
		[Export("triggerfailure")]
		public virtual void Triggerfailure ()
		{
			if (IsDirectBinding) {
				ApiDefinition.Messaging.void_objc_msgSend (this.Handle, selTriggerfailureHandle);
			} else {
				ApiDefinition.Messaging.void_objc_msgSendSuper (this.SuperHandle, selTriggerfailureHandle);
			}
		}
		static readonly IntPtr selTriggerthreadfailureHandle = Selector.GetHandle("triggerthreadfailure");
		[Export("triggerthreadfailure")]
		public virtual void Triggerthreadfailure ()
		{
			if (IsDirectBinding) {
				ApiDefinition.Messaging.void_objc_msgSend (this.Handle, selTriggerthreadfailureHandle);
			} else {
				ApiDefinition.Messaging.void_objc_msgSendSuper (this.SuperHandle, selTriggerthreadfailureHandle);
			}
		}
		#endregion
	}
}

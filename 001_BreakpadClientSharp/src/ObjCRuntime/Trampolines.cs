/*
 * Bridges Objective-C blocks that take one NSString with managed Action<string>. SDActionArity1V0
 * is the invoke function for blocks built around a managed Action: it reads the delegate from the
 * block's Target and converts the argument. NIDActionArity1V0 goes the other way, copying a native
 * block so managed code can call it until the wrapper is finalised.
 */
using System;
using System.Runtime.InteropServices;
using Foundation;

namespace ObjCRuntime {

	static class Trampolines {

		[DllImport (Constants.libobjcLibrary, EntryPoint="_Block_copy")]
		static extern IntPtr _Block_copy (IntPtr ptr);

		[DllImport (Constants.libobjcLibrary, EntryPoint="_Block_release")]
		static extern void _Block_release (IntPtr ptr);

		[UserDelegateTypeAttribute (typeof (Action<System.String>))]
		[UnmanagedFunctionPointer (CallingConvention.Cdecl)]
		internal delegate void DActionArity1V0 (IntPtr block, IntPtr obj);

		static internal class SDActionArity1V0 {

			[MonoPInvokeCallback (typeof (DActionArity1V0))]
			unsafe static void Invoke (IntPtr block, IntPtr obj)
			{
				var descriptor = (BlockLiteral *) block;
				// A block whose target is null is ignored instead of throwing.
				var del = (System.Action<System.String>)  (descriptor->Target);
				if (del != null)
					del (NSString.FromHandle (obj));
			}

			/// <summary>
			/// Kept in a static field so the delegate stays reachable while native code holds its
			/// function pointer.
			/// </summary>
			internal readonly static DActionArity1V0 Handler = Invoke;
		}
		internal class NIDActionArity1V0 {
			IntPtr blockPtr;
			DActionArity1V0 invoker;

			[Preserve (Conditional = true)]
			public unsafe NIDActionArity1V0 (BlockLiteral *block)
			{
				// The copy lets the block outlive its caller's stack frame; the finaliser releases
				// it.
				this.blockPtr = _Block_copy ((IntPtr) block);
				this.invoker = block->GetDelegateForBlock<DActionArity1V0> ();
			}

			[Preserve (Conditional = true)]
			~NIDActionArity1V0 ()
			{
				_Block_release (blockPtr);
			}

			[Preserve (Conditional = true)]
			void Invoke (System.String obj)
			{
				// The string is passed as a temporary NSString and released as soon as the block
				// returns.
				IntPtr ns = NSString.CreateNative (obj);
				invoker (blockPtr, ns);
				NSString.ReleaseNative (ns);
			}
		}

	}
}

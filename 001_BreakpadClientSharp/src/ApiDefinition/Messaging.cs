using System;
using System.Reflection;
using ObjCRuntime;

namespace ApiDefinition
{
	// The binding's message sends. There is no Objective-C runtime here: each send goes to the Apple
	// stand-in's runtime, which finds the object behind the handle and runs the selector.
	static partial class Messaging
	{
		internal static readonly Assembly this_assembly = typeof (Messaging).Assembly;

		// The native library is linked into the binding on a Mac; naming its stand-in's class keeps the
		// reference through which the runtime finds [NativeClass ("BreakpadClient")].
		static readonly Type native_class = typeof (BreakpadClientNative.BreakpadClient);

		public static IntPtr IntPtr_objc_msgSend (IntPtr receiver, IntPtr selector)
		{
			return (IntPtr) Runtime.Send (receiver, selector, typeof (IntPtr));
		}

		public static IntPtr IntPtr_objc_msgSendSuper (IntPtr receiver, IntPtr selector)
		{
			return (IntPtr) Runtime.Send (receiver, selector, typeof (IntPtr));
		}

		public static void void_objc_msgSend (IntPtr receiver, IntPtr selector)
		{
			Runtime.Send (receiver, selector, typeof (void));
		}

		public static void void_objc_msgSendSuper (IntPtr receiver, IntPtr selector)
		{
			Runtime.Send (receiver, selector, typeof (void));
		}

		public static void void_objc_msgSend_IntPtr_IntPtr (IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2)
		{
			Runtime.Send (receiver, selector, typeof (void), arg1, arg2);
		}

		public static void void_objc_msgSendSuper_IntPtr_IntPtr (IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2)
		{
			Runtime.Send (receiver, selector, typeof (void), arg1, arg2);
		}
	}
}

using System;
using System.Reflection;
using CoreGraphics;
using AppKit;
using ObjCRuntime;

namespace ApiDefinitions
{
	/// <summary>
	/// The message sends of the binding, one per signature. Each hands the receiver, the selector
	/// and the arguments to ObjCRuntime.Runtime.Send, which runs the object's own override of the
	/// selector or else the native class. The stret forms return the struct through out.
	/// </summary>
	static partial class Messaging
	{
		internal static readonly Assembly this_assembly = typeof (Messaging).Assembly;

		/// <summary>
		/// The native library is linked into the binding; here it is its stand-in,
		/// stubs/EVDANOR.Native, which the runtime searches for the native classes.
		/// </summary>
		internal static readonly Assembly native_library = typeof (global::EVDANOR.Native.ValleLio).Assembly;

		static T Send<T> (IntPtr receiver, IntPtr selector, params object [] args)
		{
			return (T) Runtime.Send (receiver, selector, typeof (T), args);
		}

		static void Send (IntPtr receiver, IntPtr selector, params object [] args)
		{
			Runtime.Send (receiver, selector, typeof (void), args);
		}

		public static void void_objc_msgSend (IntPtr receiver, IntPtr selector) => Send (receiver, selector);
		public static void void_objc_msgSendSuper (IntPtr receiver, IntPtr selector) => Send (receiver, selector);
		public static void void_objc_msgSend_IntPtr (IntPtr receiver, IntPtr selector, IntPtr arg1) => Send (receiver, selector, arg1);
		public static void void_objc_msgSendSuper_IntPtr (IntPtr receiver, IntPtr selector, IntPtr arg1) => Send (receiver, selector, arg1);
		public static void void_objc_msgSend_IntPtr_IntPtr (IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2) => Send (receiver, selector, arg1, arg2);
		public static void void_objc_msgSendSuper_IntPtr_IntPtr (IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2) => Send (receiver, selector, arg1, arg2);
		public static void void_objc_msgSend_IntPtr_IntPtr_IntPtr (IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2, IntPtr arg3) => Send (receiver, selector, arg1, arg2, arg3);
		public static void void_objc_msgSendSuper_IntPtr_IntPtr_IntPtr (IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2, IntPtr arg3) => Send (receiver, selector, arg1, arg2, arg3);
		public static void void_objc_msgSend_IntPtr_Int64_bool (IntPtr receiver, IntPtr selector, IntPtr arg1, long arg2, bool arg3) => Send (receiver, selector, arg1, arg2, arg3);
		public static void void_objc_msgSendSuper_IntPtr_Int64_bool (IntPtr receiver, IntPtr selector, IntPtr arg1, long arg2, bool arg3) => Send (receiver, selector, arg1, arg2, arg3);
		public static void void_objc_msgSend_IntPtr_int_bool (IntPtr receiver, IntPtr selector, IntPtr arg1, int arg2, bool arg3) => Send (receiver, selector, arg1, (long) arg2, arg3);
		public static void void_objc_msgSendSuper_IntPtr_int_bool (IntPtr receiver, IntPtr selector, IntPtr arg1, int arg2, bool arg3) => Send (receiver, selector, arg1, (long) arg2, arg3);
		public static void void_objc_msgSend_bool (IntPtr receiver, IntPtr selector, bool arg1) => Send (receiver, selector, arg1);
		public static void void_objc_msgSendSuper_bool (IntPtr receiver, IntPtr selector, bool arg1) => Send (receiver, selector, arg1);
		public static void void_objc_msgSend_nfloat (IntPtr receiver, IntPtr selector, nfloat arg1) => Send (receiver, selector, arg1);
		public static void void_objc_msgSendSuper_nfloat (IntPtr receiver, IntPtr selector, nfloat arg1) => Send (receiver, selector, arg1);
		public static void void_objc_msgSend_nint (IntPtr receiver, IntPtr selector, nint arg1) => Send (receiver, selector, arg1);
		public static void void_objc_msgSendSuper_nint (IntPtr receiver, IntPtr selector, nint arg1) => Send (receiver, selector, arg1);
		public static void void_objc_msgSend_CGRect (IntPtr receiver, IntPtr selector, CGRect arg1) => Send (receiver, selector, arg1);
		public static void void_objc_msgSendSuper_CGRect (IntPtr receiver, IntPtr selector, CGRect arg1) => Send (receiver, selector, arg1);
		public static void void_objc_msgSend_CGSize (IntPtr receiver, IntPtr selector, CGSize arg1) => Send (receiver, selector, arg1);
		public static void void_objc_msgSendSuper_CGSize (IntPtr receiver, IntPtr selector, CGSize arg1) => Send (receiver, selector, arg1);

		public static IntPtr IntPtr_objc_msgSend (IntPtr receiver, IntPtr selector) => Send<IntPtr> (receiver, selector);
		public static IntPtr IntPtr_objc_msgSendSuper (IntPtr receiver, IntPtr selector) => Send<IntPtr> (receiver, selector);
		public static IntPtr IntPtr_objc_msgSend_IntPtr (IntPtr receiver, IntPtr selector, IntPtr arg1) => Send<IntPtr> (receiver, selector, arg1);
		public static IntPtr IntPtr_objc_msgSendSuper_IntPtr (IntPtr receiver, IntPtr selector, IntPtr arg1) => Send<IntPtr> (receiver, selector, arg1);
		public static IntPtr IntPtr_objc_msgSend_IntPtr_IntPtr (IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2) => Send<IntPtr> (receiver, selector, arg1, arg2);
		public static IntPtr IntPtr_objc_msgSendSuper_IntPtr_IntPtr (IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2) => Send<IntPtr> (receiver, selector, arg1, arg2);
		public static IntPtr IntPtr_objc_msgSend_IntPtr_IntPtr_nint (IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2, nint arg3) => Send<IntPtr> (receiver, selector, arg1, arg2, arg3);
		public static IntPtr IntPtr_objc_msgSendSuper_IntPtr_IntPtr_nint (IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2, nint arg3) => Send<IntPtr> (receiver, selector, arg1, arg2, arg3);
		public static IntPtr IntPtr_objc_msgSend_nint_IntPtr (IntPtr receiver, IntPtr selector, nint arg1, IntPtr arg2) => Send<IntPtr> (receiver, selector, arg1, arg2);
		public static IntPtr IntPtr_objc_msgSendSuper_nint_IntPtr (IntPtr receiver, IntPtr selector, nint arg1, IntPtr arg2) => Send<IntPtr> (receiver, selector, arg1, arg2);
		public static IntPtr IntPtr_objc_msgSend_Int64_IntPtr (IntPtr receiver, IntPtr selector, long arg1, IntPtr arg2) => Send<IntPtr> (receiver, selector, arg1, arg2);
		public static IntPtr IntPtr_objc_msgSendSuper_Int64_IntPtr (IntPtr receiver, IntPtr selector, long arg1, IntPtr arg2) => Send<IntPtr> (receiver, selector, arg1, arg2);
		public static IntPtr IntPtr_objc_msgSend_int_IntPtr (IntPtr receiver, IntPtr selector, int arg1, IntPtr arg2) => Send<IntPtr> (receiver, selector, (long) arg1, arg2);
		public static IntPtr IntPtr_objc_msgSendSuper_int_IntPtr (IntPtr receiver, IntPtr selector, int arg1, IntPtr arg2) => Send<IntPtr> (receiver, selector, (long) arg1, arg2);
		public static IntPtr IntPtr_objc_msgSend_CGPoint (IntPtr receiver, IntPtr selector, CGPoint arg1) => Send<IntPtr> (receiver, selector, arg1);
		public static IntPtr IntPtr_objc_msgSendSuper_CGPoint (IntPtr receiver, IntPtr selector, CGPoint arg1) => Send<IntPtr> (receiver, selector, arg1);
		public static IntPtr IntPtr_objc_msgSend_CGRect (IntPtr receiver, IntPtr selector, CGRect arg1) => Send<IntPtr> (receiver, selector, arg1);
		public static IntPtr IntPtr_objc_msgSendSuper_CGRect (IntPtr receiver, IntPtr selector, CGRect arg1) => Send<IntPtr> (receiver, selector, arg1);

		public static bool bool_objc_msgSend (IntPtr receiver, IntPtr selector) => Send<bool> (receiver, selector);
		public static bool bool_objc_msgSendSuper (IntPtr receiver, IntPtr selector) => Send<bool> (receiver, selector);
		public static bool bool_objc_msgSend_IntPtr (IntPtr receiver, IntPtr selector, IntPtr arg1) => Send<bool> (receiver, selector, arg1);
		public static bool bool_objc_msgSend_IntPtr_IntPtr (IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2) => Send<bool> (receiver, selector, arg1, arg2);
		public static bool bool_objc_msgSend_CGRect (IntPtr receiver, IntPtr selector, CGRect arg1) => Send<bool> (receiver, selector, arg1);
		public static bool bool_objc_msgSendSuper_CGRect (IntPtr receiver, IntPtr selector, CGRect arg1) => Send<bool> (receiver, selector, arg1);
		public static bool bool_objc_msgSend_CGRect_bool (IntPtr receiver, IntPtr selector, CGRect arg1, bool arg2) => Send<bool> (receiver, selector, arg1, arg2);
		public static bool bool_objc_msgSendSuper_CGRect_bool (IntPtr receiver, IntPtr selector, CGRect arg1, bool arg2) => Send<bool> (receiver, selector, arg1, arg2);

		public static int int_objc_msgSend (IntPtr receiver, IntPtr selector) => (int) Send<long> (receiver, selector);
		public static int int_objc_msgSendSuper (IntPtr receiver, IntPtr selector) => (int) Send<long> (receiver, selector);
		public static long Int64_objc_msgSend (IntPtr receiver, IntPtr selector) => Send<long> (receiver, selector);
		public static long Int64_objc_msgSendSuper (IntPtr receiver, IntPtr selector) => Send<long> (receiver, selector);
		public static nint nint_objc_msgSend (IntPtr receiver, IntPtr selector) => Send<nint> (receiver, selector);
		public static nint nint_objc_msgSendSuper (IntPtr receiver, IntPtr selector) => Send<nint> (receiver, selector);
		public static nint nint_objc_msgSend_nint (IntPtr receiver, IntPtr selector, nint arg1) => Send<nint> (receiver, selector, arg1);
		public static nint nint_objc_msgSendSuper_nint (IntPtr receiver, IntPtr selector, nint arg1) => Send<nint> (receiver, selector, arg1);
		public static nint nint_objc_msgSend_IntPtr (IntPtr receiver, IntPtr selector, IntPtr arg1) => Send<nint> (receiver, selector, arg1);
		public static nuint nuint_objc_msgSend_IntPtr_nint (IntPtr receiver, IntPtr selector, IntPtr arg1, nint arg2) => Send<nuint> (receiver, selector, arg1, arg2);

		public static nfloat nfloat_objc_msgSend (IntPtr receiver, IntPtr selector) => Send<nfloat> (receiver, selector);
		public static nfloat nfloat_objc_msgSendSuper (IntPtr receiver, IntPtr selector) => Send<nfloat> (receiver, selector);
		public static nfloat nfloat_objc_msgSend_IntPtr_IntPtr (IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2) => Send<nfloat> (receiver, selector, arg1, arg2);
		public static nfloat nfloat_objc_msgSend_IntPtr_nint (IntPtr receiver, IntPtr selector, IntPtr arg1, nint arg2) => Send<nfloat> (receiver, selector, arg1, arg2);

		public static CGSize CGSize_objc_msgSend (IntPtr receiver, IntPtr selector) => Send<CGSize> (receiver, selector);
		public static CGSize CGSize_objc_msgSendSuper (IntPtr receiver, IntPtr selector) => Send<CGSize> (receiver, selector);
		public static CGSize CGSize_objc_msgSend_IntPtr (IntPtr receiver, IntPtr selector, IntPtr arg1) => Send<CGSize> (receiver, selector, arg1);

		public static void CGRect_objc_msgSend_stret (out CGRect retval, IntPtr receiver, IntPtr selector) => retval = Send<CGRect> (receiver, selector);
		public static void CGRect_objc_msgSendSuper_stret (out CGRect retval, IntPtr receiver, IntPtr selector) => retval = Send<CGRect> (receiver, selector);
		public static void CGRect_objc_msgSend_stret_IntPtr (out CGRect retval, IntPtr receiver, IntPtr selector, IntPtr arg1) => retval = Send<CGRect> (receiver, selector, arg1);
		public static void CGRect_objc_msgSendSuper_stret_IntPtr (out CGRect retval, IntPtr receiver, IntPtr selector, IntPtr arg1) => retval = Send<CGRect> (receiver, selector, arg1);
		public static void CGRect_objc_msgSend_stret_nint (out CGRect retval, IntPtr receiver, IntPtr selector, nint arg1) => retval = Send<CGRect> (receiver, selector, arg1);
		public static void CGRect_objc_msgSendSuper_stret_nint (out CGRect retval, IntPtr receiver, IntPtr selector, nint arg1) => retval = Send<CGRect> (receiver, selector, arg1);
		public static void CGRect_objc_msgSend_stret_IntPtr_nint (out CGRect retval, IntPtr receiver, IntPtr selector, IntPtr arg1, nint arg2) => retval = Send<CGRect> (receiver, selector, arg1, arg2);
		public static void CGRect_objc_msgSendSuper_stret_IntPtr_nint (out CGRect retval, IntPtr receiver, IntPtr selector, IntPtr arg1, nint arg2) => retval = Send<CGRect> (receiver, selector, arg1, arg2);

		public static void NSEdgeInsets_objc_msgSend_stret_IntPtr_IntPtr_nint (out NSEdgeInsets retval, IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2, nint arg3) => retval = Send<NSEdgeInsets> (receiver, selector, arg1, arg2, arg3);
	}
}

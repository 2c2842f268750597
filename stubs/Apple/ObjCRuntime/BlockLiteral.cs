// Stand-in for ObjCRuntime.BlockLiteral: a block carries the managed delegate that it calls; native
// stand-ins read it back through Target.
using System;
using System.Runtime.InteropServices;

namespace ObjCRuntime
{
	[StructLayout (LayoutKind.Sequential)]
	public struct BlockLiteral
	{
		IntPtr isa;
		int flags;
		int reserved;
		IntPtr invoke;
		IntPtr trampoline;
		IntPtr target;

		public void SetupBlock (Delegate trampoline, Delegate userDelegate)
		{
			this.trampoline = (IntPtr) GCHandle.Alloc (trampoline);
			this.target = (IntPtr) GCHandle.Alloc (userDelegate);
		}

		public void SetupBlockUnsafe (Delegate trampoline, Delegate userDelegate) => SetupBlock (trampoline, userDelegate);

		public void CleanupBlock ()
		{
			if (trampoline != IntPtr.Zero)
				GCHandle.FromIntPtr (trampoline).Free ();
			if (target != IntPtr.Zero)
				GCHandle.FromIntPtr (target).Free ();
			trampoline = target = IntPtr.Zero;
		}

		public object Target => target == IntPtr.Zero ? null : GCHandle.FromIntPtr (target).Target;

		public T GetDelegateForBlock<T> () where T : class
			=> trampoline == IntPtr.Zero ? null : GCHandle.FromIntPtr (trampoline).Target as T;
	}

	public static partial class Constants
	{
		public const string libobjcLibrary = "/usr/lib/libobjc.dylib";
		public const string libSystemLibrary = "/usr/lib/libSystem.dylib";
		public const string FoundationLibrary = "/System/Library/Frameworks/Foundation.framework/Foundation";
		public const string AppKitLibrary = "/System/Library/Frameworks/AppKit.framework/AppKit";
		public const string CoreFoundationLibrary = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";
		public const string CoreGraphicsLibrary = "/System/Library/Frameworks/ApplicationServices.framework/Frameworks/CoreGraphics.framework/CoreGraphics";
	}

	[AttributeUsage (AttributeTargets.All, AllowMultiple = false)]
	public sealed class UserDelegateTypeAttribute : Attribute
	{
		public UserDelegateTypeAttribute (Type userDelegateType) { UserDelegateType = userDelegateType; }
		public Type UserDelegateType { get; }
	}

	[AttributeUsage (AttributeTargets.Method)]
	public sealed class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute (Type t) { DelegateType = t; }
		public Type DelegateType { get; }
	}

	[AttributeUsage (AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
	public sealed class BlockProxyAttribute : Attribute
	{
		public BlockProxyAttribute (Type t) { Type = t; }
		public Type Type { get; }
	}

	public enum ArgumentSemantic
	{
		None = -1,
		Assign = 0,
		Copy = 1,
		Retain = 2,
		Strong = Retain,
		UnsafeUnretained = Assign,
		Weak = 3,
	}

	/// <summary>
	/// Stand-in for dlopen: Mach-O libraries can't load on Linux, so opening a library that exists gives a
	/// handle (a real one for a library this system can load) and a missing one gives zero.
	/// </summary>
	public static partial class Dlfcn
	{
		public static IntPtr dlopen (string path, int mode)
		{
			if (path == null)
				return IntPtr.Zero;
			if (NativeLibrary.TryLoad (path, out var real))
				return real;
			return System.IO.File.Exists (path) ? Runtime.RegisterNative (path) : IntPtr.Zero;
		}
	}
}

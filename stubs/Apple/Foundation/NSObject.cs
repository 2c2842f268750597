// Stand-in for Foundation.NSObject: every object has a handle in the stand-in runtime's table;
// bindings of native classes get the native stand-in as their peer (see ObjCRuntime/Runtime.cs).
using System;
using System.Reflection;
using ObjCRuntime;

namespace Foundation
{
	public sealed class NSObjectFlag
	{
		public static readonly NSObjectFlag Empty = null;
	}

	[Register ("NSObject", true)]
	public partial class NSObject : INativeObject, IDisposable, IEquatable<NSObject>
	{
		static readonly IntPtr class_ptr = Class.GetHandle ("NSObject");

		IntPtr handle;

		public NSObject ()
		{
			IsDirectBinding = true;
			handle = Runtime.Alloc (this, ClassHandle);
		}

		protected NSObject (NSObjectFlag x)
		{
			IsDirectBinding = true;
			handle = Runtime.Alloc (this, ClassHandle);
		}

		protected internal NSObject (IntPtr handle)
		{
			IsDirectBinding = true;
			this.handle = handle;
			if (handle != IntPtr.Zero && Runtime.GetNSObject (handle) == null)
				Runtime.RegisterNSObject (this, handle);
		}

		protected NSObject (IntPtr handle, bool alloced) : this (handle) { }

		public IntPtr Handle {
			get => handle;
			set {
				handle = value;
				Runtime.RegisterNSObject (this, value);
			}
		}

		/// <summary>The handle that sends to the native class, skipping managed overrides (objc_super).</summary>
		public IntPtr SuperHandle => handle == IntPtr.Zero ? IntPtr.Zero : handle + 1;

		public virtual IntPtr ClassHandle => ClassHandleFor (GetType ());

		static IntPtr ClassHandleFor (Type type)
		{
			for (var t = type; t != null; t = t.BaseType) {
				var reg = t.GetCustomAttribute<RegisterAttribute> (false);
				if (reg != null && reg.IsWrapper)
					return Class.GetHandle (reg.Name ?? t.Name);
			}
			return class_ptr;
		}

		protected internal bool IsDirectBinding { get; set; }

		public static bool IsNewRefcountEnabled () => true;

		protected void InitializeHandle (IntPtr handle) => InitializeHandle (handle, "init*");

		protected void InitializeHandle (IntPtr handle, string initSelector)
		{
			if (handle == IntPtr.Zero)
				throw new Exception ($"Could not initialize an instance of the type '{GetType ()}': the native '{initSelector}' method returned nil.");
			if (this.handle != IntPtr.Zero && this.handle != handle)
				Runtime.UnregisterNSObject (this.handle);
			Handle = handle;
		}

		public void MarkDirty () { }

		public virtual void AwakeFromNib () { }

		public void InvokeOnMainThread (Action action) => AppKit.NSApplication.RunOnMainThread (action, true);

		public void InvokeOnMainThread (Selector sel, NSObject obj) => InvokeOnMainThread (() => Runtime.Send (Handle, sel.Handle, typeof (void), obj));

		public void BeginInvokeOnMainThread (Action action) => AppKit.NSApplication.RunOnMainThread (action, false);

		public void BeginInvokeOnMainThread (Selector sel, NSObject obj) => BeginInvokeOnMainThread (() => Runtime.Send (Handle, sel.Handle, typeof (void), obj));

		public virtual bool RespondsToSelector (Selector sel) => sel != null && Runtime.RespondsTo (Handle, sel.Name);

		public void PerformSelector (Selector sel, NSObject obj, double delay)
		{
			System.Threading.Tasks.Task.Delay (TimeSpan.FromSeconds (delay)).ContinueWith (_ => BeginInvokeOnMainThread (() => Runtime.Send (Handle, sel.Handle, typeof (void), obj)));
		}

		public static NSObject FromObject (object obj)
		{
			switch (obj) {
			case null: return null;
			case NSObject o: return o;
			case string s: return new NSString (s);
			}
			return new NSObjectBox (obj);
		}

		public virtual string Description => GetType ().Name;

		public override string ToString () => Description;

		public void Dispose ()
		{
			Dispose (true);
			GC.SuppressFinalize (this);
		}

		protected virtual void Dispose (bool disposing)
		{
		}

		public virtual bool IsEqual (NSObject anObject) => ReferenceEquals (this, anObject);

		public bool Equals (NSObject obj) => IsEqual (obj);

		public override bool Equals (object obj) => obj is NSObject o ? IsEqual (o) : false;

		public override int GetHashCode () => base.GetHashCode ();

		public NSObject Self => this;
	}

	/// <summary>A managed value wrapped as an object (NSObject.FromObject of a value that is no NSObject).</summary>
	public partial class NSObjectBox : NSObject
	{
		public NSObjectBox (object value) { Value = value; }
		public object Value { get; }
		public override string Description => Value?.ToString ();
	}
}

// Stand-in for Foundation.NSDictionary and NSMutableDictionary: objects found by key, keys in insertion order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Foundation
{
	[Register ("NSDictionary", true)]
	public partial class NSDictionary : NSObject, IEnumerable<KeyValuePair<NSObject, NSObject>>
	{
		internal readonly List<KeyValuePair<NSObject, NSObject>> entries = new List<KeyValuePair<NSObject, NSObject>> ();

		public NSDictionary () { }
		protected NSDictionary (NSObjectFlag t) : base (t) { }
		protected internal NSDictionary (IntPtr handle) : base (handle) { }
		public NSDictionary (NSObject key, NSObject value, params NSObject [] keysAndValues)
		{
			Set (key, value);
			for (int i = 0; i + 1 < keysAndValues.Length; i += 2)
				Set (keysAndValues [i], keysAndValues [i + 1]);
		}
		public NSDictionary (object key, object value, params object [] keysAndValues)
		{
			Set (FromObject (key), FromObject (value));
			for (int i = 0; i + 1 < keysAndValues.Length; i += 2)
				Set (FromObject (keysAndValues [i]), FromObject (keysAndValues [i + 1]));
		}
		public NSDictionary (NSDictionary other) { if (other != null) entries.AddRange (other.entries); }

		public static NSDictionary FromObjectsAndKeys (NSObject [] objects, NSObject [] keys)
		{
			var d = new NSDictionary ();
			for (int i = 0; i < keys.Length; i++)
				d.Set (keys [i], objects [i]);
			return d;
		}

		public static NSDictionary FromObjectsAndKeys (object [] objects, object [] keys)
			=> FromObjectsAndKeys (objects.Select (FromObject).ToArray (), keys.Select (FromObject).ToArray ());

		internal int IndexOf (NSObject key) => entries.FindIndex (e => e.Key != null && e.Key.IsEqual (key));

		internal void Set (NSObject key, NSObject value)
		{
			var i = IndexOf (key);
			if (value == null) {
				if (i >= 0)
					entries.RemoveAt (i);
			} else if (i >= 0)
				entries [i] = new KeyValuePair<NSObject, NSObject> (key, value);
			else
				entries.Add (new KeyValuePair<NSObject, NSObject> (key, value));
		}

		public virtual nuint Count => (nuint) entries.Count;
		public virtual NSObject [] Keys => entries.Select (e => e.Key).ToArray ();
		public virtual NSObject [] Values => entries.Select (e => e.Value).ToArray ();

		public virtual NSObject ObjectForKey (NSObject key)
		{
			var i = IndexOf (key);
			return i < 0 ? null : entries [i].Value;
		}

		public virtual NSObject this [NSObject key] {
			get => ObjectForKey (key);
			set => throw new NotSupportedException ("NSDictionary is immutable");
		}

		public virtual NSObject this [NSString key] {
			get => ObjectForKey (key);
			set => throw new NotSupportedException ("NSDictionary is immutable");
		}

		public virtual NSObject this [string key] {
			get => ObjectForKey (new NSString (key));
			set => throw new NotSupportedException ("NSDictionary is immutable");
		}

		public bool ContainsKey (NSObject key) => IndexOf (key) >= 0;

		public bool TryGetValue (NSObject key, out NSObject value)
		{
			value = ObjectForKey (key);
			return value != null;
		}

		public IEnumerator<KeyValuePair<NSObject, NSObject>> GetEnumerator () => entries.ToList ().GetEnumerator ();
		IEnumerator IEnumerable.GetEnumerator () => GetEnumerator ();
	}

	[Register ("NSMutableDictionary", true)]
	public partial class NSMutableDictionary : NSDictionary
	{
		public NSMutableDictionary () { }
		protected internal NSMutableDictionary (IntPtr handle) : base (handle) { }
		public NSMutableDictionary (NSDictionary other) : base (other) { }

		public static new NSMutableDictionary FromObjectsAndKeys (NSObject [] objects, NSObject [] keys)
		{
			var d = new NSMutableDictionary ();
			for (int i = 0; i < keys.Length; i++)
				d.Set (keys [i], objects [i]);
			return d;
		}

		public override NSObject this [NSObject key] {
			get => ObjectForKey (key);
			set => Set (key, value);
		}

		public override NSObject this [NSString key] {
			get => ObjectForKey (key);
			set => Set (key, value);
		}

		public override NSObject this [string key] {
			get => ObjectForKey (new NSString (key));
			set => Set (new NSString (key), value);
		}

		public void Add (NSObject key, NSObject value) => Set (key, value);
		public void Remove (NSObject key) => Set (key, null);
		public void Clear () => entries.Clear ();
	}
}

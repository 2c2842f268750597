// Stand-in for MsgPack (MsgPack.Cli, not served): reads MessagePack data from a stream. Unpacker walks
// the items one at a time; Unpacking reads a whole array or map into MessagePackObject values.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace MsgPack
{
	public readonly struct MessagePackObject : IEquatable<MessagePackObject>
	{
		readonly object value;

		public MessagePackObject (object value) { this.value = value; }

		public static MessagePackObject FromObject (object obj)
		{
			switch (obj) {
			case MessagePackObject m: return m;
			case sbyte _: case short _: case int _: case long _: return new MessagePackObject (Convert.ToInt64 (obj));
			case byte _: case ushort _: case uint _: return new MessagePackObject (Convert.ToInt64 (obj));
			case float f: return new MessagePackObject ((double) f);
			}
			return new MessagePackObject (obj);
		}

		public bool IsNil => value == null;

		public object ToObject ()
		{
			switch (value) {
			case IList<MessagePackObject> list: {
				var result = new object [list.Count];
				for (int i = 0; i < result.Length; i++)
					result [i] = list [i].ToObject ();
				return result;
			}
			case MessagePackObjectDictionary dict: {
				var result = new Dictionary<object, object> ();
				foreach (var pair in dict)
					result [pair.Key.ToObject ()] = pair.Value.ToObject ();
				return result;
			}
			}
			return value;
		}

		public string AsString ()
		{
			switch (value) {
			case string s: return s;
			case byte [] b: return Encoding.UTF8.GetString (b);
			case null: return null;
			}
			throw new InvalidOperationException ($"Do not convert {value.GetType ().Name} MessagePackObject to System.String.");
		}

		public bool Equals (MessagePackObject other)
		{
			if (value is ulong u && other.value is long l)
				return l >= 0 && (ulong) l == u;
			if (value is long l2 && other.value is ulong u2)
				return l2 >= 0 && (ulong) l2 == u2;
			return Equals (value, other.value);
		}

		public override bool Equals (object obj) => obj is MessagePackObject m && Equals (m);

		public override int GetHashCode () => value is ulong u && u <= long.MaxValue ? ((long) u).GetHashCode () : value?.GetHashCode () ?? 0;

		public override string ToString () => value is byte [] b ? Encoding.UTF8.GetString (b) : value?.ToString () ?? string.Empty;
	}

	public class MessagePackObjectDictionary : Dictionary<MessagePackObject, MessagePackObject>
	{
	}

	public class UnpackException : Exception
	{
		public UnpackException (string message) : base (message) { }
	}

	/// <summary>Reads one MessagePack item at a time. After Read on an array or map header, ItemsCount tells its size.</summary>
	public sealed class Unpacker : IDisposable
	{
		readonly BinaryReader reader;

		Unpacker (Stream stream) { reader = new BinaryReader (stream, Encoding.UTF8, true); }

		public static Unpacker Create (Stream stream) => new Unpacker (stream);

		public bool IsMapHeader { get; private set; }
		public bool IsArrayHeader { get; private set; }
		public long ItemsCount { get; private set; }
		public MessagePackObject LastReadData { get; private set; }

		/// <summary>Reads the next item; for an array or map only its header. False at the end of the data.</summary>
		public bool Read ()
		{
			int b = reader.BaseStream.ReadByte ();
			if (b < 0)
				return false;
			IsMapHeader = IsArrayHeader = false;
			ItemsCount = 0;
			if (MapLength (b) is long m) {
				IsMapHeader = true;
				ItemsCount = m;
				LastReadData = default (MessagePackObject);
			} else if (ArrayLength (b) is long a) {
				IsArrayHeader = true;
				ItemsCount = a;
				LastReadData = default (MessagePackObject);
			} else {
				LastReadData = new MessagePackObject (Scalar (b));
			}
			return true;
		}

		public bool ReadString (out string result)
		{
			result = null;
			if (!Read ())
				return false;
			result = LastReadData.AsString ();
			return true;
		}

		/// <summary>Skips the next item with everything it holds.</summary>
		public long? Skip ()
		{
			if (!Read ())
				return null;
			long n = IsMapHeader ? ItemsCount * 2 : IsArrayHeader ? ItemsCount : 0;
			for (long i = 0; i < n; i++)
				Skip ();
			return 1;
		}

		internal MessagePackObject ReadObject ()
		{
			if (!Read ())
				throw new UnpackException ("No more data.");
			if (IsMapHeader) {
				var dict = new MessagePackObjectDictionary ();
				for (long i = 0, n = ItemsCount; i < n; i++) {
					var key = ReadObject ();
					dict [key] = ReadObject ();
				}
				return new MessagePackObject (dict);
			}
			if (IsArrayHeader) {
				var list = new List<MessagePackObject> ();
				for (long i = 0, n = ItemsCount; i < n; i++)
					list.Add (ReadObject ());
				return new MessagePackObject (list);
			}
			return LastReadData;
		}

		long? MapLength (int b)
		{
			if (b >= 0x80 && b <= 0x8f) return b & 0x0f;
			if (b == 0xde) return U16 ();
			if (b == 0xdf) return U32 ();
			return null;
		}

		long? ArrayLength (int b)
		{
			if (b >= 0x90 && b <= 0x9f) return b & 0x0f;
			if (b == 0xdc) return U16 ();
			if (b == 0xdd) return U32 ();
			return null;
		}

		object Scalar (int b)
		{
			if (b <= 0x7f) return (long) b;
			if (b >= 0xe0) return (long) (sbyte) b;
			if (b >= 0xa0 && b <= 0xbf) return Str (b & 0x1f);
			switch (b) {
			case 0xc0: return null;
			case 0xc2: return false;
			case 0xc3: return true;
			case 0xc4: return Bytes (reader.ReadByte ());
			case 0xc5: return Bytes (U16 ());
			case 0xc6: return Bytes (U32 ());
			case 0xc7: return Ext (reader.ReadByte ());
			case 0xc8: return Ext (U16 ());
			case 0xc9: return Ext (U32 ());
			case 0xca: return (double) BitConverter.Int32BitsToSingle ((int) U32 ());
			case 0xcb: return BitConverter.Int64BitsToDouble ((long) U64 ());
			case 0xcc: return (long) reader.ReadByte ();
			case 0xcd: return (long) U16 ();
			case 0xce: return (long) U32 ();
			case 0xcf: var u = U64 (); return u <= long.MaxValue ? (object) (long) u : u;
			case 0xd0: return (long) (sbyte) reader.ReadByte ();
			case 0xd1: return (long) (short) U16 ();
			case 0xd2: return (long) (int) U32 ();
			case 0xd3: return (long) U64 ();
			case 0xd4: return Ext (1);
			case 0xd5: return Ext (2);
			case 0xd6: return Ext (4);
			case 0xd7: return Ext (8);
			case 0xd8: return Ext (16);
			case 0xd9: return Str (reader.ReadByte ());
			case 0xda: return Str (U16 ());
			case 0xdb: return Str (U32 ());
			}
			throw new UnpackException ($"Unknown header byte 0x{b:x2}.");
		}

		string Str (long length) => Encoding.UTF8.GetString (Bytes (length));

		byte [] Bytes (long length)
		{
			var data = reader.ReadBytes ((int) length);
			if (data.Length < length)
				throw new UnpackException ("Unexpected end of stream.");
			return data;
		}

		byte [] Ext (long length)
		{
			reader.ReadByte ();
			return Bytes (length);
		}

		ushort U16 () => (ushort) ((reader.ReadByte () << 8) | reader.ReadByte ());
		uint U32 () => ((uint) U16 () << 16) | U16 ();
		ulong U64 () => ((ulong) U32 () << 32) | U32 ();

		public void Dispose () => reader.Dispose ();
	}

	public static class Unpacking
	{
		public static IList<MessagePackObject> UnpackArray (Stream source)
		{
			var value = Unpacker.Create (source).ReadObject ().ToObject ();
			if (!(value is object []))
				throw new UnpackException ("Not an array.");
			var list = new List<MessagePackObject> ();
			foreach (var item in (object []) value)
				list.Add (MessagePackObject.FromObject (item is Dictionary<object, object> ? ToDictionary ((Dictionary<object, object>) item) : item));
			return list;
		}

		public static MessagePackObjectDictionary UnpackDictionary (Stream source)
		{
			var value = Unpacker.Create (source).ReadObject ();
			if (!(value.ToObject () is Dictionary<object, object> dict))
				throw new UnpackException ("Not a map.");
			return ToDictionary (dict);
		}

		/// <summary>Reads the header of a raw (bin or str) item and gives its bytes as a stream.</summary>
		public static Stream UnpackByteStream (Stream source)
		{
			var value = Unpacker.Create (source).ReadObject ().ToObject ();
			switch (value) {
			case byte [] bytes: return new MemoryStream (bytes, false);
			case string text: return new MemoryStream (Encoding.UTF8.GetBytes (text), false);
			}
			throw new UnpackException ("Not a raw item.");
		}

		static MessagePackObjectDictionary ToDictionary (Dictionary<object, object> dict)
		{
			var result = new MessagePackObjectDictionary ();
			foreach (var pair in dict)
				result [MessagePackObject.FromObject (pair.Key)] = MessagePackObject.FromObject (pair.Value);
			return result;
		}
	}
}

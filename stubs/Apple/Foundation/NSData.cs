// Stand-in for Foundation.NSData: an immutable block of bytes.
using System;
using System.IO;
using System.Text;
using ObjCRuntime;

namespace Foundation
{
	[Register ("NSData", true)]
	public partial class NSData : NSObject, System.Collections.Generic.IEnumerable<byte>
	{
		internal byte [] bytes;

		public NSData () { bytes = Array.Empty<byte> (); }
		protected NSData (NSObjectFlag t) : base (t) { bytes = Array.Empty<byte> (); }
		protected internal NSData (IntPtr handle) : base (handle) { bytes = (Runtime.GetNative (handle) as byte []) ?? Array.Empty<byte> (); }
		internal NSData (byte [] data) { bytes = data ?? Array.Empty<byte> (); }

		public static NSData FromArray (byte [] buffer) => new NSData ((byte []) buffer.Clone ());
		public static NSData FromFile (string path) => File.Exists (path) ? new NSData (File.ReadAllBytes (path)) : null;
		public static NSData FromUrl (NSUrl url) => url?.IsFileUrl == true ? FromFile (url.Path) : null;
		public static NSData FromString (string s) => new NSData (Encoding.UTF8.GetBytes (s));
		public static NSData FromString (string s, NSStringEncoding encoding) => new NSData (NSString.GetEncoding (encoding).GetBytes (s));
		public static NSData FromStream (Stream stream)
		{
			using (var ms = new MemoryStream ()) {
				stream.CopyTo (ms);
				return new NSData (ms.ToArray ());
			}
		}

		public virtual nuint Length => (nuint) bytes.Length;
		public byte this [nint index] => bytes [index];
		public byte [] ToArray () => (byte []) bytes.Clone ();
		public Stream AsStream () => new MemoryStream (bytes, false);
		public string ToString (NSStringEncoding encoding) => NSString.GetEncoding (encoding).GetString (bytes);
		public override string ToString () => ToString (NSStringEncoding.UTF8);

		public bool Save (string file, bool auxiliaryFile)
		{
			try { File.WriteAllBytes (file, bytes); return true; } catch (IOException) { return false; }
		}

		public bool Save (NSUrl url, bool auxiliaryFile) => Save (url.Path, auxiliaryFile);

		public override bool IsEqual (NSObject anObject) => anObject is NSData d && d.bytes.AsSpan ().SequenceEqual (bytes);
		public System.Collections.Generic.IEnumerator<byte> GetEnumerator () => ((System.Collections.Generic.IEnumerable<byte>) bytes).GetEnumerator ();
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator () => bytes.GetEnumerator ();
	}
}

// Stand-in for CoreText's CTFontManager and CTFontDescriptor: reads the faces of a TrueType/OpenType font
// file (or collection) and their names from its 'name' table.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Foundation;
using ObjCRuntime;

namespace CoreText
{
	public static partial class CTFontManager
	{
		/// <summary>The faces of the font file at url (none when it is no font file).</summary>
		public static CTFontDescriptor [] GetFonts (NSUrl url)
		{
			var result = new List<CTFontDescriptor> ();
			byte [] b;
			try { b = File.ReadAllBytes (url.Path); } catch (Exception) { return result.ToArray (); }
			if (b.Length < 12)
				return result.ToArray ();
			if (b [0] == 't' && b [1] == 't' && b [2] == 'c' && b [3] == 'f') {
				var count = U32 (b, 8);
				for (int i = 0; i < count && 16 + i * 4 <= b.Length; i++)
					AddFace (b, (int) U32 (b, 12 + i * 4), url, result);
			} else
				AddFace (b, 0, url, result);
			return result.ToArray ();
		}

		static uint U32 (byte [] b, int i) => (uint) (b [i] << 24 | b [i + 1] << 16 | b [i + 2] << 8 | b [i + 3]);
		static int U16 (byte [] b, int i) => b [i] << 8 | b [i + 1];

		static void AddFace (byte [] b, int offset, NSUrl url, List<CTFontDescriptor> result)
		{
			if (offset < 0 || offset + 12 > b.Length)
				return;
			var tables = U16 (b, offset + 4);
			for (int t = 0; t < tables; t++) {
				var rec = offset + 12 + t * 16;
				if (rec + 16 > b.Length)
					return;
				if (Encoding.ASCII.GetString (b, rec, 4) != "name")
					continue;
				var names = ReadNames (b, (int) U32 (b, rec + 8));
				if (names.TryGetValue (6, out var ps) || names.TryGetValue (4, out ps))
					result.Add (new CTFontDescriptor (new CTFontDescriptorAttributes {
						Name = ps,
						FamilyName = names.TryGetValue (1, out var family) ? family : null,
						StyleName = names.TryGetValue (2, out var style) ? style : null,
						DisplayName = names.TryGetValue (4, out var full) ? full : ps,
						Url = url,
					}));
				return;
			}
		}

		static Dictionary<int, string> ReadNames (byte [] b, int table)
		{
			var names = new Dictionary<int, string> ();
			if (table + 6 > b.Length)
				return names;
			var count = U16 (b, table + 2);
			var strings = table + U16 (b, table + 4);
			for (int i = 0; i < count; i++) {
				var rec = table + 6 + i * 12;
				if (rec + 12 > b.Length)
					break;
				var platform = U16 (b, rec);
				var id = U16 (b, rec + 6);
				var length = U16 (b, rec + 8);
				var at = strings + U16 (b, rec + 10);
				if (at + length > b.Length)
					continue;
				string s = null;
				if (platform == 3 || platform == 0)
					s = Encoding.BigEndianUnicode.GetString (b, at, length);
				else if (platform == 1 && !names.ContainsKey (id))
					s = Encoding.Latin1.GetString (b, at, length);
				if (s != null && (platform != 1 || !names.ContainsKey (id)))
					names [id] = s;
			}
			return names;
		}
	}

	public partial class CTFontDescriptor : INativeObject, IDisposable
	{
		readonly CTFontDescriptorAttributes attributes;

		public CTFontDescriptor (CTFontDescriptorAttributes attributes) { this.attributes = attributes; }
		public CTFontDescriptor (string name, nfloat size) { attributes = new CTFontDescriptorAttributes { Name = name, Size = size }; }

		public IntPtr Handle { get; } = Runtime.RegisterNative (new object ());
		public CTFontDescriptorAttributes GetAttributes () => attributes;
		public void Dispose () { }
	}

	public partial class CTFontDescriptorAttributes
	{
		public string Name { get; set; }
		public string DisplayName { get; set; }
		public string FamilyName { get; set; }
		public string StyleName { get; set; }
		public nfloat? Size { get; set; }
		public NSUrl Url { get; set; }
	}
}

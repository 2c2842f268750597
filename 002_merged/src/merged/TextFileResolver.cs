using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace merged
{
	/// <summary>
	/// Written from its callers (ToolbarDictionary): writes a backup's file list as Manifest.mbdb
	/// records, numbers big-endian, a missing text as 0xFFFF; times count seconds from variableHandle.
	/// </summary>
	public static class TextFileResolver
	{
		public static readonly DateTime variableHandle = new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public static void FormatMenuItem (List<FunctionScope> entries, string path)
		{
			using (var writer = new BinaryWriter (File.Create (path))) {
				writer.Write (Encoding.ASCII.GetBytes ("mbdb"));
				writer.Write (new byte [] { 5, 0 });
				foreach (var entry in entries) {
					// Domain, path, then link target, content hash and encryption key, none of them set.
					WriteText (writer, entry.edj);
					WriteText (writer, entry.uriList);
					WriteText (writer, null);
					WriteText (writer, null);
					WriteText (writer, null);
					WriteNumber (writer, (ulong) entry.edm, 2);
					WriteNumber (writer, (ulong) entry.edp, 8);
					WriteNumber (writer, (ulong) entry.edn, 4);
					WriteNumber (writer, (ulong) entry.edo, 4);
					WriteNumber (writer, entry.edq, 4);
					WriteNumber (writer, entry.edr, 4);
					WriteNumber (writer, entry.eds, 4);
					WriteNumber (writer, (ulong) entry.edt, 8);
					writer.Write ((byte) entry.edu);
					writer.Write ((byte) entry.edw.Count);
					foreach (var property in entry.edw) {
						WriteText (writer, property.name);
						WriteText (writer, property.value);
					}
				}
			}
		}

		static void WriteText (BinaryWriter writer, string text)
		{
			if (text == null) {
				WriteNumber (writer, 0xFFFF, 2);
				return;
			}
			var bytes = Encoding.UTF8.GetBytes (text);
			WriteNumber (writer, (ulong) bytes.Length, 2);
			writer.Write (bytes);
		}

		static void WriteNumber (BinaryWriter writer, ulong value, int size)
		{
			for (var shift = (size - 1) * 8; shift >= 0; shift -= 8)
				writer.Write ((byte) (value >> shift));
		}
	}

	/// <summary>
	/// Written from its callers (FunctionScope, TextFileResolver): one extended property of a file
	/// record, a name and its value.
	/// </summary>
	public sealed class ProjectDesigner
	{
		public string name;
		public string value;
	}
}

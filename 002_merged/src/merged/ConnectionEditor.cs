/*
 * Splits a path at its last separator and at the last occurrence of a MemoryDesigner resource
 * marker into directory (trailing separator kept), name and extension.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Runtime.Versioning;

namespace merged {
	public static class ConnectionEditor {
		public static void IncreaseFile (string path, out string directory, out string name, out string extension, char separator)
		{
			int separatorIndex = path.LastIndexOf (separator);
			directory = path.Substring (0, separatorIndex + 1);
			int dotIndex = path.LastIndexOf (MemoryDesigner.PublishResource (2222));
			// A marker directly after the separator, or before it, counts as absent. Example:
			// separator at 1 and marker at 3 in a 7-char path give a 2-char directory, the 1-char
			// name at index 2, and the extension from index 4.
			if (dotIndex == separatorIndex + 1 || dotIndex < separatorIndex) {
				dotIndex = -1;
			}
			int nameEnd = dotIndex;
			// With no marker, the whole rest is the name and the extension is empty.
			if (dotIndex < 0) {
				dotIndex = path.Length - 1;
				nameEnd = path.Length;
			}
			name = path.Substring (separatorIndex + 1, nameEnd - 1 - separatorIndex);
			extension = path.Substring (dotIndex + 1);
		}
		
		public static void PublishResource (string path, out string directory, out string name, out string extension)
		{
			ConnectionEditor.IncreaseFile (path, out directory, out name, out extension, '/');
		}
	}
}

// Stand-in for Foundation.NSUrl: a URL, file URLs included.
using System;
using System.IO;

namespace Foundation
{
	[Register ("NSURL", true)]
	public partial class NSUrl : NSObject
	{
		readonly Uri uri;

		public NSUrl (string urlString) { uri = new Uri (urlString, UriKind.RelativeOrAbsolute); }
		public NSUrl (string path, bool isDir) { uri = new Uri (System.IO.Path.GetFullPath (path) + (isDir && !path.EndsWith ("/") ? "/" : "")); }
		protected NSUrl (NSObjectFlag t) : base (t) { }
		protected internal NSUrl (IntPtr handle) : base (handle) { }

		public static NSUrl FromString (string s) => Uri.TryCreate (s, UriKind.Absolute, out _) ? new NSUrl (s) : null;
		public static NSUrl FromFilename (string path) => new NSUrl (path, Directory.Exists (path));
		public static NSUrl CreateFileUrl (string path, bool isDir, NSUrl relativeToUrl) => new NSUrl (path, isDir);
		public static NSUrl CreateFileUrl (string [] pathComponents) => FromFilename (System.IO.Path.Combine (pathComponents));

		public string AbsoluteString => uri?.IsAbsoluteUri == true ? uri.AbsoluteUri : uri?.OriginalString;
		public string Path => uri == null ? null : (uri.IsAbsoluteUri ? Uri.UnescapeDataString (uri.AbsolutePath).TrimEnd ('/') is string p && p.Length > 0 ? p : "/" : uri.OriginalString);
		public string Scheme => uri?.IsAbsoluteUri == true ? uri.Scheme : null;
		public string Host => uri?.IsAbsoluteUri == true ? uri.Host : null;
		public string Query => uri?.IsAbsoluteUri == true ? uri.Query.TrimStart ('?') : null;
		public bool IsFileUrl => uri?.IsAbsoluteUri == true && uri.IsFile;
		public NSUrl Append (string pathComponent, bool isDirectory) => new NSUrl (System.IO.Path.Combine (Path, pathComponent), isDirectory);

		public static implicit operator NSUrl (string s) => s == null ? null : new NSUrl (s);
		public static implicit operator Uri (NSUrl url) => url?.uri;
		public static implicit operator NSUrl (Uri uri) => uri == null ? null : new NSUrl (uri.OriginalString);

		public override bool IsEqual (NSObject anObject) => anObject is NSUrl u && u.AbsoluteString == AbsoluteString;
		public override int GetHashCode () => AbsoluteString?.GetHashCode () ?? 0;
		public override string Description => AbsoluteString;
	}
}

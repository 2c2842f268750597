// Stand-in for Foundation.NSBundle: the main bundle is the app bundle that holds the program (X.app, when the
// assemblies sit in X.app/Contents/MonoBundle), else the program's folder; its resources are the files under
// Contents/Resources (or Resources/, or beside the program). No nibs can load here.
using System;
using System.IO;
using System.Linq;
using AppKit;

namespace Foundation
{
	[Register ("NSBundle", true)]
	public partial class NSBundle : NSObject
	{
		protected internal NSBundle (IntPtr handle) : base (handle) { }
		public NSBundle (string path) { BundlePath = path; }

		public static NSBundle MainBundle { get; } = new NSBundle (MainBundlePath ());

		static string MainBundlePath ()
		{
			var dir = AppContext.BaseDirectory.TrimEnd (Path.DirectorySeparatorChar);
			var contents = Path.GetDirectoryName (dir);
			var app = Path.GetDirectoryName (contents ?? string.Empty);
			return Path.GetFileName (contents) == "Contents" && app != null && app.EndsWith (".app", StringComparison.Ordinal) ? app : dir;
		}

		public string BundlePath { get; }

		public string ResourcePath {
			get {
				var contents = Path.Combine (BundlePath, "Contents", "Resources");
				if (Directory.Exists (contents))
					return contents;
				return Directory.Exists (Path.Combine (BundlePath, "Resources")) ? Path.Combine (BundlePath, "Resources") : BundlePath;
			}
		}
		public NSDictionary InfoDictionary { get; } = new NSMutableDictionary ();

		public NSObject ObjectForInfoDictionary (string key) => InfoDictionary.ObjectForKey (new NSString (key));

		public string PathForResource (string name, string ofType) => PathForResource (name, ofType, null);

		public string PathForResource (string name, string ofType, string subpath)
		{
			if (name == null)
				return null;
			var file = string.IsNullOrEmpty (ofType) ? name : name + "." + ofType.TrimStart ('.');
			var dir = subpath == null ? ResourcePath : Path.Combine (ResourcePath, subpath);
			var path = Path.Combine (dir, file);
			return File.Exists (path) || Directory.Exists (path) ? path : null;
		}

		static readonly string [] imageTypes = { "png", "jpg", "jpeg", "tiff", "tif", "gif", "bmp", "icns", "pdf" };

		public string PathForImageResource (string name)
		{
			if (name == null)
				return null;
			if (Path.HasExtension (name) && PathForResource (name, null) is string direct)
				return direct;
			return imageTypes.Select (t => PathForResource (name, t)).FirstOrDefault (p => p != null);
		}

		public NSImage ImageForResource (string name)
		{
			var path = PathForImageResource (name);
			return path == null ? null : new NSImage (path);
		}

		/// <summary>No nib files can be loaded here: answers false.</summary>
		public bool LoadNibNamed (string nibName, NSObject owner, out NSArray topLevelObjects)
		{
			topLevelObjects = null;
			return false;
		}
	}
}

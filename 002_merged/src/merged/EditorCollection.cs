/*
 * Finds fonts in two directories and pairs each known family with files for its regular, bold and
 * italic faces. ToggleRegistry takes the part of each font's name before the first hyphen as the
 * family and the part after it as the trait. It sorts the file path into a regular, bold or italic
 * map by that trait, then builds one ResourcesScope per family that has a regular face. That scope
 * opens the matching file when a caller asks for it. The array is built on the first call and
 * reused afterwards, so fonts added later are not found.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using AppKit;
using Foundation;
using CoreText;

namespace merged
{
	public sealed class EditorCollection
	{
		/// <summary>
		/// Stays null until the first scan finishes. After that it holds the cached result for the
		/// rest of the process.
		/// </summary>
		static Stub[] fonts;

		public static Stub[] ToggleRegistry ()
		{
			if (fonts != null)
				return fonts;
			
			NSFont font = NSFont.SystemFontOfSize (12);
			var defaultFontFamily = font.FontName;

			// The order of this list is the order of the result. Families are matched by prefix
			// and the first match wins, so a short name placed earlier would also claim longer
			// family names that begin with it.
			string[] families = {
				PartitionFactory.ToggleRegistry (141436),
				PartitionFactory.ToggleRegistry (141455),
				PartitionFactory.ToggleRegistry (141480),
				PartitionFactory.ToggleRegistry (141501),
				PartitionFactory.ToggleRegistry (141522),
				PartitionFactory.ToggleRegistry (141543),
				PartitionFactory.ToggleRegistry (141558),
				PartitionFactory.ToggleRegistry (141571),
				PartitionFactory.ToggleRegistry (141588),
				PartitionFactory.ToggleRegistry (141611),
				PartitionFactory.ToggleRegistry (141644),
				PartitionFactory.ToggleRegistry (141665),
				PartitionFactory.ToggleRegistry (141686),
				PartitionFactory.ToggleRegistry (141697),
			};

			// Directories that do not exist are skipped. Directory.EnumerateFiles lists only the
			// files directly inside each directory, not its subfolders.
			var ext = new List<string> ();
			ext.Add (PartitionFactory.ToggleRegistry (141722));
			ext.Add (PartitionFactory.ToggleRegistry (141765));

			var regular = new Dictionary<string, string> ();
			var bold = new Dictionary<string, string> ();
			var italic = new Dictionary<string, string> ();

			foreach (var basePath in ext.Where (Directory.Exists).SelectMany (Directory.EnumerateFiles)) {
				if (basePath.EndsWith (PartitionFactory.ToggleRegistry (141794)))
					continue;

				// A single file can hold several fonts, and each of its descriptors is classified
				// separately.
				var fonts = CTFontManager.GetFonts (new NSUrl (basePath, false));
				foreach (var fontDescriptor in fonts) {
					var attr = fontDescriptor.GetAttributes ();

					// for full font name we need to split off the family part (the font family the customer perceives) from the trait part.
					var fullFontNameParts = attr.Name.Split ('-');
					// A name such as A-B gives family A and trait B. If a name has more hyphens,
					// only the second part is used. A name with no hyphen gets the string for
					// 141805, which the checks below treat as regular.
					var fullFontTrait = fullFontNameParts.Length == 1 ? PartitionFactory.ToggleRegistry (141805) : fullFontNameParts [1];

					// A font whose trait does not start with the 141820 string overwrites an
					// existing entry. A font whose trait does start with it only fills an empty
					// slot, so among duplicates the other variants win.
					bool replaced = !fullFontTrait.StartsWith (PartitionFactory.ToggleRegistry (141820));

					// Later checks overwrite earlier ones, so a trait matching several prefixes
					// ends up as bold before italic before regular. A trait that matches none of
					// them is ignored.
					Dictionary <string, string> dict = null;
					if (fullFontTrait.StartsWith (PartitionFactory.ToggleRegistry (141820)))
						dict = regular;
					if (fullFontTrait.StartsWith (PartitionFactory.ToggleRegistry (141805)))
						dict = regular;

					if (fullFontTrait.StartsWith (PartitionFactory.ToggleRegistry (141833)))
						dict = italic;
					if (fullFontTrait.StartsWith (PartitionFactory.ToggleRegistry (141846)))
						dict = bold;
				
					if (dict != null) {
						string familyMatch = families.FirstOrDefault (fm => fullFontNameParts [0].StartsWith (fm));
						if (familyMatch == null)
							continue;

						if (!dict.ContainsKey (familyMatch) || replaced) {
							// store complete path to font file
							dict [familyMatch] = basePath;
						}
					}
				}
			}

			// Families without a regular face are dropped. A missing bold or italic face falls
			// back to the regular path, so every entry has three paths that can be opened.
			var result = new List<Stub> ();
			foreach (var family in families) {
				if (regular.ContainsKey (family))
					result.Add (new ResourcesScope (
						regular [family],
						bold.ContainsKey (family) ? bold [family] : regular [family],
						italic.ContainsKey (family) ? italic [family] : regular [family],
						family
					));
			}
			return EditorCollection.fonts = result.ToArray ();
		}

		/// <summary>
		/// The constructor takes the regular, bold and italic paths and then the family name.
		/// ToString returns that family name.
		/// </summary>
		sealed class ResourcesScope : Stub {
			string regularPath;
			string boldPath;
			string italicPath;
			public ResourcesScope (string a, string c, string d, string e) {
				familyName = e;
				regularPath = a;
				boldPath = c;
				italicPath = d;
			}

			readonly string familyName;

			/// <summary>
			/// Each of the three stream properties opens a new FileStream on every access, and the
			/// caller must dispose it.
			/// </summary>
			public Stream ToggleRegistry {
				get { return File.OpenRead (regularPath); }
			}

			public Stream BuildDisk {
				get { return File.OpenRead (boldPath); }
			}
			
			public Stream RemoveDomain {
				get { return File.OpenRead (italicPath); }
			}
			
			public override string ToString () {
				return familyName;
			}
		}
	}
}

/*
 * Makes resource entries that describe the same font, image, color space or extended graphics
 * state point at one shared object. Each of the four classes has two GenerateEmulator entry
 * points. One walks a BitmapSite's pages, gathered from its /Pages root; the other walks a
 * PdfFixedDocument's Pages. Both pass each page's /Resources to a recursive merge routine. That
 * routine keeps a per-call registry of first-seen objects, points later matching entries at them,
 * and descends into form XObjects so nested resources share the same registry.
 */
namespace Mivoza.Pdf.NetStandard
{
	/// <summary>
	/// Merges font resources by grouping fonts on their /BaseFont name. The first font seen for a
	/// name becomes the shared object that later compatible fonts are replaced with.
	/// </summary>
	internal class ResourceToken
	{
		internal ResourceToken()
		{
		}

		/// <summary>
		/// Gets the /Pages root from BuildSymbol, lets ResolvePciture fill DisposeSymbol from it,
		/// then merges each listed page's resources in list order. The earliest page's font
		/// therefore wins for each name.
		/// </summary>
		internal static void GenerateEmulator(global::Mivoza.Pdf.NetStandard.BitmapSite handler)
		{
			// One registry serves the whole call, so a font on a late page can be replaced by the
			// matching font first met on an early page.
			global::System.Collections.Generic.Dictionary<string, global::Mivoza.Pdf.Core.Cos.PdfCosDictionary> knownFonts = new global::System.Collections.Generic.Dictionary<string, global::Mivoza.Pdf.Core.Cos.PdfCosDictionary>();
			global::Mivoza.Pdf.Core.Cos.PdfCosDictionary pagesRoot = handler.BuildSymbol[global::Mivoza.Pdf.Core.PdfNames.Pages] as global::Mivoza.Pdf.Core.Cos.PdfCosDictionary;
			// Clearing first means the loop below sees only what ResolvePciture adds for this
			// root, not entries left by an earlier call. The other merger classes fill the same
			// list.
			handler.DisposeSymbol.Clear();
			handler.ResolvePciture(pagesRoot);
			for (int i = 0; i < handler.DisposeSymbol.Count; i++)
			{
				if ((handler.DisposeSymbol[i] as global::Mivoza.Pdf.Core.Cos.PdfCosDictionary)[global::Mivoza.Pdf.Core.PdfNames.Resources] is global::Mivoza.Pdf.Core.Cos.PdfCosDictionary resources)
				{
					global::Mivoza.Pdf.NetStandard.ResourceToken.MergeFonts(resources, knownFonts);
				}
			}
		}

		/// <summary>
		/// Same merge as the BitmapSite overload, but pages come straight from the document's Pages
		/// collection, and /Resources is read from each page's CosDictionary. Pages without a
		/// resource dictionary are skipped.
		/// </summary>
		internal static void GenerateEmulator(global::Mivoza.Pdf.PdfFixedDocument handler)
		{
			global::System.Collections.Generic.Dictionary<string, global::Mivoza.Pdf.Core.Cos.PdfCosDictionary> knownFonts = new global::System.Collections.Generic.Dictionary<string, global::Mivoza.Pdf.Core.Cos.PdfCosDictionary>();
			for (int i = 0; i < handler.Pages.Count; i++)
			{
				if (handler.Pages[i].CosDictionary[global::Mivoza.Pdf.Core.PdfNames.Resources] is global::Mivoza.Pdf.Core.Cos.PdfCosDictionary resources)
				{
					global::Mivoza.Pdf.NetStandard.ResourceToken.MergeFonts(resources, knownFonts);
				}
			}
		}

		/// <summary>
		/// Rewrites one resource dictionary in place, then recurses into its form XObjects with the
		/// same registry. Fonts with an empty or missing /BaseFont are ignored. For a name already
		/// registered, the entry is swapped only if FontsMatch agrees. A font that does not match
		/// keeps its own object and is not registered, so the first font stays the only candidate
		/// for that name.
		/// </summary>
		private static void MergeFonts(global::Mivoza.Pdf.Core.Cos.PdfCosDictionary resources, global::System.Collections.Generic.Dictionary<string, global::Mivoza.Pdf.Core.Cos.PdfCosDictionary> knownFonts)
		{
			if (resources[global::Mivoza.Pdf.Core.PdfNames.Font] is global::Mivoza.Pdf.Core.Cos.PdfCosDictionary fonts)
			{
				foreach (string key in fonts.Keys)
				{
					if (fonts[key] is global::Mivoza.Pdf.Core.Cos.PdfCosDictionaryContainer font)
					{
						// The empty-string fallback doubles as the no-name marker tested on the
						// next line.
						string baseFont = font.GetKeyValueAsString(global::Mivoza.Pdf.Core.PdfNames.BaseFont, "");
						if (baseFont != "")
						{
							if (knownFonts.ContainsKey(baseFont))
							{
								if (global::Mivoza.Pdf.NetStandard.ResourceToken.FontsMatch(knownFonts[baseFont], font))
								{
									// Only the reference stored under this resource key changes;
									// the key itself, which content streams use to name the font,
									// stays the same.
									fonts[key] = knownFonts[baseFont];
								}
							}
							else
							{
								// Example: page 1 brings /F1 with BaseFont /Arial, which is stored
								// here. Page 2's /F3 with /Arial is then tested against it instead
								// of being stored.
								knownFonts[baseFont] = font;
							}
						}
					}
				}
			}
			// Form XObjects carry their own /Resources. Recursing with the shared registry lets
			// fonts inside forms merge with fonts on pages. Only entries whose /Subtype string is
			// exactly "/Form" and that hold a /Resources dictionary are followed.
			if (resources[global::Mivoza.Pdf.Core.PdfNames.XObject] is global::Mivoza.Pdf.Core.Cos.PdfCosDictionary xObjects)
			{
				foreach (string xObjectKey in xObjects.Keys)
				{
					if (xObjects[xObjectKey] is global::Mivoza.Pdf.Core.Cos.PdfCosDictionaryContainer xObject && xObject.GetKeyValueAsString(global::Mivoza.Pdf.Core.PdfNames.Subtype, "") == "/Form" && xObject[global::Mivoza.Pdf.Core.PdfNames.Resources] is global::Mivoza.Pdf.Core.Cos.PdfCosDictionary formResources)
					{
						global::Mivoza.Pdf.NetStandard.ResourceToken.MergeFonts(formResources, knownFonts);
					}
				}
			}
		}

		/// <summary>
		/// Decides from metadata alone whether two fonts with the same BaseFont can share one
		/// object. It requires equal non-empty /Subtype, equal non-empty /Encoding, the same
		/// presence of /DescendantFonts, and matching embedded font file entries. A font without
		/// /Encoding never matches anything, and font program bytes are not compared.
		/// </summary>
		private static bool FontsMatch(global::Mivoza.Pdf.Core.Cos.PdfCosDictionary first, global::Mivoza.Pdf.Core.Cos.PdfCosDictionary second)
		{
			string firstSubtype = first.GetKeyValueAsString(global::Mivoza.Pdf.Core.PdfNames.Subtype, "");
			string secondSubtype = second.GetKeyValueAsString(global::Mivoza.Pdf.Core.PdfNames.Subtype, "");
			if (firstSubtype != secondSubtype || firstSubtype == "")
			{
				return false;
			}
			string firstEncoding = first.GetKeyValueAsString(global::Mivoza.Pdf.Core.PdfNames.Encoding, "");
			string secondEncoding = second.GetKeyValueAsString(global::Mivoza.Pdf.Core.PdfNames.Encoding, "");
			if (firstEncoding != secondEncoding || firstEncoding == "")
			{
				return false;
			}
			// For composite fonts, the comparison moves to the first descendant of each, which is
			// where the FontDescriptor sits for such fonts.
			global::Mivoza.Pdf.Core.Cos.PdfCosArray firstDescendants = first[global::Mivoza.Pdf.Core.PdfNames.DescendantFonts] as global::Mivoza.Pdf.Core.Cos.PdfCosArray;
			global::Mivoza.Pdf.Core.Cos.PdfCosArray secondDescendants = second[global::Mivoza.Pdf.Core.PdfNames.DescendantFonts] as global::Mivoza.Pdf.Core.Cos.PdfCosArray;
			if ((firstDescendants == null) != (secondDescendants == null))
			{
				return false;
			}
			if (firstDescendants != null && secondDescendants != null)
			{
				first = firstDescendants[0] as global::Mivoza.Pdf.Core.Cos.PdfCosDictionary;
				second = secondDescendants[0] as global::Mivoza.Pdf.Core.Cos.PdfCosDictionary;
			}
			// When neither font has a descriptor the fonts count as matching; when only one has
			// one, they do not.
			global::Mivoza.Pdf.Core.Cos.PdfCosDictionary firstDescriptor = first[global::Mivoza.Pdf.Core.PdfNames.FontDescriptor] as global::Mivoza.Pdf.Core.Cos.PdfCosDictionary;
			global::Mivoza.Pdf.Core.Cos.PdfCosDictionary secondDescriptor = second[global::Mivoza.Pdf.Core.PdfNames.FontDescriptor] as global::Mivoza.Pdf.Core.Cos.PdfCosDictionary;
			if ((firstDescriptor == null) != (secondDescriptor == null))
			{
				return false;
			}
			if (firstDescriptor != null && secondDescriptor != null)
			{
				// All three embedding keys are checked, so both fonts must embed the same kind of
				// file. Example: both carry only FontFile2 with Length 12000, giving true; Length
				// 12000 against 11800 gives false.
				if (!global::Mivoza.Pdf.NetStandard.ResourceToken.FontFilesMatch(firstDescriptor, secondDescriptor, global::Mivoza.Pdf.Core.PdfNames.FontFile))
				{
					return false;
				}
				if (!global::Mivoza.Pdf.NetStandard.ResourceToken.FontFilesMatch(firstDescriptor, secondDescriptor, global::Mivoza.Pdf.Core.PdfNames.FontFile2))
				{
					return false;
				}
				if (!global::Mivoza.Pdf.NetStandard.ResourceToken.FontFilesMatch(firstDescriptor, secondDescriptor, global::Mivoza.Pdf.Core.PdfNames.FontFile3))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Compares one font file entry of two descriptors. Both missing counts as a match and one
		/// missing does not. When both are present, only the values AttachControl yields for
		/// /Length, with -1 passed as the fallback, are compared.
		/// </summary>
		private static bool FontFilesMatch(global::Mivoza.Pdf.Core.Cos.PdfCosDictionary firstDescriptor, global::Mivoza.Pdf.Core.Cos.PdfCosDictionary secondDescriptor, global::Mivoza.Pdf.Core.Cos.PdfCosName fontFileKey)
		{
			global::Mivoza.Pdf.Core.Cos.PdfCosDictionary firstFile = firstDescriptor[fontFileKey] as global::Mivoza.Pdf.Core.Cos.PdfCosDictionary;
			global::Mivoza.Pdf.Core.Cos.PdfCosDictionary secondFile = secondDescriptor[fontFileKey] as global::Mivoza.Pdf.Core.Cos.PdfCosDictionary;
			if ((firstFile == null) != (secondFile == null))
			{
				return false;
			}
			if (firstFile != null && secondFile != null && firstFile.AttachControl(global::Mivoza.Pdf.Core.PdfNames.Length, -1) != secondFile.AttachControl(global::Mivoza.Pdf.Core.PdfNames.Length, -1))
			{
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Merges image XObjects by comparing each image against every image registered so far. The
	/// first match replaces it; an image with no match is added to the registry.
	/// </summary>
	internal class OptionsCollection
	{
		internal OptionsCollection()
		{
		}

		/// <summary>
		/// Walks the page list built from the BitmapSite's page tree the same way the font merger
		/// does, sharing one image registry across all pages.
		/// </summary>
		internal static void GenerateEmulator(global::Mivoza.Pdf.NetStandard.BitmapSite handler)
		{
			global::System.Collections.Generic.Dictionary<string, global::Mivoza.Pdf.Core.Cos.PdfCosStream> knownImages = new global::System.Collections.Generic.Dictionary<string, global::Mivoza.Pdf.Core.Cos.PdfCosStream>();
			global::Mivoza.Pdf.Core.Cos.PdfCosDictionary pagesRoot = handler.BuildSymbol[global::Mivoza.Pdf.Core.PdfNames.Pages] as global::Mivoza.Pdf.Core.Cos.PdfCosDictionary;
			handler.DisposeSymbol.Clear();
			handler.ResolvePciture(pagesRoot);
			for (int i = 0; i < handler.DisposeSymbol.Count; i++)
			{
				if ((handler.DisposeSymbol[i] as global::Mivoza.Pdf.Core.Cos.PdfCosDictionary)[global::Mivoza.Pdf.Core.PdfNames.Resources] is global::Mivoza.Pdf.Core.Cos.PdfCosDictionary resources)
				{
					global::Mivoza.Pdf.NetStandard.OptionsCollection.MergeImages(resources, knownImages);
				}
			}
		}

		/// <summary>
		/// Document overload that iterates Pages in order, so the earliest page holding an image
		/// supplies the shared stream.
		/// </summary>
		internal static void GenerateEmulator(global::Mivoza.Pdf.PdfFixedDocument handler)
		{
			global::System.Collections.Generic.Dictionary<string, global::Mivoza.Pdf.Core.Cos.PdfCosStream> knownImages = new global::System.Collections.Generic.Dictionary<string, global::Mivoza.Pdf.Core.Cos.PdfCosStream>();
			for (int i = 0; i < handler.Pages.Count; i++)
			{
				if (handler.Pages[i].CosDictionary[global::Mivoza.Pdf.Core.PdfNames.Resources] is global::Mivoza.Pdf.Core.Cos.PdfCosDictionary resources)
				{
					global::Mivoza.Pdf.NetStandard.OptionsCollection.MergeImages(resources, knownImages);
				}
			}
		}

		/// <summary>
		/// Recursive image merge over one resource dictionary. Only stream entries are inspected.
		/// Matching is a linear scan, so cost grows with the number of distinct images. Streams
		/// with subtype "/Form" and a /Resources dictionary are descended into with the same
		/// registry.
		/// </summary>
		private static void MergeImages(global::Mivoza.Pdf.Core.Cos.PdfCosDictionary resources, global::System.Collections.Generic.Dictionary<string, global::Mivoza.Pdf.Core.Cos.PdfCosStream> knownImages)
		{
			if (resources[global::Mivoza.Pdf.Core.PdfNames.XObject] is global::Mivoza.Pdf.Core.Cos.PdfCosDictionary xObjects)
			{
				foreach (string key in xObjects.Keys)
				{
					if (xObjects[key] is global::Mivoza.Pdf.Core.Cos.PdfCosStream xObject)
					{
						string subtype = xObject.GetKeyValueAsString(global::Mivoza.Pdf.Core.PdfNames.Subtype, "");
						if (subtype == "/Image")
						{
							bool found = false;
							foreach (global::System.Collections.Generic.KeyValuePair<string, global::Mivoza.Pdf.Core.Cos.PdfCosStream> item in knownImages)
							{
								if (global::Mivoza.Pdf.NetStandard.OptionsCollection.ImagesMatch(item.Value, xObject))
								{
									// The first matching registered stream wins; later registered
									// streams are not examined.
									xObjects[key] = item.Value;
									found = true;
									break;
								}
							}
							if (!found)
							{
								// Keys only have to be unique and are never used for lookup. Built
								// from the current count, the first unmatched image is stored as
								// Im0 and the next as Im1.
								knownImages["Im" + knownImages.Count.ToString()] = xObject;
							}
						}
						if (subtype == "/Form" && xObject[global::Mivoza.Pdf.Core.PdfNames.Resources] is global::Mivoza.Pdf.Core.Cos.PdfCosDictionary formResources)
						{
							global::Mivoza.Pdf.NetStandard.OptionsCollection.MergeImages(formResources, knownImages);
						}
					}
				}
			}
		}

		/// <summary>
		/// Treats two images as equal when Width, Height, BitsPerComponent and /Length agree and
		/// are non-zero. Their ColorSpace strings must also agree and be non-empty, or else both
		/// must carry the same ImageMask value other than "false". The stream bytes themselves are
		/// not compared.
		/// </summary>
		private static bool ImagesMatch(global::Mivoza.Pdf.Core.Cos.PdfCosStream first, global::Mivoza.Pdf.Core.Cos.PdfCosStream second)
		{
			int firstWidth = first.AttachControl(global::Mivoza.Pdf.Core.PdfNames.Width, 0);
			int secondWidth = second.AttachControl(global::Mivoza.Pdf.Core.PdfNames.Width, 0);
			if (firstWidth != secondWidth || firstWidth == 0)
			{
				return false;
			}
			int firstHeight = first.AttachControl(global::Mivoza.Pdf.Core.PdfNames.Height, 0);
			int secondHeight = second.AttachControl(global::Mivoza.Pdf.Core.PdfNames.Height, 0);
			if (firstHeight != secondHeight || firstHeight == 0)
			{
				return false;
			}
			int firstBits = first.AttachControl(global::Mivoza.Pdf.Core.PdfNames.BitsPerComponent, 0);
			int secondBits = second.AttachControl(global::Mivoza.Pdf.Core.PdfNames.BitsPerComponent, 0);
			if (firstBits != secondBits || firstBits == 0)
			{
				return false;
			}
			string firstColorSpace = first.GetKeyValueAsString(global::Mivoza.Pdf.Core.PdfNames.ColorSpace, "");
			string secondColorSpace = second.GetKeyValueAsString(global::Mivoza.Pdf.Core.PdfNames.ColorSpace, "");
			// Image masks carry no color space, so they get a second route: both must report the
			// same /ImageMask string, and it must not be the "false" fallback.
			if (firstColorSpace != secondColorSpace || firstColorSpace == "")
			{
				string firstImageMask = first.GetKeyValueAsString(global::Mivoza.Pdf.Core.PdfNames.ImageMask, "false");
				string secondImageMask = second.GetKeyValueAsString(global::Mivoza.Pdf.Core.PdfNames.ImageMask, "false");
				if (firstImageMask != secondImageMask || firstImageMask == "false")
				{
					return false;
				}
			}
			// Example: two 100 by 50, 8-bit /DeviceRGB images whose /Length is 4096 match. If one
			// has Length 4100, they stay separate.
			int firstLength = first.AttachControl(global::Mivoza.Pdf.Core.PdfNames.Length, 0);
			int secondLength = second.AttachControl(global::Mivoza.Pdf.Core.PdfNames.Length, 0);
			if (firstLength != secondLength || firstLength == 0)
			{
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Merges entries of /ColorSpace resource dictionaries, using IsLogicalMatch to decide
	/// equality, and follows form XObjects.
	/// </summary>
	internal class EmulatorHelper
	{
		internal EmulatorHelper()
		{
		}

		/// <summary>
		/// Page-tree overload, identical in flow to the font and image mergers but with a registry
		/// that holds COS objects of any type.
		/// </summary>
		internal static void GenerateEmulator(global::Mivoza.Pdf.NetStandard.BitmapSite handler)
		{
			global::System.Collections.Generic.Dictionary<string, global::Mivoza.Pdf.Core.Cos.PdfCosObject> knownColorSpaces = new global::System.Collections.Generic.Dictionary<string, global::Mivoza.Pdf.Core.Cos.PdfCosObject>();
			global::Mivoza.Pdf.Core.Cos.PdfCosDictionary pagesRoot = handler.BuildSymbol[global::Mivoza.Pdf.Core.PdfNames.Pages] as global::Mivoza.Pdf.Core.Cos.PdfCosDictionary;
			handler.DisposeSymbol.Clear();
			handler.ResolvePciture(pagesRoot);
			for (int i = 0; i < handler.DisposeSymbol.Count; i++)
			{
				if ((handler.DisposeSymbol[i] as global::Mivoza.Pdf.Core.Cos.PdfCosDictionary)[global::Mivoza.Pdf.Core.PdfNames.Resources] is global::Mivoza.Pdf.Core.Cos.PdfCosDictionary resources)
				{
					global::Mivoza.Pdf.NetStandard.EmulatorHelper.MergeColorSpaces(resources, knownColorSpaces);
				}
			}
		}

		internal static void GenerateEmulator(global::Mivoza.Pdf.PdfFixedDocument handler)
		{
			global::System.Collections.Generic.Dictionary<string, global::Mivoza.Pdf.Core.Cos.PdfCosObject> knownColorSpaces = new global::System.Collections.Generic.Dictionary<string, global::Mivoza.Pdf.Core.Cos.PdfCosObject>();
			for (int i = 0; i < handler.Pages.Count; i++)
			{
				if (handler.Pages[i].CosDictionary[global::Mivoza.Pdf.Core.PdfNames.Resources] is global::Mivoza.Pdf.Core.Cos.PdfCosDictionary resources)
				{
					global::Mivoza.Pdf.NetStandard.EmulatorHelper.MergeColorSpaces(resources, knownColorSpaces);
				}
			}
		}

		/// <summary>
		/// Unlike fonts and images, every /ColorSpace entry is considered whatever its type, and
		/// each unmatched entry is registered under Cs0, Cs1 and so on.
		/// </summary>
		private static void MergeColorSpaces(global::Mivoza.Pdf.Core.Cos.PdfCosDictionary resources, global::System.Collections.Generic.Dictionary<string, global::Mivoza.Pdf.Core.Cos.PdfCosObject> knownColorSpaces)
		{
			if (resources[global::Mivoza.Pdf.Core.PdfNames.ColorSpace] is global::Mivoza.Pdf.Core.Cos.PdfCosDictionary colorSpaces)
			{
				foreach (string key in colorSpaces.Keys)
				{
					global::Mivoza.Pdf.Core.Cos.PdfCosObject colorSpace = colorSpaces[key];
					bool found = false;
					foreach (global::System.Collections.Generic.KeyValuePair<string, global::Mivoza.Pdf.Core.Cos.PdfCosObject> item in knownColorSpaces)
					{
						if (global::Mivoza.Pdf.NetStandard.EmulatorHelper.ObjectsMatch(item.Value, colorSpace))
						{
							// The entry is pointed at the registered object while its resource
							// name stays the same.
							colorSpaces[key] = item.Value;
							found = true;
							break;
						}
					}
					if (!found)
					{
						knownColorSpaces["Cs" + knownColorSpaces.Count.ToString()] = colorSpace;
					}
				}
			}
			// Nested forms are reached through PdfCosDictionaryContainer entries whose Subtype is
			// "/Form", so their color spaces merge with page-level ones.
			if (resources[global::Mivoza.Pdf.Core.PdfNames.XObject] is global::Mivoza.Pdf.Core.Cos.PdfCosDictionary xObjects)
			{
				foreach (string xObjectKey in xObjects.Keys)
				{
					if (xObjects[xObjectKey] is global::Mivoza.Pdf.Core.Cos.PdfCosDictionaryContainer xObject && xObject.GetKeyValueAsString(global::Mivoza.Pdf.Core.PdfNames.Subtype, "") == "/Form" && xObject[global::Mivoza.Pdf.Core.PdfNames.Resources] is global::Mivoza.Pdf.Core.Cos.PdfCosDictionary formResources)
					{
						global::Mivoza.Pdf.NetStandard.EmulatorHelper.MergeColorSpaces(formResources, knownColorSpaces);
					}
				}
			}
		}

		/// <summary>
		/// Equality is whatever IsLogicalMatch reports with the registered object as receiver and
		/// the candidate as argument.
		/// </summary>
		private static bool ObjectsMatch(global::Mivoza.Pdf.Core.Cos.PdfCosObject first, global::Mivoza.Pdf.Core.Cos.PdfCosObject second)
		{
			return first.IsLogicalMatch(second);
		}
	}

	/// <summary>
	/// Merges /ExtGState entries the same way color spaces are merged, with its own registry.
	/// </summary>
	internal class TemplateAttribute
	{
		internal TemplateAttribute()
		{
		}

		/// <summary>
		/// Page-tree overload. It clears and refills DisposeSymbol like the other three classes, so
		/// running several mergers in a row rebuilds the page list each time.
		/// </summary>
		internal static void GenerateEmulator(global::Mivoza.Pdf.NetStandard.BitmapSite handler)
		{
			global::System.Collections.Generic.Dictionary<string, global::Mivoza.Pdf.Core.Cos.PdfCosObject> knownStates = new global::System.Collections.Generic.Dictionary<string, global::Mivoza.Pdf.Core.Cos.PdfCosObject>();
			global::Mivoza.Pdf.Core.Cos.PdfCosDictionary pagesRoot = handler.BuildSymbol[global::Mivoza.Pdf.Core.PdfNames.Pages] as global::Mivoza.Pdf.Core.Cos.PdfCosDictionary;
			handler.DisposeSymbol.Clear();
			handler.ResolvePciture(pagesRoot);
			for (int i = 0; i < handler.DisposeSymbol.Count; i++)
			{
				if ((handler.DisposeSymbol[i] as global::Mivoza.Pdf.Core.Cos.PdfCosDictionary)[global::Mivoza.Pdf.Core.PdfNames.Resources] is global::Mivoza.Pdf.Core.Cos.PdfCosDictionary resources)
				{
					global::Mivoza.Pdf.NetStandard.TemplateAttribute.MergeGraphicsStates(resources, knownStates);
				}
			}
		}

		internal static void GenerateEmulator(global::Mivoza.Pdf.PdfFixedDocument handler)
		{
			global::System.Collections.Generic.Dictionary<string, global::Mivoza.Pdf.Core.Cos.PdfCosObject> knownStates = new global::System.Collections.Generic.Dictionary<string, global::Mivoza.Pdf.Core.Cos.PdfCosObject>();
			for (int i = 0; i < handler.Pages.Count; i++)
			{
				if (handler.Pages[i].CosDictionary[global::Mivoza.Pdf.Core.PdfNames.Resources] is global::Mivoza.Pdf.Core.Cos.PdfCosDictionary resources)
				{
					global::Mivoza.Pdf.NetStandard.TemplateAttribute.MergeGraphicsStates(resources, knownStates);
				}
			}
		}

		/// <summary>
		/// Checks each graphics state entry against every registered state. The first
		/// IsLogicalMatch hit replaces it; otherwise it is stored under Gs plus the current count.
		/// Form XObjects are then descended into with the same registry.
		/// </summary>
		private static void MergeGraphicsStates(global::Mivoza.Pdf.Core.Cos.PdfCosDictionary resources, global::System.Collections.Generic.Dictionary<string, global::Mivoza.Pdf.Core.Cos.PdfCosObject> knownStates)
		{
			if (resources[global::Mivoza.Pdf.Core.PdfNames.ExtGState] is global::Mivoza.Pdf.Core.Cos.PdfCosDictionary graphicsStates)
			{
				foreach (string key in graphicsStates.Keys)
				{
					global::Mivoza.Pdf.Core.Cos.PdfCosObject graphicsState = graphicsStates[key];
					bool found = false;
					foreach (global::System.Collections.Generic.KeyValuePair<string, global::Mivoza.Pdf.Core.Cos.PdfCosObject> item in knownStates)
					{
						if (global::Mivoza.Pdf.NetStandard.TemplateAttribute.ObjectsMatch(item.Value, graphicsState))
						{
							// Swapping the reference leaves the /ExtGState key untouched, so
							// operators in content streams that name it still resolve.
							graphicsStates[key] = item.Value;
							found = true;
							break;
						}
					}
					if (!found)
					{
						knownStates["Gs" + knownStates.Count.ToString()] = graphicsState;
					}
				}
			}
			// Recursion into forms shares knownStates, so a state defined both on a page and
			// inside a form ends up as one object.
			if (resources[global::Mivoza.Pdf.Core.PdfNames.XObject] is global::Mivoza.Pdf.Core.Cos.PdfCosDictionary xObjects)
			{
				foreach (string xObjectKey in xObjects.Keys)
				{
					if (xObjects[xObjectKey] is global::Mivoza.Pdf.Core.Cos.PdfCosDictionaryContainer xObject && xObject.GetKeyValueAsString(global::Mivoza.Pdf.Core.PdfNames.Subtype, "") == "/Form" && xObject[global::Mivoza.Pdf.Core.PdfNames.Resources] is global::Mivoza.Pdf.Core.Cos.PdfCosDictionary formResources)
					{
						global::Mivoza.Pdf.NetStandard.TemplateAttribute.MergeGraphicsStates(formResources, knownStates);
					}
				}
			}
		}

		/// <summary>
		/// Same test as the color space merger: IsLogicalMatch with the registered object as
		/// receiver.
		/// </summary>
		private static bool ObjectsMatch(global::Mivoza.Pdf.Core.Cos.PdfCosObject first, global::Mivoza.Pdf.Core.Cos.PdfCosObject second)
		{
			return first.IsLogicalMatch(second);
		}
	}
}

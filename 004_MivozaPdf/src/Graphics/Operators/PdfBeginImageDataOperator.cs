/*
 * Writes an inline image into a content stream in this order: the text BI, then one line for each
 * entry of the image dictionary, then the text ID, then the raw image bytes, and finally the text
 * EI. Before writing, a color space entry that still equals OriginalColorSpace is swapped back to
 * the name held in OriginalColorSpaceID. Nothing is written while ImageDictionary is null.
 */
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators {

	public class PdfBeginImageDataOperator : PdfContentStreamOperator {

		/// <summary>
		/// Null only after the parameterless constructor. The setter refuses null, so once this is
		/// set it stays set.
		/// </summary>
		private PdfCosDictionary imageDictionary;
		/// <summary>
		/// OriginalColorSpaceID and OriginalColorSpace work as a pair in FindAction: the name
		/// replaces the color space entry only while that entry still holds the stored object.
		/// </summary>
		private PdfCosName       originalColorSpaceId;
		private PdfCosObject     originalColorSpace;
		private byte[]           imageData;

		public PdfBeginImageDataOperator() : base(PdfContentStreamOperatorType.BeginImageData) {
		}

		public PdfBeginImageDataOperator(PdfCosDictionary imageDictionary, byte[] imageData) : base(PdfContentStreamOperatorType.BeginImageData) {
			this.imageDictionary  = imageDictionary;
			this.imageData        = imageData;
		}

		public PdfCosDictionary ImageDictionary {
			get {
				return imageDictionary;
			}
			set {
				if (value == null) {
					throw new System.ArgumentNullException("ImageDictionary");
				}
				imageDictionary = value;
			}
		}

		public PdfCosName OriginalColorSpaceID {
			get {
				return originalColorSpaceId;
			}
			set {
				originalColorSpaceId = value;
			}
		}

		public PdfCosObject OriginalColorSpace {
			get {
				return originalColorSpace;
			}
			set {
				originalColorSpace = value;
			}
		}

		public byte[] ImageData {
			get {
				return imageData;
			}
			set {
				imageData = value;
			}
		}

		internal override void FindAction(Stream stream) {
			if (imageDictionary != null) {
				// The name goes back in only if the entry still holds the stored object and a name
				// is present. Otherwise the entry is written as it stands. The swap changes
				// ImageDictionary itself, so it remains after the call.
				if (imageDictionary[PdfNames.ColorSpace] == originalColorSpace && originalColorSpaceId != null) {
					imageDictionary[PdfNames.ColorSpace]        = originalColorSpaceId;
				}

				StreamSite.CheckActivator(stream, "BI\n");

				MenuContext writer    = new MenuContext(0, stream, new BookmarkScope(), false);

				foreach (KeyValuePair<PdfCosName, PdfCosObject> entry in imageDictionary.RebuildMenuItem) {
					StreamSite.CheckActivator(stream, entry.Key.Value);
					// Each entry is written as the key, one space (0x20), the value, and then a
					// line feed (0x0A).
					stream.WriteByte(0x20);

					PdfCosDictionaryContainer container = entry.Value as PdfCosDictionaryContainer;

					// A value that is a PdfCosDictionaryContainer is not saved inline. Its
					// RebuildMethod number goes to StreamSite.SearchBuilder, followed by the text
					// "0 R".
					if (container != null) {
						StreamSite.SearchBuilder(stream, new long[] { container.RebuildMethod });
						StreamSite.CheckActivator(stream, "0 R");
					} else {
						entry.Value.Save(writer, 0);
					}

					stream.WriteByte(0x0A);
				}

				StreamSite.CheckActivator(stream, "ID\n");
				// The image bytes are copied in full and followed by a line feed, so that EI
				// starts on its own line.
				stream.Write(imageData, 0, imageData.Length);
				stream.WriteByte(0x0A);
				StreamSite.CheckActivator(stream, "EI\n");
			}
		}

	}

}

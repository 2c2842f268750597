// The PDF/A formatter that PdfFixedDocument.BeginSave takes; missing from the tree, written from
// its callers (PdfStandardFormatter, the PdfAFormat levels and the pdfaid block PdfXmpMetadata
// writes when it is switched on).
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Standards
{
	/// <summary>
	/// Makes a document identify itself as PDF/A while it is saved: XMP metadata with the pdfaid
	/// part and conformance level, and an sRGB output intent.
	/// </summary>
	public class PdfAFormatter : PdfStandardFormatter
	{
		private PdfAFormat format;

		public PdfAFormatter(PdfAFormat format)
		{
			this.format = format;
		}

		internal override void DisposePane(object document, bool final)
		{
		}

		internal override void IncreaseDrive(object document)
		{
			PdfFixedDocument fixedDocument = document as PdfFixedDocument;
			if (fixedDocument == null)
			{
				return;
			}
			if (fixedDocument.DocumentInformation == null)
			{
				fixedDocument.DocumentInformation = new PdfDocumentInformation();
			}
			if (fixedDocument.XmpMetadata == null)
			{
				fixedDocument.XmpMetadata = new PdfXmpMetadata();
			}
			// PdfA1b -> part "1", conformance "B".
			string name = this.format.ToString();
			fixedDocument.XmpMetadata.SplitProject = true;
			fixedDocument.XmpMetadata.IncreasePath = name.Substring(4, 1);
			fixedDocument.XmpMetadata.ShowReference = name.Substring(5).ToUpperInvariant();
			if (fixedDocument.OutputIntents == null)
			{
				PdfCosStream profile = new PdfCosStream();
				profile[PdfNames.GetMatchingName("/N")] = new PdfCosNumber(3);
				profile.InternalStream = new PdfBlockStream();
				byte[] bytes = SrgbProfile();
				profile.InternalStream.Write(bytes, 0, bytes.Length);
				PdfCosDictionary intent = new PdfCosDictionary();
				intent[PdfNames.Type] = PdfNames.GetMatchingName("/OutputIntent");
				intent[PdfNames.GetMatchingName("/S")] = PdfNames.GetMatchingName("/GTS_PDFA1");
				intent[PdfNames.GetMatchingName("/OutputConditionIdentifier")] = new PdfCosString("sRGB IEC61966-2.1");
				intent[PdfNames.GetMatchingName("/DestOutputProfile")] = profile;
				PdfCosArray intents = new PdfCosArray();
				intents.Add(intent);
				fixedDocument.OutputIntents = new PdfOutputIntentCollection(intents);
			}
		}

		/// <summary>
		/// A small ICC v2 display profile with the sRGB primaries (adapted to D50) and a 2.2 gamma.
		/// </summary>
		private static byte[] SrgbProfile()
		{
			MemoryStream tags = new MemoryStream();
			string[] signatures = { "desc", "cprt", "wtpt", "rXYZ", "gXYZ", "bXYZ", "rTRC", "gTRC", "bTRC" };
			double[][] xyz = {
				new double[] { 0.9642, 1.0, 0.8249 }, new double[] { 0.4361, 0.2225, 0.0139 },
				new double[] { 0.3851, 0.7169, 0.0971 }, new double[] { 0.1431, 0.0606, 0.7141 } };
			int[] offsets = new int[signatures.Length];
			int[] sizes = new int[signatures.Length];
			int start = 128 + 4 + 12 * signatures.Length;
			for (int i = 0; i < signatures.Length; i++)
			{
				offsets[i] = start + (int)tags.Length;
				if (i == 0)
				{
					Ascii(tags, "desc"); Int(tags, 0); Int(tags, 5); Ascii(tags, "sRGB\0");
					Int(tags, 0); Int(tags, 0); tags.Write(new byte[3 + 67], 0, 70);
				}
				else if (i == 1)
				{
					Ascii(tags, "text"); Int(tags, 0); Ascii(tags, "No copyright\0");
				}
				else if (i < 6)
				{
					Ascii(tags, "XYZ "); Int(tags, 0);
					foreach (double v in xyz[i - 2])
					{
						Int(tags, (int)Math.Round(v * 65536));
					}
				}
				else
				{
					Ascii(tags, "curv"); Int(tags, 0); Int(tags, 1); tags.WriteByte(2); tags.WriteByte(0x33);
				}
				sizes[i] = start + (int)tags.Length - offsets[i];
				while (tags.Length % 4 != 0)
				{
					tags.WriteByte(0);
				}
			}
			MemoryStream profile = new MemoryStream();
			Int(profile, start + (int)tags.Length);
			Int(profile, 0); Int(profile, 0x02100000);
			Ascii(profile, "mntrRGB XYZ ");
			profile.Write(new byte[12], 0, 12);
			Ascii(profile, "acsp");
			profile.Write(new byte[24], 0, 24);
			Int(profile, 0);
			Int(profile, 0xF6D6); Int(profile, 0x10000); Int(profile, 0xD32D);
			profile.Write(new byte[48], 0, 48);
			Int(profile, signatures.Length);
			for (int i = 0; i < signatures.Length; i++)
			{
				Ascii(profile, signatures[i]); Int(profile, offsets[i]); Int(profile, sizes[i]);
			}
			tags.WriteTo(profile);
			return profile.ToArray();
		}

		private static void Ascii(Stream stream, string text)
		{
			foreach (char c in text)
			{
				stream.WriteByte((byte)c);
			}
		}

		private static void Int(Stream stream, int value)
		{
			stream.WriteByte((byte)(value >> 24)); stream.WriteByte((byte)(value >> 16));
			stream.WriteByte((byte)(value >> 8)); stream.WriteByte((byte)value);
		}
	}
}

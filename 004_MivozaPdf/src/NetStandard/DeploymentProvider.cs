/*
 * Stores font metrics parsed from an AFM stream: names, weight, italic angle, bounding box,
 * underline data, cap and x heights, ascender, descender, stem widths, per-code glyph widths and
 * four summary values. The constructor sets fallback numbers so that a font missing some keys
 * still has usable values. NodeInfo.SaveReference overwrites these values key by key and fills the
 * widths dictionary. CheckMenuItem derives a flag bitmask each time it is read, from the
 * fixed-pitch setting, encoding scheme, italic angle, font name and weight.
 */
using System;
using System.Collections.Generic;

namespace Mivoza.Pdf.NetStandard
{
	/// <summary>
	///     Represents AFM data.
	/// </summary>
	internal class DeploymentProvider
	{
		/// <summary>
		/// Each mask is a distinct power of two (1 = bit 0, 4 = bit 2, 32 = bit 5, 64 = bit 6,
		/// 131072 = bit 17, 262144 = bit 18), so CheckMenuItem can OR them together without any
		/// overlap.
		/// </summary>
		private const int FixedPitchFlag = 1;
		private const int SymbolicFlag = 4;
		private const int NonsymbolicFlag = 32;
		private const int ItalicFlag = 64;
		private const int SmallCapFlag = 131072;
		private const int ForceBoldFlag = 262144;

		#region Конструктор

		internal DeploymentProvider()
		{
			fontName = "";
			fullName = "";
			familyName = "";
			weight = "";
			italicAngle = 0;
			isFixedPitch = false;
			characterSet = "";
			// The four values are in the order the parser reads them from a FontBBox line, giving
			// x from -50 to 1000 and y from -200 to 900 by default.
			fontBBox = new double[] {-50, -200, 1000, 900};
			underlinePosition = -100;
			underlineThickness = 50;
			// With this default, CheckMenuItem sets the symbolic bit unless the parser later reads
			// one of the two standard encoding names.
			encodingScheme = "FontSpecific";
			capHeight = 700;
			xHeight = 480;
			ascender = 800;
			descender = -200;
			stdHW = 0;
			stdVW = 80;
			widths = new Dictionary<int, double>();
		}

		#endregion

		#region Внутренние свойства

		internal string BatchBuildComponent
		{
			get { return fontName; }
			set { fontName = value; }
		}

		internal string OrderResource
		{
			get { return fullName; }
			set { fullName = value; }
		}

		internal string SearchSymbol
		{
			get { return familyName; }
			set { familyName = value; }
		}

		internal string ListForm
		{
			get { return weight; }
			set { weight = value; }
		}

		internal double RebuildProcess
		{
			get { return italicAngle; }
			set { italicAngle = value; }
		}

		internal bool CopyAssembly
		{
			get { return isFixedPitch; }
			set { isFixedPitch = value; }
		}

		internal string UpdateProject
		{
			get { return characterSet; }
			set { characterSet = value; }
		}

		internal double[] DeleteFunction
		{
			get { return fontBBox; }
			set { fontBBox = value; }
		}

		internal double UncheckDevice
		{
			get { return underlinePosition; }
			set { underlinePosition = value; }
		}

		internal double CloneToolbar
		{
			get { return underlineThickness; }
			set { underlineThickness = value; }
		}

		internal string DetachConnection
		{
			get { return encodingScheme; }
			set { encodingScheme = value; }
		}

		internal double FreeDisk
		{
			get { return capHeight; }
			set { capHeight = value; }
		}

		/// <summary>
		///     x-height of a font.
		/// </summary>
		internal double ReplaceActivity
		{
			get { return xHeight; }
			set { xHeight = value; }
		}

		internal double AddPath
		{
			get { return ascender; }
			set { ascender = value; }
		}

		internal double HideNode
		{
			get { return descender; }
			set { descender = value; }
		}

		internal double RemoveServer
		{
			get { return stdHW; }
			set { stdHW = value; }
		}

		internal double CheckControl
		{
			get { return stdVW; }
			set { stdVW = value; }
		}

		/// <summary>
		/// There is no setter, so the parser adds entries to the dictionary created in the
		/// constructor, keyed by character code.
		/// </summary>
		internal Dictionary<int, double> Deploy
		{
			get { return widths; }
		}

		/// <summary>
		/// For example, with fixed pitch false, encoding "AdobeStandardEncoding", italic angle -12,
		/// name "Helvetica-Oblique" and weight "Medium", the result is 32 | 64 = 96.
		/// </summary>
		internal int CheckMenuItem
		{
			get
			{
				var flags = 0;
				if (CopyAssembly)
					flags |= FixedPitchFlag;
				// Only these two exact names count as nonsymbolic, and any other name gets the
				// symbolic bit, so exactly one of these two bits is always set.
				if ((DetachConnection == "AdobeStandardEncoding") || (DetachConnection == "StandardEncoding"))
					flags |= NonsymbolicFlag;
				else
					flags |= SymbolicFlag;
				// Only a negative angle marks the font italic, so an angle of 0 or a positive
				// angle adds nothing.
				if (RebuildProcess < 0)
					flags |= ItalicFlag;
				// Small caps is inferred from the font name alone, using case-sensitive matching:
				// "Caps" anywhere in the name, or "SC" at its end.
				if (BatchBuildComponent.IndexOf("Caps")
				    >= 0 || BatchBuildComponent.EndsWith("SC"))
					flags |= SmallCapFlag;
				// This is an exact match, so a weight such as "Semibold" does not set the bit.
				if (ListForm == "Bold")
					flags |= ForceBoldFlag;
				return flags;
			}
		}

		/// <summary>
		/// The constructor does not set these four summary values, so they stay 0 until the parser
		/// assigns them after the character metrics.
		/// </summary>
		internal double BatchBuildSolution
		{
			get { return spaceWidth; }
			set { spaceWidth = value; }
		}

		internal double RemoveComponent
		{
			get { return maxWidth; }
			set { maxWidth = value; }
		}

		internal int DetachImage
		{
			get { return firstChar; }
			set { firstChar = value; }
		}

		internal int AllocateFunction
		{
			get { return lastChar; }
			set { lastChar = value; }
		}

		#endregion

		private string fontName;

		private string fullName;

		private string familyName;

		private string weight;

		private double italicAngle;

		private bool isFixedPitch;

		private string characterSet;

		private double[] fontBBox;

		private double underlinePosition;

		private double underlineThickness;

		private string encodingScheme = "FontSpecific";

		private double capHeight;

		private double xHeight;

		private double ascender;

		private double descender;

		private double stdHW;

		private double stdVW;

		private Dictionary<int, double> widths;

		private double spaceWidth;

		private double maxWidth;

		private int firstChar;

		private int lastChar;
	}
}

/*
 * Static tables of PDF name strings, array strings and numeric rows for a set of CJK fonts, with
 * no methods. The name table lists eight families with four style variants each. Each other table
 * has eight rows in that same family order; for example, row 2 pairs Japan1 supplement 5 with the
 * UTF-16 CMap for the third family.
 */
using System.Reflection.Emit;

namespace Mivoza.Pdf.NetStandard
{
	internal class StubFactory
	{
		public StubFactory()
		{
		}
		/// <summary>
		/// Font names in PDF name syntax. Each run of four consecutive names shares a family and
		/// goes plain, Bold, Italic, BoldItalic.
		/// </summary>
		internal static string[] currentAddress = new string[]
		{
			"/HeiseiKakuGo-W5",
			"/HeiseiKakuGo-W5,Bold",
			"/HeiseiKakuGo-W5,Italic",
			"/HeiseiKakuGo-W5,BoldItalic",
			"/HeiseiMin-W3",
			"/HeiseiMin-W3,Bold",
			"/HeiseiMin-W3,Italic",
			"/HeiseiMin-W3,BoldItalic",
			"/KozMinPr6N-Regular",
			"/KozMinPr6N-Regular,Bold",
			"/KozMinPr6N-Regular,Italic",
			"/KozMinPr6N-Regular,BoldItalic",
			"/HYGoThic-Medium",
			"/HYGoThic-Medium,Bold",
			"/HYGoThic-Medium,Italic",
			"/HYGoThic-Medium,BoldItalic",
			"/HYSMyeongJo-Medium",
			"/HYSMyeongJo-Medium,Bold",
			"/HYSMyeongJo-Medium,Italic",
			"/HYSMyeongJo-Medium,BoldItalic",
			"/MHei-Medium",
			"/MHei-Medium,Bold",
			"/MHei-Medium,Italic",
			"/MHei-Medium,BoldItalic",
			"/MSung-Light",
			"/MSung-Light,Bold",
			"/MSung-Light,Italic",
			"/MSung-Light,BoldItalic",
			"/STSong-Light",
			"/STSong-Light,Bold",
			"/STSong-Light,Italic",
			"/STSong-Light,BoldItalic"
		};
		/// <summary>
		/// The first three strings of each row are a registry, ordering and supplement, as in a PDF
		/// CIDSystemInfo dictionary.
		/// </summary>
		internal static string[][] nextLine = new string[][]
		{
			new string[]
			{
				"Adobe",
				"Japan1",
				"2",
				""
			},
			new string[]
			{
				"Adobe",
				"Japan1",
				"2",
				""
			},
			new string[]
			{
				"Adobe",
				"Japan1",
				"5",
				""
			},
			new string[]
			{
				"Adobe",
				"Korea1",
				"1",
				""
			},
			new string[]
			{
				"Adobe",
				"Korea1",
				"1",
				""
			},
			new string[]
			{
				"Adobe",
				"CNS1",
				"0",
				""
			},
			new string[]
			{
				"Adobe",
				"CNS1",
				"0",
				""
			},
			new string[]
			{
				"Adobe",
				"GB1",
				"2",
				""
			}
		};
		/// <summary>
		/// CMap names, one per family; only row 2 uses a UTF-16 CMap, and the rest use UCS-2.
		/// </summary>
		internal static string[] userDataSet = new string[]
		{
			"/UniJIS-UCS2-H",
			"/UniJIS-UCS2-H",
			"/UniJIS-UTF16-H",
			"/UniKS-UCS2-H",
			"/UniKS-UCS2-H",
			"/UniCNS-UCS2-H",
			"/UniCNS-UCS2-H",
			"/UniGB-UCS2-H"
		};
		/// <summary>
		/// Width arrays in PDF W syntax, where "first last width" gives every CID in the range one
		/// width. So "1 95 500" sets CIDs 1 through 95 to 500, and the last row also uses the "CID
		/// [widths]" form.
		/// </summary>
		internal static string[] messageHeader = new string[]
		{
			"[ 1 95 500 231 632 500 ]",
			"[ 1 95 500 231 632 500 ]",
			"[ 1 95 500 231 632 500 ]",
			"[ 1 95 500 8094 8190 500 ]",
			"[ 1 95 500 8094 8190 500 ]",
			"[ 1 95 500 13648 13742 500 ]",
			"[ 1 95 500 13648 13742 500 ]",
			"[ 1 95 500 814 939 500 7712 [ 500 ] 7716 [ 500 ] ]"
		};
		internal static int[] valuesInstance = new int[]
		{
			4,
			6,
			34,
			4,
			6,
			4,
			6,
			6
		};
		/// <summary>
		/// One four-number array per family, stored as preformatted text like the width arrays.
		/// </summary>
		internal static string[] syncObjectToken = new string[]
		{
			"[-92 -250 1010 922]",
			"[-123 -257 1001 910]",
			"[-437 -340 1144 1317]",
			"[-6 -145 1003 880]",
			"[0 -148 1001 880]",
			"[-45 -250 1015 887]",
			"[-160 -249 1015 888]",
			"[-25 -254 1000 880]"
		};
		/// <summary>
		/// Each row holds eleven numbers, and rows 3 through 7 are identical, so the Korean and
		/// Chinese families share these values.
		/// </summary>
		internal static double[][] activeLock = new double[][]
		{
			new double[]
			{
				0.0,
				875.0,
				-125.0,
				250.0,
				718.0,
				500.0,
				93.0,
				93.0,
				689.0,
				1000.0,
				500.0
			},
			new double[]
			{
				0.0,
				857.0,
				-143.0,
				250.0,
				718.0,
				500.0,
				93.0,
				93.0,
				702.0,
				1000.0,
				500.0
			},
			new double[]
			{
				0.0,
				1317.0,
				-340.0,
				250.0,
				742.0,
				501.0,
				80.0,
				0.0,
				500.0,
				1000.0,
				500.0
			},
			new double[]
			{
				0.0,
				880.0,
				-120.0,
				250.0,
				880.0,
				616.0,
				93.0,
				93.0,
				1000.0,
				1000.0,
				500.0
			},
			new double[]
			{
				0.0,
				880.0,
				-120.0,
				250.0,
				880.0,
				616.0,
				93.0,
				93.0,
				1000.0,
				1000.0,
				500.0
			},
			new double[]
			{
				0.0,
				880.0,
				-120.0,
				250.0,
				880.0,
				616.0,
				93.0,
				93.0,
				1000.0,
				1000.0,
				500.0
			},
			new double[]
			{
				0.0,
				880.0,
				-120.0,
				250.0,
				880.0,
				616.0,
				93.0,
				93.0,
				1000.0,
				1000.0,
				500.0
			},
			new double[]
			{
				0.0,
				880.0,
				-120.0,
				250.0,
				880.0,
				616.0,
				93.0,
				93.0,
				1000.0,
				1000.0,
				500.0
			}
		};
	}
}

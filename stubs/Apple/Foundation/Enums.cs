// Stand-in for Foundation's enums that the parts use.
using System;

namespace Foundation
{
	public enum NSComparisonResult : long { Ascending = -1, Same = 0, Descending = 1 }

	public enum NSStringEncoding : ulong
	{
		ASCIIStringEncoding = 1, NEXTSTEP = 2, JapaneseEUC = 3, UTF8 = 4, ISOLatin1 = 5, Symbol = 6,
		NonLossyASCII = 7, ShiftJIS = 8, ISOLatin2 = 9, Unicode = 10, WindowsCP1251 = 11, WindowsCP1252 = 12,
		UTF16BigEndian = 0x90000100, UTF16LittleEndian = 0x94000100, UTF32 = 0x8c000100,
	}

	[Flags]
	public enum NSStringCompareOptions : ulong
	{
		CaseInsensitiveSearch = 1, LiteralSearch = 2, BackwardsSearch = 4, AnchoredSearch = 8, NumericSearch = 64,
		DiacriticInsensitiveSearch = 128, WidthInsensitiveSearch = 256, ForcedOrderingSearch = 512, RegularExpressionSearch = 1024,
	}

	[Flags]
	public enum NSAttributedStringEnumeration : ulong { None = 0, Reverse = 2, LongestEffectiveRangeNotRequired = 1 << 20 }

	[Flags]
	public enum NSStringDrawingOptions : ulong
	{
		UsesLineFragmentOrigin = 1, UsesFontLeading = 2, DisableScreenFontSubstitution = 4, UsesDeviceMetrics = 8,
		OneShot = 16, TruncatesLastVisibleLine = 32,
	}

	public delegate void NSAttributedStringCallback (NSObject value, NSRange range, ref bool stop);
}

// The stringprep tables of RFC 3454 (as profiled by SASLprep, RFC 4013) that FunctionLayout prepares
// passwords with (AES-256 security handler). Missing from the tree; written from FunctionLayout's
// use of it. Single characters are char[] entries of length 1, inclusive ranges entries of
// length 2. Characters outside the BMP are left out, as FunctionLayout works on UTF-16 chars.
// The unassigned (A.1) and left-to-right (D.2) tables are taken from .NET's Unicode data.
using System.Collections.Generic;
using System.Globalization;

namespace Mivoza.Pdf.NetStandard
{
    internal static class ActivatorInvoker
    {
        /// <summary>A.1: code points unassigned in Unicode.</summary>
        internal static readonly char[][] handler = Ranges(c => CharUnicodeInfo.GetUnicodeCategory(c) == UnicodeCategory.OtherNotAssigned && (c < 0xFDD0 || c > 0xFDEF) && c < 0xFFFE);

        /// <summary>B.1: characters commonly mapped to nothing.</summary>
        internal static readonly char[] syncObjectLength = new char[] {
            '\u00AD', '\u034F', '\u1806', '\u180B', '\u180C', '\u180D', '\u200B', '\u200C', '\u200D', '\u2060',
            '\uFE00', '\uFE01', '\uFE02', '\uFE03', '\uFE04', '\uFE05', '\uFE06', '\uFE07',
            '\uFE08', '\uFE09', '\uFE0A', '\uFE0B', '\uFE0C', '\uFE0D', '\uFE0E', '\uFE0F', '\uFEFF' };

        /// <summary>C.1.2: non-ASCII space characters (mapped to a space by SASLprep).</summary>
        internal static readonly char[] lastName = new char[] {
            '\u00A0', '\u1680', '\u2000', '\u2001', '\u2002', '\u2003', '\u2004', '\u2005', '\u2006', '\u2007',
            '\u2008', '\u2009', '\u200A', '\u200B', '\u202F', '\u205F', '\u3000' };

        /// <summary>C.2.1: ASCII control characters.</summary>
        internal static readonly char[][] firstVersion = new char[][] { new char[] { '\u0000', '\u001F' }, new char[] { '\u007F' } };

        /// <summary>C.2.2: non-ASCII control characters.</summary>
        internal static readonly char[][] keywordsPosition = new char[][] {
            new char[] { '\u0080', '\u009F' }, new char[] { '\u06DD' }, new char[] { '\u070F' }, new char[] { '\u180E' },
            new char[] { '\u200C' }, new char[] { '\u200D' }, new char[] { '\u2028' }, new char[] { '\u2029' },
            new char[] { '\u2060', '\u2063' }, new char[] { '\u206A', '\u206F' }, new char[] { '\uFEFF' },
            new char[] { '\uFFF9', '\uFFFC' } };

        /// <summary>C.3: private use.</summary>
        internal static readonly char[][] cancelLength = new char[][] { new char[] { '\uE000', '\uF8FF' } };

        /// <summary>C.4: non-character code points.</summary>
        internal static readonly char[][] lastPath = new char[][] { new char[] { '\uFDD0', '\uFDEF' }, new char[] { '\uFFFE', '\uFFFF' } };

        /// <summary>C.5: surrogate codes.</summary>
        internal static readonly char[][] lockLength = new char[][] { new char[] { '\uD800', '\uDFFF' } };

        /// <summary>C.6: inappropriate for plain text.</summary>
        internal static readonly char[][] messageHeader = new char[][] { new char[] { '\uFFF9', '\uFFFD' } };

        /// <summary>C.7: inappropriate for canonical representation.</summary>
        internal static readonly char[][] propStoreHeader = new char[][] { new char[] { '\u2FF0', '\u2FFB' } };

        /// <summary>C.8: change display properties or deprecated.</summary>
        internal static readonly char[][] pathAvailable = new char[][] {
            new char[] { '\u0340' }, new char[] { '\u0341' }, new char[] { '\u200E' }, new char[] { '\u200F' },
            new char[] { '\u202A', '\u202E' }, new char[] { '\u206A', '\u206F' } };

        /// <summary>D.1: characters with bidirectional property R or AL.</summary>
        internal static readonly char[][] address = new char[][] {
            new char[] { '\u05BE' }, new char[] { '\u05C0' }, new char[] { '\u05C3' }, new char[] { '\u05D0', '\u05EA' },
            new char[] { '\u05F0', '\u05F4' }, new char[] { '\u061B' }, new char[] { '\u061F' }, new char[] { '\u0621', '\u063A' },
            new char[] { '\u0640', '\u064A' }, new char[] { '\u066D', '\u066F' }, new char[] { '\u0671', '\u06D5' },
            new char[] { '\u06DD' }, new char[] { '\u06E5', '\u06E6' }, new char[] { '\u06FA', '\u06FE' },
            new char[] { '\u0700', '\u070D' }, new char[] { '\u0710' }, new char[] { '\u0712', '\u072C' },
            new char[] { '\u0780', '\u07A5' }, new char[] { '\u07B1' }, new char[] { '\u200F' }, new char[] { '\uFB1D' },
            new char[] { '\uFB1F', '\uFB28' }, new char[] { '\uFB2A', '\uFB36' }, new char[] { '\uFB38', '\uFB3C' },
            new char[] { '\uFB3E' }, new char[] { '\uFB40', '\uFB41' }, new char[] { '\uFB43', '\uFB44' },
            new char[] { '\uFB46', '\uFBB1' }, new char[] { '\uFBD3', '\uFD3D' }, new char[] { '\uFD50', '\uFD8F' },
            new char[] { '\uFD92', '\uFDC7' }, new char[] { '\uFDF0', '\uFDFC' }, new char[] { '\uFE70', '\uFE74' },
            new char[] { '\uFE76', '\uFEFC' } };

        /// <summary>D.2: characters with bidirectional property L (letters and spacing marks outside D.1).</summary>
        internal static readonly char[][] lastData = Ranges(c => IsLeftToRight(c));

        private static bool IsLeftToRight(char c)
        {
            switch (CharUnicodeInfo.GetUnicodeCategory(c))
            {
                case UnicodeCategory.UppercaseLetter:
                case UnicodeCategory.LowercaseLetter:
                case UnicodeCategory.TitlecaseLetter:
                case UnicodeCategory.ModifierLetter:
                case UnicodeCategory.OtherLetter:
                case UnicodeCategory.SpacingCombiningMark:
                    break;
                default:
                    return false;
            }
            // Hebrew, Arabic, Syriac, Thaana and the other right-to-left blocks and presentation forms.
            if ((c >= '\u0590' && c <= '\u08FF') || (c >= '\uFB1D' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFF'))
                return false;
            for (int i = 0; i < address.Length; i++)
            {
                char[] range = address[i];
                if (c >= range[0] && c <= range[range.Length - 1])
                    return false;
            }
            return true;
        }

        private static char[][] Ranges(System.Func<char, bool> test)
        {
            List<char[]> ranges = new List<char[]>();
            int start = -1;
            for (int c = 0; c <= 0x10000; c++)
            {
                bool inside = c < 0x10000 && (c < 0xD800 || c > 0xDFFF) && test((char)c);
                if (inside && start < 0)
                    start = c;
                else if (!inside && start >= 0)
                {
                    ranges.Add(start == c - 1 ? new char[] { (char)start } : new char[] { (char)start, (char)(c - 1) });
                    start = -1;
                }
            }
            return ranges.ToArray();
        }
    }
}

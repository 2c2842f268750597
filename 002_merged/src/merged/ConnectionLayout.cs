using System.Text;
using System.Collections.Generic;
namespace merged
{
    sealed class ConnectionLayout
    {
        public ConnectionLayout()
        {
        }

        /// <summary>
        /// Per-character replacement table for Cyrillic letters, upper and lower case. Characters
        /// not listed pass through unchanged in ConnectLine.
        /// </summary>
        static Dictionary<char, string> variableHandle = new Dictionary<char, string>{
                { 'А', WindowSite.FormatMenuItem(36154)},
                { 'Б', WindowSite.FormatMenuItem(36162)},
                { 'В', WindowSite.FormatMenuItem(36322)},
                { 'Г', WindowSite.FormatMenuItem(36202)},
                { 'Д', WindowSite.FormatMenuItem(36178)},
                { 'Е', WindowSite.FormatMenuItem(36186)},
                { 'Ё', WindowSite.FormatMenuItem(118167)},
                { 'Ж', WindowSite.FormatMenuItem(118172)},
                { 'З', WindowSite.FormatMenuItem(36351)},
                { 'И', WindowSite.FormatMenuItem(36218)},
                { 'Й', WindowSite.FormatMenuItem(36226)},
                { 'К', WindowSite.FormatMenuItem(36234)},
                { 'Л', WindowSite.FormatMenuItem(36242)},
                { 'М', WindowSite.FormatMenuItem(36250)},
                { 'Н', WindowSite.FormatMenuItem(36258)},
                { 'О', WindowSite.FormatMenuItem(36266)},
                { 'П', WindowSite.FormatMenuItem(36274)},
                { 'Р', WindowSite.FormatMenuItem(36290)},
                { 'С', WindowSite.FormatMenuItem(36298)},
                { 'Т', WindowSite.FormatMenuItem(36306)},
                { 'У', WindowSite.FormatMenuItem(36314)},
                { 'Ф', WindowSite.FormatMenuItem(36194)},
                { 'Х', WindowSite.FormatMenuItem(7407)},
                { 'Ц', WindowSite.FormatMenuItem(118177)},
                { 'Ч', WindowSite.FormatMenuItem(118182)},
                { 'Ш', WindowSite.FormatMenuItem(118187)},
                { 'Щ', WindowSite.FormatMenuItem(118192)},
                { 'Ъ', "Аь"},
                { 'Ы', WindowSite.FormatMenuItem(36343)},
                { 'Ь', "АЬ"},
                { 'Э', WindowSite.FormatMenuItem(118199)},
                { 'Ю', WindowSite.FormatMenuItem(118204)},
                { 'Я', WindowSite.FormatMenuItem(118209)},

                { 'а', WindowSite.FormatMenuItem(44871)},
                { 'б', WindowSite.FormatMenuItem(118214)},
                { 'в', WindowSite.FormatMenuItem(118217)},
                { 'г', WindowSite.FormatMenuItem(118220)},
                { 'д', WindowSite.FormatMenuItem(118223)},
                { 'е', WindowSite.FormatMenuItem(118226)},
                { 'ё', WindowSite.FormatMenuItem(118229)},
                { 'ж', WindowSite.FormatMenuItem(118234)},
                { 'з', WindowSite.FormatMenuItem(118239)},
                { 'и', WindowSite.FormatMenuItem(118242)},
                { 'й', WindowSite.FormatMenuItem(118245)},
                { 'к', WindowSite.FormatMenuItem(118248)},
                { 'л', WindowSite.FormatMenuItem(118251)},
                { 'м', WindowSite.FormatMenuItem(118254)},
                { 'н', WindowSite.FormatMenuItem(118257)},
                { 'о', WindowSite.FormatMenuItem(118260)},
                { 'п', WindowSite.FormatMenuItem(118263)},
                { 'р', WindowSite.FormatMenuItem(118266)},
                { 'с', WindowSite.FormatMenuItem(58630)},
                { 'т', WindowSite.FormatMenuItem(67114)},
                { 'у', WindowSite.FormatMenuItem(74863)},
                { 'ф', WindowSite.FormatMenuItem(118269)},
                { 'х', WindowSite.FormatMenuItem(118272)},
                { 'ц', WindowSite.FormatMenuItem(118275)},
                { 'ч', WindowSite.FormatMenuItem(118280)},
                { 'ш', WindowSite.FormatMenuItem(118285)},
                { 'щ', WindowSite.FormatMenuItem(118290)},
                { 'ъ', "аь"},
                { 'ы', WindowSite.FormatMenuItem(118297)},
                { 'ь', "ааь"},
                { 'э', WindowSite.FormatMenuItem(118300)},
                { 'ю', WindowSite.FormatMenuItem(118305)},
                { 'я', WindowSite.FormatMenuItem(118310)}};
        public static string FormatMenuItem(string a)
        {
            return FormatMenuItem(a, Encoding.UTF8);
        }

        /// <summary>
        /// Encodes text byte by byte: printable ASCII except '=' is copied, every other byte
        /// becomes a formatted escape costing three characters.
        /// </summary>
        public static string FormatMenuItem(string a, Encoding b)
        {
            StringBuilder d = new StringBuilder();
            // The counter starts at 50 so the first line leaves room for the prefix added on
            // return, making it shorter than later lines.
            int e = 50;
            byte[] i = b.GetBytes(a);
            for (int s = 0; s < i.Length; s++)
            {
                byte x = i[s];
                // '=' is always escaped because it begins an escape sequence; a literal one would
                // be read as the start of one.
                if (x >= 32 && x <= 127 && x != '=')
                {
                    StringBuilder @as = d.Append((char)x);
                    ++e;
                }
                else
                {
                    StringBuilder dd = d.Append(string.Format(WindowSite.FormatMenuItem(118099), (int)x));
                    e += 3;
                }
                // Past 70 characters a line break is inserted; the extra string before it is
                // skipped after the last byte. Example: from 50, twenty-one plain bytes reach 71
                // and break.
                if (e > 70)
                {
                    if (s < i.Length - 1)
                    {
                        StringBuilder id = d.Append(WindowSite.FormatMenuItem(28356));
                    }
                    StringBuilder ip = d.Append(WindowSite.FormatMenuItem(20004));
                    // Later lines count from 0, so they may reach about 70 characters before
                    // breaking.
                    e = 0;
                }
            }
            // The prefix is added once, in front of the whole encoded text, not on each line.
            return WindowSite.FormatMenuItem(118114) + d;
        }

        /// <summary>
        /// Looks up each char on its own, so one character can become several, and surrogate pairs
        /// are copied unchanged.
        /// </summary>
        public static string ConnectLine(string a)
        {
            StringBuilder b = new StringBuilder();
            string d = a;
            int e = 0;
            while (e < d.Length)
            {
                char i = d[e];
                if (variableHandle.ContainsKey(i))
                {
                    StringBuilder bf = b.Append(variableHandle[i]);
                }
                else
                {
                    StringBuilder by = b.Append(i);
                }
                e++;
            }
            return b.ToString();
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using norbera.presenter;

namespace merged
{
    public static class ActionLoader
    {
        /// <summary>
        /// Builds initials from space-separated words. "ann marie lee" gives "AL" and "ann" gives
        /// "A". Blank input gives "". Only spaces split words, and the result is uppercased with
        /// the current culture.
        /// </summary>
        public static string IncreaseFile(string Pad)
        {
            var temp_pad = Pad.Trim();
            Pad = temp_pad;
            if (string.IsNullOrWhiteSpace(Pad))
                return "";

            var col = new char[] { ' ' };

            var split = Pad.Split(col, StringSplitOptions.RemoveEmptyEntries);

            switch (split.Length)
            {
                case 1:
                    {
                        var first = split.First();
                        return first.First().ToString().ToUpper();
                    }
                default:
                    {
                        return string.Format("{0}{1}", split.First().First(), split.Last().First()).ToUpper();
                    }
            }
        }
        /// <summary>
        /// Joins trimmed, non-blank parts with partDivider. For example, "; " with " a ", null, "",
        /// "b" gives "a; b". If no part is used the result is "".
        /// </summary>
        public static string PublishResource(string partDivider, params string[] parts)
        {
            if (parts.Length == 0)
            {
                return "";
            }
            var flag = false;


            var builder = new StringBuilder();
            foreach (var item in parts)
            {
                if (item != null && item.Trim() != "")
                {
                    builder.Append(item.Trim());

                    builder.Append(partDivider);

                    flag = true;
                }
            }

            var outp = builder.ToString();
            // The divider is cut only when a part was appended, so the string always ends with the
            // last part.
            if (flag)
            {
                outp = outp.Substring(0, outp.Length - partDivider.Length);
            }
            return outp;
        }

        /// <summary>
        /// Returns the first DVMTagAttribute declared on the type itself, ignoring inherited ones.
        /// Returns null when there is none.
        /// </summary>
        public static DVMTagAttribute JoinCommand(Type type)
        {
            DVMTagAttribute ret = null;
            
            
            var atts = type.GetCustomAttributes(typeof(DVMTagAttribute), false);



            for (int i = 0; i < atts.Length; i++)
            {
                ret = atts[i] as DVMTagAttribute;
                break;
            }
            
            return ret;
        }

        /// <summary>
        /// Unlike JoinCommand this includes inherited tags. It is lazy, so the attributes are read
        /// only when enumerated.
        /// </summary>
        public static IEnumerable<DVMTagAttribute> DisposeOutline(Type type)
        {
            var atts = type.GetCustomAttributes(typeof(DVMTagAttribute), true);

            for (int i = 0; i < atts.Length; i++)
            {
                var item = atts[i];
                

                if (item is DVMTagAttribute)
                {
                    var ret = item as DVMTagAttribute;
                    yield return ret;
                }
            }

        }
    }
}

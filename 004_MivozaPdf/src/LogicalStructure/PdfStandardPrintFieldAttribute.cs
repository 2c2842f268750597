/*
 * Maps print-field attributes of a structure element between typed .NET values and entries of the
 * inherited CosDictionary. The constructor stamps PdfNames.PrintField under the O key, and each
 * property then reads or writes one key, so an instance is only a view over that dictionary. Role
 * and Checked translate fixed lowercase PDF names to enum members by hand, so the text each setter
 * writes must match a case in the matching getter for values to round-trip.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.LogicalStructure
{
    public class PdfStandardPrintFieldAttribute : PdfStructureElementAttribute
    {
        public PdfStandardPrintFieldAttribute()
        {
            CosDictionary[PdfNames.O] = PdfNames.PrintField;
        }

        public string Description
        {
            get
            {
                return CosDictionary.GetKeyValueAsString(PdfNames.Desc, "");
            }
            set
            {
                // A null value assigns null to the Desc key instead of writing an empty string
                // object.
                CosDictionary[PdfNames.Desc] = value == null ? null : new PdfCosString(value);
            }
        }

        public PdfStandardPrintFieldRole Role
        {
            get
            {
                // NotSet is returned for any text that matches none of the five cases below, e.g.
                // "/xx".
                PdfStandardPrintFieldRole standardPrintFieldRole = PdfStandardPrintFieldRole.NotSet;
                string keyValueAsString = CosDictionary.GetKeyValueAsString(PdfNames.Role, "");
                // The comparison is exact, case-sensitive and includes the leading slash, so "/RB"
                // or "rb" both yield NotSet.
                switch (keyValueAsString)
                {
                    case "/rb":
                        standardPrintFieldRole = PdfStandardPrintFieldRole.Radiobutton;
                        break;
                    case "/cb":
                        standardPrintFieldRole = PdfStandardPrintFieldRole.Checkbox;
                        break;
                    case "/pb":
                        standardPrintFieldRole = PdfStandardPrintFieldRole.Pushbutton;
                        break;
                    case "/tv":
                        standardPrintFieldRole = PdfStandardPrintFieldRole.Textbox;
                        break;
                    case "/lb":
                        standardPrintFieldRole = PdfStandardPrintFieldRole.Listbox;
                        break;
                }
                return standardPrintFieldRole;
            }
            set
            {
                // str stays null for NotSet or any member without a case, and then null is
                // assigned to the Role key.
                string str = null;
                switch (value)
                {
                    case PdfStandardPrintFieldRole.Radiobutton:
                        {
                            str = "/rb";
                            break;
                        }
                    case PdfStandardPrintFieldRole.Checkbox:
                        {
                            str = "/cb";
                            break;
                        }
                    case PdfStandardPrintFieldRole.Pushbutton:
                        {
                            str = "/pb";
                            break;
                        }
                    case PdfStandardPrintFieldRole.Textbox:
                        {
                            str = "/tv";
                            break;
                        }
                    case PdfStandardPrintFieldRole.Listbox:
                        {
                            str = "/lb";
                            break;
                        }
                }
                CosDictionary[PdfNames.Role] = str == null ? null : new PdfCosName(str);
            }
        }

        public PdfStandardPrintFieldChecked Checked
        {
            get
            {
                // Off is the result both for /off and for any unmatched text, so an unrecognised
                // value reads the same as an explicit off.
                PdfStandardPrintFieldChecked standardPrintFieldChecked = PdfStandardPrintFieldChecked.Off;
                string keyValueAsString = CosDictionary.GetKeyValueAsString(PdfNames.Checked, "");
                switch (keyValueAsString)
                {
                    case "/off":
                        standardPrintFieldChecked = PdfStandardPrintFieldChecked.Off;
                        break;
                    case "/on":
                        standardPrintFieldChecked = PdfStandardPrintFieldChecked.On;
                        break;
                    case "/neutral":
                        standardPrintFieldChecked = PdfStandardPrintFieldChecked.Neutral;
                        break;
                }
                return standardPrintFieldChecked;
            }
            set
            {
                // Lowercases the member name to match the getter's cases, e.g. Neutral becomes
                // /neutral. Unlike Role, every value, Off included, writes a name entry.
                CosDictionary[PdfNames.Checked] = new PdfCosName("/" + value.ToString().ToLower());
            }
        }
    }
}

// The standard icon names of text annotations; missing from the tree, written from its callers
// (shaped like PdfSoundAnnotationName beside it).
namespace Mivoza.Pdf.Annotations
{
    public class PdfTextAnnotationName
    {
        public const string Comment = "Comment";

        public const string Key = "Key";

        public const string Note = "Note";

        public const string Help = "Help";

        public const string NewParagraph = "NewParagraph";

        public const string Paragraph = "Paragraph";

        public const string Insert = "Insert";

        internal static bool IsValid(string value)
        {
            switch (value)
            {
                case PdfTextAnnotationName.Comment:
                case PdfTextAnnotationName.Key:
                case PdfTextAnnotationName.Note:
                case PdfTextAnnotationName.Help:
                case PdfTextAnnotationName.NewParagraph:
                case PdfTextAnnotationName.Paragraph:
                case PdfTextAnnotationName.Insert:
                    return true;
                default:
                    return false;
            }
        }
    }
}

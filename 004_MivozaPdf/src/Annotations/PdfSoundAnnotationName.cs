namespace Mivoza.Pdf.Annotations
{
    /// <summary>
    /// Represents possible <see cref="PdfSoundAnnotation"/> names.
    /// </summary>
    public class PdfSoundAnnotationName 
    {
        /// <summary>
        /// A speaker.
        /// </summary>
        public const string Speaker = "Speaker";

        /// <summary>
        /// A microphone.
        /// </summary>
        public const string Microphone = "Microphone";

        /// <summary>
        /// Accepts only Speaker and Microphone; the comparison is case-sensitive.
        /// </summary>
        internal static bool IsValid(string value)
        {
            switch (value)
            {
                case PdfSoundAnnotationName.Speaker:
                case PdfSoundAnnotationName.Microphone:
                    return true;
                default:
                    return false;
            }
        }
    }
}

/*
 * Sets a sequence's tag, adding 128 when context-specific, and reads its low five bits back.
 */
namespace Mivoza.Pdf.DigitalSignatures.Asn1;

public class Asn1ContextSpecificSequence : Asn1Sequence
{
    internal Asn1ContextSpecificSequence(int tagNumber, bool isContextSpecific = true)
    {
        tag = (Asn1Tag)(isContextSpecific ? 128 + tagNumber : tagNumber);
    }

    internal Asn1ContextSpecificSequence() : this(160, false)
    {

    }

    /// <summary>
    /// Example: tag number 3, context-specific, gives tag 131, and 131 &amp; 31 yields 3 again.
    /// </summary>
    internal int IncreaseDrive => (int)Tag & 31;
}

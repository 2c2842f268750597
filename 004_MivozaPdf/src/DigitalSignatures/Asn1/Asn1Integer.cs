// Missing from the tree; written from its callers.
using System.Numerics;

namespace Mivoza.Pdf.DigitalSignatures.Asn1;

public class Asn1Integer : Asn1Object
{
    internal Asn1Integer(BigInteger value)
    {
        tag = Asn1Tag.Integer;
        Value = value;
    }

    public BigInteger Value { get; }

    public override bool Equals(object obj) => obj is Asn1Integer other && other.Value == Value;

    public override int GetHashCode() => Value.GetHashCode();
}

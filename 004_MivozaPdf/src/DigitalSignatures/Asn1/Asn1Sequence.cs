// Missing from the tree; written from its callers.
using System.Collections.Generic;

namespace Mivoza.Pdf.DigitalSignatures.Asn1;

/// <summary>
/// A constructed value: its elements in order.
/// </summary>
public class Asn1Sequence : Asn1Object
{
    private readonly List<Asn1Object> items = new List<Asn1Object>();

    internal Asn1Sequence()
    {
        tag = Asn1Tag.Sequence;
    }

    public int Count => items.Count;

    public Asn1Object this[int index] => items[index];

    internal void Add(Asn1Object item) => items.Add(item);
}

/*
 * Wraps an element that is already encoded: the constructor copies the bytes and takes the tag
 * from the low five bits of the first byte. The content can then be read without its tag and
 * length header.
 */
using System;

namespace Mivoza.Pdf.DigitalSignatures.Asn1;

public class Asn1EncodedData : Asn1Object
{
    public byte[] Value => derEncoded;

    /// <summary>
    /// Removes asn1 tag and length and returns data.
    /// </summary>
    internal byte[] SelectReference()
    {
        var headerLength = 2;
        if (derEncoded[1] > 127)
        {
            var lengthBytes = derEncoded[1] & 127;
            // Long form: a length byte of 0x82 means two further length bytes follow, so the
            // header is 4 bytes.
            headerLength += lengthBytes;
        }

        var content = new byte[derEncoded.Length - headerLength];
        Buffer.BlockCopy(derEncoded, headerLength, content, 0, content.Length);

        return content;
    }

    #region Internal methods

    internal Asn1EncodedData(byte[] encoded)
    {
        tag = (Asn1Tag)(encoded[0] & 31);
        derEncoded = new byte[encoded.Length];
        Array.Copy(encoded, 0, derEncoded, 0, encoded.Length);
        isObjectEncoded = true;
    }

    /// <summary>
    /// The size is the whole copied encoding, header included.
    /// </summary>
    internal override int BatchBuildConnection() => derEncoded.Length;

    #endregion Internal methods
}

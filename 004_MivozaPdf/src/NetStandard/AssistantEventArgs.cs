// Decodes a signature's /Contents (BER/DER, as CMS is) into ASN.1 objects, with
// System.Formats.Asn1 reading each value. Missing from the tree; written from its callers.
using System;
using System.Collections.Generic;
using System.Formats.Asn1;
using Mivoza.Pdf.DigitalSignatures.Asn1;

namespace Mivoza.Pdf.NetStandard
{
    internal static class AssistantEventArgs
    {
        /// <summary>
        /// Lists the values of data in order, each constructed one followed by its elements, down
        /// to maxDepth levels. Zero padding after the last value ends the list.
        /// </summary>
        internal static List<ActionResolver> GenerateEmulator(byte[] data, int maxDepth)
        {
            List<ActionResolver> tokens = new List<ActionResolver>();
            Tokenize(data, 0, maxDepth, tokens);
            return tokens;
        }

        private static void Tokenize(ReadOnlyMemory<byte> data, int depth, int maxDepth, List<ActionResolver> tokens)
        {
            while (data.Length > 0 && !(depth == 0 && data.Span[0] == 0))
            {
                int contentOffset, contentLength, consumed;
                AsnDecoder.ReadEncodedValue(data.Span, AsnEncodingRules.BER, out contentOffset, out contentLength, out consumed);
                bool expand = (data.Span[0] & 0x20) != 0 && depth < maxDepth;
                tokens.Add(new ActionResolver(data.Slice(0, consumed).ToArray(), depth, expand));
                if (expand)
                    Tokenize(data.Slice(contentOffset, contentLength), depth + 1, maxDepth, tokens);
                data = data.Slice(consumed);
            }
        }

        /// <summary>
        /// Builds the objects of the tokens, the elements of each constructed value inside it.
        /// </summary>
        internal static void BatchBuildConnection(List<ActionResolver> tokens, List<Asn1Object> decoded)
        {
            int index = 0;
            while (index < tokens.Count)
                decoded.Add(Build(tokens, ref index));
        }

        private static Asn1Object Build(List<ActionResolver> tokens, ref int index)
        {
            ActionResolver token = tokens[index++];
            byte identifier = token.Encoded[0];
            Asn1Object result;
            if (token.Expanded)
            {
                Asn1Sequence sequence;
                if (identifier == 0x30)
                    sequence = new Asn1Sequence();
                else if (identifier == 0x31)
                    sequence = new Asn1Set();
                else if ((identifier & 0xC0) == 0x80)
                    sequence = new Asn1ContextSpecificSequence(identifier & 31);
                else
                    sequence = new Asn1ContextSpecificSequence(identifier, false);
                while (index < tokens.Count && tokens[index].Depth > token.Depth)
                    sequence.Add(Build(tokens, ref index));
                result = sequence;
            }
            else if (identifier == 0x02)
            {
                int consumed;
                result = new Asn1Integer(AsnDecoder.ReadInteger(token.Encoded, AsnEncodingRules.BER, out consumed));
            }
            else if (identifier == 0x06)
            {
                int consumed;
                result = new Asn1ObjectIdentifier(AsnDecoder.ReadObjectIdentifier(token.Encoded, AsnEncodingRules.BER, out consumed));
            }
            else
            {
                return new Asn1EncodedData(token.Encoded);
            }
            result.derEncoded = token.Encoded;
            result.isObjectEncoded = true;
            return result;
        }
    }
}

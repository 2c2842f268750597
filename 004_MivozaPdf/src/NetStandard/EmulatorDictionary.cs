/*
 * Collects every operator of a page's content streams into one collection, exposed through
 * SaveOutline, while passing on only form XObject operators as output. RemoveAddin prepares a
 * fresh output stream and operator list, then parses each stream of the Contents array with a
 * ControlHelper that sends operators back to this transform. It finishes with CleanUp.
 */
using System.Collections.Generic;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Transforms;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Transformer that collects the operators of a content stream.
    /// </summary>
    internal class EmulatorDictionary : PdfPageTransform
    {
        /// <summary>
        /// Created once per instance and never cleared, so a second RemoveAddin call appends the
        /// operators again.
        /// </summary>
        private PdfContentStreamOperatorCollection syncObjectToken;

        internal EmulatorDictionary()
        {
            syncObjectToken = new PdfContentStreamOperatorCollection();
        }

        internal PdfContentStreamOperatorCollection SaveOutline
        {
            get
            {
                return syncObjectToken;
            }
        }

        internal override void RemoveAddin()
        {
            transformedStreams.Push(new PdfBlockStream());
            outputOperators = new List<PdfContentStreamOperator>();
            Setup();
            // Only a Contents array is parsed; a single stream or a missing entry leaves the
            // collection unchanged.
            PdfCosArray contents = context.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;
            if (contents != null)
            {
                ControlHelper parser = new ControlHelper(this);
                parser.Context = context;
                for (int i = 0; i < contents.Length; i++)
                {
                    PdfCosStream stream = contents[i] as PdfCosStream;
                    if (stream != null)
                    {
                        // One parser handles every stream in order, entries that are not streams
                        // are skipped, and HandleEndParsing runs once after the last stream.
                        parser.ParseContent(stream.DecodedStream, false, false);
                    }
                }
                parser.HandleEndParsing();
            }
            CleanUp();
        }

        /// <summary>
        /// Transform operator with another one.
        /// </summary>
        /// <param name="input">Input operator to transform.</param>
        /// <param name="output">Output operator(s).</param>
        protected override void TransformOperator(PdfContentStreamOperator input, List<PdfContentStreamOperator> output)
        {
            // Every operator is recorded, whatever its type, before the form check.
            syncObjectToken.Add(input);

            PdfDisplayFormXObjectOperator formOperator = input as PdfDisplayFormXObjectOperator;
            if (formOperator != null)
            {
                output.Add(formOperator);
            }
        }
    }
}

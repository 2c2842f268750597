/*
 * Wraps a JavaScript action whose /JS entry is kept as a stream of script text. Text is encoded as
 * UTF-16 big-endian behind a U+FEFF byte-order mark. When the encoded bytes exceed 64, they are
 * passed through FileTree.ShowControl and the stream is marked FlateDecode; otherwise the raw
 * bytes are stored. The loading constructor turns a /JS that is not a stream into such a stream,
 * so that Script can read it back as a stream.
 */
using System.IO;
using System.Text;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Actions
{
    /// <summary>
    /// PdfJavaScriptAction
    /// </summary>
    public class PdfJavaScriptAction : PdfAction
    {
        /// <summary>
        /// Initializes new instance of the PdfJavaScriptAction.
        /// </summary>
        public PdfJavaScriptAction()
        {
            CosAction[PdfNames.S] = PdfNames.JavaScript;
        }

        internal PdfJavaScriptAction(PdfCosDictionary handler)
          : base(handler)
        {
            // An existing /JS that is already a stream is kept as it is; anything else, such as a
            // plain string, is rebuilt below.
            PdfCosStream stream = CosAction[PdfNames.JS] as PdfCosStream;

            if (stream == null)
            {
                stream = new PdfCosStream();

                string js = handler.ExtractRegistry("/JS", "");

                if (js != "")
                {
                    byte[] bytes = Encoding.BigEndianUnicode.GetBytes("\uFEFF" + js);

                    if (bytes.Length > 64)
                    {
                        stream.InternalStream = FileTree.ShowControl(new MemoryStream(bytes));
                        stream[PdfNames.Filter] = PdfNames.FlateDecode;
                    }
                    else
                    {
                        stream.Stream = bytes;
                    }
                }

                // The replacement is written even when the text is empty, which leaves an empty
                // stream under /JS.
                handler[PdfNames.JS] = stream;
            }
        }

        /// <summary>
        /// Gets or sets the JavaScript source code.
        /// </summary>
        public string Script
        {
            get
            {
                byte[] bytes = ((CosAction[PdfNames.JS] as PdfCosStream).DecodedStream as PdfBlockStream).ToArray();

                return EditorTable.CheckActivator(bytes, 0, bytes.Length);
            }
            set
            {
                // Null is stored as an empty script, so the stream holds only the 2-byte mark.
                if (value == null) value = "";

                PdfCosStream stream = CosAction[PdfNames.JS] as PdfCosStream;

                if (stream == null)
                {
                    stream = new PdfCosStream();
                    CosAction[PdfNames.JS] = stream;
                }

                // Worked size: "hi" gives 2 mark bytes plus 4 text bytes, 6 in all, and is stored
                // unfiltered; a 32-character script gives 66 bytes and takes the FlateDecode
                // branch.
                byte[] bytes = Encoding.BigEndianUnicode.GetBytes("\uFEFF" + value);

                if (bytes.Length > 64)
                {
                    stream.InternalStream = FileTree.ShowControl(new MemoryStream(bytes));
                    stream[PdfNames.Filter] = PdfNames.FlateDecode;
                }
                else
                {
                    stream.InternalStream = new PdfBlockStream();
                    stream.InternalStream.Write(bytes, 0, bytes.Length);
                }
            }
        }
    }
}

/*
 * Decodes JPEG 2000 codestreams through a staged decoder chain and writes 8-bit interleaved pixels
 * into PDF streams. Both decoding methods build the same chain: input and property table, file
 * format check, header, bit stream reader, entropy decoder, ROI de-scaler, dequantizer, inverse
 * wavelet transform, then an optional color-space stage. BatchBuildConnection stops there and
 * reports width, height and component count. SearchBuilder goes on to read every tile row by row
 * into the target stream. Two DateTime fields time a decode, and ReduceTreeNode reports the span
 * between them.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.NetStandard
{
    internal class PcitureContext
    {
        /// <summary>
        /// These fields are the start and end times of a decode. Both begin at 100 ticks, so
        /// ReduceTreeNode gives zero before any decode. Only the stream overload of SearchBuilder
        /// sets the end time.
        /// </summary>
        DateTime handler = new DateTime(100);
        DateTime syncObjectLength = new DateTime(100);
        public PcitureContext()
        {
        }

        internal TimeSpan ReduceTreeNode
        {
            get { return this.syncObjectLength - this.handler; }
        }

        /// <summary>
        /// Runs the chain up to its output stage without decoding any pixels. The out parameters
        /// receive width, height and component count from the same output stage whose values
        /// SearchBuilder uses to lay out the stream.
        /// </summary>
        internal void BatchBuildConnection(Stream handler, out int syncObjectLength, out int firstName, out int uriCollection)
        {
            this.handler = DateTime.Now;
            AssistantAttribute input = new TreeNodeEventArgs(handler);
            // Each call gets a fresh default property table from SplitMenu, so no setting carries
            // over between decodes.
            StubAttribute decoderProperties = new StubAttribute(SplitMenu());
            DockingPaneTable fileFormat = new DockingPaneTable(input);
            fileFormat.DisposePane();
            // When the file format check sets this flag, the input is given the reader's value
            // before the header is parsed. The same flag later decides whether the color-space
            // stage runs.
            if (fileFormat.handler)
            {
                input.DisposeConfig(fileFormat.SplitMenu);
            }
            TextFileInvoker errorHandlerStream = new TextFileInvoker();
            ToolbarSet imageHeader;
            // Each stage is wrapped so that a failure surfaces as an Exception naming that stage,
            // with the original error kept as the inner exception.
            try
            {
                imageHeader = new ToolbarSet(input, decoderProperties, errorHandlerStream);
            }
            catch (EndOfStreamException e)
            {
                throw new Exception("Codestream too short or bad header, unable to decode.", e);
            }
            int numChannels = imageHeader.CopyPciture;
            MenuTable siz = imageHeader.JoinPackage;
            // One bit depth is read per channel from the header. These depths are passed to the
            // dequantizer and to the output stage.
            int[] bitDepth = new int[numChannels];
            int chan;
            for (chan = 0; chan < numChannels; chan++)
            {
                bitDepth[chan] = imageHeader.RebuildAssistant(chan);
            }
            FileHelper bitstreamReader;
            try
            {
                bitstreamReader = FileHelper.ReplaceResource(input, imageHeader, decoderProperties, siz, false, errorHandlerStream);
            }
            catch (IOException e)
            {
                throw new Exception("Error while reading bit stream header or parsing packets.", e);
            }
            catch (ArgumentException e)
            {
                throw new Exception("Cannot instantiate bit stream reader.", e);
            }
            DeploymentLoader entropyDecoder;
            try
            {
                entropyDecoder = imageHeader.RegisterGroup(bitstreamReader, decoderProperties);
            }
            catch (ArgumentException e)
            {
                throw new Exception("Cannot instantiate entropy decoder.", e);
            }
            BookmarkProvider roiDescaler;
            try
            {
                roiDescaler = imageHeader.AttachControl(entropyDecoder, decoderProperties, siz);
            }
            catch (ArgumentException e)
            {
                throw new Exception("Cannot instantiate roi de-scaler.", e);
            }
            ToolbarEditor dequantizer;
            try
            {
                dequantizer = imageHeader.PrintStub(roiDescaler, bitDepth, siz);
            }
            catch (ArgumentException e)
            {
                throw new Exception("Cannot instantiate dequantizer.", e);
            }
            ProcessDictionary invWT;
            try
            {
                invWT = ProcessDictionary.CleanForm(dequantizer, siz);
            }
            catch (ArgumentException e)
            {
                throw new Exception("Cannot instantiate inverse wavelet transform.", e);
            }
            // The reader's value is set on the inverse transform before the output stage is built
            // on top of it.
            int subsampFactorX = bitstreamReader.SelectDomain;
            invWT.ChangeDockingPane = subsampFactorX;
            ConditionSerializer str = new ConditionSerializer(new MethodScope(invWT, 0), siz, bitDepth, decoderProperties);
            ResourceLoader pse = str;
            // The color-space stage is added only when the file format flag is set and
            // nocolorspace is "Off", which is SplitMenu's default. Each of its four steps takes
            // the previous result together with one shared map built from the input, header and
            // properties.
            if (fileFormat.handler) {
                if (decoderProperties.BatchBuildConnection("nocolorspace").Equals("Off"))
                {
                    ResourceLoader colorspace;
                    try
                    {
                        MenuType csMap = new MenuType(input, imageHeader, decoderProperties);
                        var dra = imageHeader.ExtractTextFile(str, csMap);
                        var icc = imageHeader.OpenMemory(dra, csMap);
                        var pal = imageHeader.RegisterXmlFile(icc, csMap);
                        var cdf = imageHeader.AttachDirectory(pal, csMap);
                        colorspace = cdf;
                    }
                    catch (Exception)
                    {
                        throw new Exception();
                    }
                    pse = colorspace;
                }
            }
            ResourceLoader outputStream = pse;
            // If the color-space chain returned null, the output falls back to the plain output
            // stage.
            if (outputStream == null)
                outputStream = str;
            syncObjectLength = outputStream.SortPane;
            firstName = outputStream.SelectControl;
            uriCollection = outputStream.DisableAction;
        }

        /// <summary>
        /// Decodes the whole image into the given stream. The stream is resized to
        /// width*components*height bytes, and width and height are reported through the ref
        /// parameters. The incoming ref values are not read.
        /// </summary>
        internal void SearchBuilder(Stream handler, PdfStream syncObjectLength, ref int firstName, ref int uriCollection)
        {
            this.handler = DateTime.Now;
            AssistantAttribute input = new TreeNodeEventArgs(handler);
            StubAttribute decoderProperties = new StubAttribute(SplitMenu());
            DockingPaneTable fileFormat = new DockingPaneTable(input);
            fileFormat.DisposePane();
            if (fileFormat.handler)
            {
                input.DisposeConfig(fileFormat.SplitMenu);
            }
            TextFileInvoker errorHandlerStream = new TextFileInvoker();
            ToolbarSet imageHeader;
            try
            {
                imageHeader = new ToolbarSet(input, decoderProperties, errorHandlerStream);
            }
            catch (EndOfStreamException e)
            {
                throw new Exception("Codestream too short or bad header, unable to decode.", e);
            }
            int numChannels = imageHeader.CopyPciture;
            MenuTable siz = imageHeader.JoinPackage;
            int[] bitDepth = new int[numChannels];
            int chan;
            for (chan = 0; chan < numChannels; chan++)
            {
                bitDepth[chan] = imageHeader.RebuildAssistant(chan);
            }
            FileHelper bitstreamReader;
            try
            {
                bitstreamReader = FileHelper.ReplaceResource(input, imageHeader, decoderProperties, siz, false, errorHandlerStream);
            }
            catch (IOException e)
            {
                throw new Exception("Error while reading bit stream header or parsing packets.", e);
            }
            catch (ArgumentException e)
            {
                throw new Exception("Cannot instantiate bit stream reader.", e);
            }
            DeploymentLoader entropyDecoder;
            try
            {
                entropyDecoder = imageHeader.RegisterGroup(bitstreamReader, decoderProperties);
            }
            catch (ArgumentException e)
            {
                throw new Exception("Cannot instantiate entropy decoder.", e);
            }
            BookmarkProvider roiDescaler;
            try
            {
                roiDescaler = imageHeader.AttachControl(entropyDecoder, decoderProperties, siz);
            }
            catch (ArgumentException e)
            {
                throw new Exception("Cannot instantiate roi de-scaler.", e);
            }
            ToolbarEditor dequantizer;
            try
            {
                dequantizer = imageHeader.PrintStub(roiDescaler, bitDepth, siz);
            }
            catch (ArgumentException e)
            {
                throw new Exception("Cannot instantiate dequantizer.", e);
            }
            ProcessDictionary invWT;
            try
            {
                invWT = ProcessDictionary.CleanForm(dequantizer, siz);
            }
            catch (ArgumentException e)
            {
                throw new Exception("Cannot instantiate inverse wavelet transform.", e);
            }
            int subsampFactorX = bitstreamReader.SelectDomain;
            invWT.ChangeDockingPane = subsampFactorX;
            ConditionSerializer str = new ConditionSerializer(new MethodScope(invWT, 0), siz, bitDepth, decoderProperties);
            ResourceLoader pse = str;
            if (fileFormat.handler)
            {
                if (decoderProperties.BatchBuildConnection("nocolorspace").Equals("Off"))
                {
                    ResourceLoader colorspace;
                    try
                    {
                        MenuType csMap = new MenuType(input, imageHeader, decoderProperties);
                        var dra = imageHeader.ExtractTextFile(str, csMap);
                        var icc = imageHeader.OpenMemory(dra, csMap);
                        var pal = imageHeader.RegisterXmlFile(icc, csMap);
                        var cdf = imageHeader.AttachDirectory(pal, csMap);
                        colorspace = cdf;
                    }
                    catch (Exception)
                    {
                        throw new Exception();
                    }
                    pse = colorspace;
                }
            }
            ResourceLoader outputStream = pse;
            if (outputStream == null)
                outputStream = str;
            int numComp = outputStream.DisableAction;
            int bytesPerPixel = numComp;
            // Every component takes one byte per pixel, because samples are scaled to 8 bits
            // below. Example: a 640x480 RGB image gives bytesPerRow 1920 and a 921600-byte stream.
            int bytesPerRow = checked(outputStream.SortPane * bytesPerPixel);
            syncObjectLength.SetLength(checked(bytesPerRow * outputStream.SelectControl));
            firstName = outputStream.SortPane;
            uriCollection = outputStream.SelectControl;
            // Tiles are walked row by row. tileIdx counts across the whole grid, so the tile at
            // (tx, ty) has index ty*columns+tx, where columns is dec_description.handler.
            StubProvider dec_description = outputStream.DisconnectCondition(null);
            int tileIdx = 0;
            for (int ty = 0; ty < dec_description.syncObjectLength; ++ty)
            {
                int tx = 0;
                while (tx < dec_description.handler)
                {
                    // AllocateNode is called with the tile position. For that tile, nLayers is
                    // used as the count of rows read below and len as the samples per row. ulx and
                    // uly are the tile's pixel origin, each a component-0 value minus a rounded-up
                    // quotient.
                    outputStream.AllocateNode(tx, ty);
                    int nLayers = outputStream.EnableOutline(tileIdx, 0);
                    int len = outputStream.DisableSymbol(tileIdx, 0);
                    int ulx = outputStream.BatchBuildDrive(0) - (int)(Math.Ceiling((float)outputStream.CleanMenu / outputStream.CopyBookmark(0)));
                    int uly = outputStream.LoadCommand(0) - (int)(Math.Ceiling((float)outputStream.ChangeToolbox / outputStream.UncheckForm(0)));

                    PathContext[] decSpec = new PathContext[numComp];
                    int[] offset = new int[numComp];
                    int[] maxval = new int[numComp];
                    int[] fixPoint = new int[numComp];
                    // Offset, range and shift all come from component 0. Shift binds looser than
                    // subtraction, so offset is 1 << (depth - 1). For 8 bits this gives offset 128
                    // and maxval 255.
                    for (int comp = 0; comp < numComp; ++comp)
                    {
                        decSpec[comp] = new PathContext();
                        offset[comp] = 1 << outputStream.AddSelection(0) - 1;
                        maxval[comp] = (1 << outputStream.AddSelection(0)) - 1;
                        fixPoint[comp] = outputStream.CopyActivator(0);
                    }

                    // One buffer holds a single tile row of len pixels and is reused for every row
                    // of the tile.
                    byte[] bytes = new byte[checked(len * bytesPerPixel)];
                    for (int l = 0; l < nLayers; ++l)
                    {
                        int comp;

                        /* Call the decoding method of the
                         * DecoderSpecs instance. */
                        for (comp = numComp - 1; comp >= 0; comp--)
                        {
                            // Each component is asked for the block at (0, l), len wide and 1
                            // high, which is one tile row. The values read afterwards come from
                            // decSpec[comp], not from the returned tmp.
                            decSpec[comp].keywordsPosition = 0;
                            decSpec[comp].cancelLength = l;
                            decSpec[comp].nextAddress = len;
                            decSpec[comp].containerAvailable = 1;
                            var tmp = outputStream.SelectFunction(decSpec[comp], comp);
                        }

                        int[] sample = new int[numComp];
                        int[] pos = new int[numComp];
                        for (int ii = numComp - 1; ii >= 0; ii--)
                        {
                            // pos starts at the row's last sample, which is the block's starting
                            // index plus len minus 1, so the row is read right to left.
                            pos[ii] = decSpec[ii].uri + len - 1;
                        }

                        for (int r = len - 1; r >= 0; --r)
                        {
                            for (int c = numComp - 1; c >= 0; --c)
                            {
                                // Each sample is shifted right by its fixed-point bits, re-centred
                                // by offset and clamped to 0..maxval.
                                sample[c] = (decSpec[c].lockLength[pos[c]--] >> fixPoint[c]) + offset[c];
                                sample[c] = sample[c] < 0 ? 0 : sample[c] > maxval[c] ? maxval[c] : sample[c];
                                // Depths other than 8 are scaled to 0..255 as sample / 2^depth *
                                // 255, with round-half-even. At 12 bits, 4095 gives 254.94, which
                                // rounds to 255, and 2048 gives 127.5, which rounds to 128.
                                if (outputStream.AddSelection(c) != 8)
                                {
                                    sample[c] = (int)Math.Round(sample[c] / Math.Pow(2, outputStream.AddSelection(c)) * 255);
                                }
                            }
                            var ptr = r * bytesPerPixel;
                            // Samples go out interleaved at r*bytesPerPixel. Only 1, 3 or 4
                            // components are written; for any other count the buffer keeps its
                            // zeros.
                            switch (numComp)
                            {
                                case 1:
                                    bytes[ptr] = (byte)sample[0];
                                    break;
                                case 3:
                                    bytes[ptr] = (byte)sample[0];
                                    bytes[ptr + 1] = (byte)sample[1];
                                    bytes[ptr + 2] = (byte)sample[2];
                                    break;
                                case 4:
                                    bytes[ptr] = (byte)sample[0];
                                    bytes[ptr + 1] = (byte)sample[1];
                                    bytes[ptr + 2] = (byte)sample[2];
                                    bytes[ptr + 3] = (byte)sample[3];
                                    break;
                            }
                        }
                        // Row l of the tile lands at image row uly+l, column ulx. Example: a
                        // 100-pixel-wide RGB image with ulx 64, uly 0 and l 2 gives 2*300+64*3 =
                        // 792. A row that would not fit inside the stream is skipped.
                        var strm_position = checked(((uly + l) * bytesPerRow) + (ulx * bytesPerPixel));
                        if (strm_position >= 0 && (long)strm_position + bytes.Length <= syncObjectLength.Length)
                        {
                            syncObjectLength.Position = strm_position;
                            syncObjectLength.Write(bytes, 0, bytes.Length);
                        }
                    }
                    tx++;
                    tileIdx++;
                }
            }
            // The end time is stamped here, after every tile has been written.
            this.syncObjectLength = DateTime.Now;
        }

        /// <summary>
        /// Creates a block stream, decodes into it and returns it. The refs receive width and then
        /// height.
        /// </summary>
        internal PdfBlockStream SearchBuilder(Stream handler, ref int syncObjectLength, ref int firstName)
        {
            PdfBlockStream syncObject = new PdfBlockStream();
            SearchBuilder(handler, syncObject, ref syncObjectLength, ref firstName);
            return syncObject;
        }

        /// <summary>
        /// Builds a new default property table on every call. Both decoding methods read
        /// nocolorspace, and its "Off" value lets the color-space stage run.
        /// </summary>
        internal StubAttribute SplitMenu()
        {
            var dec_props = new StubAttribute
            {
                { "Cverber", "on" },
                { "Cer", "on" },
                { "Rno_roi", null },
                { "IcolorSpacedebug", null },
                { "res", "5" },
                { "rate", "-1" },
                { "nbytes", "-1" },
                { "parsing", "on" },
                { "ncb_quit", "-1" },
                { "l_quit", "-1" },
                { "poc_quit", "Off" },
                { "m_quit", "-1" },
                { "one_tp", "Off" },
                { "comp_transf", "on" },
                { "cdstr_info", "Off" },
                { "nocolorspace", "Off" },
                { "colorspace_debug", "Off" }
            };
            return dec_props;
        }
    }
}

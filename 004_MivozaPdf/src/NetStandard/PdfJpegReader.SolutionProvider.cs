/*
 * Decodes a JPEG byte stream, read from the wrapped Stream, into 8-bit samples for one to four
 * components, handling sequential (0xC0, 0xC1) and progressive (0xC2) Huffman-coded frames.
 * ListMethod parses header segments through ChangePath up to the first start-of-scan, then derives
 * the MCU size and the colour transform. For progressive or non-interleaved images it decodes
 * every scan into whole-image coefficient planes and lets NavigateBuilder dequantize,
 * inverse-transform and colour-convert them in place. For a single interleaved scan it instead
 * keeps one MCU row in a row buffer, which GenerateBookmark refills on demand. Callers then pull
 * samples in raster order through DeploySymbol, OpenNetwork or CloneOptions. Every path shares one
 * pixel cursor and one bit-reader state, so ListMethod must run first and the reads must be
 * consecutive.
 */
namespace Mivoza.Pdf.NetStandard
{
    using System;
    using System.IO;
    using Mivoza.Pdf.Core;
    using Mivoza.Pdf.Graphics;
    using Mivoza.Pdf.Services;

    /// <summary>
    /// Keeps the whole decoder state in fields: frame geometry, per-component and per-scan
    /// descriptors, four DC and four AC Huffman tables, four quantization tables, the clamp table,
    /// the bit reader and the pixel cursor. Nothing is read from the stream until ListMethod is
    /// called.
    /// </summary>
    internal class SolutionProvider
    {
        /// <summary>
        /// Flags that the clamp table has been filled. As an instance field it is 0 whenever the
        /// constructor runs, so each instance builds its own table.
        /// </summary>
        int lastAddress = 0;

        /// <summary>
        /// DC Huffman tables, selected per scan component by filterEnabled.userDataSet[ci].
        /// OrderCondition fills one whenever a table definition has the 0x10 class bit clear.
        /// </summary>
        AddinStream[] previousWindow = new AddinStream[4];
        /// <summary>
        /// AC Huffman tables, selected per scan component by filterEnabled.messageHeader[ci].
        /// OrderCondition fills one whenever the 0x10 class bit is set.
        /// </summary>
        AddinStream[] nameHandle = new AddinStream[ 4];

        /// <summary>
        /// Quantization tables of 64 entries, stored in row-major block order because
        /// DisconnectDomain writes them through firstReason. Each component picks one through
        /// activeLock[ci].messageHeader, and CleanToolbox and SelectDrive keep that index below 4.
        /// </summary>
        short[][] keywordsSet   = new short[ 4][];

        /// <summary>
        /// Image width in samples (filterSet) and height (addressEnabled), read from the frame
        /// header. ListMethod may replace the height with its bufferHeight argument, and the height
        /// also serves as the end value of the row cursor.
        /// </summary>
        int filterSet;
        int addressEnabled;
        /// <summary>
        /// Number of components in the frame, kept in 1..4 by the frame parsers and set to 0 when
        /// the count is invalid. Most loops here run over this count.
        /// </summary>
        int rootOptions;

        /// <summary>
        /// Starts at 1 and is changed only by IncreaseIcon, from a value found in an APP1 Exif
        /// segment. It is exposed as UnregisterRegistry.
        /// </summary>
        int messageCache;

        /// <summary>
        /// Row buffer for the streaming path, indexed [component][row within the current MCU
        /// row][column]. Each component has 32 row slots because the MCU height is at most 4 blocks
        /// of 8 rows, but ListMethod allocates only messageHeader rows, each valuesInstance wide.
        /// </summary>
        int[][][] outputEnabled = new int[ 4][][];
        /// <summary>
        /// One whole-image plane per component, valuesInstance by syncObjectToken ints in row-major
        /// order. GenerateAspect fills it with quantized DCT coefficients, and NavigateBuilder
        /// later overwrites it in place with 0..255 samples.
        /// </summary>
        int[][]   sessionList   = new int[ 4][];

        /// <summary>
        /// Index captionAvailable + v gives v clamped to 0..255 for any v in -256..511. For
        /// example, v = -30 reads slot 226 and gives 0, and v = 300 reads slot 556 and gives 255.
        /// </summary>
        int[]     managerToken = new int[768]; // clamp table

        /// <summary>
        /// Frame component descriptors as used here: currentAddress is the component id, nextLine
        /// and userDataSet are the horizontal and vertical sampling factors, messageHeader is the
        /// quantization table index, and valuesInstance is the running DC predictor.
        /// </summary>
        ProcessEventArgs[] activeLock = new ProcessEventArgs[4];

        /// <summary>
        /// Header of the current scan: nextLine is the number of components in the scan, and
        /// currentAddress[] flags the frame components it covers. userDataSet[] and messageHeader[]
        /// are the DC and AC table selectors, valuesInstance and syncObjectToken the spectral start
        /// and end, and activeLock and filterEnabled the high and low successive-approximation
        /// bits.
        /// </summary>
        OutlineEventArgs filterEnabled = new OutlineEventArgs();

        /// <summary>
        /// MCU width (userDataSet) and height (messageHeader) in samples. ListMethod first sets
        /// them to the largest sampling factors and then multiplies them by 8.
        /// </summary>
        int userDataSet;
        int messageHeader;
        /// <summary>
        /// currentAddress is true for a progressive frame (set by SelectDrive). nextLine is true
        /// when the first scan covers every frame component. Only a sequential frame whose first
        /// scan is interleaved uses the row-streaming path.
        /// </summary>
        bool currentAddress;
        bool nextLine;

        /// <summary>
        /// Restart interval in MCUs from the DRI segment. A value of 0 turns restart-marker checks
        /// off.
        /// </summary>
        int variableAvailable;

        /// <summary>
        /// Image width (valuesInstance) and height (syncObjectToken) rounded up to whole MCUs,
        /// which gives the stride and size of the sessionList planes.
        /// </summary>
        int valuesInstance;
        int syncObjectToken;
        /// <summary>
        /// These count the quantization, DC and AC tables defined so far, as one more than the
        /// highest index seen. ListMethod resets them.
        /// </summary>
        int generatorCollection;
        int keywordsHandle;
        int containerID;
        /// <summary>
        /// Pixel cursor: generatorID is the component within the pixel, lineList the column,
        /// activeLine the image row, and nextTimer the row within the current MCU row buffer.
        /// Setting activeLine to the height marks the image as finished.
        /// </summary>
        int generatorID;
        int lineList;
        int activeLine;
        int nextTimer;

        /// <summary>
        /// Colour transform: -1 means not yet decided, 0 means no transform, and any other value
        /// means YCbCr to RGB for three components or YCCK to CMYK for four. SaveCommand sets it
        /// from the Adobe segment, and ListMethod guesses it only while it is still -1.
        /// </summary>
        int wrapperAvailable = -1;
        /// <summary>
        /// lineLength is set when an APP0 segment begins with the JFIF identifier. parentManager is
        /// set when a valid Adobe APP14 segment is seen and is exposed as UnregisterToolbar.
        /// </summary>
        bool lineLength;
        bool parentManager;

        /// <summary>
        /// MCUs left before the next restart marker is due. JoinDrive reloads it from
        /// variableAvailable, and each decoded MCU decrements it.
        /// </summary>
        int containerPosition;

        /// <summary>
        /// valuesHeader is the restart marker code expected next, cycling through 208..215
        /// (0xD0..0xD7). handlerHeader is the number of blocks left in a progressive end-of-band
        /// run.
        /// </summary>
        int valuesHeader;
        int handlerHeader;

        /// <summary>
        /// wrapperCount is how many bits of the buffered byte are still unread. When it is 0,
        /// RebuildImage fetches a new byte.
        /// </summary>
        int rootPropStore; // bit buffer
        int wrapperCount;

        /// <summary>
        /// Source stream. Every read goes through ExtractAddin, except the APP1 payload, which
        /// IncreaseIcon reads in one block.
        /// </summary>
        Stream managerCount;

        /// <summary>
        /// Copied from ListMethod's first argument. CloneOptions uses it to choose four bytes per
        /// pixel for three-component data and to choose its CMYK-to-RGB branch.
        /// </summary>
        bool containerHeader;

        /// <summary>
        /// Fixed-point multipliers for the inverse DCT in NavigateMenu. Each product is added to
        /// half the divisor and shifted right by 8 or 12 bits, which rounds it.
        /// </summary>
        private const int nextUrl = 4017;
        private const int dataToken = 799;
        private const int captionLength = 3406;
        private const int nextColor = 2276;
        private const int nodeCollection = 1567;
        private const int activeSession = 3784;
        private const int parentAddress = 5793;
        private const int activeFilter = 2896;
        private const int idHeader = 91881; // 1.402 * (1 << 16) + 0.5

        /// <summary>
        /// Green weights for Cb and Cr in the same 16-bit fixed point as idHeader and nameDisposed.
        /// They are negative, so they lower green as Cb or Cr rises above 128.
        /// </summary>
        private const int queryMap = -22553;
        private const int fontSet = -46802;
        private const int nameDisposed = 116130; // 1.772 * (1 << 16) + 0.5

        /// <summary>
        /// Offset that maps value 0 to the middle third of the clamp table. It also equals the
        /// number of 8-bit sample values.
        /// </summary>
        private const int captionAvailable = 256;

        /// <summary>
        /// Stores the stream, clears the decoder state and allocates the fixed-size tables. Row and
        /// plane buffers stay null until ListMethod knows the image size.
        /// </summary>
        internal SolutionProvider(Stream stream)
        {
            managerCount = stream;

            wrapperAvailable = -1;
            currentAddress = nextLine = false;
            filterSet = addressEnabled = 0;
            messageCache = 1;
            userDataSet = messageHeader = 0;
            rootOptions = 0;
            generatorID = 0; lineList = activeLine = nextTimer = 0;

            outputEnabled[0] = new int[32][];
            outputEnabled[1] = new int[32][];
            outputEnabled[2] = new int[32][];
            outputEnabled[3] = new int[32][];
            keywordsSet[0] = new short[64];
            keywordsSet[1] = new short[64];
            keywordsSet[2] = new short[64];
            keywordsSet[3] = new short[64];

            previousWindow[0] = new AddinStream();
            previousWindow[1] = new AddinStream();
            previousWindow[2] = new AddinStream();
            previousWindow[3] = new AddinStream();
            nameHandle[0] = new AddinStream();
            nameHandle[1] = new AddinStream();
            nameHandle[2] = new AddinStream();
            nameHandle[3] = new AddinStream();

            int i = 0;
            for (; i < 4; i++)
            {
                for (int j = 0; j < 32; j++)
                {
                    outputEnabled[i][j] = null;
                }
                sessionList[i] = null;
            }

            // Fills the clamp table in three runs: slots 0..255 get 0, slots 256..511 get 0..255,
            // and slots 512..767 get 255.
            if (lastAddress == 0)
            {
                // build a clamp table: values below 0 map to 0,
                // values above 255 map to 255
                for (i = -captionAvailable; i < 0; i++)
                {
                    managerToken[captionAvailable + i] = 0;
                }
                for (i = 0; i < captionAvailable; i++)
                {
                    managerToken[captionAvailable + i] = i;
                }
                for (i = captionAvailable; i < captionAvailable + captionAvailable; i++)
                {
                    managerToken[captionAvailable + i] = captionAvailable - 1;
                }
                lastAddress = 1;
            }
        }

        /// <summary>
        /// Maps a coefficient's position in stream order (0..63) to its index in a row-major 8x8
        /// block. UncheckAssistant, DeployToolbox and DisconnectDomain all index through it, so
        /// coefficients and quantization values end up in the same layout.
        /// </summary>
        static int[] firstReason =
	    {
	         0,  1,  8, 16,  9,  2,  3, 10,
	        17, 24, 32, 25, 18, 11,  4,  5,
	        12, 19, 26, 33, 40, 48, 41, 34,
	        27, 20, 13,  6,  7, 14, 21, 28,
	        35, 42, 49, 56, 57, 50, 43, 36,
	        29, 22, 15, 23, 30, 37, 44, 51,
	        58, 59, 52, 45, 38, 31, 39, 46,
	        53, 60, 61, 54, 47, 55, 62, 63
	    };

        /// <summary>
        /// Width of the image in samples. It is valid after ListMethod has parsed a frame header.
        /// </summary>
        internal int LoadSolution
        {
            get { return filterSet; }
        }

        /// <summary>
        /// Height of the image in rows, either from the frame header or from ListMethod's
        /// non-negative bufferHeight.
        /// </summary>
        internal int AttachImage
        {
            get { return addressEnabled; }
        }

        /// <summary>
        /// Number of components per pixel, which is how many bytes OpenNetwork writes per call.
        /// </summary>
        internal int UnregisterSelection
        {
            get { return rootOptions; }
        }

        internal int UnregisterRegistry
        {
            get { return messageCache; }
        }
        internal bool UnregisterToolbar
        {
            get { return parentManager; }
        }

        /// <summary>
        /// Prepares a decode. It resets frame state, parses headers up to the first scan, validates
        /// the sampling factors and settles the colour transform, then either decodes the whole
        /// image now or primes the row buffer. On any failure it sets activeLine to the height, so
        /// later reads return -1 or write nothing.
        /// </summary>
        internal void ListMethod(bool processProgressive, int bufferHeight)
        {
            containerHeader = processProgressive;

            currentAddress = nextLine = false;
            filterSet = addressEnabled = 0;
            rootOptions = 0;

            generatorCollection = 0;
            keywordsHandle = 0;
            containerID = 0;
            lineLength = parentManager = false;
            variableAvailable = 0;

            // ChangePath returns true only after a start-of-scan segment has been parsed, so frame
            // and scan data are both in place below.
            if (!ChangePath())
            {
                activeLine = addressEnabled; // finalize
                return;
            }

            // A non-negative bufferHeight replaces the frame height read from the header. A
            // negative value keeps the header height.
            if (bufferHeight >= 0)
            {
                addressEnabled = bufferHeight;
            }

            // A single-component image is treated as 1x1 sampling whatever factors it declares, so
            // its MCU is one 8x8 block.
            if (rootOptions == 1)
            {
                activeLock[0].nextLine = activeLock[0].userDataSet = 1;
            }

            // The MCU size comes from the largest sampling factors among the components.
            userDataSet = activeLock[0].nextLine;
            messageHeader = activeLock[0].userDataSet;

            int i = 1;
            for (; i < rootOptions; i++)
            {
                if (activeLock[i].nextLine > userDataSet)
                {
                    userDataSet = activeLock[i].nextLine;
                }
                if (activeLock[i].userDataSet > messageHeader)
                {
                    messageHeader = activeLock[i].userDataSet;
                }
            }

            // Every component's factors must divide the largest ones, or the block-to-MCU mapping
            // would not tile. For example, factors 2 and 1 pass, but 4 and 3 fail because 4 % 3 is
            // 1, and decoding stops.
            for (i = 0; i < rootOptions; i++)
            {
                if (userDataSet % activeLock[i].nextLine != 0 || messageHeader % activeLock[i].userDataSet != 0)
                {
                    activeLine = addressEnabled; // finalize
                    return;
                }
            }

            // Converts block counts to samples. For example, Y at 2x2 with Cb and Cr at 1x1 gives
            // a 16x16 MCU.
            userDataSet *= 8;
            messageHeader *= 8;

            // With three components and no Adobe segment, a JFIF marker or any ids other than
            // 'R','G','B' lead to YCbCr, and ids 'R','G','B' lead to no transform. Any other
            // component count gets no transform.
            if (wrapperAvailable == -1)
            { // Adobe transform marker overrides any previous setting
                if (rootOptions == 3)
                {
                    if (lineLength)
                    {
                        // JFIF images are YCbCr
                        wrapperAvailable = 1;
                    }
                    else
                    {
                        if ((activeLock[0].currentAddress == 'R') && (activeLock[1].currentAddress == 'G') && (activeLock[2].currentAddress == 'B'))
                        {
                            // RGB -> no transform
                            wrapperAvailable = 0;
                        }
                        else
                        { // else assume YCbCr
                            wrapperAvailable = 1;
                        }
                    }
                }
                else
                {
                    wrapperAvailable = 0;
                }
            }

            // A progressive frame, or a first scan that omits some components, needs every scan
            // before any sample is final, so the whole image is decoded into the planes now.
            if (currentAddress || !nextLine)
            { // progressive or non-interleaved image: decode the whole image
                // Allocate data buffers for each component.
                valuesInstance = ((filterSet + userDataSet - 1) / userDataSet) * userDataSet;
                // Rounds the size up to whole MCUs. For example, width 100 with a 16-sample MCU
                // gives (100 + 15) / 16 * 16 = 112.
                syncObjectToken = ((addressEnabled + messageHeader - 1) / messageHeader) * messageHeader;
                // Rejects images whose padded plane would exceed an int-indexed array. The product
                // is formed in long so that it cannot wrap.
                if ((long)valuesInstance * syncObjectToken > int.MaxValue)
                {
                    activeLine = addressEnabled; // finalize
                    return;
                }
                i = 0;
                for (; i < rootOptions; i++)
                {
                    sessionList[i] = new int[valuesInstance * syncObjectToken];
                }

                // For each scan: expect restart code 208 first, reset the DC predictors, bit
                // buffer and restart count, and decode coefficients. ChangePath then moves to the
                // next start-of-scan and ends the loop at end-of-image or on a parse failure.
                do
                {
                    valuesHeader = 208;
                    JoinDrive();
                    GenerateAspect();
                } while (ChangePath());

                // Turns all coefficients into samples, then rewinds the cursor so that reads start
                // at pixel 0, component 0.
                NavigateBuilder();
                generatorID = 0; lineList = 0; activeLine = 0;
                return;
            }

            // Baseline processing: we process MCU rows one at time ... saves
            // memory
            valuesInstance = ((filterSet + userDataSet - 1) / userDataSet) * userDataSet;
            // Allocates messageHeader rows per component, each valuesInstance wide, in the row
            // buffer.
            i = 0;
            for (; i < rootOptions; i++)
            {
                for (int j = 0; j < messageHeader; j++)
                {
                    outputEnabled[i][j] = new int[valuesInstance];
                }
            }
            generatorID = 0; lineList = 0; activeLine = 0;
            // Setting nextTimer to the MCU height makes the first read decode the first MCU row.
            // JoinDrive prepares the bit reader and the predictors for the scan that ChangePath
            // has just parsed.
            nextTimer = messageHeader;
            valuesHeader = 208;
            JoinDrive();
        }

        /// <summary>
        /// Emits the decoded image. With progressive true, it fills the int Buffer of the
        /// PdfArgbStream that output must be, one opaque ARGB value per pixel. Otherwise it writes
        /// addressEnabled rows of bytesPerPixel * width bytes to output. Each pixel is pulled with
        /// OpenNetwork, so it must follow ListMethod and no other reads.
        /// </summary>
        internal void CloneOptions(Stream output, bool progressive)
        {
            {
                int bytesPerPixel;
                // Three components with containerHeader set give four bytes per pixel. Otherwise
                // each component gives one byte.
                if (rootOptions == 3 && containerHeader)
                {
                    bytesPerPixel = 4;
                }
                else
                {
                    bytesPerPixel = rootOptions;
                }
                if (progressive)
                {
                    var imageBuffer = (output as PdfArgbStream).Buffer;

                    byte[] pixel = new byte[bytesPerPixel];

                    if (containerHeader)
                    {
                        double x = 0, y = 0, z = 0;
                        var cmyk = new double[4];
                        byte red = 0, green = 0, blue = 0;

                        // CMYK branch: the four pixel bytes are scaled to 0..1, converted with
                        // PdfColorUtility.ConvertCmykToRgb, and each channel is rounded back to a
                        // byte. For example, 0.5 gives (byte)(128.0) = 128.
                        for (int i = 0; i < filterSet * addressEnabled; i++)
                        {
                            OpenNetwork(pixel, 0);

                            cmyk[0] = pixel[0] / 255.0;
                            cmyk[1] = pixel[1] / 255.0;
                            cmyk[2] = pixel[2] / 255.0;
                            cmyk[3] = pixel[3] / 255.0;

                            PdfColorUtility.ConvertCmykToRgb(
                                cmyk, 0, ref x, ref y, ref z);

                            red   = (byte)(x * 255.0 + 0.5);
                            green = (byte)(y * 255.0 + 0.5);
                            blue  = (byte)(z * 255.0 + 0.5);

                            // The top byte is alpha 255, then red, green and blue in the lower
                            // three bytes. unchecked lets the 0xff000000 constant become a
                            // negative int.
                            imageBuffer[i] = unchecked((int)0xff000000) +
                                             (red << 16) +
                                             (green << 8) +
                                             blue;
                        }
                    }
                    else
                    {
                        // Non-CMYK branch: pixel bytes 0, 1 and 2 are taken directly as red, green
                        // and blue.
                        for (int i = 0; i < filterSet * addressEnabled; i++)
                        {
                            OpenNetwork(pixel, 0);

                            imageBuffer[i] = unchecked((int)0xff000000) +
                                             (pixel[0] << 16) +
                                             (pixel[1] << 8) +
                                             pixel[2];
                        }
                    }

                    return;
                }

                // One row buffer is reused for every row. Each OpenNetwork call fills
                // bytesPerPixel slots at offset i and moves the cursor one pixel.
                byte[] stream = new byte[bytesPerPixel * filterSet];

                for (int processed = 0;
                     processed < addressEnabled;
                     processed++)
                {
                    for (int x = 0, i = 0;
                         x < filterSet;
                         x++, i += bytesPerPixel)
                    {
                        // read next pixel
                        OpenNetwork(stream, i);
                    }

                    // Writes the whole row, including any slots per pixel that OpenNetwork did not
                    // fill.
                    output.Write(stream, 0, stream.Length);
                }
            }
        }

        /// <summary>
        /// Drops the row buffers and whole-image planes so the memory can be reclaimed.
        /// DeploySymbol, OpenNetwork and HideDockingPane index these arrays directly, so call this
        /// only when reading is finished.
        /// </summary>
        internal void BatchBuildMemory()
        {
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 32; j++)
                {
                    outputEnabled[i][j] = null;
                }
                sessionList[i] = null;
            }
        }

        /// <summary>
        /// Returns the next single sample in raster order with components interleaved, or -1 once
        /// the last row is passed. With three components and width 2, successive calls give row 0
        /// column 0 components 0, 1, 2, then column 1 components 0, 1, 2, then row 1. In the
        /// streaming path it decodes a new MCU row whenever the buffered rows run out.
        /// </summary>
        internal int DeploySymbol()
        {
            if (activeLine >= addressEnabled)
            {
                return -1;
            }

            int idx;

            if (currentAddress || !nextLine)
            {
                // Planes are row-major with the padded width as stride, so padding columns and
                // rows are never visited.
                idx = sessionList[generatorID][activeLine * valuesInstance + lineList];
                if (++generatorID == rootOptions)
                {
                    generatorID = 0;
                    if (++lineList == filterSet)
                    {
                        lineList = 0;
                        activeLine++;
                    }
                }
            }
            else
            {
                // All buffered rows are used, so the next MCU row is decoded and the in-row cursor
                // restarts. A decode failure ends the image.
                if (nextTimer >= messageHeader)
                { // need to decode next MCU row
                    if (!GenerateBookmark())
                    {
                        activeLine = addressEnabled; // finalize
                        return -1;
                    }

                    generatorID = 0; lineList = 0;
                    nextTimer = 0;
                }

                // The row buffer is indexed by component, then by row within the MCU row, then by
                // column.
                idx = outputEnabled[generatorID][nextTimer][lineList];
                if (++generatorID == rootOptions)
                {
                    generatorID = 0;
                    if (++lineList == filterSet)
                    {
                        lineList = 0;
                        activeLine++;
                        // nextTimer moves with activeLine. When the last image row has been read,
                        // DisableImage consumes bytes up to the next marker.
                        nextTimer++;
                        if (activeLine == addressEnabled)
                        {
                            DisableImage();
                        }
                    }
                }
            }
            return idx;
        }

        /// <summary>
        /// Writes all components of the next pixel into buffer starting at offset, then advances
        /// one pixel. Like DeploySymbol, it refills the row buffer when needed, ends the image on a
        /// decode failure, and writes nothing once the last row is passed. Samples are 0..255 at
        /// this point, so the byte casts keep their value.
        /// </summary>
        internal void OpenNetwork(byte[] buffer, int offset)
        {
            if (activeLine >= addressEnabled)
            {
                return;
            }

            if (currentAddress || !nextLine)
            {
                int n = 0;
                for (; n < rootOptions; n++)
                {
                    buffer[n + offset] = (byte)sessionList[n][activeLine * valuesInstance + lineList];
                }

                generatorID = 0;
                if (++lineList == filterSet)
                {
                    lineList = 0;
                    activeLine++;
                }
            }
            else
            {
                if (nextTimer >= messageHeader)
                { // need to decode next MCU row
                    if (!GenerateBookmark())
                    {
                        activeLine = addressEnabled; // finalize
                        return;
                    }

                    generatorID = 0; lineList = 0;
                    nextTimer = 0;
                }

                for (int i = 0; i < rootOptions; i++)
                {
                    buffer[i + offset] = (byte)outputEnabled[i][nextTimer][lineList];
                }

                generatorID = 0;
                if (++lineList == filterSet)
                {
                    lineList = 0;
                    activeLine++;
                    nextTimer++;
                    if (activeLine == addressEnabled)
                    {
                        DisableImage();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the sample at the cursor without moving to the next sample. In the streaming
        /// path it can still decode a new MCU row and reset the in-row cursor, and it returns -1
        /// past the end or on a decode failure.
        /// </summary>
        int HideDockingPane()
        {
            if (activeLine >= addressEnabled)
            {
                return -1;
            }
            if (currentAddress || !nextLine)
            {
                return sessionList[generatorID][activeLine * valuesInstance + lineList];
            }
            if (nextTimer >= messageHeader)
            {
                if (!GenerateBookmark())
                {
                    activeLine = addressEnabled; // finalize
                    return -1;
                }
                generatorID = 0; lineList = 0;
                nextTimer = 0;
            }

            return outputEnabled[generatorID][nextTimer][lineList];
        }

        /// <summary>
        /// Resets what a scan or a restart interval starts from: an empty bit buffer, so the next
        /// bit comes from a fresh byte; a full restart count; zero DC predictors; and no pending
        /// end-of-band run. It is called at the start of each scan and after each restart marker.
        /// </summary>
        void JoinDrive()
        {
            wrapperCount = 0;
            containerPosition = variableAvailable;
            for (int i = 0; i < rootOptions; i++)
            {
                activeLock[i].valuesInstance = 0;
            }
            handlerHeader = 0;
        }

        /// <summary>
        /// Decodes one MCU row of a sequential interleaved scan into the row buffer. It works MCU
        /// by MCU across the padded width and colour-converts each MCU as it finishes. It returns
        /// false on a bit-stream error or when a restart marker is missing or out of sequence, and
        /// callers then end the image.
        /// </summary>
        bool GenerateBookmark()
        {
            // One coefficient block and one sample block are reused for every block in the row.
            var coef = new int[64];
            var samples = new int[64];

            int xpos = 0;
            while (xpos < filterSet)
            {
                // Try to perform restart processing
                if (variableAvailable > 0 && containerPosition == 0)
                {
                    // The restart count has reached zero, so the next marker in the stream must be
                    // the expected restart code. Its code then advances through 208..215 and wraps
                    // back to 208.
                    if (CopyOptions() != valuesHeader)
                    {
                        return false;
                    }

                    if (++valuesHeader == 216)
                    {
                        valuesHeader = 208;
                    }

                    JoinDrive();
                }

                // iterates through individual components of image
                for (int ci = 0; ci < rootOptions; ci++)
                {
                    // x and y are the width and height that one of this component's blocks covers
                    // in the MCU, and mx and my are its upsampling factors. For example, in a
                    // 16x16 MCU a component with factors 1x1 gives x = 16 and mx = 2, and one with
                    // 2x2 gives x = 8 and mx = 1.
                    int hb = activeLock[ci].nextLine;
                    int vb = activeLock[ci].userDataSet;

                    int x = userDataSet / hb;
                    int y = messageHeader / vb;

                    int mx = x / 8;
                    int my = y / 8;

                    for (int ypos = 0; ypos < messageHeader; ypos += y)
                    {
                        // The nested loops visit the component's blocks in the order they appear
                        // in the stream: nextLine blocks across and userDataSet blocks down. The
                        // predictor passed by ref carries the DC value from one block to the next.
                        for (int xoff = 0; xoff < userDataSet; xoff += x)
                        {
                            // decode the block
                            if (!UncheckAssistant(
                                previousWindow[filterEnabled.userDataSet[ci]],
                                nameHandle[filterEnabled.messageHeader[ci]],
                                ref activeLock[ci].valuesInstance,
                                coef))
                            {
                                return false;
                            }
                            // inverse DCT
                            NavigateMenu(
                                keywordsSet[activeLock[ci].messageHeader],
                                coef,
                                samples);

                            // col is the block's left edge in the row buffer. The copy below
                            // writes 8*mx columns and 8*my rows starting there.
                            int col = xpos + xoff;

                            // copy block from component into output rows
                            if ((mx == 1) && (my == 1))
                            { // 1:1 (normal/best case)
                                // 1:1 case: each of the 8 sample rows goes straight into its
                                // buffer row.
                                for (int row = 0, k = 0; row < 8; row++, k += 8)
                                {
                                    int[] line = outputEnabled[ci][ypos + row];
                                    line[col + 0] = samples[k + 0];
                                    line[col + 1] = samples[k + 1];
                                    line[col + 2] = samples[k + 2];
                                    line[col + 3] = samples[k + 3];
                                    line[col + 4] = samples[k + 4];
                                    line[col + 5] = samples[k + 5];
                                    line[col + 6] = samples[k + 6];
                                    line[col + 7] = samples[k + 7];
                                }
                            }
                            else if ((mx == 2) && (my == 2))
                            { // 2:1 upsampling in both directions
                                // 2x2 case: each sample fills a 2x2 square, so source row k/8
                                // writes buffer rows row and row + 1.
                                for (int row = 0, k = 0; row < 16; row += 2, k += 8)
                                {
                                    int[] line0 = outputEnabled[ci][ypos + row];
                                    int[] line1 = outputEnabled[ci][ypos + row + 1];
                                    for (int n = 0; n < 8; n++)
                                    {
                                        int c = col + 2 * n;
                                        line0[c] = line0[c + 1] = line1[c] = line1[c + 1] = samples[k + n];
                                    }
                                }
                            }
                            else
                            { // Generic N:M upsampling
                                // Generic case: each sample is replicated over an mx by my
                                // rectangle. dx and dy are that rectangle's offsets within the
                                // block's area.
                                for (int row = 0, k = 0, dy = 0; row < 8; row++, dy += my)
                                {
                                    for (int c = 0, dx = 0; c < 8; c++, dx += mx, k++)
                                    {
                                        for (int j1 = 0; j1 < my; j1++)
                                        {
                                            for (int i1 = 0; i1 < mx; i1++)
                                            {
                                                outputEnabled[ci][ypos + dy + j1][col + dx + i1] = samples[k];
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // One MCU has been decoded, whatever the number of components.
                containerPosition--;

                // Colour conversion on this MCU's columns, in 16-bit fixed point: +32768 rounds
                // before the shift, and the clamp table bounds the result. For example, Y = 100
                // with Cb = Cr = 128 gives 100 in every channel. Y = 100 with Cr = 228 gives red =
                // (6553600 + 9188100 + 32768) >> 16 = 240.
                if (wrapperAvailable != 0)
                {
                    if (rootOptions == 3)
                    { // YCbCr to RGB
                        for (int ypos = 0; ypos < messageHeader; ypos++)
                        {
                            for (int xoff = 0; xoff < userDataSet; xoff++)
                            {
                                int col = xpos + xoff;
                                int lum = outputEnabled[0][ypos][col];
                                int cb = outputEnabled[1][ypos][col] - 128;
                                int cr = outputEnabled[2][ypos][col] - 128;

                                // Y, Cb and Cr are read into locals first, because all three
                                // channels are overwritten in place.
                                int red = (lum << 16) + idHeader * cr + 32768 >> 16;
                                outputEnabled[0][ypos][col] = managerToken[captionAvailable + red];
                                int green = (lum << 16) + queryMap * cb + fontSet * cr + 32768 >> 16;
                                outputEnabled[1][ypos][col] = managerToken[captionAvailable + green];
                                int blue = (lum << 16) + nameDisposed * cb + 32768 >> 16;
                                outputEnabled[2][ypos][col] = managerToken[captionAvailable + blue];
                            }
                        }
                    }
                    else if (rootOptions == 4)
                    {
                        // YCCK to CMYK conversion
                        for (int ypos = 0; ypos < messageHeader; ypos++)
                        {
                            // Same arithmetic as the three-component case, but each result is
                            // inverted, so the first three channels become C, M and Y. The fourth
                            // channel is left as decoded.
                            for (int xoff = 0; xoff < userDataSet; xoff++)
                            {
                                int col = xpos + xoff;
                                int lum = outputEnabled[0][ypos][col];
                                int cb = outputEnabled[1][ypos][col] - 128;
                                int cr = outputEnabled[2][ypos][col] - 128;

                                int red = (lum << 16) + idHeader * cr + 32768 >> 16;
                                outputEnabled[0][ypos][col] = 255 - managerToken[captionAvailable + red];
                                int green = (lum << 16) + queryMap * cb + fontSet * cr + 32768 >> 16;
                                outputEnabled[1][ypos][col] = 255 - managerToken[captionAvailable + green];
                                int blue = (lum << 16) + nameDisposed * cb + 32768 >> 16;
                                outputEnabled[2][ypos][col] = 255 - managerToken[captionAvailable + blue];
                            }
                        }
                    }
                }

                // Moves to the next MCU column.
                xpos += userDataSet;
            }

            return true;
        }

        /// <summary>
        /// Decodes one scan's coefficients into the whole-image planes, for progressive frames and
        /// for sequential scans that do not cover every component. Each block is loaded from its
        /// plane, decoded with DeployToolbox or UncheckAssistant, and stored back, so successive
        /// progressive scans refine the same values. It returns without notice on a decode error or
        /// a wrong restart marker, and ListMethod then carries on with ChangePath.
        /// </summary>
        void GenerateAspect()
        {
            var buf = new int[64];

            // scan over all MCUs
            int xStep, yStep;
            // A single-component scan is stepped block by block for that component rather than by
            // whole MCUs. The loop finds the flagged component, and FormatMemory guarantees that
            // one is flagged.
            if (filterEnabled.nextLine == 1)
            {
                int ci = 0;
                for (; ci < rootOptions; ci++)
                {
                    if (filterEnabled.currentAddress[ci])
                    {
                        break;
                    }
                }

                // The step is the area one block of that component covers in the image. For
                // example, with a 16x16 MCU and a 1x1 chroma component, the chroma scan steps 16
                // samples.
                xStep = userDataSet / activeLock[ci].nextLine;
                yStep = messageHeader / activeLock[ci].userDataSet;
            }
            else
            {
                xStep = userDataSet;
                yStep = messageHeader;
            }
            for (int yMCU = 0; yMCU < addressEnabled; yMCU += yStep)
            {
                for (int xMCU = 0; xMCU < filterSet; xMCU += xStep)
                {
                    // Same restart handling as in GenerateBookmark: a zero count demands the
                    // expected restart code, then reloads the interval.
                    if (variableAvailable > 0 && containerPosition == 0)
                    {
                        // The restart marker should occur at MCU row end
                        if (CopyOptions() != valuesHeader)
                        {
                            return;
                        }
                        if (++valuesHeader == 216)
                        {
                            valuesHeader = 208;
                        }
                        JoinDrive();
                    }
                    // iterates through individual components of image
                    for (int ci = 0; ci < rootOptions; ci++)
                    {
                        // Only components flagged in the scan header are decoded. Unflagged planes
                        // keep the values from earlier scans.
                        if (filterEnabled.currentAddress[ci])
                        {
                            int hb = activeLock[ci].nextLine;
                            int vb = activeLock[ci].userDataSet;

                            int xMCU1 = userDataSet / hb;
                            int yMCU1 = messageHeader / vb;

                            // xMCU2 sets the spacing between stored coefficient rows.
                            // NavigateBuilder reads blocks back with the same spacing, so the two
                            // methods must agree on this layout.
                            int xMCU2 = yMCU1 / 8;

                            for (int yMCUctr1 = 0; yMCUctr1 < yStep; yMCUctr1 += yMCU1)
                            {
                                for (int xMCUctr1 = 0; xMCUctr1 < xStep; xMCUctr1 += xMCU1)
                                {
                                    // The block's current coefficients are copied out first,
                                    // because a refinement scan adds bits to the existing values.
                                    var prev = sessionList[ci];
                                    int i = (yMCU + yMCUctr1) * valuesInstance + (xMCU + xMCUctr1);
                                    int j = 0, m = 0;
                                    while (j < 8)
                                    {
                                        buf[m] = prev[i];
                                        buf[m + 1] = prev[i + 1];
                                        buf[m + 2] = prev[i + 2];
                                        buf[m + 3] = prev[i + 3];
                                        buf[m + 4] = prev[i + 4];
                                        buf[m + 5] = prev[i + 5];
                                        buf[m + 6] = prev[i + 6];
                                        buf[m + 7] = prev[i + 7];
                                        i += valuesInstance * xMCU2;
                                        j++;
                                        m += 8;
                                    }

                                    // UncheckAssistant clears the block before decoding, so a
                                    // sequential scan overwrites whatever was stored.
                                    if (currentAddress)
                                    { // progressive scan
                                        if (!DeployToolbox(
                                            previousWindow[filterEnabled.userDataSet[ci]],
                                            nameHandle[filterEnabled.messageHeader[ci]],
                                            ref activeLock[ci].valuesInstance,
                                            buf))
                                        {
                                            return;
                                        }
                                    }
                                    else
                                    { // sequential scan
                                        if (!UncheckAssistant(
                                            previousWindow[filterEnabled.userDataSet[ci]],
                                            nameHandle[filterEnabled.messageHeader[ci]],
                                            ref activeLock[ci].valuesInstance,
                                            buf))
                                        {
                                            return;
                                        }
                                    }

                                    // Writes the updated block back to the same positions, using
                                    // the same spacing it was read with.
                                    prev = sessionList[ci];
                                    // CopyToBlock
                                    i = (yMCU + yMCUctr1) * valuesInstance + (xMCU + xMCUctr1);
                                    j = 0; m = 0;
                                    while (j < 8)
                                    {
                                        prev[i] = buf[m];
                                        prev[i + 1] = buf[m + 1];
                                        prev[i + 2] = buf[m + 2];
                                        prev[i + 3] = buf[m + 3];
                                        prev[i + 4] = buf[m + 4];
                                        prev[i + 5] = buf[m + 5];
                                        prev[i + 6] = buf[m + 6];
                                        prev[i + 7] = buf[m + 7];
                                        i += valuesInstance * xMCU2;
                                        j++;
                                        m += 8;
                                    }
                                }
                            }
                        }
                    }
                    // Counts down to the next restart once per step, which is a whole MCU in
                    // interleaved scans and one block in single-component scans.
                    containerPosition--;
                }
            }
        }

        /// <summary>
        /// Decodes one sequential Huffman-coded block into ycoef in row-major order. It reads a DC
        /// size symbol and its extra bits, adds them to the predictor, then reads AC run/size
        /// symbols until end-of-block or until all 63 AC slots are used. 9999 from the readers
        /// means the bits ran out or the code was invalid, and the method returns false.
        /// </summary>
        bool UncheckAssistant(AddinStream dc, AddinStream ac, ref int compOffset, int[] ycoef)
        {
            // Section F.2.2.1: decode the DC coefficient difference
            // get dc category number, s
            int s = NavigateResource(dc);
            // 9999 is the shared failure value of NavigateResource and RebuildTreeNode.
            if (s == 9999)
            {
                return false;
            }

            // A DC size of 0 means no extra bits and a difference of 0.
            int diff;
            if (s > 0)
            {
                diff = RebuildTreeNode(s);
                if (diff == 9999)
                {
                    return false;
                }
            }
            else
            {
                diff = 0;
            }

            // Convert DC difference to actual value, update last
            ycoef[0] = compOffset = compOffset + diff;

            // The remaining 63 entries are cleared, because AC coefficients that are not coded are
            // zero.
            int j = 1;
            for (; j < 64; j++)
            {
                ycoef[j] = 0;
            }

            // Section F.1.2.2.1: decode the AC coefficients
            int index = 1;
            // index is the next coefficient position in stream order.
            while (index < 64)
            {
                int run = 0;
                s = NavigateResource(ac);
                // The ZRL symbol 240 adds 16 zeros, at most three times. A fourth ZRL is left in s
                // and is then decoded as an ordinary run/size symbol.
                while (s == 240 && run < 48)
                {
                    // 0xF0 is a run of 16 zeros
                    run += 16;
                    s = NavigateResource(ac); // get symbol
                }

                if (s == 9999)
                {
                    return false;
                }

                if (s == 0)
                {
                    // end of block
                    break;
                }

                // The high nibble is the zero run and the low nibble the bit length of the
                // coefficient. For example, symbol 0x32 skips 3 zeros and then reads a 2-bit
                // value.
                run += s >> 4 & 15; // get run length
                int k = s & 15; // get coefficient magnitude

                int num = RebuildTreeNode(k);
                if (num == 9999)
                {
                    return false;
                }

                // A run that reaches past position 63 drops the value, and the loop then ends.
                index += run;
                if (index < 64)
                {
                    ycoef[firstReason[index++]] = num;
                }
            }
            return true;
        }

        /// <summary>
        /// Decodes one block of a progressive scan, adding to the coefficients already in ycoef.
        /// filterEnabled.valuesInstance..syncObjectToken is the spectral band,
        /// filterEnabled.activeLock is nonzero for a refinement scan, and
        /// filterEnabled.filterEnabled is the bit position values are shifted to. handlerHeader
        /// carries any end-of-band run from block to block. It returns false on any read failure or
        /// on a run past position 63.
        /// </summary>
        bool DeployToolbox(AddinStream dc, AddinStream ac, ref int compOffset, int[] ycoef)
        {
            // Section G.1.2.1
            int Ah, Al;
            int num;
            int s;
            int s1;
            int j;
            int k;
            int p1 = filterEnabled.valuesInstance;
            // A band that starts at 0 includes the DC coefficient. p1 then moves to 1, so the AC
            // part below starts after DC.
            if (p1 == 0)
            { // DC coefficient
                // First DC scan: the difference is added to the predictor, and the result is
                // shifted to the scan's bit position.
                if (filterEnabled.activeLock == 0)
                {
                    // first DC scan: decode the DC difference
                    s = NavigateResource(dc);
                    if (s == 9999)
                    {
                        return false;
                    }
                    if (s > 0)
                    {
                        num = RebuildTreeNode(s);
                        if (num == 9999)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        num = 0;
                    }
                    ycoef[0] += (compOffset = compOffset + num) << filterEnabled.filterEnabled;
                }
                else
                {
                    // DC refinement scan: get one bit
                    s = RebuildImage();
                    // DC refinement: one raw bit is added at the scan's bit position.
                    if (s == -1)
                    {
                        return false;
                    }
                    ycoef[0] += s << filterEnabled.filterEnabled;
                }
                p1++;
            }
            // A DC-only band ends here.
            if (filterEnabled.syncObjectToken == 0)
            {
                return true;
            }
            // Inside an end-of-band run the block has no new coefficients. Only the nonzero ones
            // in the band each get one correction bit, and the run shrinks by one block.
            if (handlerHeader > 0)
            {
                // inside an end-of-band run: only refine non-zero coefficients
                while (p1 <= filterEnabled.syncObjectToken)
                {
                    j = firstReason[p1++];
                    if (ycoef[j] != 0)
                    {
                        s = RebuildImage();
                        if (s == -1)
                        {
                            return false;
                        }
                        if (s != 0)
                        {
                            ycoef[j] += 1 << filterEnabled.filterEnabled;
                        }
                    }
                }
                handlerHeader--;
                return true;
            }

            // Each pass decodes one run/size symbol and handles it as ZRL, end-of-band or a new
            // coefficient.
            while (p1 <= filterEnabled.syncObjectToken)
            {
                // section G.1.2.2
                // Huffman decode a successive approximation AC
                // coefficient
                s1 = NavigateResource(ac);
                if (s1 == 9999)
                {
                    return false;
                }
                // ZRL: walks forward until 16 zero positions are passed. Nonzero coefficients on
                // the way each get a correction bit and do not count toward the 16.
                if (s1 == 240)
                {
                    // ZRL: skip 16 zero coefficients, refining non-zero ones on the way
                    k = 0;
                    while (k < 16)
                    {
                        if (p1 > 63)
                        {
                            return false;
                        }
                        j = firstReason[p1++];
                        if (ycoef[j] == 0)
                        {
                            k++;
                        }
                        else
                        {
                            s = RebuildImage();
                            if (s == -1)
                            {
                                return false;
                            }
                            if (s != 0)
                            {
                                ycoef[j] += 1 << filterEnabled.filterEnabled;
                            }
                        }
                    }
                }
                else if ((s1 & 15) == 0)
                {
                    // end-of-band run
                    num = s1 >> 4;
                    // End-of-band: the high nibble r gives a run of 2^r blocks plus r extra bits.
                    // For example, symbol 0x20 followed by bits 1 and 0 gives 2 + 4 = 6 blocks,
                    // this one included.
                    handlerHeader = 0;
                    for (k = 0; k < num; k++)
                    {
                        s = RebuildImage();
                        if (s == -1)
                        {
                            return false;
                        }

                        handlerHeader = handlerHeader << 1 | s;
                    }

                    handlerHeader += 1 << num;

                    // The rest of this block is handled like a block inside the run: only nonzero
                    // coefficients are refined. The decrement then counts this block as done.
                    while (p1 <= filterEnabled.syncObjectToken)
                    {
                        j = firstReason[p1++];
                        if (ycoef[j] != 0)
                        {
                            s = RebuildImage();
                            if (s == -1)
                            {
                                return false;
                            }
                            if (s != 0)
                            {
                                ycoef[j] += 1 << filterEnabled.filterEnabled;
                            }
                        }
                    }

                    handlerHeader--;
                    break;
                }
                else
                {
                    // Here Ah and Al hold the zero run and the bit size of the new coefficient,
                    // not the scan's successive-approximation bits.
                    Ah = s1 >> 4 & 15; // number of zero coefficients to skip
                    Al = s1 & 15; // number of bits of the new coefficient
                    num = RebuildTreeNode(Al);
                    if (num == 9999)
                    {
                        return false;
                    }
                    // The loop counts zero positions, refining nonzero coefficients as it passes
                    // them, until it reaches the (Ah+1)-th zero, where the new coefficient is
                    // stored. For example, with Ah = 2 the value goes into the third zero
                    // position. It is stored shifted to the scan's bit position.
                    k = 0;

                    do
                    {
                        if (p1 > 63)
                        {
                            return false;
                        }
                        j = firstReason[p1++];
                        while (ycoef[j] != 0)
                        {
                            // refine already non-zero coefficient
                            s = RebuildImage();
                            if (s == -1)
                            {
                                return false;
                            }
                            if (s != 0)
                            {
                                ycoef[j] += 1 << filterEnabled.filterEnabled;
                            }
                            if (p1 > 63)
                            {
                                return false;
                            }
                            j = firstReason[p1++];
                        }
                        k++;
                    } while (k <= Ah);

                    // Output new non-zero coefficient
                    ycoef[j] = num << filterEnabled.filterEnabled;
                }
            }

            return true;
        }

        /// <summary>
        /// Runs after every scan has been decoded. It visits each MCU of the padded planes,
        /// dequantizes and inverse-transforms each stored block, and writes the 8-bit samples back
        /// into the same plane. It also upsamples by replication and then colour-converts the MCU.
        /// The blocks are read with the spacing GenerateAspect used to store them.
        /// </summary>
        void NavigateBuilder()
        {
            var buf = new int[64];
            var trans = new int[64];

            short[] quant;

            int xpos, ypos;
            // Steps whole MCUs over the padded height and width, so every block position
            // GenerateAspect used is visited.
            for (ypos = 0; ypos < syncObjectToken; ypos += messageHeader)
            {
                for (xpos = 0; xpos < valuesInstance; xpos += userDataSet)
                {
                    for (int ci = 0; ci < rootOptions; ci++)
                    {
                        quant = keywordsSet[activeLock[ci].messageHeader];

                        int hb = activeLock[ci].nextLine;
                        int vb = activeLock[ci].userDataSet;

                        // hb1 by vb1 is the area one of this component's blocks covers, and hb2
                        // and vb2 are its upsampling factors.
                        int hb1 = userDataSet / hb;
                        int vb1 = messageHeader / vb;

                        int hb2 = hb1 / 8;
                        int vb2 = vb1 / 8;

                        for (int ych = 0; ych < messageHeader; ych += vb1)
                        {
                            for (int xch = 0; xch < userDataSet; xch += hb1)
                            {
                                var coef = sessionList[ci];

                                int p = (ypos + ych) * valuesInstance + (xpos + xch);

                                int idx = 0, k = 0;

                                // Gathers the 8x8 coefficient block, with rows spaced vb2 image
                                // rows apart, into row-major buf.
                                do
                                {
                                    buf[k] = coef[p];
                                    buf[k + 1] = coef[p + 1];
                                    buf[k + 2] = coef[p + 2];
                                    buf[k + 3] = coef[p + 3];
                                    buf[k + 4] = coef[p + 4];
                                    buf[k + 5] = coef[p + 5];
                                    buf[k + 6] = coef[p + 6];
                                    buf[k + 7] = coef[p + 7];
                                    p += (valuesInstance * vb2);
                                    idx++;
                                    k += 8;
                                } while (idx < 8);

                                // Dequantizes and transforms buf in place, and puts clamped
                                // samples in trans.
                                NavigateMenu(quant, buf, trans);

                                coef = sessionList[ci];

                                p = (ypos + ych) * valuesInstance + (xpos + xch);

                                // Writing samples over the block's own area is safe: its
                                // coefficients are already in buf, and no other block shares that
                                // area. The & 255 keeps the low byte of values already clamped to
                                // 0..255.
                                if (hb2 == 1 && vb2 == 1)
                                {
                                    idx = 0;
                                    k = 0;
                                    do
                                    {
                                        coef[p] = trans[k] & 255;
                                        coef[p + 1] = trans[k + 1] & 255;
                                        coef[p + 2] = trans[k + 2] & 255;
                                        coef[p + 3] = trans[k + 3] & 255;
                                        coef[p + 4] = trans[k + 4] & 255;
                                        coef[p + 5] = trans[k + 5] & 255;
                                        coef[p + 6] = trans[k + 6] & 255;
                                        coef[p + 7] = trans[k + 7] & 255;

                                        p += valuesInstance;

                                        idx++;
                                        k += 8;
                                    } while (idx < 8);
                                }
                                else if (hb2 == 2 && vb2 == 2)
                                { // NxN 1:2 scaling
                                    // 2x2 case: each sample fills a 2x2 square. p and pi point to
                                    // the two image rows that one sample row covers.
                                    int pi = p + valuesInstance;
                                    k = 0;
                                    idx = 0;
                                    do
                                    {
                                        coef[p + 0] = coef[p + 1] = coef[pi + 0] = coef[pi + 1] = trans[k] & 255;
                                        coef[p + 2] = coef[p + 3] = coef[pi + 2] = coef[pi + 3] = trans[k + 1] & 255;
                                        coef[p + 4] = coef[p + 5] = coef[pi + 4] = coef[pi + 5] = trans[k + 2] & 255;
                                        coef[p + 6] = coef[p + 7] = coef[pi + 6] = coef[pi + 7] = trans[k + 3] & 255;
                                        coef[p + 8] = coef[p + 9] = coef[pi + 8] = coef[pi + 9] = trans[k + 4] & 255;
                                        coef[p + 10] = coef[p + 11] = coef[pi + 10] = coef[pi + 11] = trans[k + 5] & 255;
                                        coef[p + 12] = coef[p + 13] = coef[pi + 12] = coef[pi + 13] = trans[k + 6] & 255;
                                        coef[p + 14] = coef[p + 15] = coef[pi + 14] = coef[pi + 15] = trans[k + 7] & 255;
                                        p += valuesInstance * 2;
                                        pi += valuesInstance * 2;
                                        idx += 2;
                                        k += 8;
                                    } while (idx < 16);
                                }
                                else
                                {
                                    // Generic case: each of the 64 samples fills an hb2 by vb2
                                    // rectangle, stepping hb2 columns per sample and vb2 rows per
                                    // sample row.
                                    k = 0; idx = 0;
                                    do
                                    {
                                        int i = 0, j = 0;
                                        do
                                        {
                                            int l = p + j;

                                            for (int n = 0; n < vb2; n++)
                                            {
                                                for (int m = 0; m < hb2; m++)
                                                {
                                                    coef[l + m] = trans[k] & 255;
                                                }
                                                l += (valuesInstance);
                                            }

                                            k++;
                                            i++;

                                            j += hb2;

                                        } while (i < 8);

                                        p += (valuesInstance * vb2);
                                        idx++;

                                    } while (idx < 8);
                                }
                            }
                        }
                    }

                    // Colour conversion of the MCU just written, with the same fixed-point
                    // formulas and clamp table as GenerateBookmark. It runs only after every
                    // component of this MCU has been turned into samples.
                    if (wrapperAvailable != 0)
                    {
                        if (rootOptions == 3)
                        {
                            for (int i = 0; i < messageHeader; i++)
                            {
                                var ir = sessionList[0];
                                int ixout0 = (ypos + i) * valuesInstance + xpos;

                                var ig = sessionList[1];
                                int ixout1 = (ypos + i) * valuesInstance + xpos;

                                var ib = sessionList[2];
                                int ixout2 = (ypos + i) * valuesInstance + xpos;

                                for (int j = 0; j < userDataSet; j++)
                                {
                                    // Each channel is read before any write, because the three
                                    // planes are updated in place at the same index.
                                    int pY = ir[ixout0];
                                    int pCb = ig[ixout1] - 128;
                                    int pCr = ib[ixout2] - 128;

                                    int p1 = (pY << 16) + idHeader * pCr + 32768 >> 16;
                                    ir[ixout0++] = managerToken[captionAvailable + p1];

                                    int p0 = (pY << 16) + queryMap * pCb + fontSet * pCr + 32768 >> 16;
                                    ig[ixout1++] = managerToken[captionAvailable + p0];

                                    int p2 = (pY << 16) + nameDisposed * pCb + 32768 >> 16;
                                    ib[ixout2++] = managerToken[captionAvailable + p2];
                                }
                            }
                        }
                        else if (rootOptions == 4)
                        {
                            // Four components: the first three channels get the same conversion,
                            // inverted with 255 minus the value. The fourth plane is left as
                            // decoded.
                            for (int i = 0; i < messageHeader; i++)
                            {
                                var ir = sessionList[0];
                                int ixout0 = (ypos + i) * valuesInstance + xpos;

                                var ig = sessionList[1];
                                int ixout1 = (ypos + i) * valuesInstance + xpos;

                                var ib = sessionList[2];
                                int ixout2 = (ypos + i) * valuesInstance + xpos;

                                for (int j = 0; j < userDataSet; j++)
                                {
                                    int pY = ir[ixout0];
                                    int pCb = ig[ixout1] - 128;
                                    int pCr = ib[ixout2] - 128;

                                    int x = (pY << 16) + idHeader * pCr + 32768 >> 16;
                                    ir[ixout0++] = 255 - managerToken[captionAvailable + x];

                                    int value = (pY << 16) + queryMap * pCb + fontSet * pCr + 32768 >> 16;
                                    ig[ixout1++] = 255 - managerToken[captionAvailable + value];

                                    int num = (pY << 16) + nameDisposed * pCb + 32768 >> 16;
                                    ib[ixout2++] = 255 - managerToken[captionAvailable + num];
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Dequantizes indata in place, runs a two-pass integer inverse DCT, first on rows and then
        /// on columns, and stores level-shifted samples clamped to 0..255 in output. indata is left
        /// holding intermediate values. quant and indata must both be in row-major block order.
        /// </summary>
        void NavigateMenu(short[] quant, int[] indata, int[] output)
        {
            int tmp0;
            int tmp1;
            int tmp2;
            int tmp3;
            int tmp4;
            int tmp5;
            int tmp6;
            int tmp7;
            int tmp;

            int i;
            // Multiplies each coefficient by its quantization value. The tables are stored through
            // firstReason, so both arrays use the same layout.
            for (i = 0; i < 64; i++)
            {
                indata[i] *= quant[i];
            }

            // inverse DCT on rows
            for (i = 0; i < 64; i += 8)
            {
                // a row whose AC terms are all zero yields a constant output
                if ((indata[i + 1] == 0)
                 && (indata[i + 2] == 0)
                 && (indata[i + 3] == 0)
                 && (indata[i + 4] == 0)
                 && (indata[i + 5] == 0)
                 && (indata[i + 6] == 0)
                 && (indata[i + 7] == 0))
                {
                    // A row with only a DC term transforms to eight equal values, so the butterfly
                    // stages are skipped. The rounding and shift match the scale the full row pass
                    // produces.
                    tmp = (parentAddress * indata[i] + 512) >> 10;

                    indata[i] = tmp;
                    indata[i + 1] = tmp;
                    indata[i + 2] = tmp;
                    indata[i + 3] = tmp;
                    indata[i + 4] = tmp;
                    indata[i + 5] = tmp;
                    indata[i + 6] = tmp;
                    indata[i + 7] = tmp;
                    continue;
                }

                // Full row pass: the inputs are brought to a common fixed-point scale, then two
                // butterfly stages combine the even terms (0, 2, 4, 6) and the odd terms (1, 3, 5,
                // 7). Each +1 >> 1 halves with rounding, and each product adds half of its divisor
                // before the shift.
                tmp0 = (parentAddress * indata[i] + 128) >> 8;
                tmp1 = (parentAddress * indata[i + 4] + 128) >> 8;
                tmp2 = indata[i + 2];
                tmp3 = indata[i + 6];
                tmp4 = (activeFilter * (indata[i + 1] - indata[i + 7]) + 128) >> 8;
                tmp7 = (activeFilter * (indata[i + 1] + indata[i + 7]) + 128) >> 8;
                tmp5 = indata[i + 3] << 4;
                tmp6 = indata[i + 5] << 4;

                // stage 1
                tmp = (tmp0 - tmp1 + 1) >> 1;
                // Stage 1 combines terms 0 and 4, rotates terms 2 and 6, and forms sums and
                // differences of the odd terms.
                tmp0 = (tmp0 + tmp1 + 1) >> 1;
                tmp1 = tmp;
                tmp = (tmp2 * activeSession + tmp3 * nodeCollection + 128) >> 8;
                tmp2 = (tmp2 * nodeCollection - tmp3 * activeSession + 128) >> 8;
                tmp3 = tmp;
                tmp = (tmp4 - tmp6 + 1) >> 1;
                tmp4 = (tmp4 + tmp6 + 1) >> 1;
                tmp6 = tmp;
                tmp = (tmp7 + tmp5 + 1) >> 1;
                tmp5 = (tmp7 - tmp5 + 1) >> 1;
                tmp7 = tmp;

                // stage 2
                tmp = (tmp0 - tmp3 + 1) >> 1;
                tmp0 = (tmp0 + tmp3 + 1) >> 1;
                tmp3 = tmp;
                tmp = (tmp1 - tmp2 + 1) >> 1;
                tmp1 = (tmp1 + tmp2 + 1) >> 1;
                tmp2 = tmp;
                tmp = (tmp4 * nextColor + tmp7 * captionLength + 2048) >> 12;
                tmp4 = (tmp4 * captionLength - tmp7 * nextColor + 2048) >> 12;
                tmp7 = tmp;
                tmp = (tmp5 * dataToken + tmp6 * nextUrl + 2048) >> 12;
                tmp5 = (tmp5 * nextUrl - tmp6 * dataToken + 2048) >> 12;
                tmp6 = tmp;

                // final output stage
                indata[i] = tmp0 + tmp7;
                // Output slots pair up symmetrically: slots i and 7 - i come from the sum and the
                // difference of the same two intermediates.
                indata[i + 7] = tmp0 - tmp7;
                indata[i + 1] = tmp1 + tmp6;
                indata[i + 6] = tmp1 - tmp6;
                indata[i + 2] = tmp2 + tmp5;
                indata[i + 5] = tmp2 - tmp5;
                indata[i + 3] = tmp3 + tmp4;
                indata[i + 4] = tmp3 - tmp4;
            }

            // inverse DCT on columns
            for (i = 0; i < 8; i++)
            {
                // Column pass with the same shortcut. The column's DC value is spread over all 8
                // rows with the column pass's larger shift.
                if ((indata[i + 8] == 0)
                 && (indata[i + 16] == 0)
                 && (indata[i + 24] == 0)
                 && (indata[i + 32] == 0)
                 && (indata[i + 40] == 0)
                 && (indata[i + 48] == 0)
                 && (indata[i + 56] == 0))
                {
                    tmp = (parentAddress * indata[i] + 8192) >> 14;

                    indata[i] = tmp;
                    indata[i + 8] = tmp;
                    indata[i + 16] = tmp;
                    indata[i + 24] = tmp;
                    indata[i + 32] = tmp;
                    indata[i + 40] = tmp;
                    indata[i + 48] = tmp;
                    indata[i + 56] = tmp;
                    continue;
                }

                // Same butterfly as the row pass, with the rounding constants and shifts of the
                // column pass. It reads from stride-8 positions and writes back to them.
                tmp0 = (parentAddress * indata[i] + 2048) >> 12;
                tmp1 = (parentAddress * indata[i + 32] + 2048) >> 12;
                tmp2 = indata[i + 16];
                tmp3 = indata[i + 48];
                tmp4 = (activeFilter * (indata[i + 8] - indata[i + 56]) + 2048) >> 12;
                tmp7 = (activeFilter * (indata[i + 8] + indata[i + 56]) + 2048) >> 12;
                tmp5 = indata[i + 24];
                tmp6 = indata[i + 40];

                // stage 1
                tmp = (tmp0 - tmp1 + 1) >> 1;
                tmp0 = (tmp0 + tmp1 + 1) >> 1;
                tmp1 = tmp;
                tmp = (tmp2 * activeSession + tmp3 * nodeCollection + 2048) >> 12;
                tmp2 = (tmp2 * nodeCollection - tmp3 * activeSession + 2048) >> 12;
                tmp3 = tmp;
                tmp = (tmp4 - tmp6 + 1) >> 1;
                tmp4 = (tmp4 + tmp6 + 1) >> 1;
                tmp6 = tmp;
                tmp = (tmp7 + tmp5 + 1) >> 1;
                tmp5 = (tmp7 - tmp5 + 1) >> 1;
                tmp7 = tmp;

                // stage 2
                tmp = (tmp0 - tmp3 + 1) >> 1;
                tmp0 = (tmp0 + tmp3 + 1) >> 1;
                tmp3 = tmp;
                tmp = (tmp1 - tmp2 + 1) >> 1;
                tmp1 = (tmp1 + tmp2 + 1) >> 1;
                tmp2 = tmp;
                tmp = (tmp4 * nextColor + tmp7 * captionLength + 2048) >> 12;
                tmp4 = (tmp4 * captionLength - tmp7 * nextColor + 2048) >> 12;
                tmp7 = tmp;
                tmp = (tmp5 * dataToken + tmp6 * nextUrl + 2048) >> 12;
                tmp5 = (tmp5 * nextUrl - tmp6 * dataToken + 2048) >> 12;
                tmp6 = tmp;

                // final output stage
                indata[i] = tmp0 + tmp7;
                indata[i + 56] = tmp0 - tmp7;
                indata[i + 8] = tmp1 + tmp6;
                indata[i + 48] = tmp1 - tmp6;
                indata[i + 16] = tmp2 + tmp5;
                indata[i + 40] = tmp2 - tmp5;
                indata[i + 24] = tmp3 + tmp4;
                indata[i + 32] = tmp3 - tmp4;
            }

            // descale, level shift and clamp to 0..255
            for (i = 0; i < 64; i++)
            {
                // The +8 >> 4 rounds off the last 4 fractional bits. For example, indata 160 gives
                // 168 >> 4 = 10, so p = 394, and the table returns 138, which is 10 + 128. An
                // index outside the table leaves output[i] as it was.
                int p = 384 + (indata[i] + 8 >> 4); // 384 = 256 (clamp table offset) + 128 (level shift)
                if (p >= 0 && p < managerToken.Length)
                {
                    output[i] = managerToken[p];
                }
            }
        }

        /// <summary>
        /// Decodes one Huffman symbol, bit by bit, from a table built by OrderCondition. After l
        /// bits, nextLine[l] is the first code of length l, userDataSet[l] the number of codes of
        /// that length, and currentAddress[l] their offset in the symbol list. It returns 9999 on
        /// end of data, an index out of range, or no match within 16 bits.
        /// </summary>
        int NavigateResource(AddinStream huff)
        {
            short code = 0;

            int r;
            int l = 0;
            do
            {
                if ((r = RebuildImage()) == -1)
                {
                    return 9999;
                }

                code = (short)((code << 1) + r);
                l++;

                // The code matches at length l when it falls within that length's code range. For
                // example, with 0 codes of length 1 and 3 of length 2, bits 1,0 give code 2, which
                // is below 0 + 3, so the symbol at offset 0 + 2 is returned.
                if (code - huff.nextLine[l] < huff.userDataSet[l])
                {
                    code -= huff.nextLine[l];
                    int index = huff.currentAddress[l] + code;
                    if (index < 0 || index >= huff.messageHeader.Length)
                    {
                        return 9999;
                    }
                    return huff.messageHeader[index];
                }
            } while (l < 16);

            return 9999;
        }

        /// <summary>
        /// Reads size raw bits as an unsigned number, then maps it to the signed coefficient value.
        /// A number below 2^(size-1) is negative and becomes v - (2^size - 1). For example, with
        /// size 3, bits 010 give 2 - 7 = -5, and bits 110 give 6. A size of 0 reads nothing and
        /// returns 0, and any read failure returns 9999.
        /// </summary>
        int RebuildTreeNode(int size)
        {
            int v = 0;

            {
                int r;
                int i = 0;
                for (; i < size; i++)
                {
                    if ((r = RebuildImage()) == -1)
                    {
                        return 9999;
                    }

                    v = (v << 1) + r;
                }
            }

            if (v < 1 << (size - 1))
            {
                v -= (1 << size) - 1;
            }

            return v;
        }

        /// <summary>
        /// Returns the next entropy-coded bit, most significant first, or -1 when the stream ends
        /// or a marker appears.
        /// </summary>
        int RebuildImage()
        { // read the next bit of entropy coded data
            if (wrapperCount == 0)
            {
                int b;
                if ((b = ExtractAddin()) == -1)
                {
                    return -1;
                }
                // Inside entropy data, 0xFF must be followed by a stuffed 0x00, after skipping any
                // extra 0xFF fill bytes. The 0xFF itself is then used as data, giving eight 1
                // bits. Any other following byte is a marker, and the read fails with -1, having
                // consumed the marker code.
                if (b == 255)
                {
                    int b1;
                    do
                    {
                        b1 = ExtractAddin();
                    }
                    while (b1 == 255);
                    if (b1 != 0)
                    {
                        return -1;
                    }
                }

                rootPropStore = b;
                wrapperCount = 8;
            }

            // Bits are taken from the buffered byte from the top down. For example, byte 0xA0
            // yields 1, 0, 1, then five 0s.
            int value = rootPropStore >> (wrapperCount - 1) & 1;
            wrapperCount--;
            return value;
        }

        /// <summary>
        /// Reads marker segments until a start-of-scan has been parsed (true), or until
        /// end-of-image, end of stream, a failed segment, or an unsupported marker below 0xE0
        /// (false). Other markers from 0xE0 up are skipped by their length. CopyOptions passes over
        /// non-marker bytes, so leftover entropy data from the previous scan is skipped while
        /// looking for the next marker.
        /// </summary>
        internal bool ChangePath()
        {
            bool done = false;
            int marker = 0;
            while (!done)
            {
                marker = CopyOptions();
                switch (marker)
                {
                    case -1:
                        return false;
                    case 0xC0: // Baseline
                    case 0xC1: // Extended sequential
                        if (!CleanToolbox())
                        {
                            return false;
                        }
                        continue;
                    case 0xC2: // Progressive
                        if (!SelectDrive())
                        {
                            return false;
                        }
                        continue;
                    case 0xC4: // Define huffman table
                        if (!OrderCondition())
                        {
                            return false;
                        }
                        continue;
                    case 0xD8: // Start of image
                        continue;
                    case 0xD9: // End of image
                        return false;
                    case 0xDA: // Start of scan
                        if (!FormatMemory())
                        {
                            return false;
                        }
                        // After start-of-scan the stream is at the first byte of entropy data,
                        // which is where the scan decoders must begin.
                        done = true;
                        continue;
                    case 0xDB: // Define quantization table
                        if (!DisconnectDomain())
                        {
                            return false;
                        }
                        continue;
                    case 0xDD: // Define restart interval
                        if (!UnregisterAssistant())
                        {
                            return false;
                        }
                        continue;
                    case 0xE0: // APP0
                        if (!ShowStub())
                        {
                            return false;
                        }
                        continue;
                    case 0xE1: // APP1
                        IncreaseIcon();
                        continue;
                    case 0xEE: // APP14
                        if (!SaveCommand())
                        {
                            return false;
                        }
                        continue;
                    default:
                        break;
                }
                if (marker >= 0xE0)
                {
                    // The segment length counts its own two bytes, which have already been read.
                    int length = CloneAddin() - 2;
                    for (int idx = 0; idx < length; idx++)
                    {
                        ExtractAddin();
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Parses a sequential frame header: precision (must be 8), height, width and component
        /// count (1..4). Then, per component, it reads the id, the sampling nibbles (each 1..4) and
        /// the quantization table index (0..3). It returns false on any out-of-range value and
        /// marks the frame as not progressive.
        /// </summary>
        bool CleanToolbox()
        {
            int length = CloneAddin();
            int p = ExtractAddin();

            // Height comes before width in the header.
            addressEnabled = CloneAddin();
            filterSet = CloneAddin();

            rootOptions = ExtractAddin();

            if (rootOptions <= 0 || rootOptions > 4)
            {
                rootOptions = 0;
                return false;
            }

            if (p != 8)
            {
                return false;
            }

            for (int i = 0; i < rootOptions; i++)
            {
                activeLock[i] = new ProcessEventArgs();
                activeLock[i].currentAddress = ExtractAddin();
                int j = ExtractAddin();
                // The high nibble is the horizontal factor and the low nibble the vertical factor.
                // For example, 0x21 gives 2 across and 1 down.
                activeLock[i].nextLine = j >> 4 & 15;
                activeLock[i].userDataSet = j & 15;
                activeLock[i].messageHeader = ExtractAddin();
                if (activeLock[i].nextLine < 1 || activeLock[i].nextLine > 4 ||
                    activeLock[i].userDataSet < 1 || activeLock[i].userDataSet > 4 ||
                    activeLock[i].messageHeader < 0 || activeLock[i].messageHeader >= keywordsSet.Length)
                {
                    return false;
                }
            }
            currentAddress = false;

            return true;
        }

        /// <summary>
        /// Parses a progressive frame header with the same fields and limits as CleanToolbox, but
        /// marks the frame as progressive.
        /// </summary>
        bool SelectDrive()
        {
            int length = CloneAddin();
            int p = ExtractAddin();

            addressEnabled = CloneAddin();
            filterSet = CloneAddin();

            rootOptions = ExtractAddin();

            if (rootOptions <= 0 || rootOptions > 4)
            {
                rootOptions = 0;
                return false;
            }

            if (p != 8)
            {
                return false;
            }

            for (int i = 0; i < rootOptions; i++)
            {
                activeLock[i] = new ProcessEventArgs();

                activeLock[i].currentAddress = ExtractAddin();
                int j = ExtractAddin();
                activeLock[i].nextLine = j >> 4 & 15;
                activeLock[i].userDataSet = j & 15;
                activeLock[i].messageHeader = ExtractAddin();
                if (activeLock[i].nextLine < 1 || activeLock[i].nextLine > 4 ||
                    activeLock[i].userDataSet < 1 || activeLock[i].userDataSet > 4 ||
                    activeLock[i].messageHeader < 0 || activeLock[i].messageHeader >= keywordsSet.Length)
                {
                    return false;
                }
            }
            currentAddress = true;

            return true;
        }

        /// <summary>
        /// Parses a scan header: component count, a DC/AC selector byte for each component,
        /// spectral start and end, and the successive-approximation byte. The count must be 1..4
        /// and no more than the frame has, and the length must match. Selectors are stored under
        /// the frame's component index, not the scan's.
        /// </summary>
        bool FormatMemory()
        {
            int length = CloneAddin() - 2;

            filterEnabled.nextLine = ExtractAddin();

            if (filterEnabled.nextLine <= 0 || filterEnabled.nextLine > 4)
            {
                filterEnabled.nextLine = 0;
                return false;
            }
            if (filterEnabled.nextLine > rootOptions)
            {
                return false;
            }
            // After the length field and the count byte, the rest must be 2 bytes per component
            // plus 3. For example, three components need a length field of 12: 12 - 2 - 1 = 9 = 2
            // * 3 + 3.
            length--;
            if (length != 2 * filterEnabled.nextLine + 3)
            {
                return false;
            }

            // A scan is treated as interleaved only if it covers every frame component. This
            // choice selects the streaming path in ListMethod.
            nextLine = filterEnabled.nextLine == rootOptions;

            // Flags from the previous scan are cleared before this scan's components are marked.
            for (int i = 0; i < rootOptions; i++)
            {
                filterEnabled.currentAddress[i] = false;
            }

            int id;
            int j;
            for (int i = 0; i < filterEnabled.nextLine; i++)
            {
                id = ExtractAddin();
                // Normally the i-th scan component is the i-th frame component. Otherwise all
                // frame ids are searched, and an unknown id rejects the scan.
                if (id == activeLock[i].currentAddress)
                {
                    j = i;
                }
                else
                {
                    j = 0;
                    for (; j < rootOptions; j++)
                    {
                        if (id == activeLock[j].currentAddress)
                        {
                            break;
                        }
                    }
                    if (j == rootOptions)
                    {
                        return false;
                    }
                }

                filterEnabled.currentAddress[j] = true;

                int l = ExtractAddin();

                // The high nibble selects the DC table and the low nibble the AC table, each of
                // which must be below 4.
                filterEnabled.userDataSet[j] = l >> 4 & 15;
                filterEnabled.messageHeader[j] = l & 15;

                if (filterEnabled.userDataSet[j] >= previousWindow.Length || filterEnabled.messageHeader[j] >= nameHandle.Length)
                {
                    return false;
                }
            }

            // Spectral start and end are accepted only in 0..63, because they index firstReason.
            filterEnabled.valuesInstance = ExtractAddin();
            filterEnabled.syncObjectToken = ExtractAddin();

            if (filterEnabled.valuesInstance < 0 || filterEnabled.valuesInstance > 63 ||
                filterEnabled.syncObjectToken < 0 || filterEnabled.syncObjectToken > 63)
            {
                return false;
            }

            // The high nibble is the successive-approximation high bit and the low nibble the bit
            // position values are shifted to.
            int b = ExtractAddin();

            filterEnabled.activeLock = b >> 4 & 15;
            filterEnabled.filterEnabled = b & 15;

            return true;
        }

        /// <summary>
        /// Parses a quantization segment that may define several tables. Each table starts with a
        /// byte whose high nibble chooses 8-bit (0) or 16-bit (1) entries and whose low nibble is
        /// the table index (0..3). The 64 values come in stream order and are stored through
        /// firstReason in row-major order.
        /// </summary>
        bool DisconnectDomain()
        {
            int n = CloneAddin() - 2;

            while (n > 0)
            {
                int dest;
                int tableInfo = ExtractAddin();

                dest = tableInfo >> 4 & 15;
                tableInfo &= 15;

                if (dest > 1 || tableInfo >= 4)
                {
                    return false;
                }

                // The count grows only when a table's index equals the current count. For example,
                // tables 0 then 1 give 2.
                if (tableInfo == generatorCollection)
                {
                    generatorCollection = tableInfo + 1;
                }

                int i;
                for (i = 0; i < 64; ++i)
                {
                    if (dest != 0)
                    {
                        keywordsSet[tableInfo][firstReason[i]] = (short)CloneAddin();
                    }
                    else
                    {
                        keywordsSet[tableInfo][firstReason[i]] = (short)ExtractAddin();
                    }
                }

                // Subtracts the bytes this table used: 1 + 64 for 8-bit entries or 1 + 128 for
                // 16-bit ones. For example, a length field of 67 leaves 65 and holds exactly one
                // 8-bit table.
                if (dest != 0)
                {
                    n -= 129;
                }
                else
                {
                    n -= 65;
                }
            }
            return true;
        }

        /// <summary>
        /// Parses a Huffman segment that may define several tables. For each table it builds the
        /// per-length lookup that NavigateResource uses and stores the symbols. It returns false on
        /// a table index of 4 or more, or when the symbol count exceeds the table's symbol array.
        /// </summary>
        bool OrderCondition()
        {
            AddinStream window;

            int n = CloneAddin() - 2;

            while (n > 0)
            {
                int tableInfo = ExtractAddin();
                n--;

                if ((tableInfo & 15) >= 4)
                {
                    return false;
                }

                // The 0x10 bit of the class nibble marks an AC table. Otherwise the table is a DC
                // table.
                if ((tableInfo & 0x10) != 0)
                {
                    tableInfo &= 15;
                    if (tableInfo >= containerID)
                    {
                        containerID = tableInfo + 1;
                    }

                    window = nameHandle[tableInfo];
                }
                else
                {
                    tableInfo &= 15;
                    if (tableInfo >= keywordsHandle)
                    {
                        keywordsHandle = tableInfo + 1;
                    }

                    window = previousWindow[tableInfo];
                }

                // Loop through the first 16 bytes
                short max_value = 0;
                int total = 0;
                // For each code length 1..16, records the symbol offset, the first code of that
                // length and the number of codes. The first code of the next length is (first +
                // count) << 1. For example, 1 code of length 2 and 5 of length 3 give first codes
                // 0 and 2.
                for (int i = 1; i <= 16; i++)
                {
                    int x = ExtractAddin();
                    window.currentAddress[i] = total;
                    window.nextLine[i] = max_value;
                    window.userDataSet[i] = (short)x;

                    total += x;
                    max_value = (short)((max_value + x) << 1);
                }
                n -= 16;

                // The symbol list must fit the table's array before any symbol is read.
                if (total > window.messageHeader.Length)
                {
                    return false;
                }

                for (int i = 0; i < total; ++i)
                {
                    window.messageHeader[i] = ExtractAddin();
                }

                n -= total;
            }
            return true;
        }

        /// <summary>
        /// Parses a restart-interval segment, whose length must be exactly 4. The value is the
        /// number of MCUs between restart markers, and 0 means none.
        /// </summary>
        bool UnregisterAssistant()
        {
            if (CloneAddin() != 4)
            {
                return false;
            }

            variableAvailable = CloneAddin();
            return true;
        }

        /// <summary>
        /// Parses APP0. If at least five payload bytes are present, it checks them for the JFIF
        /// identifier and its zero terminator, and sets lineLength on a match. The rest of the
        /// segment is skipped. It returns false if the stream ends inside the segment.
        /// </summary>
        bool ShowStub()
        {
            int count, i;
            char[] info = new char[5];

            count = CloneAddin();
            count -= 2;
            if (count >= 5)
            {
                for (i = 0; i < 5; i++)
                {
                    int c;

                    if ((c = ExtractAddin()) == -1)
                    {
                        return false;
                    }

                    info[i] = (char)c;
                }
                count -= 5;
                if (info[0] == 'J' && info[1] == 'F' && info[2] == 'I' && info[3] == 'F' && info[4] == 0)
                {
                    lineLength = true;
                }
            }

            while (count > 0)
            {
                if (ExtractAddin() == -1)
                {
                    return false;
                }

                count--;
            }

            return true;
        }

        /// <summary>
        /// Parses APP14. The segment must hold at least 12 payload bytes whose text contains
        /// "Adobe". The 12th byte becomes the colour transform flag, and parentManager is set. The
        /// loop from 14 to length skips the remaining length - 14 bytes, so exactly the segment is
        /// consumed.
        /// </summary>
        bool SaveCommand()
        {
            int length, i;
            char[] info = new char[12];

            length = CloneAddin();
            if (length < 14)
            {
                return false;
            }

            for (i = 0; i < 12; i++)
            {
                int c;

                if ((c = ExtractAddin()) == -1)
                {
                    return false;
                }

                info[i] = (char)c;
            }
            string str = new string(info);
            if (str.IndexOf("Adobe") == -1)
            {
                return false;
            }

            // Stored here before ListMethod picks a transform, so this flag overrides ListMethod's
            // guess.
            wrapperAvailable = info[11];
            parentManager = true;

            for (i = 14; i < length; i++)
            {
                if (ExtractAddin() == -1)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Handles APP1. The whole segment is read first, so the stream is at the next marker
        /// however the inspection ends. The payload must start with "Exif" followed by a 16-bit
        /// zero, and the rest is handed to MenuItemEditor. If the first LoadAction entry's
        /// ExtractPciture map holds DiskCollection.keywordsHandle, its DeployContext is stored in
        /// messageCache.
        /// </summary>
        void IncreaseIcon()
        {
            var work_buf = new byte[64];

            // The length counts its own two bytes, so a negative remainder means a bad segment,
            // and it is skipped without reading more.
            int length = Mivoza.Pdf.Services.PdfNumberReader.ReadUShort(managerCount, work_buf) - 2;
            if (length < 0)
            {
                return;
            }

            byte[] data = new byte[length];
            managerCount.Read(data, 0, data.Length);

            var sub_stream = new System.IO.MemoryStream(data);

            sub_stream.Read(work_buf, 0, 4);
            if (work_buf[0] != 'E' || work_buf[1] != 'x' || work_buf[2] != 'i' || work_buf[3] != 'f')
            {
                return;
            }

            if (Mivoza.Pdf.Services.PdfNumberReader.ReadUShort(sub_stream, work_buf) != 0)
            {
                return;
            }

            long position = sub_stream.Position;

            // DeleteQueue receives the payload stream and the offset just after the Exif header.
            var pageReader = new MenuItemEditor();
            pageReader.DeleteQueue(sub_stream, position, false, false);

            FunctionInvoker function = null;

            if (pageReader.LoadAction[0].ExtractPciture.TryGetValue(DiskCollection.keywordsHandle, out function))
            {
                messageCache = (int)function.DeployContext;
            }
        }

        /// <summary>
        /// Reads up to the next marker and reports whether it is end-of-image (217, which is 0xD9).
        /// It runs after the last image row in the streaming path.
        /// </summary>
        bool DisableImage()
        {
            if (CopyOptions() != 217)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Finds the next marker code. Bytes other than 0xFF are skipped, runs of 0xFF are
        /// collapsed, and 0xFF 0x00 counts as data and is passed over. At end of stream it returns
        /// -1, because the read after -1 also yields -1 and the loop then breaks.
        /// </summary>
        int CopyOptions()
        {
            int b;

            while (true)
            {
                b = ExtractAddin();
                if (b != 255)
                {
                    if (b != -1)
                    {
                        continue;
                    }
                }

                do
                {
                    b = ExtractAddin();
                }
                while (b == 255);

                if (b != 0)
                {
                    break;
                }
            }

            return b;
        }

        /// <summary>
        /// Reads a big-endian 16-bit value, or returns -1 if either byte is missing. For example,
        /// bytes 0x01 0x2C give 300.
        /// </summary>
        int CloneAddin()
        {
            int c1 = ExtractAddin();
            if (c1 == -1)
            {
                return -1;
            }

            int c2 = ExtractAddin();
            if (c2 == -1)
            {
                return -1;
            }

            return (c1 << 8) + c2;
        }

        /// <summary>
        /// Returns the next byte as 0..255, or -1 at end of stream, as Stream.ReadByte does.
        /// </summary>
        int ExtractAddin()
        {
            return managerCount.ReadByte();
        }
    }
}

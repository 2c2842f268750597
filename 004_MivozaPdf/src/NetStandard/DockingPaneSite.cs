/*
 * Decodes JPEG image data, read byte by byte from one stream, into 8-bit samples with one value
 * per component per pixel. AttachDirectory parses header segments through CleanSymbol up to the
 * first scan header. A frame from FindAction whose first scan covers every component gets buffers
 * that ExtractCommand refills one MCU row at a time. Any other case decodes every scan into
 * whole-image coefficient buffers through FindVector, which CloneNode then turns into samples in
 * place. OpenMemory, AttachControl and ExtractTextFile hand out samples through one shared
 * component, column and row cursor. All bit, marker and segment reading goes through SaveMethod,
 * EnableComponent and QuoteStream on the same stream, so header parsing must come before any
 * sample read.
 */
using System.IO;

namespace Mivoza.Pdf.NetStandard
{
    internal class DockingPaneSite
    {
        /// <summary>
        /// Set to false by FindAction and to true by CleanSolution; when true, every scan is
        /// decoded into the whole-image buffers and blocks are refined through RebuildMenuItem
        /// rather than decoded once through RebuildAssistant.
        /// </summary>
        private bool handler;
        /// <summary>
        /// True when the scan header read by CopyMethod lists as many components as the frame;
        /// together with a false handler it selects the row-at-a-time path that fills messageMap
        /// instead of firstReason.
        /// </summary>
        private bool syncObjectLength;
        private const int idLength = 799;
        private const int parentLog = 4017;
        private const int optionsHeader = 3406;
        private const int fontPosition = 2276;
        private const int sessionCache = 1567;
        private const int previousWrapper = 3784;
        private const int handlerID = 5793;
        private const int filterID = 2896;
        private int fontInitialized;
        /// <summary>
        /// Image width in pixels from the frame header; it must be positive, and the read cursor
        /// wraps its column back to zero on reaching it.
        /// </summary>
        private int previousCancel;
        /// <summary>
        /// Image height in pixels; AttachDirectory may replace it with a caller-given row count,
        /// and the row cursor reaching it marks the end of the image for every reader.
        /// </summary>
        private int childLine;
        /// <summary>
        /// Number of components in the frame, 1 to 4 as checked by the frame-header readers; zero
        /// until a frame header has been read or after an invalid count.
        /// </summary>
        private int versionLength;
        /// <summary>
        /// Starts at 1 and is replaced only by AddControl with a value taken from parsed metadata;
        /// read through BatchBuildWindow.
        /// </summary>
        private int reason;
        /// <summary>
        /// MCU width in pixels, eight times the largest high-nibble sampling factor; uriCollection
        /// is the matching MCU height from the low-nibble factors. Both are computed in
        /// AttachDirectory.
        /// </summary>
        private int firstName;
        private int uriCollection;
        /// <summary>
        /// Per-component frame data: component id, the two sampling factors, the quantization table
        /// index, and a running DC predictor kept in containerAvailable.
        /// </summary>
        private IconService[] uri = new IconService[4];
        /// <summary>
        /// Width, and in nextAddress height, rounded up to whole MCUs; containerAvailable is also
        /// the row stride of every whole-image buffer and the length of every messageMap row.
        /// </summary>
        private int containerAvailable;
        private int nextAddress;
        /// <summary>
        /// Colour-transform flag: -1 means undecided, 0 leaves samples as decoded, and any other
        /// value makes ExtractCommand and CloneNode convert from YCbCr. NavigateConfig can set it
        /// from the stream before AttachDirectory picks a default.
        /// </summary>
        private int firstVersion;
        /// <summary>
        /// Parameters of the scan being decoded, filled by CopyMethod: which components it
        /// includes, their table indices, the first and last zigzag positions, and the refinement
        /// marker and bit shift.
        /// </summary>
        private DeploymentAttribute lastName = new DeploymentAttribute();
        /// <summary>
        /// Set by SplitComponent when its five-byte identifier matches; AttachDirectory uses it to
        /// choose the colour transform for three-component images.
        /// </summary>
        private bool keywordsPosition;
        /// <summary>
        /// Set by NavigateConfig once it has accepted its segment; exposed through RegisterGroup.
        /// </summary>
        private bool cancelLength;
        /// <summary>
        /// Restart interval in MCUs read by OpenPartition; zero turns off the restart-marker checks
        /// in ExtractCommand and FindVector.
        /// </summary>
        private int lastPath;
        /// <summary>
        /// address and lastData hold one past the highest DC and AC table index seen; messageHeader
        /// grows only when a quantization table arrives with an index equal to its current value.
        /// </summary>
        private int messageHeader;
        private int address;
        private int lastData;
        /// <summary>
        /// Read cursor: nextTimer is the component, nodeDisposed the column and variableHeader the
        /// row; variableHeader reaching childLine means no samples are left.
        /// </summary>
        private int nextTimer;
        private int nodeDisposed;
        private int variableHeader;
        /// <summary>
        /// Row within the current messageMap MCU row; reaching uriCollection makes the next read
        /// decode another MCU row.
        /// </summary>
        private int generatorInitialized;
        /// <summary>
        /// MCUs left before the next restart marker; reloaded from lastPath by ConnectDevice and
        /// decremented after each MCU.
        /// </summary>
        private int dataEnabled;
        /// <summary>
        /// Restart marker code expected next, cycling from 208 through 215 and back to 208.
        /// </summary>
        private int logLength;
        /// <summary>
        /// Blocks still inside an end-of-band run during progressive AC decoding; each block it
        /// covers only receives correction bits.
        /// </summary>
        private int lastContainer;
        /// <summary>
        /// Four quantization tables of 64 entries each, stored in natural row-major order by
        /// ReplaceComponent.
        /// </summary>
        private short[][] lockLength = new short[4][];
        /// <summary>
        /// Bit reader state: propStoreID holds the current data byte and categoryMap the count of
        /// its bits not yet consumed, read from the most significant bit down.
        /// </summary>
        private int propStoreID;
        private int categoryMap;
        /// <summary>
        /// DC Huffman tables, indexed by the high nibble of each scan component's table byte;
        /// pathAvailable holds the AC tables indexed by the low nibble.
        /// </summary>
        private AddinResolver[] propStoreHeader = new AddinResolver[4];
        private AddinResolver[] pathAvailable = new AddinResolver[4];
        /// <summary>
        /// Source of every encoded byte; header parsing and entropy decoding share its one
        /// position.
        /// </summary>
        private System.IO.Stream timerInitialized;
        /// <summary>
        /// Flag passed to AttachDirectory; ExtractTextFile uses it to read each pixel as four CMYK
        /// bytes and convert them to RGB.
        /// </summary>
        private bool lineDisposed;
        private const int parentGenerator = 91881;
        private const int nameList = -22553;
        private const int filterCollection = -46802;
        private const int filterInstance = 116130;
        /// <summary>
        /// Row buffers for the streaming path: per component, up to 32 rows (the largest MCU
        /// height, four times eight) of containerAvailable samples each.
        /// </summary>
        private int[][][] messageMap = new int[4][][];
        /// <summary>
        /// Whole-image buffers for the buffered path, one per component and containerAvailable by
        /// nextAddress ints; they first hold coefficients and are then overwritten with samples by
        /// CloneNode.
        /// </summary>
        private int[][] firstReason = new int[4][];
        /// <summary>
        /// Clamp table: index 256 + x yields 0 for x from -256 to -1, x itself for 0 to 255, and
        /// 255 for 256 to 511.
        /// </summary>
        private int[] versionToken = new int[768];
        /// <summary>
        /// Offset of the zero entry inside versionToken, which lets negative inputs down to -256
        /// stay inside the table.
        /// </summary>
        private const int parentSyncObject = 256;

        /// <summary>
        /// Stores the stream without reading from it, allocates the fixed-size table and buffer
        /// arrays, and fills the clamp table; nothing is decoded until AttachDirectory runs.
        /// </summary>
        internal DockingPaneSite(Stream handler)
        {
            this.timerInitialized = handler;
            // -1 lets AttachDirectory choose the colour transform unless a segment read from the
            // stream sets it first.
            this.firstVersion = -1;
            this.handler = this.syncObjectLength = false;
            this.previousCancel = this.childLine = 0;
            this.reason = 1;
            this.firstName = this.uriCollection = 0;
            this.versionLength = 0;

            this.nextTimer = 0;
            this.nodeDisposed = this.variableHeader = this.generatorInitialized = 0;

            // Each component gets 32 row slots so that any MCU height up to 32 fits; the rows
            // themselves are allocated later, once the padded width is known.
            this.messageMap[0] = new int[32][];
            this.messageMap[1] = new int[32][];
            this.messageMap[2] = new int[32][];
            this.messageMap[3] = new int[32][];

            this.lockLength[0] = new short[64];
            this.lockLength[1] = new short[64];
            this.lockLength[2] = new short[64];
            this.lockLength[3] = new short[64];

            this.propStoreHeader[0] = new AddinResolver();
            this.propStoreHeader[1] = new AddinResolver();
            this.propStoreHeader[2] = new AddinResolver();
            this.propStoreHeader[3] = new AddinResolver();

            this.pathAvailable[0] = new AddinResolver();
            this.pathAvailable[1] = new AddinResolver();
            this.pathAvailable[2] = new AddinResolver();
            this.pathAvailable[3] = new AddinResolver();

            for (int c = 0; c < 4; c++)
            {
                for (int d = 0; d < 32; d++)
                {
                    this.messageMap[c][d] = null;
                }
                this.firstReason[c] = null;
            }

            if (fontInitialized == 0)
            {
                // Entries 0 to 255 catch negative results from the colour conversion and the
                // inverse transform.
                for (int c = -256; c < 0; c++)
                {
                    versionToken[parentSyncObject + c] = 0;
                }

                for (int c = 0; c < parentSyncObject; c++)
                {
                    versionToken[parentSyncObject + c] = c;
                }

                // Entries 512 to 767 clamp results up to 511 to 255; for example x = 300 reads
                // index 556 and yields 255.
                for (int c = parentSyncObject; c < 512; c++)
                {
                    versionToken[parentSyncObject + c] = 0xFF;
                }

                fontInitialized = 1;
            }

        }

        /// <summary>
        /// Maps each zigzag position to its natural row-major index in an 8x8 block; position 2,
        /// for example, maps to 8, the first entry of the second row.
        /// </summary>
        private static int[] lockHandle = {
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
        /// Frame width in pixels, valid after AttachDirectory has read a frame header.
        /// </summary>
        internal int DisposeSymbol
        {
			get{
            return previousCancel;
        }
		}
        /// <summary>
        /// Image height, which may be the row count passed to AttachDirectory instead of the header
        /// value.
        /// </summary>
        internal int AllocateReference
        {
			get{
            return childLine;
        }
		}
        /// <summary>
        /// Components per pixel in the frame; AttachControl writes this many bytes for each pixel.
        /// </summary>
        internal int ExtractXmlFile
        {
			get{
            return versionLength;
        }
		}
        /// <summary>
        /// Value taken from the metadata segment parsed by AddControl, or 1 when none was found.
        /// </summary>
        internal int BatchBuildWindow
        {
			get{
            return reason;
        }
		}
        /// <summary>
        /// True once NavigateConfig has accepted a segment holding the identifier it searches for.
        /// </summary>
        internal bool RegisterGroup
        {
			get{
            return cancelLength;
        }
		}
        /// <summary>
        /// Parses headers up to the first scan and prepares decoding; returns false if the headers
        /// are incomplete or malformed, or if the padded image would not fit int range. The first
        /// argument selects CMYK output in ExtractTextFile, and a non-negative second argument
        /// replaces the frame height the readers use. On success the read cursor stands at the
        /// first sample.
        /// </summary>
        internal bool AttachDirectory(bool handler, int syncObjectLength)
        {
            this.lineDisposed = handler;
            // Resets per-image flags, counts and cursor so a second call starts from clean state;
            // firstVersion and the table contents are kept.
            this.handler = this.syncObjectLength = false;
            this.previousCancel = this.childLine = 0;
            this.versionLength = 0;
            this.messageHeader = 0;
            this.address = 0;
            this.lastData = 0;
            this.keywordsPosition = false;
            this.cancelLength = false;
            this.lastPath = 0;

            // CleanSymbol consumes segments until the first scan header; on failure the row cursor
            // is parked at the end so every reader returns -1 or does nothing.
            if (!CleanSymbol())
            {
                this.variableHeader = this.childLine;
                return false;
            }

            if (syncObjectLength >= 0)
            {
                this.childLine = syncObjectLength;
            }

            // A single-component image is decoded with 1x1 sampling whatever the header said, so
            // its MCU is one 8x8 block.
            if (versionLength == 1)
            {
                uri[0].syncObjectLength = uri[0].firstName = 1;
            }

            this.firstName = uri[0].syncObjectLength;
            this.uriCollection = uri[0].firstName;

            // MCU size comes from the largest sampling factors: with luma at 2x2 and both chroma
            // components at 1x1, firstName and uriCollection both become 16.
            for (int c = 1; c < versionLength; c++)
            {
                if (uri[c].syncObjectLength > firstName)
                {
                    firstName = uri[c].syncObjectLength;
                }
                if (uri[c].firstName > uriCollection)
                {
                    uriCollection = uri[c].firstName;
                }
            }

            firstName *= 0x8;
            uriCollection *= 0x8;

            // Picks a default colour transform only when no earlier segment set one: three
            // components convert unless no JFIF identifier was seen and the three component ids
            // equal one specific triple; any other component count converts nothing.
            if (firstVersion == -1)
            {
                if (versionLength == 0x3)
                {
                    if (keywordsPosition)
                        firstVersion = 0x1;
                    else if (uri[0].handler == 82 && uri[1].handler == 71 && uri[2].handler == 66)
                        firstVersion = 0x0;
                    else
                        firstVersion = 0x1;
                }
                else
                    firstVersion = 0x0;
            }

            // Progressive frames, and scans that do not cover every component, are decoded one
            // after another into the same per-component buffers before any sample is produced.
            if (this.handler || !this.syncObjectLength)
            {
                // Rounds up to whole MCUs: width 100 with a 16-pixel MCU gives (100 + 15) / 16 *
                // 16 = 112.
                containerAvailable = (previousCancel + firstName - 1) / firstName * firstName;
                nextAddress = (childLine + uriCollection - 1) / uriCollection * uriCollection;

                // The product is taken as long so that an oversized header is rejected instead of
                // wrapping the allocation size.
                if ((long)containerAvailable * nextAddress > int.MaxValue)
                {
                    return false;
                }

                for (int c = 0; c < versionLength; c++)
                {
                    // One int per padded pixel per component; the buffer first receives
                    // coefficients and later samples.
                    firstReason[c] = new int[containerAvailable * nextAddress];
                }

                // Each pass decodes one scan with fresh restart state, DC predictors and
                // end-of-band run; the loop ends when CleanSymbol returns false, whether at the
                // end marker or on a parse error, and the image is built from whatever was
                // decoded.
                do
                {
                    logLength = 0xD0;
                    ConnectDevice();
                    FindVector();
                } while (CleanSymbol());

                // Turns all stored coefficients into samples in place; the cursor is then reset to
                // the first pixel.
                this.CloneNode();

                nextTimer = 0;
                nodeDisposed = 0;
                variableHeader = 0;
            }
            else
            {
                // Only the padded width is needed here, because messageMap holds a single MCU row
                // at a time.
                containerAvailable = (this.previousCancel + this.firstName - 1) / this.firstName * this.firstName;

                for (int c = 0; c < versionLength; c++)
                {
                    for (int d = 0; d < uriCollection; d++)
                    {
                        // Allocates uriCollection rows per component, each the padded width long,
                        // enough for one MCU row.
                        this.messageMap[c][d] = new int[this.containerAvailable];
                    }
                }

                this.nextTimer = 0;
                this.nodeDisposed = 0;
                this.variableHeader = 0;
                // Setting the in-row index to the MCU height makes the first read call
                // ExtractCommand for the first MCU row.
                this.generatorInitialized = this.uriCollection;
                this.logLength = 208;

                this.ConnectDevice();
            }

            return true;
        }

        /// <summary>
        /// Drains the decoder into an output. With the second argument true the stream must be a
        /// PdfImageStream and every pixel is written as three bytes into its first strip; otherwise
        /// each image row is gathered into one buffer and written to the stream. Both paths call
        /// AttachControl once per pixel, so they expect the cursor at the first pixel, as
        /// AttachDirectory leaves it.
        /// </summary>
        internal void ExtractTextFile(System.IO.Stream handler, bool syncObjectLength)
        {
            // Bytes per pixel in the scratch buffer: four when CMYK output was requested for a
            // three-component image, else the component count.
            int numComps = (versionLength == 3 && lineDisposed) ? 4 : versionLength;

            if (syncObjectLength)
            {
                byte[] buf = new byte[numComps];
                // The strip receives three bytes per pixel, width times height pixels in all.
                byte[] strip = ((object)handler as Mivoza.Pdf.Core.PdfImageStream).Strips[0];

                if (lineDisposed)
                {
                    double r = 0, g = 0, b = 0;
                    double[] cmyk = new double[4];
                    byte R = 0, G = 0, B = 0;

                    // Each pixel's four bytes are scaled to 0..1 and converted to RGB by
                    // PdfColorUtility.
                    for (int c = 0; c < (previousCancel * childLine); c++)
                    {
                        this.AttachControl(buf, 0);
                        cmyk[0] = buf[0] / 255d;
                        cmyk[1] = buf[1] / 255d;
                        cmyk[2] = buf[2] / 255d;
                        cmyk[3] = buf[3] / 255d;

                        Mivoza.Pdf.Graphics.PdfColorUtility.ConvertCmykToRgb(cmyk, 0, ref r, ref g, ref b);

                        // Rounds to nearest: r = 0.5 gives 127.5 + 0.5 = 128.0, stored as 128.
                        R = (byte)((r * 255d) + .5d);
                        G = (byte)((g * 255d) + .5d);
                        B = (byte)((b * 255d) + .5d);

                        strip[(3 * c)] = R;
                        strip[(3 * c) + 1] = G;
                        strip[(3 * c) + 2] = B;
                    }
                }
                else
                {
                    // Without CMYK output only the first three bytes of each pixel are copied, so
                    // the strip always receives triples.
                    for (int c = 0; c < (previousCancel * childLine); c++)
                    {
                        this.AttachControl(buf, 0);
                        strip[(3 * c)] = buf[0];
                        strip[(3 * c) + 1] = buf[1];
                        strip[(3 * c) + 2] = buf[2];
                    }
                }
            }
            else
            {
                // One buffer holds a full row; each pixel's bytes land at numComps times its
                // column, and the whole buffer is written once per row.
                byte[] buf = new byte[numComps * previousCancel];

                for (int c = 0; c < childLine; c++)
                {
                    int offset = 0;

                    for (int d = 0; d < previousCancel; d++)
                    {
                        this.AttachControl(buf, offset);
                        offset += numComps;
                    }

                    handler.Write(buf, 0, buf.Length);
                }
            }
        }

        /// <summary>
        /// Drops references to both sets of sample buffers; reading again needs AttachDirectory to
        /// allocate new ones.
        /// </summary>
        internal void RegisterXmlFile()
        {
            for (int c = 0; c < 4; c++)
            {
                for (int d = 0; d < 32; d++)
                {
                    this.messageMap[c][d] = null;
                }

                this.firstReason[c] = null;
            }
        }

        /// <summary>
        /// Returns the next sample and advances the cursor, component first, then column, then row;
        /// returns -1 once all rows are read or when a further MCU row fails to decode. For three
        /// components the order is the three samples of pixel 0, then those of pixel 1, and so on.
        /// </summary>
        internal int OpenMemory()
        {
            int r;

            // Once the row cursor has passed the last row every call returns -1.
            if (variableHeader >= childLine)
            {
                return -1;
            }

            if (handler || !syncObjectLength)
            {
                // Whole-image buffers use the padded width as row stride, so pixel (x, y) sits at
                // y * containerAvailable + x.
                r = firstReason[nextTimer][variableHeader * containerAvailable + nodeDisposed];

                if (++nextTimer == versionLength)
                {
                    nextTimer = 0;
                    if (++nodeDisposed == previousCancel)
                    {
                        nodeDisposed = 0;
                        variableHeader++;
                    }
                }
            }
            else
            {
                // The current MCU row is used up: decode the next one, and on failure move the
                // cursor to the end so later calls return -1 at once.
                if (generatorInitialized >= uriCollection)
                {
                    if (!ExtractCommand())
                    {
                        variableHeader = childLine;
                        return -1;
                    }

                    this.nextTimer = 0;
                    this.nodeDisposed = 0;
                    this.generatorInitialized = 0;
                }

                // Streaming rows are indexed by the row inside the current MCU row, not by the
                // image row.
                r = this.messageMap[this.nextTimer][this.generatorInitialized][this.nodeDisposed];

                if (++nextTimer == versionLength)
                {
                    this.nextTimer = 0;
                    if (++this.nodeDisposed == this.previousCancel)
                    {
                        this.nodeDisposed = 0;
                        variableHeader++;
                        generatorInitialized++;
                        // After the last row the marker following the image data is read from the
                        // stream.
                        if (variableHeader == childLine)
                        {
                            bool ch = this.RebuildPciture();
                        }
                    }
                }
            }

            return r;
        }

        /// <summary>
        /// Copies all components of the next pixel into the array starting at the given offset and
        /// advances one pixel; does nothing after the last row. It shares the cursor with
        /// OpenMemory, so mixing the two keeps a single position.
        /// </summary>
        internal void AttachControl(byte[] handler, int syncObjectLength)
        {
            if (variableHeader >= childLine)
            {
                return;
            }

            if (this.handler || !this.syncObjectLength)
            {
                for (int c = 0; c < versionLength; c++)
                {
                    // The byte cast keeps values intact because every path stores samples already
                    // limited to 0..255.
                    handler[c + syncObjectLength] = (byte)this.firstReason[c][variableHeader * containerAvailable + nodeDisposed];
                }

                this.nextTimer = 0;

                if (++nodeDisposed == previousCancel)
                {
                    this.nodeDisposed = 0;
                    variableHeader++;
                }
            }
            else
            {
                if (generatorInitialized >= uriCollection)
                {
                    if (!ExtractCommand())
                    {
                        variableHeader = childLine;
                        return;
                    }

                    this.nextTimer = 0;
                    this.nodeDisposed = 0;
                    this.generatorInitialized = 0;
                }

                for (int c = 0; c < versionLength; c++)
                {
                    handler[c + syncObjectLength] = (byte)this.messageMap[c][generatorInitialized][nodeDisposed];
                }

                this.nextTimer = 0;

                if (++this.nodeDisposed == this.previousCancel)
                {
                    this.nodeDisposed = 0;
                    variableHeader++;
                    this.generatorInitialized++;
                    if (variableHeader == this.childLine)
                    {
                        bool ch = RebuildPciture();
                    }
                }
            }
        }

        /// <summary>
        /// Peeks at the sample under the cursor without advancing it; in the streaming path it may
        /// still decode the next MCU row, which moves the stream.
        /// </summary>
        private int ExtractRegistry()
        {
            if (this.variableHeader >= this.childLine)
            {
                return -1;
            }

            if (this.handler || !this.syncObjectLength)
            {
                return this.firstReason[this.nextTimer][variableHeader * containerAvailable + nodeDisposed];
            }

            if (generatorInitialized >= uriCollection)
            {
                if (!ExtractCommand())
                {
                    variableHeader = childLine;
                    return -1;
                }

                this.nextTimer = 0;
                this.nodeDisposed = 0;
                this.generatorInitialized = 0;
            }

            return messageMap[nextTimer][generatorInitialized][nodeDisposed];
        }

        /// <summary>
        /// Restart-state reset, used at the start of each scan and after each restart marker: drops
        /// leftover bits from the bit reader, reloads the MCU countdown, zeroes every DC predictor
        /// and ends any end-of-band run.
        /// </summary>
        private void ConnectDevice()
        {
            this.categoryMap = 0;
            this.dataEnabled = this.lastPath;

            for (int c = 0; c < versionLength; c++)
				this.uri[c].containerAvailable = 0;

            this.lastContainer = 0;
        }

        /// <summary>
        /// Decodes one MCU row of an interleaved sequential scan into messageMap, expanding
        /// subsampled components to full resolution and then applying the colour transform. It
        /// walks MCUs left to right until the width is covered; it returns false if a restart
        /// marker is out of sequence or a block fails to decode, leaving the row partly written.
        /// </summary>
        private bool ExtractCommand()
        {
            int[] rgiCoeff = new int[64];
            int[] rgiBlock = new int[64];
            int mcuCounter = 0;

            while (mcuCounter < this.previousCancel)
            {
                // When the restart interval is in use and its countdown has reached zero, the next
                // marker must be the expected restart code.
                if (this.lastPath > 0 && this.dataEnabled == 0)
                {
                    if (this.EnableComponent() != this.logLength)
                    {
                        return false;
                    }

                    // Advances the expected code: 215 + 1 = 216, and 216 & 0xD7 = 208, so the
                    // sequence wraps back to 208.
                    this.logLength = (this.logLength + 1) & 0xD7;

                    if (this.logLength == 216)
                    {
                        this.logLength = 208;
                    }

                    this.ConnectDevice();
                }


                // Every frame component is decoded in each MCU, in frame order, because this path
                // runs only when the scan covers all components.
                for (int c = 0; c < versionLength; c++)
                {
                    // blockCountY is how many pixels across one block of this component covers,
                    // blockCountX how many down; in a 16x16 MCU a 1x1 component gives 16 and 16,
                    // so each decoded sample repeats twice each way.
                    int compCountY = uri[c].syncObjectLength;
                    int compCountX = this.uri[c].firstName;
                    int blockCountY = firstName / compCountY;
                    int blockCountX = uriCollection / compCountX;
                    int qtMulIndex = blockCountY >> 3;
                    int qtMulIndex5 = blockCountX >> 3;

                    // j steps down the MCU in block heights and i across in block widths, so a 2x2
                    // component yields four blocks per MCU.
                    for (int j = 0; j < uriCollection; j += blockCountX)
					{
                        for (int i = 0; i < firstName; i += blockCountY)
						{
                            // The DC and AC tables come from the scan header's selectors for this
                            // component, and its DC predictor carries over between blocks through
                            // its own field.
                            if (!this.RebuildAssistant(this.propStoreHeader[this.lastName.firstName[c]], this.pathAvailable[this.lastName.uriCollection[c]], ref this.uri[c].containerAvailable, rgiCoeff))
                            {
                                return false;
                            }

                            short[] qTableBase = this.lockLength[this.uri[c].uriCollection];
                            PrintStub(qTableBase, rgiCoeff, rgiBlock);

                            // Full-resolution blocks copy 8x8 samples straight into eight rows of
                            // the MCU row buffer.
                            if (qtMulIndex == 1 && qtMulIndex5 == 1)
                            {
                                int offset = 0;
                                for (int k = 0; k < 8; k++)
								{
                                    int[] sBuffer = messageMap[c][j + k];
                                    sBuffer[mcuCounter + i] = rgiBlock[offset];
                                    sBuffer[mcuCounter + i + 1] = rgiBlock[offset + 1];
                                    sBuffer[mcuCounter + i + 2] = rgiBlock[offset + 2];
                                    sBuffer[mcuCounter + i + 3] = rgiBlock[offset + 3];
                                    sBuffer[mcuCounter + i + 4] = rgiBlock[offset + 4];
                                    sBuffer[mcuCounter + i + 5] = rgiBlock[offset + 5];
                                    sBuffer[mcuCounter + i + 6] = rgiBlock[offset + 6];
                                    sBuffer[mcuCounter + i + 7] = rgiBlock[offset + 7];
                                    offset += 8;
                                }
                            }
                            else if (qtMulIndex == 2 && qtMulIndex5 == 2)
                            {
                                int offset = 0;
                                for (int k = 0; k < 16; k += 2)
								{
                                    int[] out0 = messageMap[c][j + k], out1 = messageMap[c][j + k + 1];
                                    int d;
                                    out0[mcuCounter + i] = out0[mcuCounter + i + 1] = out1[mcuCounter + i] = out1[mcuCounter + i + 1] = d = rgiBlock[offset];
                                    out0[mcuCounter + i + 2] = out0[mcuCounter + i + 3] = out1[mcuCounter + i + 2] = out1[mcuCounter + i + 3] = d = rgiBlock[offset + 1];
                                    out0[mcuCounter + i + 4] = out0[mcuCounter + i + 5] = out1[mcuCounter + i + 4] = out1[mcuCounter + i + 5] = d = rgiBlock[offset + 2];
                                    out0[mcuCounter + i + 6] = out0[mcuCounter + i + 7] = out1[mcuCounter + i + 6] = out1[mcuCounter + i + 7] = d = rgiBlock[offset + 3];
                                    out0[mcuCounter + i + 8] = out0[mcuCounter + i + 9] = out1[mcuCounter + i + 8] = out1[mcuCounter + i + 9] = d = rgiBlock[offset + 4];
                                    out0[mcuCounter + i + 10] = out0[mcuCounter + i + 11] = out1[mcuCounter + i + 10] = out1[mcuCounter + i + 11] = d = rgiBlock[offset + 5];
                                    out0[mcuCounter + i + 12] = out0[mcuCounter + i + 13] = out1[mcuCounter + i + 12] = out1[mcuCounter + i + 13] = d = rgiBlock[offset + 6];
                                    out0[mcuCounter + i + 14] = out0[mcuCounter + i + 15] = out1[mcuCounter + i + 14] = out1[mcuCounter + i + 15] = d = rgiBlock[offset + 7];
                                    offset += 8;
                                }
                            }
                            else
                            {
                                // Other factor combinations repeat each sample qtMulIndex times
                                // across and qtMulIndex5 times down.
                                int offset = 0, y = 0;
                                for (int k = 0; k < 8; k++)
								{
                                    for (int l = 0; l < 8; l++)
									{
                                        for (int m = 0; m < qtMulIndex5; m++)
										{
                                            for (int n = 0; n < qtMulIndex; n++)
											{
                                                messageMap[c][j + y + m][mcuCounter + i + (l * qtMulIndex) + n] = rgiBlock[offset];
                                            }
                                        }
                                        offset++;
                                    }
                                    y += qtMulIndex5;
                                }
                            }
                        }
                    }
                }

                // One MCU done; counts down towards the next restart marker.
                this.dataEnabled--;


                if (firstVersion != 0)
                {
                    if (versionLength == 3)
                    {
                        for (int j = 0; j < uriCollection; j++)
                        {
                            for (int i = 0; i < firstName; i++)
                            {
                                // Fixed-point conversion with 16 fractional bits and rounding: for
                                // cR = 100, (91881 * 100 + 32768) >> 16 = 140 is added to Y, and
                                // the clamp table then limits the sum to 0..255.
                                int rY = messageMap[0][j][mcuCounter + i];
                                int cB = messageMap[1][j][mcuCounter + i] - 128;
                                int cR = messageMap[2][j][mcuCounter + i] - 128;


                                int x = rY + (((91881 /* 1.402 */ * cR + 32768) >> 16));
                                int y = rY + (((-22553 /* 0.34414 */ * cB) - (46802 /* 0.71414 */ * cR) + 32768) >> 16);
                                int z = rY + (((116130 /* 1.772 */ * cB) + 32768) >> 16);

                                messageMap[0][j][mcuCounter + i] = versionToken[256 + x];
                                messageMap[1][j][mcuCounter + i] = versionToken[256 + y];
                                messageMap[2][j][mcuCounter + i] = versionToken[256 + z];
                            }
                        }
                    }
                    else if (versionLength == 4)
                    {
                        for (int j = 0; j < uriCollection; j++)
						{
                            for (int i = 0; i < firstName; i++)
							{
                                int rY = messageMap[0][j][mcuCounter + i];
                                int cB = messageMap[1][j][mcuCounter + i] - 128;
                                int cR = messageMap[2][j][mcuCounter + i] - 128;

                                int x = (rY + ((91881 * cR + 32768) >> 16));
                                int y = (rY + (((-22553 * cB) - (46802 * cR) + 32768) >> 16));
                                int z = (rY + ((116130 * cB + 32768) >> 16));

                                // With four components the first three converted channels are
                                // inverted and the fourth is left as decoded.
                                messageMap[0][j][mcuCounter + i] = 255 - versionToken[256 + x];
                                messageMap[1][j][mcuCounter + i] = 255 - versionToken[256 + y];
                                messageMap[2][j][mcuCounter + i] = 255 - versionToken[256 + z];
                            }
                        }
                    }
                }

                // Moves on by one MCU width; the padded row width ensures the last MCU still fits
                // in each row.
                mcuCounter += firstName;
            }

            return true;
        }

        /// <summary>
        /// Decodes the blocks of one scan into the whole-image coefficient buffers. A
        /// single-component scan steps over that component's own blocks, a multi-component scan
        /// over whole MCUs. Each block is read out of firstReason, decoded or refined, and written
        /// back, so later scans build on earlier ones. Decoding stops silently at a bad restart
        /// marker or a block that fails.
        /// </summary>
        private void FindVector()
        {
            int[] rgiCoeff = new int[64];
            int compCountX, compCountY;

            // With one component the step is that component's block footprint, e.g. 16 by 16
            // pixels for a 1x1 component in a 16x16 MCU.
            if (lastName.syncObjectLength == 1)
            {
                int c;
                for (c = 0; c < versionLength; c++)
                {
                    if (lastName.handler[c])
                    {
                        break;
                    }
                }
                compCountX = this.firstName / this.uri[c].syncObjectLength;
                compCountY = this.uriCollection / uri[c].firstName;
            }
            else
            {
                compCountX = this.firstName;
                compCountY = this.uriCollection;
            }

            for (int j = 0; j < this.childLine; j += compCountY)
            {
                for (int i = 0; i < this.previousCancel; i += compCountX)
                {
                    // Same restart-marker check as in ExtractCommand; a mismatch abandons the rest
                    // of this scan.
                    if (lastPath > 0 && dataEnabled == 0)
                    {
                        if (EnableComponent() != logLength)
                        {
                            return;
                        }

                        this.logLength = (this.logLength + 1) & 0xD7;

                        if (this.logLength == 216)
                        {
                            this.logLength = 208;
                        }

                        this.ConnectDevice();
                    }

                    for (int c = 0; c < versionLength; c++)
					{
                        if (this.lastName.handler[c])
						{
                            int compSampY = this.uri[c].syncObjectLength;
                            int compSampX = this.uri[c].firstName;
                            int blockCountY = this.firstName / compSampY;
                            int blockCountX = this.uriCollection / compSampX;
                            // Only the vertical factor is needed here, to space the eight
                            // coefficient rows.
                            int qtMulIndex5 = blockCountX / 8;

                            for (int n = 0; n < compCountY; n += blockCountX)
							{
                                for (int m = 0; m < compCountX; m += blockCountY)
								{
                                    int[] buf = this.firstReason[c];
                                    // A block's coefficients sit as eight rows of eight at its
                                    // top-left pixel, with rows spaced by the vertical expansion
                                    // factor times the stride; CloneNode reads the same layout, so
                                    // both must change together.
                                    int index = ((j + n) * this.containerAvailable) + i + m;
                                    int offset = 0;
                                    for (int k = 0; k < 8; k++)
									{
                                        rgiCoeff[offset] = buf[index];
                                        rgiCoeff[offset + 1] = buf[index + 1];
                                        rgiCoeff[offset + 2] = buf[index + 2];
                                        rgiCoeff[offset + 3] = buf[index + 3];
                                        rgiCoeff[offset + 4] = buf[index + 4];
                                        rgiCoeff[offset + 5] = buf[index + 5];
                                        rgiCoeff[offset + 6] = buf[index + 6];
                                        rgiCoeff[offset + 7] = buf[index + 7];
                                        index += this.containerAvailable * qtMulIndex5;
                                        offset += 8;
                                    }

                                    // Frames from CleanSolution refine coefficients across scans;
                                    // otherwise the block is decoded once, from scratch.
                                    if (this.handler)
									{
                                        if (!this.RebuildMenuItem(this.propStoreHeader[this.lastName.firstName[c]], this.pathAvailable[this.lastName.uriCollection[c]], ref this.uri[c].containerAvailable, rgiCoeff))
										{
                                            return;
                                        }
                                    }
                                    else
									{
                                        if (!this.RebuildAssistant(this.propStoreHeader[lastName.firstName[c]], this.pathAvailable[lastName.uriCollection[c]], ref this.uri[c].containerAvailable, rgiCoeff))
										{
                                            return;
                                        }
                                    }

                                    buf = this.firstReason[c];
                                    index = ((j + n) * this.containerAvailable) + i + m;
                                    offset = 0;
                                    for (int k = 0; k < 8; k++)
									{
                                        buf[index] = rgiCoeff[offset];
                                        buf[index + 1] = rgiCoeff[offset + 1];
                                        buf[index + 2] = rgiCoeff[offset + 2];
                                        buf[index + 3] = rgiCoeff[offset + 3];
                                        buf[index + 4] = rgiCoeff[offset + 4];
                                        buf[index + 5] = rgiCoeff[offset + 5];
                                        buf[index + 6] = rgiCoeff[offset + 6];
                                        buf[index + 7] = rgiCoeff[offset + 7];
                                        index += this.containerAvailable * qtMulIndex5;
                                        offset += 8;
                                    }
                                }
                            }
                        }
                    }

                    this.dataEnabled--;
                }
            }
        }

        /// <summary>
        /// Decodes one sequential Huffman-coded block into componentCode in natural order: the DC
        /// difference is added to the predictor passed by reference, all AC entries are cleared,
        /// then run/size symbols place each AC value. Returns false at end of data or on an
        /// unmatched code, signalled by the 9999 result of OpenSelection and DeployFunction.
        /// </summary>
        private bool RebuildAssistant(AddinResolver handler, AddinResolver syncObjectLength, ref int firstName, int[] componentCode)
        {
            int value = this.OpenSelection(handler);
            if (value == 9999)
            {
                return false;
            }

            int value2;
            if (value > 0)
            {
                value2 = this.DeployFunction(value);
                if (value2 == 9999)
                {
                    return false;
                }
            }
            else
            {
                value2 = 0;
            }

            // The predictor keeps the running DC value for this component, so the stored value is
            // absolute: a previous 50 plus a difference of -5 stores 45 in both.
            componentCode[0] = firstName = firstName + value2;

            for (int c = 1; c < 64; c++)
            {
                componentCode[c] = 0;
            }

            for (int c = 1; c < 64;)
            {
                // Symbol 240 stands for sixteen zeros; up to three of them are gathered before the
                // next symbol is read.
                int nRunLength = 0;
                int rs = this.OpenSelection(syncObjectLength);
                while (rs == 240 && nRunLength < 48)
                {
                    nRunLength += 16;
                    rs = this.OpenSelection(syncObjectLength);
                }

                if (rs == 9999)
                {
                    return false;
                }

                // Symbol 0 ends the block; the remaining coefficients stay zero.
                if (rs == 0)
                {
                    break;
                }

                // High nibble is a zero run and low nibble the bit size of the value: 0x23 skips
                // two positions and then reads a 3-bit value.
                nRunLength += rs >> 4 & 0xF;
                value = rs & 0xF;

                value2 = this.DeployFunction(value);
                if (value2 == 9999)
                {
                    return false;
                }

                c += nRunLength;
                // Positions past 63 are dropped, keeping writes inside the block.
                if (c < 64)
                {
                    int o = lockHandle[c++];
                    componentCode[o] = value2;
                }
            }

            return true;
        }

        /// <summary>
        /// Decodes or refines one block in a progressive scan, working only on zigzag positions
        /// from lastName.containerAvailable to lastName.nextAddress and shifting values left by
        /// lastName.lastName. Zero in lastName.uri marks a first pass; otherwise the scan adds
        /// single correction bits. End-of-band runs carry over between blocks in lastContainer.
        /// Returns false when the bit reader runs out or a code does not match.
        /// </summary>
        private bool RebuildMenuItem(AddinResolver handler, AddinResolver syncObjectLength, ref int firstName, int[] componentCode)
        {
            int l = this.lastName.containerAvailable;

            if (l == 0)
            {
                // A first DC pass decodes a difference as RebuildAssistant does and stores the
                // shifted absolute value; a DC refinement pass adds one bit at the current shift.
                if (this.lastName.uri == 0)
                {
                    int value = this.OpenSelection(handler);
                    if (value == 9999)
                    {
                        return false;
                    }

                    int value2;
                    if (value > 0)
                    {
                        value2 = this.DeployFunction(value);
                        if (value2 == 9999)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        value2 = 0;
                    }

                    // The predictor-updated value is shifted by the scan's bit shift and added to
                    // what the buffer already held.
                    componentCode[0] += (firstName = firstName + value2) << this.lastName.lastName;
                }
				else
				{
                    int x = this.SaveMethod();
                    if (x == -1)
                    {
                        return false;
                    }

                    // Refinement adds the read bit at the current shift: a bit of 1 with shift 2
                    // adds 4.
                    componentCode[0] += x << this.lastName.lastName;
                }

                l++;
            }

            // A scan whose band ends at position zero carries only DC data, so the block is
            // complete.
            if (this.lastName.nextAddress == 0)
            {
                return true;
            }

            // Inside an end-of-band run this block gets no new coefficients; each nonzero position
            // in the band takes one correction bit, then the run shrinks by one.
            if (this.lastContainer > 0)
            {
                while (l <= lastName.nextAddress)
                {
                    int o = lockHandle[l++];
                    if (componentCode[o] != 0)
					{
                        int x = SaveMethod();

                        if (x == -1)
						{
                            return false;
                        }

                        if (x != 0)
						{
                            componentCode[o] += 1 << lastName.lastName;
                        }
                    }
                }

                this.lastContainer--;

                return true;
            }

            while (l <= this.lastName.nextAddress)
            {
                int value = this.OpenSelection(syncObjectLength);

                if (value == 9999)
                {
                    return false;
                }

                // Symbol 240 skips sixteen zero-valued positions; nonzero positions passed on the
                // way receive correction bits and do not count towards the sixteen.
                if (value == 0xF0)
                {
                    for (int i = 0; i < 16;)
					{
                        int o = lockHandle[l++ % lockHandle.Length];

                        if (componentCode[o] == 0)
						{
                            i++;
                        }
						else
                        {
                            int x = this.SaveMethod();

                            if (x == -1)
							{
                                return false;
                            }

                            if (x != 0)
							{
                                componentCode[o] += 1 << lastName.lastName;
                            }
                        }
                    }
                }
				else
				{
                    int x;
                    // A zero low nibble starts an end-of-band run of 2^r plus r further bits: for
                    // r = 2 and bits 1, 0 the run is 4 + 2 = 6 blocks including this one, so five
                    // remain afterwards.
                    if ((value & 0xF) == 0)
					{
                        int o = value >> 4;
                        this.lastContainer = 0;

                        for (int i = 0; i < o; i++)
						{
                            x = this.SaveMethod();

                            if (x == -1)
							{
                                return false;
                            }

                            this.lastContainer = this.lastContainer << 1 | x;
                        }

                        this.lastContainer += 1 << o;

                        while (l <= this.lastName.nextAddress)
                        {
                            o = lockHandle[l++];
                            if (componentCode[o] != 0)
							{
                                x = SaveMethod();

                                if (x == -1)
								{
                                    return false;
                                }

                                if (x != 0)
								{
                                    componentCode[o] += 1 << lastName.lastName;
                                }
                            }
                        }

                        // The current block is the first of the run, hence the decrement before
                        // the next block.
                        this.lastContainer--;
						
						break;
                    }
					else
					{
                        // Otherwise the high nibble counts zero-valued positions to pass and the
                        // low nibble sizes the new value; the loop passes n zero positions,
                        // refining nonzero ones on the way, and lands on the next zero position.
                        int n = value >> 4 & 0xF;
                        int r = value & 0xF;
                        int p = this.DeployFunction(r);

                        if (p == 9999)
						{
                            return false;
                        }

                        int i = 0;
                        int o;

                        do
                        {
                            // The modulo keeps the zigzag index inside the 64-entry table.
                            o = lockHandle[l++ % lockHandle.Length];

                            while (componentCode[o] != 0)
                            {
                                x = SaveMethod();
                                if (x == -1)
								{
                                    return false;
                                }

                                if (x != 0)
								{
                                    componentCode[o] += 1 << lastName.lastName;
                                }
                                o = lockHandle[l++ % lockHandle.Length];
                            }

                            i++;
                        } while (i <= n);

                        // The landing position receives the new value already shifted into place.
                        componentCode[o] = p << this.lastName.lastName;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Converts the whole-image coefficient buffers into samples in place once all scans are
        /// decoded. For each MCU and each block it copies the 64 coefficients out, runs PrintStub,
        /// and writes samples back over the block's pixel area, repeating them for subsampled
        /// components, then applies the colour transform to that MCU. Each block is read out before
        /// it is written, and blocks cover disjoint areas, so no unread coefficient is overwritten.
        /// </summary>
        private void CloneNode()
        {
            int[] rgiCoeff = new int[64];
            int[] rgiBlock = new int[64];

            // Walks the padded image MCU by MCU; the colour transform for each MCU runs only after
            // all its components hold samples.
            for (int j = 0; j < nextAddress; j += uriCollection)
            {
                for (int i = 0; i < containerAvailable; i += firstName)
                {
                    for (int c = 0; c < versionLength; c++)
                    {
                        short[] qTableBase = this.lockLength[uri[c].uriCollection];
                        int compCountY = uri[c].syncObjectLength;
                        int compCountX = uri[c].firstName;
                        int blockCountY = firstName / compCountY;
                        int blockCountX = uriCollection / compCountX;
                        // Horizontal (qtMulIndex) and vertical (qtMulIndex5) expansion factors;
                        // both are 1 for a component at the largest sampling factors.
                        int qtMulIndex = blockCountY / 8;
                        int qtMulIndex5 = blockCountX / 8;

                        for (int n = 0; n < uriCollection; n += blockCountX)
						{
                            for (int m = 0; m < firstName; m += blockCountY)
							{
                                int[] buf = firstReason[c];
                                int index = ((j + n) * containerAvailable) + i + m;
                                int offset = 0;
                                for (int k = 0; k < 8; k++)
								{
                                    rgiCoeff[offset] = buf[index];
                                    rgiCoeff[offset + 1] = buf[index + 1];
                                    rgiCoeff[offset + 2] = buf[index + 2];
                                    rgiCoeff[offset + 3] = buf[index + 3];
                                    rgiCoeff[offset + 4] = buf[index + 4];
                                    rgiCoeff[offset + 5] = buf[index + 5];
                                    rgiCoeff[offset + 6] = buf[index + 6];
                                    rgiCoeff[offset + 7] = buf[index + 7];

                                    // Same eight-row coefficient layout that FindVector writes.
                                    index += containerAvailable * qtMulIndex5;
                                    offset += 8;
                                }

                                PrintStub(qTableBase, rgiCoeff, rgiBlock);
                                buf = firstReason[c];
                                index = ((j + n) * containerAvailable) + i + m;

                                if (qtMulIndex == 1 && qtMulIndex5 == 1)
								{
                                    offset = 0;
                                    for (int k = 0; k < 8; k++)
									{
                                        buf[index] = rgiBlock[offset] & 0xFF;
                                        buf[index + 1] = rgiBlock[offset + 1] & 0xFF;
                                        buf[index + 2] = rgiBlock[offset + 2] & 0xFF;
                                        buf[index + 3] = rgiBlock[offset + 3] & 0xFF;
                                        buf[index + 4] = rgiBlock[offset + 4] & 0xFF;
                                        buf[index + 5] = rgiBlock[offset + 5] & 0xFF;
                                        buf[index + 6] = rgiBlock[offset + 6] & 0xFF;
                                        buf[index + 7] = rgiBlock[offset + 7] & 0xFF;

                                        index += containerAvailable;
                                        offset += 8;
                                    }
                                }
                                else if (qtMulIndex == 2 && qtMulIndex5 == 2)
                                {
                                    // tindex points at the row below, so each sample fills a 2x2
                                    // square.
                                    int tindex = index + containerAvailable;
                                    offset = 0;

                                    for (int k = 0; k < 16; k += 2)
                                    {
                                        buf[index] = buf[index + 1] = buf[tindex] = buf[tindex + 1] = rgiBlock[offset] & 0xFF;
                                        buf[index + 2] = buf[index + 3] = buf[tindex + 2] = buf[tindex + 3] = rgiBlock[offset + 1] & 0xFF;
                                        buf[index + 4] = buf[index + 5] = buf[tindex + 4] = buf[tindex + 5] = rgiBlock[offset + 2] & 0xFF;
                                        buf[index + 6] = buf[index + 7] = buf[tindex + 6] = buf[tindex + 7] = rgiBlock[offset + 3] & 0xFF;
                                        buf[index + 8] = buf[index + 9] = buf[tindex + 8] = buf[tindex + 9] = rgiBlock[offset + 4] & 0xFF;
                                        buf[index + 10] = buf[index + 11] = buf[tindex + 10] = buf[tindex + 11] = rgiBlock[offset + 5] & 0xFF;
                                        buf[index + 12] = buf[index + 13] = buf[tindex + 12] = buf[tindex + 13] = rgiBlock[offset + 6] & 0xFF;
                                        buf[index + 14] = buf[index + 15] = buf[tindex + 14] = buf[tindex + 15] = rgiBlock[offset + 7] & 0xFF;

                                        index += containerAvailable * 2;
                                        tindex += containerAvailable * 2;
                                        offset += 8;
                                    }
                                }
                                else
                                {
                                    offset = 0;

                                    for (int k = 0; k < 8; k++)
                                    {
                                        int cyOffset = 0;
                                        int cindex;

                                        for (int l = 0; l < 8; l++)
                                        {
                                            cindex = index + cyOffset;
                                            for (int o = 0; o < qtMulIndex5; o++)
                                            {
                                                for (int p = 0; p < qtMulIndex; p++)
                                                {
                                                    buf[cindex + p] = rgiBlock[offset] & 0xFF;
                                                }
                                                cindex += containerAvailable;
                                            }
                                            offset++;
                                            cyOffset += qtMulIndex;
                                        }
                                        index += containerAvailable * qtMulIndex5;
                                    }
                                }
                            }
                        }
                    }


                    // Uses the same fixed-point formulas and clamp table as ExtractCommand,
                    // applied to each row of this MCU through the buffer stride.
                    if (firstVersion != 0)
                    {
                        if (versionLength == 3)
                        {
                            for (int n = 0; n < uriCollection; n++)
                            {
                                int[] c1buf = this.firstReason[0];
                                int index1 = ((j + n) * containerAvailable) + i;
                                int[] c2buf = this.firstReason[1];
                                int index2 = ((j + n) * containerAvailable) + i;
                                int[] c3buf = this.firstReason[2];
                                int index3 = ((j + n) * containerAvailable) + i;

                                for (int k = 0; k < firstName; k++)
                                {
                                    int rY = c1buf[index1];
                                    int cB = c2buf[index2] - 128;
                                    int cR = c3buf[index3] - 128;

                                    int x = rY + (((91881 /* 1.402 */ * cR + 32768) >> 16));
                                    int y = rY + ((-(22553 /* 0.34414 */ * cB) - (46802 /* 0.71414 */ * cR) + 32768) >> 16);
                                    int z = rY + (((116130 /* 1.772 */ * cB) + 32768) >> 16);

                                    c1buf[index1++] = versionToken[256 + x];
                                    c2buf[index2++] = versionToken[256 + y];
                                    c3buf[index3++] = versionToken[256 + z];
                                }
                            }
                        }
                        else if (versionLength == 4)
						{
                            for (int n = 0; n < uriCollection; n++)
							{
                                int[] c1buf = this.firstReason[0];
                                int index1 = ((j + n) * containerAvailable) + i;
                                int[] c2buf = this.firstReason[1];
                                int index2 = ((j + n) * containerAvailable) + i;
                                int[] c3buf = this.firstReason[2];
                                int index3 = ((j + n) * containerAvailable) + i;

                                for (int k = 0; k < firstName; k++)
								{
                                    int rY = c1buf[index1];
                                    int cB = c2buf[index2] - 128;
                                    int cR = c3buf[index3] - 128;

                                    int x = (rY + ((91881 * cR + 32768) >> 16));
                                    int y = (rY + (((-22553 * cB) - (46802 * cR) + 32768) >> 16));
                                    int z = (rY + ((116130 * cB + 32768) >> 16));

                                    c1buf[index1++] = 255 - versionToken[256 + x];
                                    c2buf[index2++] = 255 - versionToken[256 + y];
                                    c3buf[index3++] = 255 - versionToken[256 + z];
                                }
                            }
						}
                    }
                }
            }
        }

        /// <summary>
        /// Dequantizes a block with the given table, then runs a two-pass fixed-point inverse DCT,
        /// rows first and columns second, and writes level-shifted samples limited to 0..255 into
        /// the third array. The coefficient array is changed in place.
        /// </summary>
        private void PrintStub(short[] handler, int[] syncObjectLength, int[] firstName)
        {
            for (int c = 0; c < 64; c++)
            {
                syncObjectLength[c] *= handler[c];
            }

            for (int c = 0; c < 64; c += 8)
            {
                // A row whose only nonzero entry is the first has a flat result, so one scaled
                // value fills it: an input of 8 gives (5793 * 8 + 512) >> 10 = 45.
                if (syncObjectLength[c + 1] == 0 && syncObjectLength[c + 2] == 0 && syncObjectLength[c + 3] == 0 && syncObjectLength[c + 4] == 0 && syncObjectLength[c + 5] == 0 && syncObjectLength[c + 6] == 0 && syncObjectLength[c + 7] == 0)
                {
                    int dcVal = (handlerID * syncObjectLength[c] + 512) >> 10;

                    syncObjectLength[c] = dcVal;
                    syncObjectLength[c + 1] = dcVal;
                    syncObjectLength[c + 2] = dcVal;
                    syncObjectLength[c + 3] = dcVal;
                    syncObjectLength[c + 4] = dcVal;
                    syncObjectLength[c + 5] = dcVal;
                    syncObjectLength[c + 6] = dcVal;
                    syncObjectLength[c + 7] = dcVal;
                }
                else
                {
                    // General row case: butterfly stages combine pairs with rounding, and the
                    // rotations multiply by the constant pairs with 8- or 12-bit fixed point.
                    int num1 = (handlerID * syncObjectLength[c] + 128) >> 8;
                    int num2 = (handlerID * syncObjectLength[c + 4] + 128) >> 8;
                    int num3 = syncObjectLength[c + 2];
                    int firstName3 = syncObjectLength[c + 6];
                    int num4 = (filterID * (syncObjectLength[c + 1] - syncObjectLength[c + 7]) + 128) >> 8;
                    int num5 = (filterID * (syncObjectLength[c + 1] + syncObjectLength[c + 7]) + 128) >> 8;
                    int num6 = syncObjectLength[c + 3] << 4;
                    int num7 = syncObjectLength[c + 5] << 4;

                    int num8 = (num1 - num2 + 1) >> 1;
                    num1 = (num1 + num2 + 1) >> 1;
                    num2 = num8;
                    num8 = (num3 * previousWrapper + firstName3 * sessionCache + 128) >> 8;
                    num3 = (num3 * sessionCache - firstName3 * previousWrapper + 128) >> 8;
                    firstName3 = num8;
                    num8 = (num4 - num7 + 1) >> 1;
                    num4 = (num4 + num7 + 1) >> 1;
                    num7 = num8;
                    num8 = (num5 + num6 + 1) >> 1;
                    num6 = (num5 - num6 + 1) >> 1;
                    num5 = num8;
                    num8 = (num1 - firstName3 + 1) >> 1;
                    num1 = (num1 + firstName3 + 1) >> 1;
                    firstName3 = num8;
                    num8 = (num2 - num3 + 1) >> 1;
                    num2 = (num2 + num3 + 1) >> 1;
                    num3 = num8;
                    num8 = (num4 * fontPosition + num5 * optionsHeader + 2048) >> 12;
                    num4 = (num4 * optionsHeader - num5 * fontPosition + 2048) >> 12;
                    num5 = num8;
                    num8 = (num6 * idLength + num7 * parentLog + 2048) >> 12;
                    num6 = (num6 * parentLog - num7 * idLength + 2048) >> 12;
                    num7 = num8;
                    syncObjectLength[c] = num1 + num5;
                    syncObjectLength[c + 7] = num1 - num5;
                    syncObjectLength[c + 1] = num2 + num7;
                    syncObjectLength[c + 6] = num2 - num7;
                    syncObjectLength[c + 2] = num3 + num6;
                    syncObjectLength[c + 5] = num3 - num6;
                    syncObjectLength[c + 3] = firstName3 + num4;
                    syncObjectLength[c + 4] = firstName3 - num4;
                }
            }
            // Column pass with the same structure; continuing the example, a column holding only
            // 45 gives (5793 * 45 + 8192) >> 14 = 16 in every entry.
            for (int c = 0; c < 8; c++)
            {
                if (syncObjectLength[c + 8] == 0 && syncObjectLength[c + 16] == 0 && syncObjectLength[c + 24] == 0 && syncObjectLength[c + 32] == 0 && syncObjectLength[c + 40] == 0 && syncObjectLength[c + 48] == 0 && syncObjectLength[c + 56] == 0)
                {

                    int dcVal = (handlerID * syncObjectLength[c] + 8192) >> 14;

                    syncObjectLength[c] = dcVal;
                    syncObjectLength[c + 8] = dcVal;
                    syncObjectLength[c + 16] = dcVal;
                    syncObjectLength[c + 24] = dcVal;
                    syncObjectLength[c + 32] = dcVal;
                    syncObjectLength[c + 40] = dcVal;
                    syncObjectLength[c + 48] = dcVal;
                    syncObjectLength[c + 56] = dcVal;
                }
                else
                {
                    int num1 = (handlerID * syncObjectLength[c] + 2048) >> 12;
                    int num2 = (handlerID * syncObjectLength[c + 32] + 2048) >> 12;
                    int num3 = syncObjectLength[c + 16];
                    int firstName3 = syncObjectLength[c + 48];
                    int num4 = (filterID * (syncObjectLength[c + 8] - syncObjectLength[c + 56]) + 2048) >> 12;
                    int num5 = (filterID * (syncObjectLength[c + 8] + syncObjectLength[c + 56]) + 2048) >> 12;
                    int num6 = syncObjectLength[c + 24];
                    int num7 = syncObjectLength[c + 40];

                    int num8 = (num1 - num2 + 1) >> 1;
                    num1 = (num1 + num2 + 1) >> 1;
                    num2 = num8;
                    num8 = (num3 * previousWrapper + firstName3 * sessionCache + 2048) >> 12;
                    num3 = (num3 * sessionCache - firstName3 * previousWrapper + 2048) >> 12;
                    firstName3 = num8;
                    num8 = (num4 - num7 + 1) >> 1;
                    num4 = (num4 + num7 + 1) >> 1;
                    num7 = num8;
                    num8 = (num5 + num6 + 1) >> 1;
                    num6 = (num5 - num6 + 1) >> 1;
                    num5 = num8;
                    num8 = (num1 - firstName3 + 1) >> 1;
                    num1 = (num1 + firstName3 + 1) >> 1;
                    firstName3 = num8;
                    num8 = (num2 - num3 + 1) >> 1;
                    num2 = (num2 + num3 + 1) >> 1;
                    num3 = num8;
                    num8 = (num4 * fontPosition + num5 * optionsHeader + 2048) >> 12;
                    num4 = (num4 * optionsHeader - num5 * fontPosition + 2048) >> 12;
                    num5 = num8;
                    num8 = (num6 * idLength + num7 * parentLog + 2048) >> 12;
                    num6 = (num6 * parentLog - num7 * idLength + 2048) >> 12;
                    num7 = num8;
                    syncObjectLength[c] = num1 + num5;
                    syncObjectLength[c + 56] = num1 - num5;
                    syncObjectLength[c + 8] = num2 + num7;
                    syncObjectLength[c + 48] = num2 - num7;
                    syncObjectLength[c + 16] = num3 + num6;
                    syncObjectLength[c + 40] = num3 - num6;
                    syncObjectLength[c + 24] = firstName3 + num4;
                    syncObjectLength[c + 32] = firstName3 - num4;
                }
            }

            for (int c = 0; c < 64; c++)
            {
                // Final scaling divides by 16 with rounding, and the 384 offset adds 128 before
                // the clamp: the 16 from the example reads index 385 and gives 129. Indexes
                // outside the table leave that output entry unchanged.
                int j = 384 + ((syncObjectLength[c] + 8) >> 4);
                if (j >= 0 && j < versionToken.Length)
                {
                    firstName[c] = versionToken[j];
                }
            }
        }

        /// <summary>
        /// Decodes one Huffman symbol bit by bit: after each bit it checks whether the code so far
        /// falls among the codes of that length and, if so, returns the symbol at the table's
        /// offset plus the code's position. With the table traced at ReplaceTemplate, bits 1, 0, 1
        /// give code 5 at length 3, the fourth symbol of that length. Returns 9999 at end of data
        /// or with no match within 16 bits.
        /// </summary>
        private int OpenSelection(AddinResolver handler)
        {
            short val = 0;
            int handlerIndex = 0;
            short tmp;

            do
            {
                int readRes;

                if ((readRes = this.SaveMethod()) == -1)
                {
                    return 9999;
                }

                val = (short)(val << 1);
                val |= (short)readRes;
                ++handlerIndex;

                if (val - handler.syncObjectLength[handlerIndex] < handler.firstName[handlerIndex])
                {
                    tmp = (short)(val - handler.syncObjectLength[handlerIndex]);
                    return handler.uriCollection[handler.handler[handlerIndex] + tmp];
                }

            } while (handlerIndex < 16);

            return 9999;
        }

        /// <summary>
        /// Reads the given number of bits as an unsigned value and maps it to a signed one, values
        /// below half the range being negative: with 3 bits, 010 = 2 is below 4 and becomes 2 - 7 =
        /// -5, while 101 = 5 stays 5. For zero bits C# masks the shift count -1 to 31, the test
        /// fails and 0 is returned.
        /// </summary>
        private int DeployFunction(int handler)
        {
            int i = 0;
            for (int c = 0; c < handler; c++)
            {
                int readRes;

                if ((readRes = this.SaveMethod()) == -1)
                {
                    return 9999;
                }

                i = (i << 1) + readRes;
            }

            if (i < 1 << (handler - 1))
            {
                i -= (1 << handler) - 1;
            }

            return i;
        }

        /// <summary>
        /// Returns the next entropy-coded bit, most significant first, or -1 at end of data or on
        /// reaching a marker. A 0xFF byte counts as data only when followed, after any further 0xFF
        /// fill, by a zero.
        /// </summary>
        private int SaveMethod()
        {
            if (categoryMap == 0)
            {
                int readValue;
                if ((readValue = this.QuoteStream()) == -1)
                {
                    return -1;
                }

                if (readValue == 0xFF)
                {
                    int markerValue;
                    do
                    {
                        markerValue = this.QuoteStream();
                    } while (markerValue == 0xFF);

                    if (markerValue != 0)
                    {
                        return -1;
                    }
                }

                // A stuffed FF 00 pair leaves readValue at 0xFF, so the data byte is kept and the
                // zero is discarded.
                this.propStoreID = readValue;
                this.categoryMap = 8;
            }

            // categoryMap counts down from 8: with byte 0xA0 the first two calls return 1 and then
            // 0.
            int val = (this.propStoreID >> (this.categoryMap - 1)) & 1;
            this.categoryMap--;
            return val;
        }

        /// <summary>
        /// Reads markers and their segments until a scan header, returning true once that header is
        /// parsed; returns false at marker 217, at end of data, on an unknown marker below 224, or
        /// when a segment reader fails. Frame, table and restart-interval segments update decoder
        /// state, and other segments at 224 and above are skipped by length.
        /// </summary>
        internal bool CleanSymbol()
        {
            int c = this.EnableComponent();

            while (true)
            {
                switch (c)
                {
                    case 219:
                        if (!this.ReplaceComponent())
                        {
                            return false;
                        }

                        break;

                    case 196:
                        if (!this.ReplaceTemplate())
                        {
                            return false;
                        }

                        break;

                    case 221:
                        if (!this.OpenPartition())
                        {
                            return false;
                        }

                        break;

                    case 224:
                        if (!this.SplitComponent())
                        {
                            return false;
                        }

                        break;

                    case 225:
                        this.AddControl();
                        break;

                    // Marker 216 carries no segment, so nothing more is read.
                    case 216:
                        break;

                    case 217:
                        return false;

                    case 238:
                        if (!this.NavigateConfig())
                        {
                            return false;
                        }

                        break;

                    case 194:
                        if (!this.CleanSolution())
                        {
                            return false;
                        }

                        break;

                    case 218:
                        if (!this.CopyMethod())
                        {
                            return false;
                        }

                        // The scan data follows this header directly, so parsing stops here and
                        // the caller decodes it.
                        return true;

                    case 192:
                    case 193:
                        if (!this.FindAction())
                        {
                            return false;
                        }

                        break;

                    case -1:
                        return false;

                    default:
                        if (c >= 0xE0)
                        {
                            // Unhandled segments at 224 and above are skipped; the two-byte length
                            // counts itself, so length minus two bytes remain.
                            int length = this.DeleteReference() - 2;
                            for (int k = 0; k < length; k++)
                            {
                                int u = this.QuoteStream();
                            }
                            break;
                        }
                        return false;
                }

                c = EnableComponent();
            }
        }

        /// <summary>
        /// Reads a frame header: a length that is not checked against the content, sample
        /// precision, height, width, component count, and for each component an id, a byte of two
        /// 4-bit sampling factors and a quantization table index. Clears handler so blocks are
        /// decoded by RebuildAssistant.
        /// </summary>
        private bool FindAction()
        {
            this.DeleteReference();
            int precision = QuoteStream();
            childLine = DeleteReference();
            previousCancel = DeleteReference();
            versionLength = QuoteStream();

            // An invalid count is reset to zero so loops over components do nothing.
            if (versionLength <= 0 || versionLength > 4)
            {
                versionLength = 0;
                return false;
            }

            if (precision != 8) // we only support 8 bit data
            {
                return false;
            }

            if (previousCancel <= 0 || childLine <= 0)
            {
                return false;
            }

            for (int c = 0; c < versionLength; c++)
            {
                // A new component record replaces any from an earlier frame, which also resets its
                // DC predictor.
                uri[c] = new IconService();
                uri[c].handler = QuoteStream();
                int samp = QuoteStream();
                uri[c].syncObjectLength = samp >> 4 & 0xF;
                uri[c].firstName = samp & 0xF;
                uri[c].uriCollection = QuoteStream();

                // Sampling factors must be 1 to 4 and the table index 0 to 3, which keeps the MCU
                // within the 32 rows of messageMap and the index within lockLength.
                if (uri[c].syncObjectLength < 1 || uri[c].syncObjectLength > 4 || uri[c].firstName < 1 || uri[c].firstName > 4 || uri[c].uriCollection < 0 || uri[c].uriCollection >= 4)
                {
                    return false;
                }
            }

            handler = false;
            return true;
        }

        /// <summary>
        /// Same frame-header parse as FindAction, but sets handler so scans are refined in the
        /// whole-image buffers.
        /// </summary>
        private bool CleanSolution()
        {
            this.DeleteReference();
            int precision = QuoteStream();
            childLine = DeleteReference();
            previousCancel = DeleteReference();
            versionLength = QuoteStream();

            if (versionLength <= 0 || versionLength > 4)
            {
                versionLength = 0;
                return false;
            }

            if (precision != 8) // we only support 8 bit data
            {
                return false;
            }

            if (previousCancel <= 0 || childLine <= 0)
            {
                return false;
            }

            for (int c = 0; c < versionLength; c++)
            {
                uri[c] = new IconService();
                uri[c].handler = QuoteStream();
                int samp = QuoteStream();
                uri[c].syncObjectLength = samp >> 4 & 0xF;
                uri[c].firstName = samp & 0xF;
                uri[c].uriCollection = QuoteStream();

                if (uri[c].syncObjectLength < 1 || uri[c].syncObjectLength > 4 || uri[c].firstName < 1 || uri[c].firstName > 4 || uri[c].uriCollection < 0 || uri[c].uriCollection >= 4)
                {
                    return false;
                }
            }

            handler = true;
            return true;
        }

        /// <summary>
        /// Reads a scan header into lastName and checks its length against its component count:
        /// three components need a length field of 12, since 12 - 2 - (1 + 6 + 3) = 0. Each
        /// selector is matched to a frame component id and that component's DC and AC table indices
        /// are stored; three trailing bytes give the band limits and the two shift nibbles.
        /// </summary>
        private bool CopyMethod()
        {

            int length = DeleteReference() - 2;
            lastName.syncObjectLength = QuoteStream();

            // The scan must list 1 to 4 components.
            if (lastName.syncObjectLength <= 0 || lastName.syncObjectLength > 4)
            {
                lastName.syncObjectLength = 0;
                return false;
            }

            length -= 1 + 2 * lastName.syncObjectLength + 3;
            if (length != 0)
            {
                return false;
            }

            // Comparing counts here lets AttachDirectory decide whether the first scan can be
            // streamed row by row.
            syncObjectLength = lastName.syncObjectLength == versionLength;

            // Components left out of this scan keep false and are skipped by FindVector.
            for (int c = 0; c < versionLength; c++)
            {
                lastName.handler[c] = false;
            }

            for (int c = 0; c < lastName.syncObjectLength; c++)
            {
                int tableType = QuoteStream();
                int i;
                // The selector at the same position is tried first, then every frame id; an id not
                // found in the frame fails the header.
                if (tableType == uri[c].handler)
                {
                    i = c;
                }
                else
                {
                    for (i = 0; i < versionLength; i++)
                    {
                        if (tableType == uri[i].handler)
                        {
                            break;
                        }
                    }
                    if (i == versionLength)
                    {
                        return false;
                    }
                }
                lastName.handler[i] = true;

                // High nibble selects the DC table, low nibble the AC table.
                int twoDC = QuoteStream();
                lastName.firstName[i] = twoDC >> 4 & 0xF;
                lastName.uriCollection[i] = twoDC & 0xF;
            }

            // First and last zigzag positions of the band, then a byte whose high nibble marks
            // refinement when nonzero and whose low nibble is the bit shift.
            lastName.containerAvailable = QuoteStream();
            lastName.nextAddress = QuoteStream();

            int twoHuff = QuoteStream();
            lastName.uri = twoHuff >> 4 & 0xF;
            lastName.lastName = twoHuff & 0xF;

            return true;
        }

        /// <summary>
        /// Reads one or more quantization tables from a segment. Each starts with a byte whose high
        /// nibble picks 16-bit entries when nonzero or 8-bit ones otherwise, and whose low nibble
        /// picks slot 0 to 3; the 64 entries arrive in zigzag order and are stored in natural
        /// order. A length field of 67 holds exactly one 8-bit table: 65 bytes, after which the
        /// loop ends.
        /// </summary>
        private bool ReplaceComponent()
        {

            int length = DeleteReference() - 2;

            // Tables are read until the segment length is used up, so several can share one
            // segment.
            while (length > 0)
            {
                int b = QuoteStream();
                int acdc = b >> 4 & 0xF;
                b &= 0xF;

                if (acdc > 1 || b >= 4)
                {
                    return false;
                }

                if (b == messageHeader)
                {
                    messageHeader++;
                }

                for (int c = 0; c < 64; c++)
                {
                    if (acdc != 0)
                    {
                        // 16-bit entries come as one big-endian value; zigzag position c is stored
                        // at its natural index, e.g. position 2 at index 8.
                        this.lockLength[b][lockHandle[c]] = (short)DeleteReference();
                    }
                    else
                    {
                        this.lockLength[b][lockHandle[c]] = (short)QuoteStream();
                    }
                }

                // One table byte plus 128 or 64 bytes of entries.
                length -= (acdc != 0) ? 129 : 65;
            }

            return true;
        }

        /// <summary>
        /// Reads one or more Huffman tables. For each code length 1 to 16 it records the symbol
        /// count, the first code and the offset of the first symbol, then reads the symbols in that
        /// order. Counts 0, 1, 5 for lengths 1 to 3 give code 0 to the single 2-bit symbol and
        /// codes 2 to 6 to the 3-bit ones.
        /// </summary>
        private bool ReplaceTemplate()
        {
            int length = DeleteReference() - 2;

            while (length > 0)
            {
                int b = QuoteStream();
                length--;

                if ((b & 0xF) >= 4)
                {
                    return false;
                }

                AddinResolver tableAddress;
                // Bit 0x10 of the table byte selects the AC set in pathAvailable; without it the
                // table goes to the DC set.
                if ((b & 0x10) != 0)
                {
                    b &= 0xF;

                    if (b >= lastData)
                    {
                        lastData = b + 1;
                    }

                    tableAddress = pathAvailable[b];

                }
                else
                {
                    b &= 0xF;

                    if (b >= address)
                    {
                        address = b + 1;
                    }

                    tableAddress = propStoreHeader[b];
                }

                int i = 0;
                short code = 0;
                int j;
                for (j = 1; j <= 16; j++)
                {
                    int symbolCount = QuoteStream();
                    tableAddress.handler[j] = i;
                    tableAddress.syncObjectLength[j] = code;
                    tableAddress.firstName[j] = (short)symbolCount;
                    i += symbolCount;
                    // Canonical code rule: the next length's first code is this length's first
                    // code plus its count, doubled.
                    code = (short)((code + symbolCount) << 1);
                }
                length -= 16;

                // i now equals the total symbol count, and all symbols follow the sixteen counts.
                for (j = 0; j < i; j++)
                {
                    tableAddress.uriCollection[j] = QuoteStream();
                }
                length -= i;
            }

            return true;
        }

        /// <summary>
        /// Reads the restart interval; the segment must have a length field of exactly 4, which is
        /// the length itself plus two bytes of value.
        /// </summary>
        private bool OpenPartition()
        {

            if (DeleteReference() != 4)
            {
                return false;
            }

            lastPath = DeleteReference();

            return true;
        }

        /// <summary>
        /// Reads a segment, checks its first five bytes against the identifier noted beside the
        /// test, and skips the rest; only end of data makes it fail.
        /// </summary>
        private bool SplitComponent()
        {
            char[] id = new char[5];
            int length = DeleteReference();
            length -= 2;

            // Segments with fewer than five payload bytes are skipped without the identifier
            // check.
            if (length >= 5)
            {
                for (int c = 0; c < 5; c++)
                {
                    int b;
                    if ((b = QuoteStream()) == -1)
                    {
                        return false;
                    }
                    id[c] = (char)b;
                }
                length -= 5;

                if (id[0] == 0x4A && id[1] == 0x46 && id[2] == 0x49 && id[3] == 0x46 && id[4] == 0) /* "JFIF" */
                {
                    keywordsPosition = true;
                }
            }

            while (length > 0)
            {
                if (QuoteStream() == -1)
                {
                    return false;
                }

                length--;
            }

            return true;
        }

        /// <summary>
        /// Reads a segment of at least 14 bytes: twelve identification bytes, the last of which
        /// becomes the colour-transform flag, then skips the rest. The segment is rejected unless
        /// the text of those bytes contains the searched-for name.
        /// </summary>
        private bool NavigateConfig()
		{
            char[] id = new char[12];
            int length = DeleteReference();

            // Shorter segments cannot hold the length field plus the twelve identification bytes.
            if (length < 14)
            {
                return false;
            }

            for (int c = 0; c < 12; c++)
            {
                int b;
                if ((b = QuoteStream()) == -1)
                {
                    return false;
                }
                id[c] = (char)b;
            }

            string st = new string(id);

            if (st.IndexOf("Adobe") == -1) // _not_ Adobe
            {
                return false;
            }

            firstVersion = id[11];
            cancelLength = true;

            // The length field counts its own two bytes and the twelve already read, so length -
            // 14 bytes remain.
            for (int c = 14; c < length; c++)
            {
                if (QuoteStream() == -1)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Reads a metadata segment whose length comes from PdfNumberReader.ReadUShort, checks a
        /// four-byte signature and a following zero word, then parses the rest with SolutionScope.
        /// If its first directory holds the entry keyed by TextFileService.address, that entry's
        /// value is kept in reason. The payload is read from the stream before any check, so a
        /// mismatch still leaves the stream after the segment.
        /// </summary>
        private void AddControl()
        {
            byte[] buf = new byte[64];
            int length = Mivoza.Pdf.Services.PdfNumberReader.ReadUShort(this.timerInitialized, buf);
            byte[] exifBytes = new byte[length - 2];
            this.timerInitialized.Read(exifBytes, 0, exifBytes.Length);
            System.IO.MemoryStream ms = new System.IO.MemoryStream(exifBytes);
            ms.Read(buf, 0, 4);
            if (buf[0] != 0x45 || buf[1] != 0x78 || buf[2] != 0x69 || buf[3] != 0x66)
            {
                return;
            }
            if (Mivoza.Pdf.Services.PdfNumberReader.ReadUShort(ms, buf) != 0)
            {
                return;
            }
            long pos = ms.Position;
            SolutionScope tif = new SolutionScope();
            tif.ReduceTreeNode(ms, pos, false, false);
            StubResolver ifd = null;
            // The value is cast to int before being exposed through BatchBuildWindow.
            if (tif.CheckActivator[0].ShowReference.TryGetValue(TextFileService.address, out ifd))
            {
                this.reason = (int)ifd.DisposePane;
            }
            return;
        }

        /// <summary>
        /// Reports whether the next marker in the stream is 217, the code CleanSymbol treats as the
        /// end; any bytes before it are skipped.
        /// </summary>
        private bool RebuildPciture()
        {
            if (EnableComponent() != 0xD9)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Skips data until it finds a marker, a 0xFF byte followed after any extra 0xFF fill by a
        /// nonzero byte, and returns that byte. FF 00 is stuffed data and scanning continues; end
        /// of data returns -1.
        /// </summary>
        private int EnableComponent()
        {
            int r;

            while (true)
            {
                r = QuoteStream();
                if (r != 0xFF && r != -1)
                    continue;

                do
                {                    
                    r = QuoteStream();
                } while (r == 0xFF);

                if (r != 0)
                    break;
            }

            return r;
        }

        /// <summary>
        /// Reads a big-endian 16-bit value: bytes 0x01 0x2C give 300. Returns -1 if either byte is
        /// missing.
        /// </summary>
        private int DeleteReference()
        {
            int r;
            if ((r = QuoteStream()) == -1)
            {
                return -1;
            }

            int q;
            if ((q = QuoteStream()) == -1)
            {
                return -1;
            }

            return (r << 8) + q;
        }

        /// <summary>
        /// Every input byte passes through here; at end of stream it returns -1, as Stream.ReadByte
        /// does.
        /// </summary>
        private int QuoteStream()
        {
            return this.timerInitialized.ReadByte();
        }
    }
}

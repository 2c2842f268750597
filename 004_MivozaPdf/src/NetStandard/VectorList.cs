/*
 * Turns one TIFF frame's tag set into a PDF image stream. Callers fill the tag dictionary and load
 * strip or tile bytes, the palette, the per-sample bit depths and the extra-sample list;
 * DeleteFunction then builds the stream from those fields. Most multi-value tag reads follow one
 * pattern: a count of 1 means the value is held inline in the tag, otherwise the tag value is a
 * file offset from which that many entries are read, after FitsInSource confirms the range lies
 * inside the source. In eager mode the strip bytes are decoded at once and attached to the stream.
 * In lazy mode the stream is a TextFileConverter whose handlers, WriteImageData and
 * WriteAlphaData, later re-read the strips from a source stream and push encoded chunks to a
 * target. Those handlers switch on compression, photometric and predictor, which only
 * DeleteFunction sets, so it has to run before them.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Mivoza.Pdf;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.Imaging.Tiff;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Holds the parsed state of one image frame and converts it into PDF objects. Every method
    /// that reads from reader.ShowControl seeks to an absolute offset first, so none depends on
    /// where an earlier call left the stream position.
    /// </summary>
    internal class VectorList
    {
        /// <summary>
        /// When true, CreateImageStream builds TextFileConverter streams whose bytes come later
        /// from WriteImageData and WriteAlphaData, and the in-memory strips are not decoded. When
        /// false, the strips are decoded and attached immediately.
        /// </summary>
        private bool lazyLoad;
        /// <summary>
        /// Set by DeleteFunction from the syncObjectToken tag, with currentAddress as the default.
        /// The lazy handlers switch on this field, not on a parameter, so it must be set before
        /// they fire.
        /// </summary>
        private PcitureStack compression;
        /// <summary>
        /// Set by DeleteFunction from the activeLock tag. It chooses the PDF color space and, in
        /// the lazy LZW path, the samples per pixel used to undo the predictor.
        /// </summary>
        private PartitionTree photometric;
        /// <summary>
        /// Defaults to 1 in DeleteFunction; only the value 2 changes decoding, by turning on the
        /// horizontal differencing undo.
        /// </summary>
        private int predictor;
        private MenuItemEditor reader;
        /// <summary>
        /// Keyed by tag id. It starts empty and no method here adds to it, so entries only arrive
        /// through the ExtractPciture property, which returns this same instance.
        /// </summary>
        private Dictionary<DiskCollection, FunctionInvoker> tags;
        /// <summary>
        /// stripOffsets and stripByteCounts are parallel arrays filled by ReadStripInfo.
        /// stripOffsets is set to null whenever the pair can't be read or the lengths differ, and
        /// that null is the signal every caller tests.
        /// </summary>
        private uint[] stripOffsets;
        private uint[] stripByteCounts;
        /// <summary>
        /// Raw, still-compressed strip bytes in file order, appended by ReadStrips and decoded by
        /// the eager paths of CreateImageStream.
        /// </summary>
        private List<byte[]> strips;
        /// <summary>
        /// Raw tile bytes in file order, appended only by OrderResource.
        /// </summary>
        private List<byte[]> tiles;
        /// <summary>
        /// Packed RGB triples, one byte per channel, built by RebuildProcess or set through
        /// IncreaseFile. When present, the messageHeader photometric gets an Indexed color space
        /// built from it.
        /// </summary>
        private byte[] palette;
        /// <summary>
        /// One entry per sample. CreateImageStream writes entry 0 as BitsPerComponent and the LZW
        /// path uses the array length as the Colors count.
        /// </summary>
        private uint[] bitsPerSample;
        /// <summary>
        /// Any non-null value turns on alpha handling: the 4th byte of each pixel is split off from
        /// the color bytes and an SMask stream is added.
        /// </summary>
        private uint[] extraSamples;

        /// <summary>
        /// reader.ShowControl is the source for every eager read and is also handed to the lazy
        /// converters. Only the two lists and the dictionary are created here; the arrays stay null
        /// until their loaders run.
        /// </summary>
        internal VectorList(MenuItemEditor reader, bool lazyLoad)
        {
            this.reader = reader;
            this.lazyLoad = lazyLoad;
            this.tags = new Dictionary<DiskCollection, FunctionInvoker>();
            this.strips = new List<byte[]>();
            this.tiles = new List<byte[]>();
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so entries the caller adds are exactly what
        /// every other method here reads.
        /// </summary>
        internal Dictionary<DiskCollection, FunctionInvoker> ExtractPciture
        {
            get
            {
                return this.tags;
            }
        }

        /// <summary>
        /// Live strip list. It stays empty until ReadStrips runs through BatchBuildComponent.
        /// </summary>
        internal List<byte[]> AddDockingPane
        {
            get
            {
                return this.strips;
            }
        }

        /// <summary>
        /// Live tile list. Only OrderResource fills it.
        /// </summary>
        internal List<byte[]> ReplaceConfig
        {
            get
            {
                return this.tiles;
            }
        }

        /// <summary>
        /// Lets a caller supply or replace the palette directly. DeleteFunction reads it as packed
        /// RGB and takes length / 3 - 1 as the highest index.
        /// </summary>
        internal byte[] IncreaseFile
        {
            get
            {
                return this.palette;
            }
            set
            {
                this.palette = value;
            }
        }

        /// <summary>
        /// Setting this bypasses CopyAssembly's tag parsing. CreateImageStream only needs entry 0
        /// to be present.
        /// </summary>
        internal uint[] ChangeToolbar
        {
            get
            {
                return this.bitsPerSample;
            }
            set
            {
                this.bitsPerSample = value;
            }
        }

        /// <summary>
        /// Setting any non-null array here turns on alpha splitting and the SMask, just as
        /// UpdateProject would.
        /// </summary>
        internal uint[] NavigateAction
        {
            get
            {
                return this.extraSamples;
            }
            set
            {
                this.extraSamples = value;
            }
        }

        /// <summary>
        /// Value of the userDataSet tag cast to int, or -1 when the tag is absent.
        /// CreateImageStream writes it as Width and also uses it as Columns and as the row width,
        /// so a missing tag produces Width -1.
        /// </summary>
        internal int OrderEmulator
        {
            get
            {
                int result = -1;
                if (this.tags.ContainsKey(DiskCollection.userDataSet))
                {
                    result = (int)this.tags[DiskCollection.userDataSet].DeployContext;
                }
                return result;
            }
        }

        /// <summary>
        /// Value of the messageHeader tag, or -1 when absent. It is written as Height and passed to
        /// the fax decoding and encoding classes.
        /// </summary>
        internal int SaveOutline
        {
            get
            {
                int result = -1;
                if (this.tags.ContainsKey(DiskCollection.messageHeader))
                {
                    result = (int)this.tags[DiskCollection.messageHeader].DeployContext;
                }
                return result;
            }
        }

        /// <summary>
        /// Same lookup for the firstReason tag: the tag value cast to int, or -1 when the tag is
        /// missing.
        /// </summary>
        internal int LoadDatabase
        {
            get
            {
                int result = -1;
                if (this.tags.ContainsKey(DiskCollection.firstReason))
                {
                    result = (int)this.tags[DiskCollection.firstReason].DeployContext;
                }
                return result;
            }
        }

        /// <summary>
        /// Same lookup for the filterSet tag, returning -1 when the tag is absent.
        /// </summary>
        internal int FindPath
        {
            get
            {
                int result = -1;
                if (this.tags.ContainsKey(DiskCollection.filterSet))
                {
                    result = (int)this.tags[DiskCollection.filterSet].DeployContext;
                }
                return result;
            }
        }

        /// <summary>
        /// Loads either tiles or strips, never both. When the addressEnabled and rootOptions tags
        /// both exist, OrderResource runs and the method returns. Otherwise strips load only when
        /// nameHandle and sessionList both exist. With neither pair present nothing is read and
        /// both lists stay as they were.
        /// </summary>
        internal void BatchBuildComponent()
        {
            if (this.tags.ContainsKey(DiskCollection.addressEnabled))
            {
                if (this.tags.ContainsKey(DiskCollection.rootOptions))
                {
                    this.OrderResource();
                    return;
                }
            }
            if (this.tags.ContainsKey(DiskCollection.nameHandle))
            {
                if (this.tags.ContainsKey(DiskCollection.sessionList))
                {
                    this.ReadStrips();
                }
            }
        }

        /// <summary>
        /// Reads the offset array and the byte-count array, then copies each tile's bytes into
        /// tiles. Any failed check returns silently, so a problem at tile k leaves tiles before k
        /// already added. The outer tag checks repeat BatchBuildComponent's, so the method is also
        /// sound when called on its own.
        /// </summary>
        internal void OrderResource()
        {
            if (this.tags.ContainsKey(DiskCollection.addressEnabled))
            {
                if (this.tags.ContainsKey(DiskCollection.rootOptions))
                {
                    FunctionInvoker offsetsTag = this.tags[DiskCollection.addressEnabled];
                    // A count of 1 skips the range check because the offset is held inline in the
                    // tag itself. For larger counts the checked range covers 2 bytes per entry
                    // starting at the tag value. Example: count 4 at offset 100 requires bytes 100
                    // to 107 to lie inside the source.
                    if (offsetsTag.ShowControl != 1 && !this.FitsInSource((long)offsetsTag.DeployContext, 2L * offsetsTag.ShowControl))
                    {
                        return;
                    }
                    // A count of 0 passes the range check whenever the offset is inside the source
                    // and gives an empty array, so no tiles are read.
                    uint[] offsets = new uint[offsetsTag.ShowControl];
                    if (offsets.Length == 1)
                    {
                        offsets[0] = offsetsTag.DeployContext;
                    }
                    else
                    {
                        this.reader.ShowControl.Seek((long)offsetsTag.DeployContext, SeekOrigin.Begin);
                        for (int i = 0; i < offsets.Length; i++)
                        {
                            // The tag's ExtractDomain picks which reader method supplies the
                            // entries; the same choice applies to every entry of that tag.
                            if (offsetsTag.ExtractDomain == ViewSet.userDataSet)
                            {
                                offsets[i] = this.reader.ExtractDomain();
                            }
                            else
                            {
                                offsets[i] = this.reader.HideStream();
                            }
                        }
                    }
                    FunctionInvoker countsTag = this.tags[DiskCollection.rootOptions];
                    if (countsTag.ShowControl != 1 && !this.FitsInSource((long)countsTag.DeployContext, 2L * countsTag.ShowControl))
                    {
                        return;
                    }
                    uint[] byteCounts = new uint[countsTag.ShowControl];
                    if (byteCounts.Length == 1)
                    {
                        byteCounts[0] = countsTag.DeployContext;
                    }
                    else
                    {
                        this.reader.ShowControl.Seek((long)countsTag.DeployContext, SeekOrigin.Begin);
                        for (int j = 0; j < byteCounts.Length; j++)
                        {
                            if (countsTag.ExtractDomain == ViewSet.userDataSet)
                            {
                                byteCounts[j] = this.reader.ExtractDomain();
                            }
                            else
                            {
                                byteCounts[j] = this.reader.HideStream();
                            }
                        }
                    }
                    // Offsets and counts must pair one to one; on a mismatch no tile is read at
                    // all.
                    if (byteCounts.Length != offsets.Length)
                    {
                        return;
                    }
                    for (int k = 0; k < offsets.Length; k++)
                    {
                        // A count above int.MaxValue can't size a byte array, and the range must
                        // fit in the source. Read must also return the full length, so a short
                        // read ends the loop.
                        if (byteCounts[k] > int.MaxValue || !this.FitsInSource((long)offsets[k], (long)byteCounts[k]))
                        {
                            return;
                        }
                        byte[] tile = new byte[(int)byteCounts[k]];
                        this.reader.ShowControl.Seek((long)offsets[k], SeekOrigin.Begin);
                        if (this.reader.ShowControl.Read(tile, 0, tile.Length) != tile.Length)
                        {
                            return;
                        }
                        this.tiles.Add(tile);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same inline-or-offset parsing as OrderResource, but for the nameHandle and
        /// sessionList pair. It stores the result in fields so that ReadStrips and both lazy
        /// handlers can share it. On any failure stripOffsets becomes null, while stripByteCounts
        /// may still hold an older array, so callers test stripOffsets only.
        /// </summary>
        private void ReadStripInfo()
        {
            if (this.tags.ContainsKey(DiskCollection.nameHandle) && this.tags.ContainsKey(DiskCollection.sessionList))
            {
                FunctionInvoker offsetsTag = this.tags[DiskCollection.nameHandle];
                if (offsetsTag.ShowControl != 1 && !this.FitsInSource((long)offsetsTag.DeployContext, 2L * offsetsTag.ShowControl))
                {
                    this.stripOffsets = null;
                    return;
                }
                this.stripOffsets = new uint[offsetsTag.ShowControl];
                if (this.stripOffsets.Length == 1)
                {
                    this.stripOffsets[0] = offsetsTag.DeployContext;
                }
                else
                {
                    this.reader.ShowControl.Seek((long)offsetsTag.DeployContext, SeekOrigin.Begin);
                    for (int i = 0; i < this.stripOffsets.Length; i++)
                    {
                        if (offsetsTag.ExtractDomain == ViewSet.userDataSet)
                        {
                            this.stripOffsets[i] = this.reader.ExtractDomain();
                        }
                        else
                        {
                            this.stripOffsets[i] = this.reader.HideStream();
                        }
                    }
                }
                FunctionInvoker countsTag = this.tags[DiskCollection.sessionList];
                if (countsTag.ShowControl != 1 && !this.FitsInSource((long)countsTag.DeployContext, 2L * countsTag.ShowControl))
                {
                    this.stripOffsets = null;
                    return;
                }
                this.stripByteCounts = new uint[countsTag.ShowControl];
                if (this.stripByteCounts.Length == 1)
                {
                    this.stripByteCounts[0] = countsTag.DeployContext;
                }
                else
                {
                    this.reader.ShowControl.Seek((long)countsTag.DeployContext, SeekOrigin.Begin);
                    for (int j = 0; j < this.stripByteCounts.Length; j++)
                    {
                        if (countsTag.ExtractDomain == ViewSet.userDataSet)
                        {
                            this.stripByteCounts[j] = this.reader.ExtractDomain();
                        }
                        else
                        {
                            this.stripByteCounts[j] = this.reader.HideStream();
                        }
                    }
                }
                // A length mismatch invalidates the pair through stripOffsets alone.
                if (this.stripByteCounts.Length != this.stripOffsets.Length)
                {
                    this.stripOffsets = null;
                }
            }
        }

        /// <summary>
        /// True when the byte range starting at offset with the given length lies inside the
        /// reader's stream. Comparing length with sourceLength - offset, instead of adding offset
        /// and length, avoids overflow on huge values. Example: with a 1000-byte source and offset
        /// 900, length 100 passes and 101 fails; offset 1000 with length 0 passes.
        /// </summary>
        private bool FitsInSource(long offset, long length)
        {
            long sourceLength = this.reader.ShowControl.Length;
            return offset >= 0L && length >= 0L && offset <= sourceLength && length <= sourceLength - offset;
        }

        /// <summary>
        /// Refreshes the strip tables and then appends each strip's bytes. It stops at the first
        /// strip that is too large, out of range or short-read, and keeps the strips already added.
        /// strips is never cleared here, so a second call appends them again.
        /// </summary>
        private void ReadStrips()
        {
            this.ReadStripInfo();
            if (this.stripOffsets != null)
            {
                for (int i = 0; i < this.stripOffsets.Length; i++)
                {
                    if (this.stripByteCounts[i] > int.MaxValue || !this.FitsInSource((long)this.stripOffsets[i], (long)this.stripByteCounts[i]))
                    {
                        return;
                    }
                    byte[] strip = new byte[(int)this.stripByteCounts[i]];
                    this.reader.ShowControl.Seek((long)this.stripOffsets[i], SeekOrigin.Begin);
                    if (this.reader.ShowControl.Read(strip, 0, strip.Length) != strip.Length)
                    {
                        return;
                    }
                    this.strips.Add(strip);
                }
            }
        }

        /// <summary>
        /// Builds an 8-bit RGB palette from the managerToken tag. The tag count is the total number
        /// of 16-bit values, stored as all reds, then all greens, then all blues; here they are
        /// interleaved into R,G,B triples. Example: count 768 gives 256 colors and a 768-byte
        /// palette. Without the tag the palette keeps its previous value.
        /// </summary>
        internal void RebuildProcess()
        {
            if (this.tags.ContainsKey(DiskCollection.managerToken))
            {
                FunctionInvoker colorMapTag = this.tags[DiskCollection.managerToken];
                // The range check covers 2 bytes per value for the whole count. If it fails, the
                // method returns before allocating, so the palette is left unchanged.
                if (!this.FitsInSource((long)colorMapTag.DeployContext, 2L * colorMapTag.ShowControl))
                {
                    return;
                }
                this.palette = new byte[colorMapTag.ShowControl];
                // Integer division: when the count isn't a multiple of 3, the trailing palette
                // bytes stay 0.
                int colorCount = colorMapTag.ShowControl / 3;
                this.reader.ShowControl.Seek((long)colorMapTag.DeployContext, SeekOrigin.Begin);
                for (int i = 0; i < colorCount; i++)
                {
                    short red = this.reader.DeleteQueue();
                    // Casting to ushort keeps values above 32767 positive; scaling by 255/65535
                    // and adding 0.5 rounds to the nearest byte. Example: 65535 becomes 255.5 and
                    // truncates to 255, 32768 becomes about 128.002 and truncates to 128, and 0
                    // stays 0.
                    this.palette[3 * i] = (byte)((double)(255 * (ushort)red) / 65535.0 + 0.5);
                }
                for (int j = 0; j < colorCount; j++)
                {
                    short green = this.reader.DeleteQueue();
                    this.palette[3 * j + 1] = (byte)((double)(255 * (ushort)green) / 65535.0 + 0.5);
                }
                for (int k = 0; k < colorCount; k++)
                {
                    short blue = this.reader.DeleteQueue();
                    this.palette[3 * k + 2] = (byte)((double)(255 * (ushort)blue) / 65535.0 + 0.5);
                }
            }
        }

        /// <summary>
        /// Fills bitsPerSample from the valuesInstance tag: a single entry is stored inline, and
        /// several are read from the tag's offset. Here ViewSet.nextLine selects HideStream and any
        /// other value selects ExtractDomain. If the range check fails, the field keeps its prior
        /// value.
        /// </summary>
        internal void CopyAssembly()
        {
            if (this.tags.ContainsKey(DiskCollection.valuesInstance))
            {
                FunctionInvoker bitsTag = this.tags[DiskCollection.valuesInstance];
                if (bitsTag.ShowControl == 1)
                {
                    this.bitsPerSample = new uint[1];
                    this.bitsPerSample[0] = bitsTag.DeployContext;
                    return;
                }
                if (!this.FitsInSource((long)bitsTag.DeployContext, 2L * bitsTag.ShowControl))
                {
                    return;
                }
                this.reader.ShowControl.Seek((long)bitsTag.DeployContext, SeekOrigin.Begin);
                this.bitsPerSample = new uint[bitsTag.ShowControl];
                for (int i = 0; i < bitsTag.ShowControl; i++)
                {
                    if (bitsTag.ExtractDomain == ViewSet.nextLine)
                    {
                        this.bitsPerSample[i] = this.reader.HideStream();
                    }
                    else
                    {
                        this.bitsPerSample[i] = this.reader.ExtractDomain();
                    }
                }
            }
        }

        /// <summary>
        /// Same parsing as CopyAssembly, but for the cancelLength tag into extraSamples. A non-null
        /// result on its own turns on alpha handling downstream, whatever the values are.
        /// </summary>
        internal void UpdateProject()
        {
            if (this.tags.ContainsKey(DiskCollection.cancelLength))
            {
                FunctionInvoker extraTag = this.tags[DiskCollection.cancelLength];
                if (extraTag.ShowControl == 1)
                {
                    this.extraSamples = new uint[1];
                    this.extraSamples[0] = extraTag.DeployContext;
                    return;
                }
                if (!this.FitsInSource((long)extraTag.DeployContext, 2L * extraTag.ShowControl))
                {
                    return;
                }
                this.reader.ShowControl.Seek((long)extraTag.DeployContext, SeekOrigin.Begin);
                this.extraSamples = new uint[extraTag.ShowControl];
                for (int i = 0; i < extraTag.ShowControl; i++)
                {
                    if (extraTag.ExtractDomain == ViewSet.nextLine)
                    {
                        this.extraSamples[i] = this.reader.HideStream();
                    }
                    else
                    {
                        this.extraSamples[i] = this.reader.ExtractDomain();
                    }
                }
            }
        }

        /// <summary>
        /// Builds the PDF image. It reads photometric (required), compression (default
        /// currentAddress) and predictor (default 1) into fields, delegates to CreateImageStream,
        /// then sets ColorSpace. The strip, palette, bit-depth and extra-sample loaders must run
        /// first, because CreateImageStream reads their fields. streamFlag is only forwarded to the
        /// lazy converters.
        /// </summary>
        internal PdfCosStream DeleteFunction(bool streamFlag)
        {
            FunctionInvoker photometricTag = null;
            this.photometric = PartitionTree.currentAddress;
            // Without the photometric tag no color space can be chosen, so the frame is rejected
            // with an exception.
            if (!this.tags.ContainsKey(DiskCollection.activeLock))
            {
                throw new TiffDecodeException("Invalid TIFF frame, unknown colorspace.");
            }
            photometricTag = this.tags[DiskCollection.activeLock];
            // The tag value is cast straight to the enum.
            this.photometric = (PartitionTree)((int)photometricTag.DeployContext);
            this.compression = PcitureStack.currentAddress;
            if (this.tags.ContainsKey(DiskCollection.syncObjectToken))
            {
                FunctionInvoker compressionTag = this.tags[DiskCollection.syncObjectToken];
                this.compression = (PcitureStack)((int)compressionTag.DeployContext);
            }
            this.predictor = 1;
            if (this.tags.ContainsKey(DiskCollection.fontSet))
            {
                FunctionInvoker predictorTag = this.tags[DiskCollection.fontSet];
                this.predictor = (int)predictorTag.DeployContext;
            }
            PdfCosStream imageStream = this.CreateImageStream(this.compression, this.predictor, this.photometric, streamFlag);
            // Photometric values without a case here get no ColorSpace entry at all.
            switch (this.photometric)
            {
                case PartitionTree.currentAddress:
                case PartitionTree.nextLine:
                    imageStream[PdfNames.ColorSpace] = PdfNames.DeviceGray;
                    break;
                case PartitionTree.userDataSet:
                    imageStream[PdfNames.ColorSpace] = PdfNames.DeviceRGB;
                    break;
                // The index limit is the color count minus one. Example: a 768-byte palette gives
                // 256 colors and a limit of 255. Without a palette this photometric falls back to
                // DeviceGray.
                case PartitionTree.messageHeader:
                    if (this.palette != null)
                    {
                        PdfCosStream paletteStream = new PdfCosStream();
                        paletteStream[PdfNames.Filter] = PdfNames.FlateDecode;
                        paletteStream.InternalStream = FileTree.ShowControl(new MemoryStream(this.palette));
                        PdfCosArray indexedSpace = new PdfCosArray();
                        indexedSpace.Add(PdfNames.Indexed);
                        indexedSpace.Add(PdfNames.DeviceRGB);
                        indexedSpace.Add(new PdfCosNumber((double)(this.palette.Length / 3 - 1)));
                        indexedSpace.Add(paletteStream);
                        imageStream[PdfNames.ColorSpace] = indexedSpace;
                    }
                    else
                    {
                        imageStream[PdfNames.ColorSpace] = PdfNames.DeviceGray;
                    }
                    break;
                case PartitionTree.syncObjectToken:
                    imageStream[PdfNames.ColorSpace] = PdfNames.DeviceCMYK;
                    break;
            }
            return imageStream;
        }

        /// <summary>
        /// Creates either a plain PdfCosStream (eager) or a TextFileConverter wired to
        /// WriteImageData (lazy), and sets Subtype, Width, Height and BitsPerComponent. It then
        /// fills the data and Filter according to compression. Eager branches concatenate the
        /// decoded strips into imageData, and any alpha bytes split off go into alphaData, which
        /// becomes an SMask stream when it is non-empty.
        /// </summary>
        private PdfCosStream CreateImageStream(PcitureStack compression, int predictor, PartitionTree photometric, bool streamFlag)
        {
            PdfCosStream imageStream = null;
            if (!this.lazyLoad)
            {
                imageStream = new PdfCosStream();
            }
            else
            {
                // The image converter receives streamFlag only when there are no extra samples;
                // with extra samples it receives false, while the mask converter below always
                // receives streamFlag.
                TextFileConverter converter = new TextFileConverter(this.reader.ShowControl, (this.extraSamples == null) ? streamFlag : false);
                converter.parentManager += this.WriteImageData;
                imageStream = converter;
            }
            imageStream[PdfNames.Subtype] = PdfNames.Image;
            imageStream[PdfNames.Width] = new PdfCosNumber((double)this.OrderEmulator);
            imageStream[PdfNames.Height] = new PdfCosNumber((double)this.SaveOutline);
            if (this.bitsPerSample != null)
            {
                imageStream[PdfNames.BitsPerComponent] = new PdfCosNumber((double)this.bitsPerSample[0]);
            }
            else
            {
                // Missing bit depths are tolerated only for compression 3 and 4, where
                // BitsPerComponent is written as 1; every other compression throws.
                if ((int)compression != 3 && (int)compression != 4)
                {
                    throw new TiffDecodeException("BitsPerComponent cannot be determined for TIFF image.");
                }
                imageStream[PdfNames.BitsPerComponent] = new PdfCosNumber(1.0);
            }
            PdfBlockStream alphaData = null;
            if (this.extraSamples != null)
            {
                alphaData = new PdfBlockStream();
            }
            PdfBlockStream imageData = new PdfBlockStream();
            switch (compression)
            {
                // Uncompressed strips are either copied as they are or passed through SplitAlpha
                // to drop the 4th byte of each pixel.
                case PcitureStack.currentAddress:
                    if (!this.lazyLoad)
                    {
                        if (this.extraSamples != null)
                        {
                            for (int i = 0; i < this.strips.Count; i++)
                            {
                                this.SplitAlpha(new MemoryStream(this.strips[i]), photometric, alphaData).WriteTo(imageData);
                            }
                        }
                        else
                        {
                            for (int j = 0; j < this.strips.Count; j++)
                            {
                                imageData.Write(this.strips[j], 0, this.strips[j].Length);
                            }
                        }
                        // imageData is rewound before it is handed over, so the data is read from
                        // its start rather than from the end of the last write.
                        imageData.Position = 0L;
                        imageStream.InternalStream = FileTree.ShowControl(imageData);
                    }
                    imageStream[PdfNames.Filter] = PdfNames.FlateDecode;
                    break;
                // These two compression ids are decoded strip by strip by FileTree.DeployContext,
                // and the result is stored with FlateDecode.
                case PcitureStack.filterEnabled:
                case PcitureStack.wrapperAvailable:
                    if (!this.lazyLoad)
                    {
                        for (int k = 0; k < this.strips.Count; k++)
                        {
                            PdfBlockStream stripData = FileTree.DeployContext(new MemoryStream(this.strips[k]));
                            if (this.extraSamples != null)
                            {
                                stripData = this.SplitAlpha(stripData, photometric, alphaData);
                            }
                            stripData.WriteTo(imageData);
                        }
                        imageData.Position = 0L;
                        imageStream.InternalStream = FileTree.ShowControl(imageData);
                    }
                    imageStream[PdfNames.Filter] = PdfNames.FlateDecode;
                    break;
                // predictorParms describe the row layout to FileTree.RemoveAddin: Colors is the
                // sample count, BitsPerComponent the first depth, Columns the image width and
                // Predictor 2. Strips are decoded one at a time through a single MemoryManager.
                case PcitureStack.valuesInstance:
                    if (!this.lazyLoad)
                    {
                        PdfCosDictionary predictorParms = new PdfCosDictionary();
                        predictorParms[PdfNames.Colors] = new PdfCosNumber((double)this.bitsPerSample.Length);
                        predictorParms[PdfNames.BitsPerComponent] = new PdfCosNumber((double)this.bitsPerSample[0]);
                        predictorParms[PdfNames.Columns] = imageStream[PdfNames.Width];
                        predictorParms[PdfNames.Predictor] = new PdfCosNumber(2.0);
                        MemoryManager lzwDecoder = new MemoryManager(null);
                        for (int l = 0; l < this.strips.Count; l++)
                        {
                            // AddMethod runs before each strip's ShowGroup call; keep that order
                            // when changing the loop.
                            lzwDecoder.AddMethod(null, false);
                            PdfBlockStream stripData = lzwDecoder.ShowGroup(new MemoryStream(this.strips[l]));
                            // Only predictor 2 triggers the undo step; any other value passes the
                            // decoded bytes through unchanged.
                            if (predictor == 2)
                            {
                                PdfBlockStream unpredicted = new PdfBlockStream();
                                FileTree.RemoveAddin(stripData, predictorParms, unpredicted);
                                stripData = unpredicted;
                            }
                            if (this.extraSamples != null)
                            {
                                stripData = this.SplitAlpha(stripData, photometric, alphaData);
                            }
                            stripData.WriteTo(imageData);
                        }
                        imageData.Position = 0L;
                        imageStream.InternalStream = FileTree.ShowControl(imageData);
                    }
                    imageStream[PdfNames.Filter] = PdfNames.FlateDecode;
                    break;
                // Three compression ids share this branch, each with its own K for decoding:
                // nextLine gets 1, userDataSet gets 0 and messageHeader gets -1.
                case PcitureStack.nextLine:
                case PcitureStack.userDataSet:
                case PcitureStack.messageHeader:
                    {
                        PdfCosDictionary decodeParms = new PdfCosDictionary();
                        decodeParms[PdfNames.Columns] = new PdfCosNumber((double)this.OrderEmulator);
                        int kValue;
                        if (compression != PcitureStack.userDataSet)
                        {
                            if (compression != PcitureStack.nextLine)
                            {
                                kValue = -1;
                            }
                            else
                            {
                                kValue = 1;
                            }
                        }
                        else
                        {
                            kValue = 0;
                        }
                        decodeParms[PdfNames.K] = new PdfCosNumber((double)kValue);
                        // BlackIs1 true is set only for the currentAddress photometric.
                        if (photometric == PartitionTree.currentAddress)
                        {
                            decodeParms[PdfNames.BlackIs1] = new PdfCosBoolean(true);
                        }
                        if (!this.lazyLoad)
                        {
                            // messageHeader strips are decoded together by Menu, using the
                            // outputEnabled tag (default 0) and the parentManager tag (default 1).
                            // The other two ids go through SelectionSite strip by strip.
                            if (compression == PcitureStack.messageHeader)
                            {
                                int rowsPerStrip = 0;
                                int mode = 1;
                                if (this.tags.ContainsKey(DiskCollection.outputEnabled))
                                {
                                    rowsPerStrip = (int)this.tags[DiskCollection.outputEnabled].DeployContext;
                                }
                                if (this.tags.ContainsKey(DiskCollection.parentManager))
                                {
                                    mode = (int)this.tags[DiskCollection.parentManager].DeployContext;
                                }
                                Menu menu = new Menu(compression, this.OrderEmulator, this.SaveOutline, rowsPerStrip, this.strips, mode);
                                imageData = menu.AllocateFunction();
                            }
                            else
                            {
                                if (this.tags.ContainsKey(DiskCollection.outputEnabled))
                                {
                                    // Rows is set only while SelectionSite decodes; it is set back
                                    // to null after the loop, before decodeParms is attached to
                                    // the stream.
                                    decodeParms[PdfNames.Rows] = new PdfCosNumber((double)this.tags[DiskCollection.outputEnabled].DeployContext);
                                }
                                SelectionSite faxDecoder = new SelectionSite(decodeParms);
                                for (int m = 0; m < this.strips.Count; m++)
                                {
                                    PdfBlockStream stripData = new PdfBlockStream();
                                    faxDecoder.ToggleServer(new MemoryStream(this.strips[m]), stripData);
                                    stripData.WriteTo(imageData);
                                    // CheckControl runs after each strip and before the next
                                    // ToggleServer call.
                                    faxDecoder.CheckControl();
                                }
                                decodeParms[PdfNames.Rows] = null;
                            }
                            imageData.Position = 0L;
                            // Whatever the source K value, the decoded bits in imageData are
                            // passed to CcittEncoder together with the width and height, and its
                            // Encode result becomes the stream data.
                            CcittEncoder ccittEncoder = new CcittEncoder(this.OrderEmulator, this.SaveOutline, imageData);
                            imageStream.InternalStream = ccittEncoder.Encode();
                        }
                        imageStream[PdfNames.Filter] = PdfNames.CCITTFaxDecode;
                        // In both eager and lazy modes the stored parameters are overwritten with
                        // K -1 and BlackIs1 false, so the K and BlackIs1 chosen above only ever
                        // reach the eager decoders.
                        decodeParms[PdfNames.K] = new PdfCosNumber(-1.0);
                        decodeParms[PdfNames.BlackIs1] = new PdfCosBoolean(false);
                        imageStream[PdfNames.DecodeParms] = decodeParms;
                        break;
                    }
                // No data and no Filter are set for these two ids.
                case PcitureStack.syncObjectToken:
                    break;
                case PcitureStack.activeLock:
                    break;
            }
            // The mask is built in two cases: when eager splitting kept alpha bytes (SplitAlpha
            // truncates alphaData when every value is 255), or in lazy mode whenever extra samples
            // exist, since the alpha values are not known yet.
            if ((alphaData != null && alphaData.Length > 0L) || (this.lazyLoad && this.extraSamples != null))
            {
                PdfCosStream maskStream = null;
                if (this.lazyLoad)
                {
                    // The lazy mask gets its bytes from WriteAlphaData through its own converter.
                    TextFileConverter maskConverter = new TextFileConverter(this.reader.ShowControl, streamFlag);
                    maskConverter.parentManager += this.WriteAlphaData;
                    maskStream = maskConverter;
                }
                else
                {
                    maskStream = new PdfCosStream();
                }
                maskStream[PdfNames.Width] = new PdfCosNumber((double)this.OrderEmulator);
                maskStream[PdfNames.Height] = new PdfCosNumber((double)this.SaveOutline);
                maskStream[PdfNames.BitsPerComponent] = new PdfCosNumber(8.0);
                maskStream[PdfNames.Subtype] = PdfNames.Image;
                maskStream[PdfNames.ColorSpace] = PdfNames.DeviceGray;
                maskStream[PdfNames.Filter] = PdfNames.FlateDecode;
                if (!this.lazyLoad)
                {
                    maskStream.InternalStream = FileTree.ShowControl(alphaData);
                }
                imageStream[PdfNames.SMask] = maskStream;
            }
            return imageStream;
        }

        /// <summary>
        /// Reads whole rows from source and copies the first 3 bytes of each pixel into the
        /// returned color stream and byte 3 into alpha. A row is bitsPerSample.Length bytes per
        /// pixel times the width; only the userDataSet photometric gets non-zero row lengths.
        /// Example: width 2 with 4 samples gives an 8-byte row, producing 6 color bytes and 2 alpha
        /// bytes.
        /// </summary>
        private PdfBlockStream SplitAlpha(Stream source, PartitionTree photometric, Stream alpha)
        {
            PdfBlockStream colorData = new PdfBlockStream();
            int rowLength = 0;
            int colorRowLength = 0;
            int width = this.OrderEmulator;
            bool hasTransparency = false;
            if (photometric == PartitionTree.userDataSet)
            {
                rowLength = this.bitsPerSample.Length * width;
                colorRowLength = 3 * width;
            }
            byte[] row = new byte[rowLength];
            byte[] colorRow = new byte[colorRowLength];
            while (source.Read(row, 0, row.Length) > 0)
            {
                for (int i = 0; i < width; i++)
                {
                    // Copies 3 bytes per pixel, stepping through the source row by the sample
                    // count.
                    Array.Copy(row, i * this.bitsPerSample.Length, colorRow, 3 * i, 3);
                }
                if (alpha != null)
                {
                    for (int j = 0; j < width; j++)
                    {
                        alpha.WriteByte(row[4 * j + 3]);
                        if (row[4 * j + 3] != 255)
                        {
                            hasTransparency = true;
                        }
                    }
                }
                colorData.Write(colorRow, 0, colorRow.Length);
            }
            // When every alpha byte seen in this call was 255, alpha is truncated to zero length;
            // CreateImageStream then sees Length 0 and skips the SMask.
            if (!hasTransparency)
            {
                alpha.SetLength(0L);
            }
            return colorData;
        }

        /// <summary>
        /// Lazy handler for the main image. It re-reads the strip tables, then for each strip reads
        /// chunks of at most 1 MiB, decodes them where needed, drops alpha, feeds the
        /// AssistantQueue encoder and forwards each produced block to target.DeployFunction. Target
        /// calls run in a fixed order: CopyAssembly(key, 0) first, UpdateProject for each block,
        /// and DeleteFunction last. When the strip tables are invalid it returns without calling
        /// target.
        /// </summary>
        private void WriteImageData(Stream source, BookmarkCollection target, long key)
        {
            this.ReadStripInfo();
            if (this.stripOffsets == null)
            {
                return;
            }
            // Chunks are at most 1 MiB. Keeping 3 of every 4 bytes means the color buffer never
            // needs more than three quarters of that.
            byte[] readBuffer = new byte[1048576];
            byte[] colorBuffer = new byte[1048576];
            // Encoder output collects in outputBuffer. Rewinding outputStream before each feed
            // makes Position afterwards equal to the bytes produced by that feed alone, and that
            // count is what gets forwarded.
            byte[] outputBuffer = new byte[5242880];
            MemoryStream outputStream = new MemoryStream(outputBuffer);
            AssistantQueue encoder = new AssistantQueue(outputStream, DialogResolver.currentAddress, StreamAttribute.wrapperAvailable);
            int colorLength = 0;
            int bytesRead = 0;
            byte[] decoded = null;
            long decodedLength = 0L;
            switch (this.compression)
            {
                case PcitureStack.currentAddress:
                    {
                        target.DeployFunction.CopyAssembly((int)key, 0);
                        for (int i = 0; i < this.stripOffsets.Length; i++)
                        {
                            source.Seek((long)this.stripOffsets[i], SeekOrigin.Begin);
                            // AddinService is built over source at the strip's offset with the
                            // strip's byte count. Reading repeats until it returns 0.
                            AddinService stripReader = new AddinService(source, (long)((ulong)this.stripByteCounts[i]));
                            bytesRead = stripReader.Read(readBuffer, 0, readBuffer.Length);
                            while (bytesRead > 0)
                            {
                                if (this.extraSamples != null)
                                {
                                    colorLength = 0;
                                    // Keeps bytes 0 to 2 of each 4-byte pixel. Example: the 8
                                    // bytes R G B A R G B A become the 6 bytes R G B R G B.
                                    for (int j = 0; j < bytesRead; j += 4)
                                    {
                                        colorBuffer[colorLength++] = readBuffer[j];
                                        colorBuffer[colorLength++] = readBuffer[j + 1];
                                        colorBuffer[colorLength++] = readBuffer[j + 2];
                                    }
                                    outputStream.Position = 0L;
                                    encoder.ShowGroup(colorBuffer, 0, colorLength);
                                    target.DeployFunction.UpdateProject(outputBuffer, 0, (int)outputStream.Position, target.AddMethod);
                                }
                                else
                                {
                                    outputStream.Position = 0L;
                                    encoder.ShowGroup(readBuffer, 0, bytesRead);
                                    target.DeployFunction.UpdateProject(outputBuffer, 0, (int)outputStream.Position, target.AddMethod);
                                }
                                bytesRead = stripReader.Read(readBuffer, 0, readBuffer.Length);
                            }
                        }
                        // After all strips, ExtractPciture and AddDockingPane are called on the
                        // encoder, whatever they write is forwarded, and only then is target told
                        // DeleteFunction.
                        outputStream.Position = 0L;
                        encoder.ExtractPciture();
                        encoder.AddDockingPane();
                        target.DeployFunction.UpdateProject(outputBuffer, 0, (int)outputStream.Position, target.AddMethod);
                        target.DeployFunction.DeleteFunction(target.AddMethod);
                        return;
                    }
                case PcitureStack.filterEnabled:
                case PcitureStack.wrapperAvailable:
                    {
                        // For each chunk, the compressed bytes go through a second AssistantQueue
                        // into inflatedStream. That stream is rewound each time, so Buffer up to
                        // Position holds only this chunk's output.
                        PdfMemoryStream inflatedStream = new PdfMemoryStream(8388608);
                        AssistantQueue inflater = new AssistantQueue(inflatedStream, DialogResolver.nextLine, StreamAttribute.wrapperAvailable);
                        target.DeployFunction.CopyAssembly((int)key, 0);
                        for (int k = 0; k < this.stripOffsets.Length; k++)
                        {
                            source.Seek((long)this.stripOffsets[k], SeekOrigin.Begin);
                            AddinService stripReader = new AddinService(source, (long)((ulong)this.stripByteCounts[k]));
                            bytesRead = stripReader.Read(readBuffer, 0, readBuffer.Length);
                            while (bytesRead > 0)
                            {
                                inflatedStream.Position = 0L;
                                inflater.ShowGroup(readBuffer, 0, bytesRead);
                                decoded = inflatedStream.Buffer;
                                decodedLength = inflatedStream.Position;
                                if (this.extraSamples != null)
                                {
                                    colorLength = 0;
                                    // The checks on the 2nd and 3rd bytes stop a partial pixel at
                                    // the end of a chunk from reading past decodedLength.
                                    for (int l = 0; l < decodedLength; l += 4)
                                    {
                                        colorBuffer[colorLength++] = decoded[l];
                                        if (l + 1 < decodedLength)
                                        {
                                            colorBuffer[colorLength++] = decoded[l + 1];
                                        }
                                        if (l + 2 < decodedLength)
                                        {
                                            colorBuffer[colorLength++] = decoded[l + 2];
                                        }
                                    }
                                    outputStream.Position = 0L;
                                    encoder.ShowGroup(colorBuffer, 0, colorLength);
                                    target.DeployFunction.UpdateProject(outputBuffer, 0, (int)outputStream.Position, target.AddMethod);
                                }
                                else
                                {
                                    outputStream.Position = 0L;
                                    encoder.ShowGroup(decoded, 0, (int)decodedLength);
                                    target.DeployFunction.UpdateProject(outputBuffer, 0, (int)outputStream.Position, target.AddMethod);
                                }
                                bytesRead = stripReader.Read(readBuffer, 0, readBuffer.Length);
                            }
                            // After a strip's chunks, the inflater is finished and any bytes it
                            // then writes are handled like a normal chunk. If it writes none,
                            // decodedLength is 0 and nothing is sent.
                            inflatedStream.Position = 0L;
                            inflater.ExtractPciture();
                            inflater.AddDockingPane();
                            decoded = inflatedStream.Buffer;
                            decodedLength = inflatedStream.Position;
                            if (decodedLength > 0L)
                            {
                                if (this.extraSamples != null)
                                {
                                    colorLength = 0;
                                    for (int m = 0; m < decodedLength; m += 4)
                                    {
                                        colorBuffer[colorLength++] = decoded[m];
                                        if (m + 1 < decodedLength)
                                        {
                                            colorBuffer[colorLength++] = decoded[m + 1];
                                        }
                                        if (m + 2 < decodedLength)
                                        {
                                            colorBuffer[colorLength++] = decoded[m + 2];
                                        }
                                    }
                                    outputStream.Position = 0L;
                                    encoder.ShowGroup(colorBuffer, 0, colorLength);
                                    target.DeployFunction.UpdateProject(outputBuffer, 0, (int)outputStream.Position, target.AddMethod);
                                }
                                else
                                {
                                    outputStream.Position = 0L;
                                    encoder.ShowGroup(decoded, 0, (int)decodedLength);
                                    target.DeployFunction.UpdateProject(outputBuffer, 0, (int)outputStream.Position, target.AddMethod);
                                }
                            }
                        }
                        outputStream.Position = 0L;
                        encoder.ExtractPciture();
                        encoder.AddDockingPane();
                        target.DeployFunction.UpdateProject(outputBuffer, 0, (int)outputStream.Position, target.AddMethod);
                        target.DeployFunction.DeleteFunction(target.AddMethod);
                        return;
                    }
                // The LZW id breaks out to the code below; every other id returns without calling
                // target.
                case PcitureStack.valuesInstance:
                    break;
                case PcitureStack.nextLine:
                    return;
                case PcitureStack.userDataSet:
                    return;
                case PcitureStack.messageHeader:
                    return;
                case PcitureStack.syncObjectToken:
                    return;
                case PcitureStack.activeLock:
                    return;
                default:
                    return;
            }
            // readStream wraps readBuffer, so rewinding it points the decoder at the chunk just
            // loaded into that buffer.
            MemoryStream readStream = new MemoryStream(readBuffer);
            PdfMemoryStream decodedStream = new PdfMemoryStream(8388608);
            MemoryManager lzwDecoder = new MemoryManager(null, true);
            int[] previous = new int[4];
            int sampleIndex = 0;
            int channel = 0;
            // Samples per pixel drive the predictor undo: 1 by default, 3 for userDataSet, 4 for
            // syncObjectToken, plus one when extra samples exist.
            int samplesPerPixel = 1;
            switch (this.photometric)
            {
                case PartitionTree.userDataSet:
                    samplesPerPixel = 3;
                    break;
                case PartitionTree.syncObjectToken:
                    samplesPerPixel = 4;
                    break;
            }
            if (this.extraSamples != null)
            {
                samplesPerPixel++;
            }
            int width = this.OrderEmulator;
            target.DeployFunction.CopyAssembly((int)key, 0);
            for (int n = 0; n < this.stripOffsets.Length; n++)
            {
                // The predictor history, row position and channel restart at each strip, and the
                // decoder reset calls run before the strip's first chunk.
                previous[0] = (previous[1] = (previous[2] = (previous[3] = 0)));
                sampleIndex = 0;
                channel = 0;
                lzwDecoder.AddMethod(null, true);
                lzwDecoder.DeleteSolution();
                source.Seek((long)this.stripOffsets[n], SeekOrigin.Begin);
                AddinService stripReader = new AddinService(source, (long)((ulong)this.stripByteCounts[n]));
                bytesRead = stripReader.Read(readBuffer, 0, readBuffer.Length);
                while (bytesRead > 0)
                {
                    readStream.Position = 0L;
                    decodedStream.Position = 0L;
                    lzwDecoder.DeployFunction();
                    lzwDecoder.ShowGroup(readStream, decodedStream);
                    decoded = decodedStream.Buffer;
                    decodedLength = decodedStream.Position;
                    // Undoes horizontal differencing: each byte adds the last value of its channel
                    // mod 256, where the channel is the position mod samples per pixel, and the
                    // history clears after width times samplesPerPixel samples. Example with 3
                    // samples per pixel: 10 20 30 5 5 5 becomes 10 20 30 15 25 35. The history
                    // carries over between chunks of the same strip.
                    if (this.predictor == 2)
                    {
                        int o = 0;
                        while (o < decodedLength)
                        {
                            channel = o % samplesPerPixel;
                            decoded[o] = (byte)(((int)decoded[o] + previous[channel]) % 256);
                            previous[channel] = (int)decoded[o];
                            sampleIndex++;
                            sampleIndex %= width * samplesPerPixel;
                            if (sampleIndex == 0)
                            {
                                previous[0] = (previous[1] = (previous[2] = (previous[3] = 0)));
                                sampleIndex = 0;
                                channel = 0;
                            }
                            o++;
                        }
                    }
                    if (this.extraSamples != null)
                    {
                        colorLength = 0;
                        for (int p = 0; p < decodedLength; p += 4)
                        {
                            colorBuffer[colorLength++] = decoded[p];
                            if (p + 1 < decodedLength)
                            {
                                colorBuffer[colorLength++] = decoded[p + 1];
                            }
                            if (p + 2 < decodedLength)
                            {
                                colorBuffer[colorLength++] = decoded[p + 2];
                            }
                        }
                        outputStream.Position = 0L;
                        encoder.ShowGroup(colorBuffer, 0, colorLength);
                        target.DeployFunction.UpdateProject(outputBuffer, 0, (int)outputStream.Position, target.AddMethod);
                    }
                    else
                    {
                        outputStream.Position = 0L;
                        encoder.ShowGroup(decoded, 0, (int)decodedLength);
                        target.DeployFunction.UpdateProject(outputBuffer, 0, (int)outputStream.Position, target.AddMethod);
                    }
                    bytesRead = stripReader.Read(readBuffer, 0, readBuffer.Length);
                }
            }
            outputStream.Position = 0L;
            encoder.ExtractPciture();
            encoder.AddDockingPane();
            target.DeployFunction.UpdateProject(outputBuffer, 0, (int)outputStream.Position, target.AddMethod);
            target.DeployFunction.DeleteFunction(target.AddMethod);
        }

        /// <summary>
        /// Lazy handler for the SMask. It follows the same three compression paths as
        /// WriteImageData but keeps only byte 3 of each 4-byte pixel. Unlike WriteImageData, it
        /// reuses strip tables already loaded and calls ReadStripInfo only when stripOffsets is
        /// null.
        /// </summary>
        private void WriteAlphaData(Stream source, BookmarkCollection target, long key)
        {
            if (this.stripOffsets == null)
            {
                this.ReadStripInfo();
            }
            if (this.stripOffsets == null)
            {
                return;
            }
            byte[] readBuffer = new byte[1048576];
            byte[] alphaBuffer = new byte[1048576];
            int alphaLength = 0;
            byte[] outputBuffer = new byte[90000];
            MemoryStream outputStream = new MemoryStream(outputBuffer);
            AssistantQueue encoder = new AssistantQueue(outputStream, DialogResolver.currentAddress, StreamAttribute.wrapperAvailable);
            int bytesRead = 0;
            byte[] decoded = null;
            long decodedLength = 0L;
            switch (this.compression)
            {
                case PcitureStack.currentAddress:
                    {
                        target.DeployFunction.CopyAssembly((int)key, 0);
                        for (int i = 0; i < this.stripOffsets.Length; i++)
                        {
                            source.Seek((long)this.stripOffsets[i], SeekOrigin.Begin);
                            AddinService stripReader = new AddinService(source, (long)((ulong)this.stripByteCounts[i]));
                            bytesRead = stripReader.Read(readBuffer, 0, readBuffer.Length);
                            while (bytesRead > 0)
                            {
                                alphaLength = 0;
                                // Keeps byte 3 of each 4-byte pixel. Example: 8 input bytes give 2
                                // alpha bytes, taken from positions 3 and 7.
                                for (int j = 0; j < bytesRead; j += 4)
                                {
                                    alphaBuffer[alphaLength++] = readBuffer[j + 3];
                                }
                                outputStream.Position = 0L;
                                encoder.ShowGroup(alphaBuffer, 0, alphaLength);
                                target.DeployFunction.UpdateProject(outputBuffer, 0, (int)outputStream.Position, target.AddMethod);
                                bytesRead = stripReader.Read(readBuffer, 0, readBuffer.Length);
                            }
                        }
                        outputStream.Position = 0L;
                        encoder.ExtractPciture();
                        encoder.AddDockingPane();
                        target.DeployFunction.UpdateProject(outputBuffer, 0, (int)outputStream.Position, target.AddMethod);
                        target.DeployFunction.DeleteFunction(target.AddMethod);
                        return;
                    }
                case PcitureStack.filterEnabled:
                case PcitureStack.wrapperAvailable:
                    {
                        PdfMemoryStream inflatedStream = new PdfMemoryStream(8388608);
                        AssistantQueue inflater = new AssistantQueue(inflatedStream, DialogResolver.nextLine, StreamAttribute.wrapperAvailable);
                        target.DeployFunction.CopyAssembly((int)key, 0);
                        for (int k = 0; k < this.stripOffsets.Length; k++)
                        {
                            source.Seek((long)this.stripOffsets[k], SeekOrigin.Begin);
                            AddinService stripReader = new AddinService(source, (long)((ulong)this.stripByteCounts[k]));
                            bytesRead = stripReader.Read(readBuffer, 0, readBuffer.Length);
                            while (bytesRead > 0)
                            {
                                inflatedStream.Position = 0L;
                                inflater.ShowGroup(readBuffer, 0, bytesRead);
                                decoded = inflatedStream.Buffer;
                                decodedLength = inflatedStream.Position;
                                alphaLength = 0;
                                for (int l = 0; l < decodedLength; l += 4)
                                {
                                    // Only complete pixels contribute here; a trailing partial
                                    // pixel in a chunk adds nothing.
                                    if (l + 3 < decodedLength)
                                    {
                                        alphaBuffer[alphaLength++] = decoded[l + 3];
                                    }
                                }
                                outputStream.Position = 0L;
                                encoder.ShowGroup(alphaBuffer, 0, alphaLength);
                                target.DeployFunction.UpdateProject(outputBuffer, 0, (int)outputStream.Position, target.AddMethod);
                                bytesRead = stripReader.Read(readBuffer, 0, readBuffer.Length);
                            }
                            inflatedStream.Position = 0L;
                            inflater.ExtractPciture();
                            inflater.AddDockingPane();
                            decoded = inflatedStream.Buffer;
                            decodedLength = inflatedStream.Position;
                            if (decodedLength > 0L)
                            {
                                alphaLength = 0;
                                for (int m = 0; m < decodedLength; m += 4)
                                {
                                    if (m + 3 < decodedLength)
                                    {
                                        alphaBuffer[alphaLength++] = decoded[m + 3];
                                    }
                                }
                                outputStream.Position = 0L;
                                encoder.ShowGroup(alphaBuffer, 0, alphaLength);
                                target.DeployFunction.UpdateProject(outputBuffer, 0, (int)outputStream.Position, target.AddMethod);
                            }
                        }
                        outputStream.Position = 0L;
                        encoder.ExtractPciture();
                        encoder.AddDockingPane();
                        target.DeployFunction.UpdateProject(outputBuffer, 0, (int)outputStream.Position, target.AddMethod);
                        target.DeployFunction.DeleteFunction(target.AddMethod);
                        return;
                    }
                case PcitureStack.valuesInstance:
                    break;
                case PcitureStack.nextLine:
                    return;
                case PcitureStack.userDataSet:
                    return;
                case PcitureStack.messageHeader:
                    return;
                case PcitureStack.syncObjectToken:
                    return;
                case PcitureStack.activeLock:
                    return;
                default:
                    return;
            }
            MemoryStream readStream = new MemoryStream(readBuffer);
            PdfMemoryStream decodedStream = new PdfMemoryStream(8388608);
            MemoryManager lzwDecoder = new MemoryManager(null, true);
            int[] previous = new int[4];
            int sampleIndex = 0;
            int channel = 0;
            // The predictor stride here is 3 samples, or 4 with extra samples, whatever the
            // photometric value.
            int samplesPerPixel = 3;
            if (this.extraSamples != null)
            {
                samplesPerPixel = 4;
            }
            int width = this.OrderEmulator;
            target.DeployFunction.CopyAssembly((int)key, 0);
            for (int n = 0; n < this.stripOffsets.Length; n++)
            {
                previous[0] = (previous[1] = (previous[2] = (previous[3] = 0)));
                sampleIndex = 0;
                channel = 0;
                lzwDecoder.AddMethod(null, true);
                lzwDecoder.DeleteSolution();
                source.Seek((long)this.stripOffsets[n], SeekOrigin.Begin);
                AddinService stripReader = new AddinService(source, (long)((ulong)this.stripByteCounts[n]));
                bytesRead = stripReader.Read(readBuffer, 0, readBuffer.Length);
                while (bytesRead > 0)
                {
                    readStream.Position = 0L;
                    decodedStream.Position = 0L;
                    lzwDecoder.ShowGroup(readStream, decodedStream);
                    decoded = decodedStream.Buffer;
                    decodedLength = decodedStream.Position;
                    // The same differencing undo as in WriteImageData runs before alpha
                    // extraction, so the alpha bytes are taken from the reconstructed values.
                    if (this.predictor == 2)
                    {
                        int o = 0;
                        while (o < decodedLength)
                        {
                            channel = o % samplesPerPixel;
                            decoded[o] = (byte)(((int)decoded[o] + previous[channel]) % 256);
                            previous[channel] = (int)decoded[o];
                            sampleIndex++;
                            sampleIndex %= width * samplesPerPixel;
                            if (sampleIndex == 0)
                            {
                                previous[0] = (previous[1] = (previous[2] = (previous[3] = 0)));
                                sampleIndex = 0;
                                channel = 0;
                            }
                            o++;
                        }
                    }
                    alphaLength = 0;
                    for (int p = 0; p < decodedLength; p += 4)
                    {
                        if (p + 3 < decodedLength)
                        {
                            alphaBuffer[alphaLength++] = decoded[p + 3];
                        }
                    }
                    outputStream.Position = 0L;
                    encoder.ShowGroup(alphaBuffer, 0, alphaLength);
                    target.DeployFunction.UpdateProject(outputBuffer, 0, (int)outputStream.Position, target.AddMethod);
                    bytesRead = stripReader.Read(readBuffer, 0, readBuffer.Length);
                }
            }
            // Finishes the encoder, forwards its last output and closes the target in the same
            // order as the other paths.
            outputStream.Position = 0L;
            encoder.ExtractPciture();
            encoder.AddDockingPane();
            target.DeployFunction.UpdateProject(outputBuffer, 0, (int)outputStream.Position, target.AddMethod);
            target.DeployFunction.DeleteFunction(target.AddMethod);
        }
    }
}

/*
 * Models a PDF sound annotation. The annotation dictionary, reached through NavigateConfig, holds
 * the icon name, colors, rectangle and appearance entries. A separate COS stream stored under its
 * /Sound key holds the audio data and its /R, /C, /B and /E parameters. Both constructors make
 * sure that stream exists with /Type /Sound and keep it in soundStream, so the audio properties
 * read and write it directly. Setters that change what is drawn (icon name, colors) call
 * ConnectDevice afterwards to rebuild the appearance, while the audio setters only edit the
 * stream.
 */
using System;
using System.Linq;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using System.IO;
using Mivoza.Pdf;
using Mivoza.Pdf.NetStandard;
namespace Mivoza.Pdf.Annotations
{
    /// <summary>
    /// Represents a sound annotation.
    /// </summary>  
    public  class PdfSoundAnnotation : PdfMarkupAnnotation
    {
        /// <summary>
        /// The /Sound stream of the annotation dictionary; every audio property reads and writes
        /// this object, so it must stay the same instance that is stored under /Sound.
        /// </summary>
        private PdfCosStream soundStream;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfSoundAnnotation"/> class.
        /// </summary>
        public PdfSoundAnnotation()
        {
            // Defaults for a new annotation: the Note icon, a 20 by 20 rectangle at the origin and
            // a /C color of three zeros, which InteriorColor reads back as black RGB.
            NavigateConfig[PdfNames.Subtype] = PdfNames.Sound;
            NavigateConfig[PdfNames.Name] = PdfNames.Note;
            NavigateConfig[PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, 20, 20 });
            NavigateConfig[PdfNames.C] = new PdfCosArray(new double[3]);
            // The new stream is stored under /Sound and also kept in soundStream, so later audio
            // edits land in the dictionary without another lookup.
            soundStream = new PdfCosStream();
            NavigateConfig[PdfNames.Sound] = soundStream;
            soundStream[PdfNames.Type] = PdfNames.Sound;
            annotationType = PdfAnnotationType.Sound;
            // The flags are set before ConnectDevice, the last step, so the appearance is built
            // from the finished dictionary.
            NoZoom = true;
            NoRotate = true;
            Print = true;
            ConnectDevice();
        }

        internal PdfSoundAnnotation(PdfCosDictionary handler)
            : base(handler)
        {
            annotationType = PdfAnnotationType.Sound;
            // When wrapping an existing dictionary, a /Sound entry that is missing or not a stream
            // is replaced by an empty stream, so soundStream is never null after construction.
            soundStream = NavigateConfig[PdfNames.Sound] as PdfCosStream;
            if (soundStream == null)
            {
                soundStream = new PdfCosStream();
                NavigateConfig[PdfNames.Sound] = soundStream;
            }
            // /Type /Sound is written in both cases, overwriting any value the loaded stream had.
            soundStream[PdfNames.Type] = PdfNames.Sound;
        }

        /// <summary>
        /// Gets or sets the name of the icon that is used in displaying the annotation. Default value: "Note". 
        /// Possible values are: "Speaker", "Microphone" and "Note".
        /// </summary>  
        public string IconName
        {
            get
            {
                // The /Name value is read with "/" as fallback and Substring(1) drops the leading
                // slash, so a missing name yields an empty string before SplitMenu is applied.
                return OutlineResolver.SplitMenu(NavigateConfig.ExtractRegistry("/Name", "/").Substring(1));
            }
            set
            {
                // Both a null and an empty name are rejected with ArgumentNullException.
                if (value == null || value == "")
                {
                    throw new ArgumentNullException("Name");
                }
                // Assigning the current name does nothing, so no appearance rebuild happens.
                if (value != IconName)
                {
                    // Names accepted by PdfTextAnnotationName.IsValid are stored as given and
                    // trigger ConnectDevice; any other name goes through
                    // OutlineResolver.SearchBuilder and is stored without rebuilding the
                    // appearance.
                    if (PdfTextAnnotationName.IsValid(value))
                    {
                        NavigateConfig[PdfNames.Name] = new PdfCosName("/" + value);
                        ConnectDevice();
                    }
                    else
                    {
                        NavigateConfig[PdfNames.Name] = new PdfCosName("/" + OutlineResolver.SearchBuilder(value));
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of the annotation's interior.
        /// </summary>  
        public PdfColor InteriorColor
        {
            get
            {
                PdfColor result = null;
                // The color is kept in the annotation's /C entry; the sound stream has its own /C,
                // which SoundChannels uses.
                PdfCosArray colorArray = NavigateConfig[PdfNames.C] as PdfCosArray;
                if (colorArray != null)
                {
                    double[] colors = colorArray.ExtractXmlFile();
                    // The array length picks the color space, and a missing array or any length
                    // other than 1, 3 or 4 yields null.
                    switch (colors.Length)
                    {
                        case 1:
                            result = new PdfGrayColor(colors[0]);
                            break;
                        case 3:
                            // RGB components in 0..1 are scaled to bytes with rounding: 0.5 gives
                            // 0.5*255+0.5 = 128, and 1 gives 255.5, truncated to 255.
                            result = new PdfRgbColor((byte)(colors[0] * 255 + 0.5), (byte)(colors[1] * 255 + 0.5), (byte)(colors[2] * 255 + 0.5));
                            break;
                        case 4:
                            result = new PdfCmykColor(colors[0], colors[1], colors[2], colors[3]);
                            break;
                        default:
                            break;
                    }
                }
                return result;
            }
            set
            {
                if (value != null)
                {
                    // Only Gray, RGB and CMYK colors can be stored, matching the three array
                    // lengths the getter decodes.
                    if (value.ColorSpace.Type != PdfColorSpaceType.Gray && value.ColorSpace.Type != PdfColorSpaceType.Rgb && value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
                    {
                        throw new ArgumentOutOfRangeException("InteriorColor", "InteriorColor must be Gray, RGB or CMYK.");
                    }
                    double[] colors = value.BatchBuildEmulator;
                    NavigateConfig[PdfNames.C] = new PdfCosArray(colors);
                }
                else
                {
                    // A null color assigns null to /C, after which the getter returns null; the
                    // appearance is rebuilt in either case.
                    NavigateConfig[PdfNames.C] = null;
                }
                ConnectDevice();
            }
        }
        /// <summary>
        /// Gets or sets the color of the annotation's outline. Default value: Black.
        /// </summary>  
        public PdfColor OutlineColor
        {
            get
            {
                PdfColor result = new PdfRgbColor(0, 0, 0);
                // The outline color lives under the key /XFPDF:OC, and black RGB is returned when
                // that entry is absent or its array has an unsupported length.
                PdfCosArray colorArray = NavigateConfig["/XFPDF:OC"] as PdfCosArray;
                if (colorArray != null)
                {
                    double[] colors = colorArray.ExtractXmlFile();
                    switch (colors.Length)
                    {
                        case 1:
                            result = new PdfGrayColor(colors[0]);
                            break;
                        case 3:
                            result = new PdfRgbColor((byte)(colors[0] * 255 + 0.5), (byte)(colors[1] * 255 + 0.5), (byte)(colors[2] * 255 + 0.5));
                            break;
                        case 4:
                            result = new PdfCmykColor(colors[0], colors[1], colors[2], colors[3]);
                            break;
                        default:
                            break;
                    }
                }
                return result;
            }
            set
            {
                // Unlike InteriorColor, null is rejected here, so the getter's black default
                // applies only while the entry has never been set.
                if (value == null)
                {
                    throw new ArgumentNullException("OutlineColor");
                }
                if (value.ColorSpace.Type != PdfColorSpaceType.Gray && value.ColorSpace.Type != PdfColorSpaceType.Rgb && value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
                {
                    throw new ArgumentOutOfRangeException("OutlineColor", "OutlineColor must be Gray, RGB or CMYK.");
                }
                double[] colors = value.BatchBuildEmulator;
                NavigateConfig["/XFPDF:OC"] = new PdfCosArray(colors);
                ConnectDevice();
            }
        }

        /// <summary>
        /// Gets or sets the normal appearance.
        /// </summary>  
        public override PdfAnnotationAppearance NormalAppearance
        {
            get
            {
                return appearance;
            }
            set
            {
                // Setting the same instance is ignored; otherwise /AP is replaced by a new
                // dictionary whose /N entry is the appearance's content stream.
                if (appearance != value)
                {
                    appearance = value;
                    if (appearance != null)
                    {
                        PdfCosDictionary apDictionary = new PdfCosDictionary();

                        apDictionary[PdfNames.N] = appearance.ContentStreamContainer;
                        NavigateConfig[PdfNames.AP] = apDictionary;
                        // Marks the appearance as supplied by the caller rather than built by the
                        // annotation.
                        this.isStandardAppearance = false;

                        // The visual rectangle takes the appearance's width and height. When the
                        // annotation is on a page, the rectangle is converted back to page
                        // coordinates and written to /Rect, so the on-page box matches the new
                        // appearance size.
                        PdfVisualRectangle visualRectangle = this.VisualRectangle;
                        if (visualRectangle != null)
                        {
                            visualRectangle.Width = appearance.Width;
                            visualRectangle.Height = appearance.Height;
                            if (this.page != null)
                            {
                                PdfStandardRectangle originalBounds = MenuInvoker.BatchBuildConnection(visualRectangle, this.page);
                                this.NavigateConfig[PdfNames.Rect] = originalBounds.CosArray;
                            }
                        }
                    }
                    else
                    {
                        // A null appearance removes the whole /AP entry and leaves /Rect
                        // unchanged.
                        NavigateConfig[PdfNames.AP] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the sound sampling rate in Hertz (samples per second).
        /// </summary>       
        public double SamplingRate
        {
            get
            {
                // Reads /R from the sound stream and returns 0 when it is not set.
                return soundStream.OpenMemory("/R", 0);
            }
            set
            {
                // Zero is accepted; only negative rates are rejected.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("SamplingRate", "SamplingRate cannot be less than zero.");
                }
                soundStream[PdfNames.R] = new PdfCosNumber(value);
            }
        }

        /// <summary>
        /// Gets or sets the sound channels.
        /// </summary>       
        public int SoundChannels
        {
            get
            {
                // This /C is the sound stream's channel count, not the annotation color. The
                // getter returns 0 when it is unset, even though the setter never accepts values
                // below 1.
                return soundStream.AttachControl("/C", 0);
            }
            set
            {
                if (value < 1)
                {
                    throw new ArgumentOutOfRangeException("SoundChannels", "SoundChannels cannot be less than 1.");
                }
                soundStream[PdfNames.C] = new PdfCosNumber(value);
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="BitsPerSample"/>.
        /// </summary>       
        public int BitsPerSample
        {
            get
            {
                // Reads /B, the bits per sample, and returns 0 when it is unset.
                return soundStream.AttachControl("/B", 0);
            }
            set
            {
                if (value < 1)
                {
                    throw new ArgumentOutOfRangeException("BitsPerSample", "BitsPerSample cannot be less than 1.");
                }
                soundStream[PdfNames.B] = new PdfCosNumber(value);
            }
        }

        /// <summary>
        /// Gets or sets the type of the sound data encoding.
        /// </summary>       
        public PdfSoundAnnotationDataEncoding SoundEncoding
        {
            get
            {
                PdfSoundAnnotationDataEncoding result = PdfSoundAnnotationDataEncoding.Raw;
                // Missing or unrecognized /E values fall back to Raw. The names compared here,
                // including the lowercase-initial /muLaw, are exactly the names the setter writes.
                string encoding = soundStream.ExtractRegistry("/E", "");
                switch (encoding)
                {
                    case "/Raw":
                        result = PdfSoundAnnotationDataEncoding.Raw;
                        break;
                    case "/Signed":
                        result = PdfSoundAnnotationDataEncoding.Signed;
                        break;
                    case "/muLaw":
                        result = PdfSoundAnnotationDataEncoding.MuLaw;
                        break;
                    case "/ALaw":
                        result = PdfSoundAnnotationDataEncoding.ALaw;
                        break;
                }
                return result;
            }
            set
            {
                // Raw and any value not listed below are written as /Raw, so the setter always
                // writes an explicit /E entry.
                string encoding = "/Raw";
                switch (value)
                {
                    case PdfSoundAnnotationDataEncoding.ALaw:
                        encoding = "/ALaw";
                        break;
                    case PdfSoundAnnotationDataEncoding.Signed:
                        encoding = "/Signed";
                        break;
                    case PdfSoundAnnotationDataEncoding.MuLaw:
                        encoding = "/muLaw";
                        break;
                }
                soundStream[PdfNames.E] = new PdfCosName(encoding);
            }
        }

        /// <summary>
        /// Gets or sets the sound payload.
        /// </summary>       
        public byte[] SoundPayload
        {
            get
            {
                // Returns the decoded stream contents as a byte array.
                return (soundStream.DecodedStream as PdfBlockStream).ToArray();
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("SoundPayload", "SoundPayload cannot be null.");
                }
                // The payload is wrapped in a MemoryStream and run through FileTree.ShowControl,
                // whose result becomes the stream data; /Filter is set to /FlateDecode so readers
                // decode it. An empty array is accepted.
                MemoryStream source = new MemoryStream(value);
                soundStream.InternalStream = FileTree.ShowControl(source);
                soundStream[PdfNames.Filter] = PdfNames.FlateDecode;
                // The source stream is disposed only after ShowControl has produced the new
                // stream.
                source.Dispose();
                source = null;
            }
        }
    }
}

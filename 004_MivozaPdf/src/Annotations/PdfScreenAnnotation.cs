/*
 * Models a screen annotation whose /A entry is a movie action kept in movieAction, and whose
 * optional placeholder form is stored under /MK /I. Title lives directly in the annotation
 * dictionary. The movie settings (payload, MIME type, file, duration, player UI flag) are read and
 * written through the nested objects reachable from movieAction. A newly built annotation creates
 * the whole chain; a parsed one has it only when /A is a dictionary. When it is missing, the
 * getters return defaults and the setters, apart from their argument checks, do nothing.
 * ConnectDevice either draws the placeholder into a fresh normal appearance or, for an appearance
 * kept from a parsed file, only updates its Matrix.
 */
namespace Mivoza.Pdf.Annotations
{
    public class PdfScreenAnnotation : PdfAnnotation
    {
        /// <summary>
        /// Null when a parsed annotation has no /A dictionary; every movie property checks for that
        /// case before use.
        /// </summary>
        private Mivoza.Pdf.NetStandard.TextFileSet movieAction;

        private Mivoza.Pdf.Graphics.PdfFormXObject placeholderForm;

        public PdfScreenAnnotation()
        {
            NavigateConfig[Mivoza.Pdf.Core.PdfNames.Subtype] = (Mivoza.Pdf.Core.Cos.PdfCosObject)Mivoza.Pdf.Core.PdfNames.Screen;
            annotationType = PdfAnnotationType.Screen;
            // The nested objects are built all the way down here, so the long property chains used
            // by the movie properties can be followed for a new annotation.
            movieAction = new Mivoza.Pdf.NetStandard.TextFileSet();
            movieAction.SelectReference = this;
            movieAction.IncreaseDrive = new Mivoza.Pdf.NetStandard.ClientStream();
            movieAction.IncreaseDrive.SearchBuilder = new Mivoza.Pdf.NetStandard.PackageCollection();
            movieAction.IncreaseDrive.SearchBuilder.SplitMenu = new Mivoza.Pdf.NetStandard.SelectionDesigner();
            movieAction.IncreaseDrive.SearchBuilder.SplitMenu.SplitMenu = new Mivoza.Pdf.NetStandard.ProjectType();
            movieAction.IncreaseDrive.SearchBuilder.SplitMenu.SplitMenu.BatchBuildConnection = new Mivoza.Pdf.NetStandard.PackageConverter();
            // /A points at the action's COS object, so changes made through movieAction become
            // part of the annotation dictionary.
            NavigateConfig[Mivoza.Pdf.Core.PdfNames.A] = (Mivoza.Pdf.Core.Cos.PdfCosObject)movieAction.CosAction;
        }

        internal PdfScreenAnnotation(Mivoza.Pdf.Core.Cos.PdfCosDictionary handler) : base(handler)
        {
            // Without a dictionary under /A, movieAction stays null, and the movie properties fall
            // back to their defaults.
            Mivoza.Pdf.Core.Cos.PdfCosDictionary actionDictionary = (object)handler[Mivoza.Pdf.Core.PdfNames.A] as Mivoza.Pdf.Core.Cos.PdfCosDictionary;
            if (actionDictionary != null)
            {
                movieAction = new Mivoza.Pdf.NetStandard.TextFileSet(actionDictionary);
                movieAction.SelectReference = this;
            }

            Mivoza.Pdf.Core.Cos.PdfCosDictionary appearanceCharacteristics = (object)handler[Mivoza.Pdf.Core.PdfNames.MK] as Mivoza.Pdf.Core.Cos.PdfCosDictionary;
            if (appearanceCharacteristics != null)
            {
                Mivoza.Pdf.Core.Cos.PdfCosStream iconStream = (object)appearanceCharacteristics[Mivoza.Pdf.Core.PdfNames.I] as Mivoza.Pdf.Core.Cos.PdfCosStream;
                if (iconStream != null)
                {
                    // An icon stream under /MK /I becomes the placeholder, so reading Placeholder
                    // returns the form stored in the file.
                    placeholderForm = new Mivoza.Pdf.Graphics.PdfFormXObject(iconStream);
                }
            }

            if (appearance != null)
            {
                // An appearance already in the file is kept as custom, so ConnectDevice only
                // adjusts its Matrix rather than redrawing it.
                isStandardAppearance = false;
            }
        }

        public string Title
        {
            get
            {
                return NavigateConfig.ExtractRegistry("/T", "");
            }

            set
            {
                // A null title removes /T instead of storing an empty string.
                if (value != null)
                {
                    NavigateConfig[Mivoza.Pdf.Core.PdfNames.T] = (Mivoza.Pdf.Core.Cos.PdfCosObject)new Mivoza.Pdf.Core.Cos.PdfCosString(value);
                    return;
                }

                NavigateConfig[Mivoza.Pdf.Core.PdfNames.T] = (Mivoza.Pdf.Core.Cos.PdfCosObject)null;
            }
        }

        public byte[] MoviePayload
        {
            get
            {
                byte[] payload = null;
                if (movieAction != null)
                {
                    payload = movieAction.IncreaseDrive.SearchBuilder.SplitMenu.SplitMenu.BatchBuildConnection.ReduceTreeNode;
                }

                return payload;
            }

            set
            {
                // The null check runs before the movieAction check, so null is rejected even when
                // there is no action to update.
                if (value == null)
                {
                    throw new System.ArgumentNullException("MoviePayload", "MoviePayload cannot be null.");
                }

                if (movieAction != null)
                {
                    movieAction.IncreaseDrive.SearchBuilder.SplitMenu.SplitMenu.BatchBuildConnection.ReduceTreeNode = value;
                }
            }
        }

        public string MimeType
        {
            get
            {
                string mimeType = null;
                if (movieAction != null)
                {
                    mimeType = movieAction.IncreaseDrive.SearchBuilder.SplitMenu.SplitMenu.BatchBuildConnection.BatchBuildConnection;
                }

                return mimeType;
            }

            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new System.ArgumentNullException("MimeType", "MimeType cannot be null or empty.");
                }

                if (movieAction != null)
                {
                    // The same MIME type is written to two levels of the chain, so both places
                    // keep the same value.
                    movieAction.IncreaseDrive.SearchBuilder.SearchBuilder = value;
                    movieAction.IncreaseDrive.SearchBuilder.SplitMenu.SplitMenu.BatchBuildConnection.BatchBuildConnection = value;
                }
            }
        }

        public Mivoza.Pdf.Graphics.PdfFormXObject Placeholder
        {
            get
            {
                return placeholderForm;
            }

            set
            {
                // Reference comparison means reassigning the same form object triggers no update
                // and no redraw.
                if ((object)placeholderForm != (object)value)
                {
                    placeholderForm = value;
                    if (placeholderForm != null)
                    {
                        Mivoza.Pdf.Core.Cos.PdfCosDictionary appearanceCharacteristics = (object)NavigateConfig[Mivoza.Pdf.Core.PdfNames.MK] as Mivoza.Pdf.Core.Cos.PdfCosDictionary;
                        if (appearanceCharacteristics == null)
                        {
                            appearanceCharacteristics = new Mivoza.Pdf.Core.Cos.PdfCosDictionary();
                            NavigateConfig[Mivoza.Pdf.Core.PdfNames.MK] = (Mivoza.Pdf.Core.Cos.PdfCosObject)appearanceCharacteristics;
                        }

                        // Stores the placeholder's content stream as the /MK icon, creating the
                        // /MK dictionary first if it is missing.
                        appearanceCharacteristics[Mivoza.Pdf.Core.PdfNames.I] = (Mivoza.Pdf.Core.Cos.PdfCosObject)placeholderForm.ContentStreamContainer;
                    }
                    else
                    {
                        Mivoza.Pdf.Core.Cos.PdfCosDictionary appearanceCharacteristics = (object)NavigateConfig[Mivoza.Pdf.Core.PdfNames.MK] as Mivoza.Pdf.Core.Cos.PdfCosDictionary;
                        if (appearanceCharacteristics != null)
                        {
                            appearanceCharacteristics[Mivoza.Pdf.Core.PdfNames.I] = (Mivoza.Pdf.Core.Cos.PdfCosObject)null;
                            // /MK is dropped once it reports no entries left after the icon is
                            // cleared.
                            if (appearanceCharacteristics.Count == 0)
                            {
                                NavigateConfig[Mivoza.Pdf.Core.PdfNames.MK] = (Mivoza.Pdf.Core.Cos.PdfCosObject)null;
                            }
                        }
                    }

                    // Any change of placeholder switches to the standard appearance, replacing a
                    // custom appearance that was loaded from the file.
                    isStandardAppearance = true;
                    ConnectDevice();
                }
            }
        }

        public bool ShowMoviePlayerUserInterface
        {
            get
            {
                bool showUserInterface = false;
                if (movieAction != null)
                {
                    showUserInterface = movieAction.IncreaseDrive.SplitMenu;
                }

                return showUserInterface;
            }

            set
            {
                if (movieAction != null)
                {
                    movieAction.IncreaseDrive.SplitMenu = value;
                }
            }
        }

        public double Duration
        {
            get
            {
                // −1 is returned when there is no movie action.
                double duration = -1d;
                if (movieAction != null)
                {
                    duration = movieAction.IncreaseDrive.RemoveIcon;
                }

                return duration;
            }

            set
            {
                if (movieAction != null)
                {
                    movieAction.IncreaseDrive.RemoveIcon = value;
                }
            }
        }

        internal override void ConnectDevice()
        {
            double width, height;
            PdfAnnotationAppearance normalAppearance;
            if (isStandardAppearance)
            {
                // The placeholder is stretched to the annotation's size, taken from CloneNode,
                // else VisualRectangle, else 0×0. For example, a 200×100 rectangle draws the form
                // at 0,0 with size 200×100.
                if (placeholderForm != null)
                {
                    width = 0d;
                    height = 0d;
                    if (CloneNode != null)
                    {
                        width = CloneNode.Width;
                        height = CloneNode.Height;
                    }
                    else if (VisualRectangle != null)
                    {
                        width = VisualRectangle.Width;
                        height = VisualRectangle.Height;
                    }

                    normalAppearance = new PdfAnnotationAppearance(width, height);
                    normalAppearance.Graphics.DrawFormXObject(placeholderForm, 0d, 0d, normalAppearance.Width, normalAppearance.Height);
                    NormalAppearance = normalAppearance;
                    return;
                }

                // With a standard appearance and no placeholder, the normal appearance is cleared.
                NormalAppearance = null;
                return;
            }

            // A custom appearance is not redrawn; only its Matrix is replaced with the array from
            // QuoteStream.
            Mivoza.Pdf.Core.Cos.PdfCosArray matrix = QuoteStream();
            appearance.ContentStreamContainer[Mivoza.Pdf.Core.PdfNames.Matrix] = (Mivoza.Pdf.Core.Cos.PdfCosObject)matrix;
        }

        public string MovieFile
        {
            get
            {
                // The empty string is returned when there is no movie action.
                string movieFile = "";
                if (movieAction != null)
                {
                    movieFile = movieAction.IncreaseDrive.SearchBuilder.SplitMenu.BatchBuildConnection;
                }

                return movieFile;
            }

            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new System.ArgumentNullException("MovieFile", "MovieFile cannot be null or empty.");
                }

                if (movieAction != null)
                {
                    string movieFile = value;
                    // The file name is written to three places in the chain, so they all hold the
                    // same value after each set.
                    movieAction.IncreaseDrive.SearchBuilder.SplitMenu.BatchBuildConnection = movieFile;
                    movieAction.IncreaseDrive.BatchBuildConnection = movieFile;
                    movieAction.IncreaseDrive.SearchBuilder.BatchBuildConnection = movieFile;
                }
            }
        }
    }
}

/*
 * Models a photo file. At construction it sorts the photo into an ImageType by which marker string
 * its path contains. The EXIF details are loaded on first access by EnsureEXIF, from the exif
 * delegate when one is set and otherwise by reading the file with ExifLib. Album names come from
 * the ProcessAlbums delegate and are cached after the first non-null result.
 */
using System;
using System.Collections.Generic;
using merged;
using ExifLib;

namespace norbera.presenter.DataViewModels
{
    [DVMTag("photo", "photos", "photos")]
    public partial class ImageVM : FileVM
    {
        /// <summary>
        /// These backing fields are filled only by EnsureEXIF; read them through the properties so
        /// the load happens first.
        /// </summary>
        uint imageWidth;
        uint imageHeight;
        DateTime digitized;
        string cameraModel;
        string lensModel;
        List<string> albumList;

        public enum ImageType
        {
            Normal,
            Mutations,
            Metadata,
            Thumbnails,
            SMS
        }

        public ImageVM(IconService source) : base(source)
        {
            // itemPath is already set by the base constructors when this runs.
            ClassifyByPath();
        }

        /// <summary>
        /// The tests run in order and the first match wins, so a path holding both the Thumbnails
        /// and SMS strings becomes Thumbnails; a path with no match becomes Normal.
        /// </summary>
        void ClassifyByPath()
        {
            if (itemPath.Contains(SelectionScope.CopyAddin(58538)))
            {
                Type = ImageType.Thumbnails;
            }
            else if (itemPath.Contains(SelectionScope.CopyAddin(58559)))
            {
                Type = ImageType.Metadata;
            }
            else if (itemPath.Contains(SelectionScope.CopyAddin(58576)))
            {
                Type = ImageType.Mutations;
            }
            else if (itemPath.Contains(SelectionScope.CopyAddin(58595)))
            {
                Type = ImageType.SMS;
            }
            else
            {
                Type = ImageType.Normal;
            }
        }

        #region Getters of Exif data

        /// <summary>
        /// Each EXIF getter calls EnsureEXIF before returning, so whichever getter is read first
        /// triggers the load.
        /// </summary>
        public uint ImageWidth
        {
            get
            {
                EnsureEXIF();
                return imageWidth;
            }
        }

        public uint ImageHeight
        {
            get
            {
                EnsureEXIF();
                return imageHeight;
            }
        }

        public DateTime Digitized
        {
            get
            {
                EnsureEXIF();
                return digitized;
            }
        }

        public string CameraModel
        {
            get
            {
                EnsureEXIF();
                return cameraModel;
            }
        }

        public string LensModel
        {
            get
            {
                EnsureEXIF();
                return lensModel;
            }
        }

        public ImageType Type { get; set; }

        /// <summary>
        /// The names of the albums that hold the photo, read when asked for; null where the
        /// source names none.
        /// </summary>
        public Func<string[]> albums;

        /// <summary>
        /// The photo's EXIF details as its source recorded them, read when first asked for;
        /// without it they are read from the file.
        /// </summary>
        public Func<EXIF> exif;

        /// <summary>
        /// A smaller copy of the photo for the given width, where the source keeps one.
        /// </summary>
        public Func<int, IconService> thumbnail;

        /// <summary>
        /// The EXIF details a source records for a photo.
        /// </summary>
        public sealed class EXIF
        {
            public DateTime Digitized;
            public string CameraModel;
            public string LensModel;
            public uint ImageWidth;
            public uint ImageHeight;
        }

        /// <summary>
        /// The image is a video's still, not a photo of its own.
        /// </summary>
        public bool fake;

        public delegate List<string> ProcessImageAlbums(ImageVM image);

        public ProcessImageAlbums ProcessAlbums { get; set; }

        /// <summary>
        /// ProcessAlbums must be set before the first call. A null result is not cached, so the
        /// delegate is called again on the next request.
        /// </summary>
        public List<string> GetAlbums()
        {
            if (albumList == null)
                albumList = ProcessAlbums(this);
            return albumList;
        }
        #endregion

        private bool loadedEXIF;
        private object loadEXIFlock = new object();

        /// <summary>
        /// loadedEXIF is set only after the fields are filled, so a caller that sees it true
        /// returns at once without taking the lock.
        /// </summary>
        public void EnsureEXIF()
        {
            if (loadedEXIF)
                return;
            lock (loadEXIFlock)
            {
                // Recorded details take precedence, and the file is read only when no exif
                // delegate is set. An exception from the delegate is not caught here, so
                // loadedEXIF stays false and a later call tries again.
                if (exif != null)
                {
                    var recorded = exif();
                    imageWidth = recorded.ImageWidth;
                    imageHeight = recorded.ImageHeight;
                    digitized = recorded.Digitized;
                    cameraModel = recorded.CameraModel;
                    lensModel = recorded.LensModel;
                }
                else
                try
                {
                    // The file's stream is opened and waited on synchronously. Each GetTagValue
                    // reports by an unused bool whether its tag was found, and any exception in
                    // this block is swallowed.
                    using (var exif = new ExifReader(native.OpenServer(System.Threading.CancellationToken.None).Result))
                    {
                        var b1 = exif.GetTagValue<uint>(ExifTags.PixelXDimension, out imageWidth);
                        var b2 = exif.GetTagValue<uint>(ExifTags.PixelYDimension, out imageHeight);
                        var b3 = exif.GetTagValue<DateTime>(ExifTags.DateTimeDigitized, out digitized);
                        var b4 = exif.GetTagValue<string>(ExifTags.Model, out cameraModel);
                        var b5 = exif.GetTagValue<string>(ExifTags.LensModel, out lensModel);
                    }
                }
                catch
                {
                }

                // The model texts are made non-null whichever path ran, so CameraModel and
                // LensModel return empty text rather than null; width, height and date stay 0 and
                // DateTime.MinValue unless read.
                if (cameraModel == null)
                    cameraModel = string.Empty;
                if (lensModel == null)
                    lensModel = string.Empty;
                // Reached after a file read whether or not it succeeded, so a failed read is not
                // retried.
                loadedEXIF = true;
            }
        }
    }
}

/*
 * Extracts video files through MediaFileExtractor and changes only how destination paths are
 * built. Each video's path is computed from the inherited extract options. When album extraction
 * is on, the video's album names are passed to AddAlbumPaths together with an albums folder and a
 * file name prefixed by the item's index.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using norbera.presenter;
using norbera.presenter.DataViewModels;

namespace norbera.extractors
{
    [ExtractorInformation(1, true, false, ExtractorType.Default)]
    sealed class WindowsPhoneVideoExtractor : MediaFileExtractor
    {
        #region Overriden Properties
        public override string Title
        {
            get
            {
                return StringResolver.WindowsPhoneExtractor_VideoExtractorTitle;
            }
        }

        protected override DVMTagAttribute[] SupportedDataViewModels
        {
            get
            {
                return new DVMTagAttribute[] { DataViewModelTag.GetFromType(typeof(VideoVM)) };
            }
        }
        #endregion

        #region Overriden Methods

        protected override IList<string> GetDestinationPaths(FileVM file, string fileName, string directory, bool flatten, Predicate<string> fileExists, int index)
        {
            // The cast throws if an item that is not a video reaches this extractor.
            var video = (VideoVM)file;
            IList<string> destinationPaths = new List<string>();
            char separator = Path.DirectorySeparatorChar;
            string albumsFolder = separator + StringResolver.WindowsPhoneExtractor_VideoExtractor_AlbumsFolderName;
            // The second and third option flags are read from the inherited options and passed to
            // the path builder along with the flatten flag and the existence check.
            string destinationPath = PathUtilities.GetExtractPath(directory, fileName, extractDirectory, extractSourceDirectory,
                FlagUtilities.IsSet(options, FlagUtilities.BitFlag2), FlagUtilities.IsSet(options, FlagUtilities.BitFlag3), flatten, fileExists);
            // Takes the last path segment and puts the index in front of it. For index 3 and a
            // path ending in clip.mp4, this gives 3, then the index separator, then clip.mp4. If
            // the path has no separator, LastIndexOf returns -1 and the whole path is used.
            string indexedFileName = index + StringResolver.WindowsPhoneExtractor_VideoExtractor_IndexSeparator + destinationPath.Substring(destinationPath.LastIndexOf(separator) + 1);
            var albums = new List<string>();
            // With album extraction off, the list stays empty and AddAlbumPaths receives no album
            // names.
            if (ExtractAlbums)
            {
                albums = video.albums.ToList();
            }
            AddAlbumPaths(albums, destinationPaths, destinationPath, albumsFolder, separator, indexedFileName);
            return destinationPaths;
        }
        #endregion
    }
}

/*
 * Builds the relative export paths for image and camera-roll photo items in a FileEventArgs
 * export. BuildStore first resolves the item's file path through ContextManager.ToggleRegistry. It
 * then either returns one path grouped by the photo's Type or, for IOrange photos, lets
 * AllocateDisk add paths based on the photo's album names.
 */
using merged;

namespace norbera.presenter.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using norbera.presenter.DataViewModels;

    [ViewResolver(1, true, false, 0)]
    internal sealed class OptionsQueue : FileEventArgs
    {
        public override string BatchBuildPackage
        {
            get
            {
                return PartitionFactory.ToggleRegistry(26154);
            }
        }

        protected override DVMTagAttribute[] AttachStore
        {
            get
            {
                return new[]
                {
                    merged.ActionLoader.JoinCommand(typeof(ImageVM)),
                    merged.ActionLoader.JoinCommand(typeof(CameraRollPhotoVM))
                };
            }
        }

        /// <summary>
        /// Every accepted item is cast to ImageVM, so a FileVM of another type makes the explicit
        /// cast throw.
        /// </summary>
        protected override IList<string> BuildStore (FileVM fileLibraryVM, string s, string path, bool isSelectedAlbumPhoto, Predicate<string> dediceDevice, int extractIndex)
        {
            var photoVM = (ImageVM)fileLibraryVM;
            IList<string> result = new List<string>();
            var sep = Path.DirectorySeparatorChar;
            var modelClass = sep + PartitionFactory.ToggleRegistry(81374);

            var filePath = ContextManager.ToggleRegistry(path, s, extractDirectory, extractSourceDirectory, OptionsTable.ToggleRegistry(this.options, ClientAttribute.userDataList), OptionsTable.ToggleRegistry(this.options, ClientAttribute.cancelHandle), isSelectedAlbumPhoto, dediceDevice);
            if (photoVM.Type != DerivativeTypes.IOrange)
            {
                var iOSDevicePhotoExtractPath = photoVM.Type.ToString();
                // Only the last path segment is kept. For "a/b/c.jpg" with '/' as separator,
                // LastIndexOf finds the last '/', so the result ends with extractIndex, the 75730
                // string and "c.jpg". With no separator, LastIndexOf gives -1 and the whole string
                // is kept.
                filePath = modelClass + sep + iOSDevicePhotoExtractPath + sep + extractIndex + PartitionFactory.ToggleRegistry(75730) + filePath.Substring(filePath.LastIndexOf(sep) + 1);
                result.Add(filePath);
            }
            else
            {
                var fileName = extractIndex + PartitionFactory.ToggleRegistry(75730) + filePath.Substring(filePath.LastIndexOf(sep) + 1);
                var albumNames = new List<string>();
                // Albums are read only when the static lockCollection flag is set and the albums
                // delegate exists; otherwise the list stays empty for AllocateDisk.
                if (FileEventArgs.lockCollection)
                {
                    if (photoVM.albums != null)
                        albumNames = photoVM.albums().ToList();
                }

                AllocateDisk(albumNames, result, filePath, modelClass, sep, fileName);
            }

            return result;
        }
    }
}

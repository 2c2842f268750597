/*
 * A video file view model whose album names come from the ProcessAlbums delegate. The delegate is
 * called on the first GetAlbums, and its result is cached unless it is null.
 */
using System.Collections.Generic;
using merged;

namespace norbera.presenter
{
    [DVMTag("video", "videos", "videos")]
    public class VideoVM : FileVM
    {
        List<string> albums;

        public VideoVM(PartitionService b) : base(b)
        {
        }

        public delegate List<string> ProcessVideoAlbums(VideoVM image);

        public ProcessVideoAlbums ProcessAlbums { get; set; }

        public List<string> GetAlbums()
        {
            if (albums == null)
                albums = ProcessAlbums(this);
            return albums;
        }
    }
}

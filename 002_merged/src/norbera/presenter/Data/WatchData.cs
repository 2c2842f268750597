using System;
using merged;

namespace norbera.presenter.Data
{
    /// <summary>
    /// A watch paired with the device, as its backup records it (written from its callers).
    /// FileResolver opens one of the watch's related files by its name.
    /// </summary>
    [DVMTag("watch", "watches", "watches")]
    public class WatchData : DataViewModel, DeviceTree
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string FolderGUID { get; set; }
        public string SystemVersion { get; set; }
        public string Serial { get; set; }
        public DateTime Paired { get; set; }
        public string Color { get; set; }
        public string IMEI { get; set; }
        public string SEID { get; set; }
        public string UDID { get; set; }

        public string[] Related { get; set; }
        public string[] RelatedFiles { get; set; }
        public string[] RelatedFeeds { get; set; }
        public string[] RelatedData { get; set; }

        public Func<string, IconService> FileResolver { get; set; }
    }
}

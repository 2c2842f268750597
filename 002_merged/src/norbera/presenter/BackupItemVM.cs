namespace norbera.presenter
{
    /// <summary>
    /// A backup as an item of the backup lists and upload queues (written from its callers, which
    /// only hand it on): the backup's own view model.
    /// </summary>
    public class BackupItemVM : BackupVM
    {
        /// <summary>
        /// As the expert mode's file tree shows the item (merged.OutlineContext): its name, its
        /// kind (which picks its icon; files are the versionInstance kind) and whether it is ticked.
        /// </summary>
        public string DisplayName { get; set; }

        public merged.NetworkOptions type { get; set; }

        public bool selected { get; set; }
    }
}

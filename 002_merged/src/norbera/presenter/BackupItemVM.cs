namespace norbera.presenter
{
    /// <summary>
    /// A backup as an item of the backup lists and upload queues (written from its callers, which
    /// only hand it on): the backup's own view model.
    /// </summary>
    public class BackupItemVM : BackupVM, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Raised when the tick changes, so ComponentResolver can pass it to the item's data model.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// As the expert mode's file tree shows the item (merged.OutlineContext): its name, its
        /// kind (which picks its icon; files are the versionInstance kind) and whether it is ticked.
        /// </summary>
        public string DisplayName { get; set; }

        public merged.NetworkOptions type { get; set; }

        public bool selected
        {
            get { return isSelected; }
            set { isSelected = value; PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(selected))); }
        }

        private bool isSelected;

        /// <summary>
        /// Set by ComponentResolver on a tree item that stands for no entry of the backup: a
        /// placeholder folder, or a domain without a root directory of its own.
        /// </summary>
        public bool error { get; set; }
    }
}

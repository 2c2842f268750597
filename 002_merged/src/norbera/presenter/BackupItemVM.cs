namespace norbera.presenter
{
    /// <summary>
    /// A backup as an item of the backup lists and upload queues (written from its callers, which
    /// only hand it on): the backup's own view model.
    /// </summary>
    public class BackupItemVM : BackupVM
    {
    }
}

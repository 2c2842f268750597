namespace CalrivioLib.BackupRestore.Backup
{
    /// <summary>
    /// How the extract and get-file commands reach the device; they set it to userDataList before handing
    /// themselves to the service.
    /// </summary>
    internal enum ReferenceProvider
    {
        userDataList
    }
}

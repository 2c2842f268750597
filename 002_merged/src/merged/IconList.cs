namespace merged
{
    /// <summary>
    /// The answer of the backup-exists dialog (DriveDictionary.SearchTextFile): cancelled, keep
    /// the backup under the name given (rename or resume), or replace the existing folder.
    /// </summary>
    public enum IconList
    {
        urlInitialized,
        userDataHandle,
        childOutput
    }
}

namespace merged
{
    /// <summary>
    /// A command of the licence and purchase screens: which page, document or step the user chose.
    /// </summary>
    public enum FileTable
    {
        userDataHandle,
        urlInitialized,
        idToken,
        childOutput,
        idHandle,
        managerAvailable,
        outputEnabled,
        rootAddress,
        userDataLength,
        parentReason,
        queryHandle,
        optionsInitialized,
    }
}

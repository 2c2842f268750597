namespace merged
{
    /// <summary>
    /// What the user asked for on the licence window: the window's action callback gets one of these.
    /// </summary>
    public enum OptionsStream
    {
        /// <summary>Terms.</summary>
        parentReason,
        /// <summary>Create account.</summary>
        userDataLength,
        /// <summary>Copy.</summary>
        managerAvailable,
        /// <summary>Purchase.</summary>
        userDataHandle,
        /// <summary>Help.</summary>
        idHandle,
        /// <summary>Licence.</summary>
        urlInitialized,
        rootAddress,
    }
}

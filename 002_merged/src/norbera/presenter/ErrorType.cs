namespace norbera.presenter
{
    /// <summary>
    /// The kinds of error notice that AssemblyConverter.PublishEmulator shows once per run
    /// (written from its caller, which names one kind and gives every other a default text).
    /// </summary>
    public enum ErrorType
    {
        iTunesCopy
    }
}

namespace merged
{
    /// <summary>
    /// Written from its callers: the progress sheet's state (CleanMyPhone.SolutionScope.FormatView).
    /// Its values are the sheet's StoreSet states (norbera.services.QueueAttribute) by number, and
    /// nextLine, the running state.
    /// </summary>
    public enum FormToken
    {
        nextLine = -1
    }

    /// <summary>
    /// The progress sheet's state icons: their names are hidden strings that no file holds, so it
    /// hands back the state's key as text.
    /// </summary>
    public static class FormTokenIcon
    {
        public static string CheckRegistry(FormToken state)
        {
            return ((int)state).ToString();
        }
    }
}

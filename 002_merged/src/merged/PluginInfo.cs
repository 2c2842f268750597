namespace merged
{
    /// <summary>
    /// The licence window's online activation: e-mail and password; true when activation
    /// succeeded.
    /// </summary>
    public delegate bool PluginInfo(string email, string password);
}

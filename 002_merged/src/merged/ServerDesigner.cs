namespace merged
{
    /// <summary>
    /// Callback taking BuilderOptions.
    /// </summary>
    public delegate void ServerDesigner(BuilderOptions args);
}

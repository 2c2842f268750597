namespace merged
{
    /// <summary>
    /// A parameterless handler, such as the reset hook of a pane load.
    /// </summary>
    public delegate void FunctionEventArgs();
}

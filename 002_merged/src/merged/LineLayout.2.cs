namespace merged
{
    /// <summary>
    /// A parameterless piece of work: a queued step, a handler, a notification.
    /// </summary>
    public delegate void LineLayout();
}

namespace merged
{
    /// <summary>
    /// Pairs a DriveHelper source with an info value of type A.
    /// </summary>
    public interface MenuItemFactory<A>
    {
        DriveHelper source { get; }
        A info { get; }
    }
}

namespace merged
{
    
    /// <summary>
    /// Pairs a CommandType with an info value of type A.
    /// </summary>
    public interface DatabaseProvider<A>
    {
        CommandType ToggleRegistry { get; }
        A info { get; }
    }
}

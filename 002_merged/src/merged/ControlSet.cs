namespace merged
{
    /// <summary>
    /// Result wrapper: ok flag, raw text content, and json() as an untyped object.
    /// </summary>
    public interface ControlSet
    {
        bool ok { get; }
        object json();
        string content { get; }
    }
}

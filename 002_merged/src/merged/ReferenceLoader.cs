namespace merged
{
    /// <summary>
    /// Takes a list of items; DoExtract is a write-only callback.
    /// </summary>
    public interface ReferenceLoader<A>
    {
        void DeleteLine(System.Collections.Generic.IList<A> items);
        System.Action DoExtract { set; }
    }
}

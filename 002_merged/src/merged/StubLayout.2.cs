namespace merged
{
    public interface StubLayout<A>
    {
        /// <summary>
        /// Boolean flag per key, readable and writable.
        /// </summary>
        bool this[A key] { get; set; }
    }
}

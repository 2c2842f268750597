namespace merged
{
    /// <summary>
    /// Global mutable static; null until assigned and shared across threads.
    /// </summary>
    public static class SolutionSet
    {
        public static MemoryManager variableHandle;
    }
}

namespace merged
{
    /// <summary>
    /// Mutable pair of a tab name and a tab number; they default to null and 0.
    /// </summary>
    public sealed class EmulatorService
    {
        /// <summary>
        /// Наименование закладки
        /// </summary>
        public string urlInitialized;

        /// <summary>
        /// Номер вкладки
        /// </summary>
        public int userDataHandle;
    }
}

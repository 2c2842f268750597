namespace merged
{
    /// <summary>
    /// Вспомогательный класс, в котором собирается основная информация о запросах на загрузку и обновление
    /// </summary>
    public class SolutionInfo
    {
        /// <summary>
        /// Same type as userDataHandle but with no stated role. SolutionInfo is not sealed, and
        /// both public fields stay null until a caller assigns them.
        /// </summary>
        public norbera.presenter.BackupItemVM urlInitialized;

        /// <summary>
        /// Загружаемый или обновляемый элемент
        /// </summary>
        public norbera.presenter.BackupItemVM userDataHandle;
    }
}

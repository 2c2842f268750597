namespace merged
{
    /// <summary>
    /// Специальный объект, в котором собирается вся информация о запросе
    /// </summary>
    /// <remarks>Named NetworkContext in the version it comes from (the program uses that name for its
    /// parameterless callback); ToolboxProvider fills one per app for the apps list.</remarks>
    public sealed class NetworkRequest
    {
        /// <summary>
        /// Вид запроса
        /// </summary>
        public CommandType urlInitialized;

        /// <summary>
        /// Тип запроса
        /// </summary>
        public MenuTree userDataHandle;

        /// <summary>
        /// Данные приложения, переданные в качестве входного параметра для запроса
        /// </summary>
        public norbera.presenter.DataViewModels.AppData childOutput;
    }
}

namespace merged
{
    /// <summary>
    /// Класс, в котором вызывается логика проверки состояния потока выполнения операций
    /// </summary>
    public static class ProcessScope
    {
        /// <summary>
        /// Reads emitter.Value as A through Convert.ChangeType. For example, Value "42" with A =
        /// int gives 42, while "abc" throws FormatException and falls through to the catch.
        /// </summary>
        public static A IncreaseFile<A>(this norbera.presenter.ObservableDetailVM emitter, A defaultValue) {
            try
            {
                return (A)System.Convert.ChangeType(emitter.Value, typeof(A));
            }
            catch
            {
                // Any failure writes defaultValue back into emitter.Value, so the fallback is
                // stored as well as returned.
                return (A)(emitter.Value = defaultValue);
            }
        }
    }

    /// <summary>
    /// Объект синхронизации потоков выполнения операций
    /// </summary>
    public sealed class Connection
    {
        public Connection() { 

        }

        /// <summary>
        /// Объект синхронизации запросов клиентских операций
        /// </summary>
        public static readonly object urlInitialized = new object();

        /// <summary>
        /// Объект синхронизации отправки запросов в репозитарий клиентских операций
        /// </summary>
        public static readonly object userDataHandle = new object();

        /// <summary>
        /// Объект управления очередью загрузки обновлений приложений
        /// </summary>
        public static readonly object childOutput = new object();
    }
}

namespace merged
{
    /// <summary>
    /// Специальный объект для 2-х вспомогательных очередей, которые необходимо создать до начала работы основной очереди запросов
    /// </summary>
    public sealed class ConditionQueue
    {
        /// <summary>
        /// Основная очередь, создаваемая непосредственно для приоритизации запросов 
        /// </summary>
        public readonly string urlInitialized;

        /// <summary>
        /// Вспомогательная очередь, создаваемая для отправки в отдельном потоке тяжелых запросов
        /// </summary>
        public readonly System.Action userDataHandle;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="urlInitialized">Primary (processing) action queue</param>
        /// <param name="userDataHandle">Heavy action queue</param>
        public ConditionQueue(string urlInitialized, System.Action userDataHandle)
        {
            // Both fields are readonly, so these are their only assignments. Arguments are stored
            // as given with no null check, so a null action is kept until someone invokes it.
            this.urlInitialized = urlInitialized;
            this.userDataHandle = userDataHandle;
        }
    }
}

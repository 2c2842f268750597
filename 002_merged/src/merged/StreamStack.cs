namespace merged
{
    /// <summary>
    /// Типы потоков выполнения операции
    /// </summary>
    public sealed class StreamStack
    {
        /// <summary>
        /// The only state of an instance; ToString returns it unchanged.
        /// </summary>
        private string messageInitialized;

        /// <summary>
        /// With no access modifier the constructor is private, so the static fields below are the
        /// complete set of values. They are built in the order written when the type is first used,
        /// and each one calls MemoryDesigner.PublishResource. If any call throws, the type fails
        /// with TypeInitializationException and no value can be used.
        /// </summary>
        StreamStack(string a)
        {
            // The text is fetched once per value during type initialisation and kept for the life
            // of the process.
            messageInitialized = a;
        }

        /// <summary>
        /// Удалить приложение
        /// </summary>
        public static readonly StreamStack urlInitialized = new StreamStack(MemoryDesigner.PublishResource(12639));
        /// <summary>
        /// Сформировать стартовое окно приложения
        /// </summary>
        public static readonly StreamStack userDataHandle = new StreamStack(MemoryDesigner.PublishResource(36958));
        /// <summary>
        /// Удаить окно приложения
        /// </summary>
        public static readonly StreamStack childOutput = new StreamStack(MemoryDesigner.PublishResource(36977));
        /// <summary>
        /// Добавить таймер приложения
        /// </summary>
        public static readonly StreamStack idHandle = new StreamStack(MemoryDesigner.PublishResource(36998));
        /// <summary>
        /// Удалить таймер приложения
        /// </summary>
        public static readonly StreamStack managerAvailable = new StreamStack(MemoryDesigner.PublishResource(37023));
        /// <summary>
        /// Добавить обработчик запуска из фона
        /// </summary>
        public static readonly StreamStack outputEnabled = new StreamStack(MemoryDesigner.PublishResource(37042));

        /// <summary>
        /// Удалить обработчик запуска из фона
        /// </summary>
        public static readonly StreamStack rootAddress = new StreamStack(MemoryDesigner.PublishResource(37069));

        /// <summary>
        /// Подтвердить роль (по идентификаторам пользователя и организации);
        /// В результате вызова обновляются переменные: "UserRole", "UserID", "OrgID", "OrgINN", "OrganizationName", "OrgRecordsCount"
        /// Если пользователю назначен Код Дела для Роли, то он также заносится в глобальную переменную
        /// </summary>
        public static readonly StreamStack userDataLength = new StreamStack(MemoryDesigner.PublishResource(37086));
        /// <summary>
        /// Удалить обработчик запуска из фона
        /// </summary>
        public static readonly StreamStack parentReason = new StreamStack(MemoryDesigner.PublishResource(37105));

        /// <summary>
        /// Получить исходящие документы приложения (с выводом)
        /// </summary>
        public static readonly StreamStack queryHandle = new StreamStack(MemoryDesigner.PublishResource(37124));
        /// <summary>
        /// Получить уведомления приложения
        /// </summary>
        public static readonly StreamStack idToken = new StreamStack(MemoryDesigner.PublishResource(37151));
        /// <summary>
        /// Удалить уведомления приложения
        /// </summary>
        public static readonly StreamStack optionsInitialized = new StreamStack(MemoryDesigner.PublishResource(37168));

        /// <summary>
        /// Сформировать отчет для приложения
        /// </summary>
        public static readonly StreamStack logInstance = new StreamStack(MemoryDesigner.PublishResource(37197));

        /// <summary>
        /// Добавить уведомления приложения из текста
        /// </summary>
        public static readonly StreamStack dataList = new StreamStack(MemoryDesigner.PublishResource(37216));

        /// <summary>
        /// Контрольная операция;
        /// Обработка отправки и получения сообщений приложения (если есть новые сообщения)
        /// </summary>
        public static readonly StreamStack fontAvailable = new StreamStack(MemoryDesigner.PublishResource(37235));

        /// <summary>
        /// Обработать отправку и получение сообщений приложения
        /// </summary>
        public static readonly StreamStack valuesLength = new StreamStack(MemoryDesigner.PublishResource(37252));

        /// <summary>
        /// Отправить сообщение приложения
        /// </summary>
        public static readonly StreamStack previousFont = new StreamStack(MemoryDesigner.PublishResource(37279));

        /// <summary>
        /// Получить сообщения приложения
        /// </summary>
        public static readonly StreamStack previousWindow = new StreamStack(MemoryDesigner.PublishResource(37296));

        /// <summary>
        /// Установить файл JavaScript (сертификат ЭП)
        /// </summary>
        public static readonly StreamStack propStoreDisposed = new StreamStack(MemoryDesigner.PublishResource(37323));

        /// <summary>
        /// Лог с признаком публикации
        /// </summary>
        public static readonly StreamStack currentId = new StreamStack(MemoryDesigner.PublishResource(37340));
        /// <summary>
        /// Удалить лог приложения
        /// </summary>
        public static readonly StreamStack childId = new StreamStack(MemoryDesigner.PublishResource(37359));
        /// <summary>
        /// Получить лог приложения
        /// </summary>
        public static readonly StreamStack activeLog = new StreamStack(MemoryDesigner.PublishResource(37378));
        /// <summary>
        /// Получить лог приложения
        /// </summary>
        public static readonly StreamStack lockMap = new StreamStack(MemoryDesigner.PublishResource(37405));
        /// <summary>
        /// Получить лог приложения
        /// </summary>
        public static readonly StreamStack firstHandler = new StreamStack(MemoryDesigner.PublishResource(37424));

        /// <summary>
        /// Добавить лог приложения из текста
        /// </summary>
        public static readonly StreamStack lineSet = new StreamStack(MemoryDesigner.PublishResource(37451));

        /// <summary>
        /// Получить вложение приложения
        /// </summary>
        public static readonly StreamStack containerCollection = new StreamStack(MemoryDesigner.PublishResource(37486));
        /// <summary>
        /// Удалить вложение приложения
        /// </summary>
        public static readonly StreamStack pathCollection = new StreamStack(MemoryDesigner.PublishResource(37509));

        /// <summary>
        /// Добавить вложение приложения из текста
        /// </summary>
        public static readonly StreamStack lastContainer = new StreamStack(MemoryDesigner.PublishResource(37530));

        /// <summary>
        /// Получить дату последней бд приложения
        /// </summary>
        public static readonly StreamStack dataAvailable = new StreamStack(MemoryDesigner.PublishResource(37555));

        /// <summary>
        /// Получить дату последнего лога синхронизации приложения
        /// </summary>
        public static readonly StreamStack lastTimer = new StreamStack(MemoryDesigner.PublishResource(37580));
        /// <summary>
        /// Получить дату последнего лога приложения
        /// </summary>
        public static readonly StreamStack activeWindow = new StreamStack(MemoryDesigner.PublishResource(37605));

        /// <summary>
        /// Master-таблица внутренней схемы данных
        /// </summary>
        public static readonly StreamStack pathToken = new StreamStack(MemoryDesigner.PublishResource(37509));
        /// <summary>
        /// pathCollection, pathToken and firstOutput all use resource 37509, so their ToString text
        /// is identical. Equals and == are not overridden, so they still compare as different
        /// objects, but code that matches on the string cannot tell them apart.
        /// </summary>
        public static readonly StreamStack firstOutput = new StreamStack(MemoryDesigner.PublishResource(37509));

        /// <summary>
        /// Дочерняя таблица внутренней схемы данных
        /// </summary>
        public static readonly StreamStack logMap = new StreamStack(MemoryDesigner.PublishResource(12652));

        /// <summary>
        /// Обработать изменение схемы БД после обновления приложения
        /// </summary>
        public static readonly StreamStack childUserData = new StreamStack(MemoryDesigner.PublishResource(37630));

        /// <summary>
        /// Обработать изменение схемы БД внутренней схемы данных после обновления приложения
        /// </summary>
        public static readonly StreamStack parentUserData = new StreamStack(MemoryDesigner.PublishResource(37643));

        /// <summary>
        /// Валидация полей схемы данных
        /// </summary>
        public static readonly StreamStack windowCache = new StreamStack(MemoryDesigner.PublishResource(37670));

        /// <summary>
        /// Получить информацию о приложении из БД
        /// </summary>
        public static readonly StreamStack lastNode = new StreamStack(MemoryDesigner.PublishResource(37699));

        /// <summary>
        /// These five values and logMap share resource 12652, so they produce the same text; only
        /// reference comparison distinguishes them.
        /// </summary>
        public static readonly StreamStack syncObjectInstance = new StreamStack(MemoryDesigner.PublishResource(12652));
        public static readonly StreamStack previousPath = new StreamStack(MemoryDesigner.PublishResource(12652));
        public static readonly StreamStack userDataID = new StreamStack(MemoryDesigner.PublishResource(12652));
        public static readonly StreamStack outputHandle = new StreamStack(MemoryDesigner.PublishResource(12652));
        public static readonly StreamStack rootKeywords = new StreamStack(MemoryDesigner.PublishResource(12652));

        /// <summary>
        /// ПРОВЕРКА ОБЪЕМА ДАННЫХ ПРИЛОЖЕНИЯ
        /// </summary>
        public static readonly StreamStack windowCount = new StreamStack(MemoryDesigner.PublishResource(37718));

        /// <summary>
        /// Обработка файлов, помещенных в контейнер
        /// </summary>
        public static readonly StreamStack generatorHeader = new StreamStack(MemoryDesigner.PublishResource(37735));
        /// <summary>
        /// Shares resource 37718 with windowCount: the text is equal but the instance is different.
        /// </summary>
        public static readonly StreamStack addressCount = new StreamStack(MemoryDesigner.PublishResource(37718));

        /// <summary>
        /// Проверка очереди загрузки обновлений приложений
        /// </summary>
        public static readonly StreamStack reasonInitialized = new StreamStack(MemoryDesigner.PublishResource(37756));

        /// <summary>
        /// Получить сообщения абонентов виджета в страницу ВСП
        /// </summary>
        public static readonly StreamStack nextLock = new StreamStack(MemoryDesigner.PublishResource(37779));

        /// <summary>
        /// Очистить репозитарий виджета
        /// </summary>
        public static readonly StreamStack addressInitialized = new StreamStack(MemoryDesigner.PublishResource(37802));
        /// <summary>
        /// Shares resource 37699 with lastNode: the text is equal but the instance is different.
        /// </summary>
        public static readonly StreamStack wrapperID = new StreamStack(MemoryDesigner.PublishResource(37699));

        /// <summary>
        /// Получить все сертификаты виджета по отпечаткам из профиля пользователя в примитивном состоянии и без валидации сертификата
        /// </summary>
        public static readonly StreamStack versionSet = new StreamStack(MemoryDesigner.PublishResource(37825));

        /// <summary>
        ///  Получить все сертификаты виджета по отпечаткам из профиля пользователя по полному перечню имен и без валидации сертификата
        /// </summary>
        public static readonly StreamStack currentPath = new StreamStack(MemoryDesigner.PublishResource(7886));
        /// <summary>
        /// Returns the resource text captured at construction. Two values may return the same
        /// string, so use the static field itself, not ToString, wherever values must be told
        /// apart, for example as a dictionary key.
        /// </summary>
        public override string ToString()
        {
            return messageInitialized;
        }
    }
}

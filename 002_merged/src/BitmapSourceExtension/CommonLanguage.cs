namespace BitmapSourceExtension
{
    /// <summary>
    /// The common texts of this library (written from its callers). Their texts are not in the
    /// repository: each constant holds its own name and no text.
    /// </summary>
    public static class CommonLanguage
    {
        public const string DebuggingAssignedInvalidJsonData = nameof(DebuggingAssignedInvalidJsonData);
        public const string IDS = nameof(IDS);
        public const string LOG_LEVEL_AT_ERROR = nameof(LOG_LEVEL_AT_ERROR);
        public const string LOG_LEVEL_AT_INFO = nameof(LOG_LEVEL_AT_INFO);
        public const string LOG_LEVEL_AT_WARN = nameof(LOG_LEVEL_AT_WARN);
        public const string MEMORY = nameof(MEMORY);
        public const string MESSAGEIDENT = nameof(MESSAGEIDENT);
        public const string MESSAGE_INVALIDTHREAD = nameof(MESSAGE_INVALIDTHREAD);
        public const string MESSAGE_INVALID_LEN_MULTIPLE_OF = nameof(MESSAGE_INVALID_LEN_MULTIPLE_OF);
        public const string MESSAGE_OFFSET_CANNOT_BE_NEGATIVE = nameof(MESSAGE_OFFSET_CANNOT_BE_NEGATIVE);
        public const string SerialPropertyGetJSONData = nameof(SerialPropertyGetJSONData);
        public const string URL_SEPARATOR = nameof(URL_SEPARATOR);
        public const string VALUE = nameof(VALUE);
        public const string XML_ADD = nameof(XML_ADD);
        public const string XML_ADD_FILE = nameof(XML_ADD_FILE);
    }
}

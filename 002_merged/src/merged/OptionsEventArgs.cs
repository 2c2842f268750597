namespace merged
{
    /// <summary>
    /// The section names under which a backup source lists each kind of data, one per view model
    /// type; a source and its reader use the same name for a kind.
    /// </summary>
    public static partial class OptionsEventArgs
    {
        public const string idHandle = "Files";
        public const string managerAvailable = "Folders";
        public const string outputEnabled = "RestrictionsPasscode";
        public const string queryHandle = "Calendar";
        public const string optionsInitialized = "Contacts";
        public const string idToken = "Calls";
        public const string parentReason = "Kik";
        public const string lastContainer = "Locations";
        public const string fontAvailable = "Notes";
        public const string propStoreDisposed = "Snapchat";
        public const string childId = "Viber";
        public const string dataAvailable = "Voicemail";
        public const string lineSet = "WeChat";
        public const string containerCollection = "WhatsApp";
        public const string userDataLength = "Line";
        public const string previousWindow = "Messages";
        public const string logInstance = "Hike";
        public const string dataList = "Tinder";
        public const string valuesLength = "Photos";
        public const string previousFont = "Videos";
        public const string lastTimer = "Recordings";
        public const string rootAddress = "Apps";
        public const string activeWindow = "Watch";
        public const string pathToken = "BrowserHistory";
        public const string currentId = "SnapchatStories";
    }
}

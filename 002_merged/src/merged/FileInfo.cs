namespace merged
{
    /// <summary>
    /// The file info.
    /// </summary>
    public sealed class FileInfo
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FileInfo"/> class.
        /// </summary>
        public FileInfo() { }

        #endregion
        #region Static Fields

        /// <summary>
        /// The lockCollection.
        /// </summary>
        public static readonly object lockCollection = new object();

        /// <summary>
        /// The user data list.
        /// </summary>
        public static readonly object userDataList = new object();

        /// <summary>
        /// The cancelHandle.
        /// </summary>
        public static readonly object cancelHandle = new object();

        #endregion
    }
}

// ReSharper disable once CheckNamespace
namespace merged
{
    /// <summary>
    /// The process settings.
    /// </summary>
    public sealed class ProcessSettings
    {
        #region Fields

        /// <summary>
        /// The lockCollection.
        /// </summary>
        private readonly string lockCollection;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessSettings"/> class.
        /// </summary>
        /// <param name="module">
        /// The module.
        /// </param>
        public ProcessSettings(string module)
        {
            // The module name is kept as given. It is not checked or trimmed, and null is
            // accepted.
            this.lockCollection = module;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The to string.
        /// </summary>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public override string ToString()
        {
            // Returns the module name unchanged, so this object prints as that name. It returns
            // null if it was built with null.
            return this.lockCollection;
        }

        #endregion
    }
}

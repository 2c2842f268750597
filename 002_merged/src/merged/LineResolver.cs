namespace merged
{
    using System.Collections.Generic;
    using System.Reflection;

    using Newtonsoft.Json;

    /// <summary>
    /// Routes per-item flags to the converter registered for each item.
    /// </summary>
    public sealed class LineResolver : DriveConverter<OptionsSerializer>, StubLayout<OptionsSerializer>
    {
        #region Fields

        /// <summary>
        /// The lockCollection.
        /// </summary>
        private readonly Dictionary<OptionsSerializer, DriveConverter<OptionsSerializer>> lockCollection = new Dictionary<OptionsSerializer, DriveConverter<OptionsSerializer>>();

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public LineResolver() { }

        #endregion

        #region Public Methods

        /// <summary>
        /// Registers the serializer for each of its items.
        /// </summary>
        /// <param name="serializer">
        /// The serializer.
        /// </param>
        public void RemoveDomain(AssistantOptions<OptionsSerializer> serializer)
        {
            // Each item in BuildDisk is mapped to this serializer. The indexer overwrites, so
            // re-registering an item replaces its earlier handler instead of throwing.
            foreach (var set in serializer.BuildDisk)
            {
                // The cast throws if the serializer is not a DriveConverter; it fails on the first
                // item, so nothing from that call is registered. An empty BuildDisk registers
                // nothing and never casts.
                this.lockCollection[set] = (DriveConverter<OptionsSerializer>)serializer;
            }
        }

        /// <summary>
        /// Gets the flag for the given item.
        /// </summary>
        /// <param name="set">
        /// The set.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool get_ToggleRegistry(OptionsSerializer set)
        {
            // Items with no registered handler read as false. The && skips the indexer for them,
            // so it never throws.
            return this.lockCollection.ContainsKey(set) && this.lockCollection[set].get_ToggleRegistry(set);
        }

        /// <summary>
        /// Sets the flag for the given item.
        /// </summary>
        /// <param name="set">
        /// The set.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        public void set_ToggleRegistry(OptionsSerializer set, bool value)
        {
            // Setting a flag on an unregistered item is silently ignored.
            if (this.lockCollection.ContainsKey(set))
            {
                this.lockCollection[set].set_ToggleRegistry(set, value);
            }
        }

        /// <summary>
        /// The same flags as the main window's switches (StreamScope.BuildStore).
        /// </summary>
        public bool this[OptionsSerializer key]
        {
            get { return get_ToggleRegistry(key); }
            set { set_ToggleRegistry(key, value); }
        }

        #endregion
    }
}

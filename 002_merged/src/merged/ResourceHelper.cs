/*
 * Wraps an OptionsHelper entry as a ConditionSet. Display name, path and domain are fixed at
 * construction, while ManifestHash and lastModified read through to the entry on every access.
 */
using System;

namespace merged {
    public class ResourceHelper : ConditionSet {
        readonly OptionsHelper activeLog;
        DirectoryFactory fontAvailable;
        string parentReason;
        string idToken;
        string queryHandle;

        public ResourceHelper(OptionsHelper entry, DirectoryFactory attributes)
        {
            activeLog = entry;
            Attributes = attributes;
            // Without urlInitialized, name and itemPath stay null; domain is set either way.
            if (entry.urlInitialized != null) {
                string hash, email, identity;
                ConnectionEditor.PublishResource(entry.urlInitialized, out hash, out email, out identity);

                // The PublishResource(2222) string is placed between email and identity only when
                // identity is non-empty.
                name = email + (identity == "" ? "" : MemoryDesigner.PublishResource(2222)) + identity;
                itemPath = entry.urlInitialized;
            }
            domain = entry.userDataHandle;
        }

        public DirectoryFactory Attributes { get => fontAvailable; set => fontAvailable = value; }
        public string ManifestHash { get => activeLog.ReplacePartition(); }
        public DateTime lastModified { get => activeLog.parentReason; }
        public string name { get => parentReason; set => parentReason = value; }
        public string itemPath { get => idToken; set => idToken = value; }
        public string domain { get => queryHandle; set => queryHandle = value; }
    }
}

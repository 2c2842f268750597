using System;

namespace merged
{
    /// <summary>
    /// What a phone's file service tells of one of its files (DeploymentEventArgs.get_Info):
    /// the size, the last change and the kind. Written from its callers in ConditionAttribute.
    /// </summary>
    public sealed class Bookmark
    {
        /// <summary>The size in bytes.</summary>
        public readonly long urlInitialized;
        /// <summary>When the file last changed.</summary>
        public readonly DateTime childOutput;
        /// <summary>The kind: 0 for a plain file; the listings skip every other kind.</summary>
        public readonly int idHandle;

        public Bookmark(long size, DateTime modified, int kind)
        {
            urlInitialized = size;
            childOutput = modified;
            idHandle = kind;
        }
    }
}

namespace merged
{
    /// <summary>
    /// One calendar of a backup: its id, name and the store it belongs to. Two sites with the same
    /// id, name and store are equal, so a list of them can be made distinct.
    /// </summary>
    public sealed class MemorySite
    {
        public readonly int childOutput;
        public readonly string idHandle;
        public readonly string managerAvailable;

        public MemorySite(int id, string name, string store)
        {
            childOutput = id;
            idHandle = name;
            managerAvailable = store;
        }

        public override bool Equals(object obj)
        {
            var other = obj as MemorySite;
            return other != null && other.childOutput == childOutput
                && string.Equals(other.idHandle, idHandle) && string.Equals(other.managerAvailable, managerAvailable);
        }

        public override int GetHashCode()
        {
            return childOutput ^ (idHandle ?? "").GetHashCode() ^ (managerAvailable ?? "").GetHashCode();
        }
    }
}

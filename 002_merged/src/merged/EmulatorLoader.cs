using System.Threading;

namespace merged
{
    /// <summary>
    /// Counts the records a source holds in one section, deleted ones too when asked; a negative
    /// count tells why none can be given.
    /// </summary>
    public delegate int EmulatorLoader(string section, bool recoverDeleted, CancellationToken cancellationToken);
}

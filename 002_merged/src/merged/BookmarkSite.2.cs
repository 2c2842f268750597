using System.Threading;

namespace merged
{
    /// <summary>
    /// LineProvider with a cancellable operation on a source: the program's XmlFileSet under another
    /// name (RemoveDomain is its PublishDisk).
    /// </summary>
    public interface BookmarkSite : LineProvider, XmlFileSet
    {
        void RemoveDomain(CommandType p0, CancellationToken p1);
        void XmlFileSet.PublishDisk(CommandType p0, CancellationToken p1) => RemoveDomain(p0, p1);
    }
}

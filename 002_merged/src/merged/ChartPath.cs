using System;
using System.IO;
using System.IO.Compression;

namespace merged
{
    /// <summary>
    /// Groups three streams exposed by one provider.
    /// </summary>
    public interface DialogProvider
    {
        System.IO.Stream ResolveTextFile { get; }
        System.IO.Stream SplitCommand { get; }
        System.IO.Stream EditProject { get; }
    }
    /// <summary>
    /// Session-like object with start and Close, string callbacks and write-only string settings.
    /// </summary>
    public interface DomainStream
    {
        void ResolveTextFile();
        void Close();
        event FunctionEventArgs LoadSolution;
        event Action<string> DeployStore;
        event Action<string> AttachNetwork;
        string ProcessToolbox { set; }
        string CheckTemplate { set; }
        void OrderDatabase(bool value);
    }
}

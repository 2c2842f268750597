using System.Collections.Generic;
namespace merged
{
    /// <summary>
    /// Picture export: both return a DirectoryCollection for a path and a count.
    /// </summary>
    public interface PcitureAttribute
    {
        /// <summary>
        /// Same as ConnectLine but with extra string parameters.
        /// </summary>
        DirectoryCollection FormatMenuItem(string path, Dictionary<string, string> parameters, int count);
        DirectoryCollection ConnectLine(string path, int count);
    }
}

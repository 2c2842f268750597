using System;
namespace merged
{
    /// <summary>
    /// Progress events carry long while ConnectLine is ulong; casts between them can change sign.
    /// </summary>
    public interface ServerSettings
    {
        event Action<long> FormatMenuItem;
        ulong ConnectLine { get; }
    }
}

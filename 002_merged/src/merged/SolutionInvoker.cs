using System;

namespace merged
{
    /// <summary>
    /// An error whose message the export's error report shows as it is (SymbolType); another version's
    /// service (ViewSite.RemoveOptions) takes the name as a command.
    /// </summary>
    public class SolutionInvoker : Exception
    {
    }
}

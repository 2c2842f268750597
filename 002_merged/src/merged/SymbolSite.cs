/*
 * Declares an interface whose two methods each return a PathContext; one of them also takes a
 * string dictionary.
 */
using System.Collections.Generic;

namespace merged
{
    public interface SymbolSite
    {
        PathContext ToggleRegistry(
            string p0,
            Dictionary<string, string> p1,
            int p2
        );

        PathContext BuildDisk(string p0, int p1);
    }
}

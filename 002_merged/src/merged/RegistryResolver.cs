/*
 * Declares an interface that returns bytes for a pair of strings, looks up an OutlineAttribute by
 * one or two strings, and lists all OutlineAttribute values. It also accepts a write-only
 * string-to-object resolver.
 */
using System.Collections.Generic;

namespace merged
{
    public interface RegistryResolver
    {
        System.Func<
            string,
            object
        > back_resolve { set; }

        byte[] RemoveOptions(
            string p0,
            string p1
        );

        OutlineAttribute EnableStore(string p0);

        OutlineAttribute EnableStore(
            string p0, string p1
        );

        IEnumerable<OutlineAttribute> BatchBuildPackage();
    }
}

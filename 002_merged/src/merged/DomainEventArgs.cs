/*
 * Two strings and a string Predicate in; an IconList and an out string back.
 */
using System;

namespace merged
{
    public interface DomainEventArgs
    {
        IconList ToggleRegistry(string p0, string p1, out string p2, Predicate<string> p3);
    }
}

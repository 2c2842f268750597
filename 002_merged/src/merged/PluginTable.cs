/*
 * Declares an interface with two methods: one takes a SolutionList and an int, the other a string
 * and an Action.
 */
using System;

namespace merged
{
    public interface PluginTable
    {
        void ToggleRegistry(
            SolutionList p0, int p1
        );

        void BuildDisk(string p0, Action p1);
    }
}

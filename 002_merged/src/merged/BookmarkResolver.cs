/*
 * Raises three events that carry a ConditionStack and one that carries a bool, and has one
 * settable and one read-only bool flag.
 */
using System;

namespace merged
{
    public interface BookmarkResolver
    {
        event Action<ConditionStack> RemoveSelection;
        event Action<ConditionStack> ExitDockingPane;
        event Action<ConditionStack> EditMenuItem;
        bool ToggleRegistry { get; set; }
        event Action<bool> BuildDisk;
        bool RemoveDomain { get; }
    }
}

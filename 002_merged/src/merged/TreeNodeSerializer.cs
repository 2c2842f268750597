using System;

namespace merged
{
    /// <summary>
    /// A drag of files out of the file tree (written from its callers): the file controller fills it
    /// (EmulatorContext.ResolvePane) and the drop promise (hitagux PageService) runs it: the selected files'
    /// paths, the work that prepares them before the given step, the file to move for a path, and the end.
    /// </summary>
    public sealed class TreeNodeSerializer
    {
        public System.Collections.Generic.IEnumerable<OutlineContext> TreeNodes { get; set; }
        public bool HasItems { get; set; }

        public Func<string[]> ReturnItems { get; set; }

        public Action<Action> Emit { get; set; }

        public Func<string, string> InterfaceResult { get; set; }

        public Action Action { get; set; }
    }
}

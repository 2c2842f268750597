using System.Collections.Generic;
using System.Linq;
using System.Threading;

using AppKit;
using Foundation;
using norbera.presenter;

namespace merged
{
    /// <summary>
    /// Written from its callers: the expert mode file tree's data source (EmulatorContext's
    /// entryArray). Each item comes with its parent item (SolutionInfo); the tree counts its files
    /// and ticked files and ticks or unticks them all.
    /// </summary>
    [Register("FileTreeDataSource")]
    public sealed class EditorQueue : NSOutlineViewDataSource
    {
        readonly List<OutlineContext> roots = new List<OutlineContext>();
        readonly Dictionary<BackupItemVM, OutlineContext> nodes = new Dictionary<BackupItemVM, OutlineContext>();

        /// <summary>
        /// Empties the tree.
        /// </summary>
        public void UncheckEditor()
        {
            foreach (var root in roots)
                root.Cleanup();
            roots.Clear();
            nodes.Clear();
        }

        /// <summary>
        /// Adds the item under its parent item (at the top when it has none); sort puts it in name
        /// order at once, otherwise TestBuilder orders the tree later.
        /// </summary>
        public void UpdateMethod(SolutionInfo item, bool sort)
        {
            OutlineContext parent = null;
            if (item.urlInitialized != null)
                nodes.TryGetValue(item.urlInitialized, out parent);
            var node = new OutlineContext(item.userDataHandle, parent);
            if (parent != null)
                parent.AddChildOutlineContext(node, sort);
            else
                roots.Add(node);
            nodes[item.userDataHandle] = node;
            if (sort && parent == null)
                TestBuilder(null);
        }

        /// <summary>
        /// Puts the children of the node (null: the top level) in name order, at every level below.
        /// </summary>
        public void TestBuilder(OutlineContext node)
        {
            var children = node == null ? roots : node.Children;
            children.Sort((a, b) => (int)a.Name.Compare(b.Name, NSStringCompareOptions.CaseInsensitiveSearch));
            foreach (var child in children)
                TestBuilder(child);
        }

        /// <summary>
        /// Ticks (or unticks) every file; a cancelled token stops between top-level nodes.
        /// </summary>
        public void UncheckQueue(bool selected, CancellationToken token)
        {
            foreach (var root in roots)
            {
                if (token.IsCancellationRequested)
                    return;
                root.UpdateChildren(selected);
            }
        }

        /// <summary>
        /// The number of ticked files.
        /// </summary>
        public int AddDomain
        {
            get { return roots.Sum(root => root.SelectedLeafNodeCount); }
        }

        /// <summary>
        /// The number of files.
        /// </summary>
        public int DeleteBitmap
        {
            get { return roots.Sum(root => root.LeafNodeCount); }
        }

        public override nint GetChildrenCount(NSOutlineView outlineView, NSObject item)
        {
            return item == null ? roots.Count : ((OutlineContext)item).Children.Count;
        }

        public override NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item)
        {
            return item == null ? roots[(int)childIndex] : ((OutlineContext)item).Children[(int)childIndex];
        }

        public override bool ItemExpandable(NSOutlineView outlineView, NSObject item)
        {
            return ((OutlineContext)item).Children.Count > 0;
        }
    }
}

using System;

using AppKit;
using Foundation;

namespace merged
{
    /// <summary>
    /// Written from its callers: the expert mode's file tree (EmulatorContext's fileTree outlet), an
    /// outline of OutlineContext nodes. It tells when a node's tick changed (UpdateWrapper), when a
    /// node is to be refreshed (RefreshUI) and when files are dragged out (Log); InterfaceResult
    /// gives the handler for files dropped on a node, or null where nothing may be dropped.
    /// </summary>
    [Register("FileTree")]
    public sealed class BookmarkDictionary : NSOutlineView
    {
        public BookmarkDictionary(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public BookmarkDictionary(NSCoder coder) : base(coder)
        {
        }

        public event Action<OutlineContext> UpdateWrapper = delegate { };

        public event Action<OutlineContext> RefreshUI = delegate { };

        public event Action<TreeNodeSerializer> Log = delegate { };

        public Func<OutlineContext, Action<string[]>> InterfaceResult { get; set; }

        /// <summary>
        /// The selection changed (the tree's delegate, FileTreeDataDelegate, calls this with null):
        /// RefreshUI tells of the node, or of the selected one; nothing when none is selected.
        /// </summary>
        public void BuildDisk(OutlineContext node)
        {
            var item = node ?? ItemAtRow(SelectedRow) as OutlineContext;
            if (item != null)
                RefreshUI(item);
        }

        /// <summary>
        /// A node's tick box was clicked: its cell (hitagux StubStream) has ticked or unticked the
        /// node and everything below it; the tree shows it and UpdateWrapper tells of it.
        /// </summary>
        public void TestBuilder(OutlineContext node)
        {
            ReloadItem(node, true);
            UpdateWrapper(node);
        }
    }
}

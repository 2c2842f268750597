using System;
using AppKit;

namespace merged
{
    /// <summary>
    /// The licence window's tab view: its delegate SymbolLoader hands each newly selected tab to
    /// JoinCommand, which raises urlInitialized with it.
    /// </summary>
    public class QueueDesigner : NSTabView
    {
        public event Action<NSTabViewItem> urlInitialized = delegate { };

        public QueueDesigner(IntPtr handle) : base(handle)
        {
            Delegate = new SymbolLoader(this);
        }

        public QueueDesigner()
        {
            Delegate = new SymbolLoader(this);
        }

        public void JoinCommand(NSTabViewItem item)
        {
            urlInitialized(item);
        }
    }
}

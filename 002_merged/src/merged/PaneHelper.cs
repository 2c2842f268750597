/*
 * Declares a contract that combines ClientContext and TreeNodeContext with a write-only
 * WindowType.
 */
namespace merged
{
    public interface PaneHelper : ClientContext, TreeNodeContext
    {
        WindowType UpdateMethod { set; }
    }
}

/*
 * Pairs an array of view models with one ControlInfo value.
 */
namespace merged
{
    public sealed class ToolboxTable
    {
        public norbera.presenter.DataViewModel[] urlInitialized;
        public ControlInfo userDataHandle;
    }
}

/*
 * A mutable data holder of five public fields with no behavior.
 */
namespace merged
{
    public sealed class SelectionList
    {
        public float urlInitialized;
        public bool userDataHandle;

        public int childOutput;

        public string idHandle;

        public string managerAvailable;
    }
}

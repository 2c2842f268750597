/*
 * Three public string fields that callers set directly; no behavior.
 */
namespace merged {
    public sealed class ResourceEventArgs {
        public string urlInitialized;
        public string userDataHandle;
        public string childOutput;

        public ResourceEventArgs () {
        }
    }
}

/*
 * A read-only bool, a call that takes a ProcessLayout callback, and one parameterless call.
 */
namespace merged
{
    public interface IconInvoker
    {
        bool ToggleRegistry { get; }
        void BuildDisk(System.Action<ProcessLayout> p0);
        void RemoveDomain();
    }
}

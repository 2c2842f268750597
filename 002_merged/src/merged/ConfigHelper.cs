/*
 * Read-only app settings: a support email, a long name, an icon and an ActivatorQueue.
 */
namespace merged
{
    public interface ConfigHelper
    {
        string emailSupport { get; }
        string appLongName { get; }
        ContextList appIcon { get; }
        ActivatorQueue injectedUI { get; }
    }
}

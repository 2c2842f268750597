/*
 * Declares a delegate that takes a source string and a NodeManager and returns nothing.
 */
namespace merged
{
    public delegate void
    RegistryType(
        string source,
        NodeManager nativeShowOverride
    );
}

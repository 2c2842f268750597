/*
 * Declares an interface that maps an NSUrl to a string array and has a parameterless
 * ToggleRegistry.
 */
namespace merged
{
    public interface StoreScope
    {
        string[] BuildDisk(
            Foundation.NSUrl p0
        );

        void ToggleRegistry();
    }
}

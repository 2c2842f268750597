/*
 * Declares a five-member enumeration with implicit values zero through four.
 */
namespace merged
{
    public enum DeviceStack
    {
        urlInitialized,
        userDataHandle,
        childOutput,
        idHandle,
        managerAvailable
    }
}

/*
 * Declares a three-member enumeration whose values run from zero to two.
 */
namespace merged
{
    public enum DatabaseLayout
    {
        urlInitialized,
        userDataHandle,
        childOutput
    }
}

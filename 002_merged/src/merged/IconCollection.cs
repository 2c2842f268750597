/*
 * Declares a two-member enumeration with implicit values zero and one.
 */
namespace merged
{
    public enum IconCollection
    {
        urlInitialized,
        userDataHandle
    }
}

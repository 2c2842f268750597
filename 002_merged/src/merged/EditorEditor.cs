/*
 * Declares a four-member enumeration with implicit values zero through three.
 */
namespace merged
{
    public enum EditorEditor
    {
        urlInitialized,
        userDataHandle,
        childOutput,
        idHandle
    }
}

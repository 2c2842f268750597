/*
 * Declares an internal two-member enumeration with implicit values zero and one.
 */
namespace merged
{
    internal enum PartitionDesigner
    {
        urlInitialized,
        userDataHandle
    }
}

/*
 * Two cases: lockCollection is 0 and userDataList is 1.
 */
namespace merged
{
    enum FileStack
    {
        lockCollection,
        userDataList
    }
}

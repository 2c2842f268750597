/*
 * Extends BookmarkResolver with three methods that take a ConditionStack and one method that takes
 * a bool.
 */
namespace merged
{
    internal interface ResourceConverter
        : BookmarkResolver
    {
        void RemoveOptions(ConditionStack p0);

        void EnableStore(ConditionStack p0);

        void GenerateConfig(ConditionStack p0);

        void BatchBuildPackage(bool p0);
    }
}

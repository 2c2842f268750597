/*
 * Declares a single-method contract that takes three strings and a ConditionQueue.
 */
namespace merged
{
    public interface DatabaseLoader
    {
        void UpdateMethod(string p0, string p1, string p2, ConditionQueue p3);
    }
}

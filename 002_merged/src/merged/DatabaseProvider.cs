/*
 * Pairs a read-only EmulatorSet with an info value of type A.
 */
namespace merged
{
    
    public interface DatabaseProvider<A>
    {
        EmulatorSet ToggleRegistry { get; }
        A info { get; }
    }
}

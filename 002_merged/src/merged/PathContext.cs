/*
 * Declares a delegate that takes a cancellation token and returns a ProcessConverter.
 */
namespace merged
{
    public delegate ProcessConverter
    PathContext(
        System.Threading.CancellationToken token
    );
}

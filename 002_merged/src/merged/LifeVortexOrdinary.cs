/*
 * Declares a factory delegate from a device string to BuilderOptions, plus a five-value enum.
 */
namespace merged
{
    public delegate BuilderOptions ImageFactory(string device);

    public enum ImageStack
    {
        urlInitialized,
        userDataHandle,
        childOutput,
        idHandle,
        managerAvailable
    }
}

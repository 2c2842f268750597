/*
 * Declares a seven-value enum with values zero through six, and a contract that reads EXIF data
 * and scales an image to an integer size.
 */
namespace merged
{
    public enum PageLoader
    {
        urlInitialized,
        userDataHandle,
        childOutput,
        idHandle,
        managerAvailable,
        outputEnabled,
        rootAddress
    }

    public interface PageStack
    {
        object get_exif_data(object file_like_object);
        object scale_image(object flo, int size);
    }
}

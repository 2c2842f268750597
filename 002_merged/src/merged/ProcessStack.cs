/*
 * Declares an interface with two untyped methods: one takes a file-like object, the other takes an
 * object and an integer size.
 */
namespace merged
{
    public interface ProcessStack
    {
        object get_exif_data(object file_like_object);
        object scale_image(object flo, int size);
    }
}

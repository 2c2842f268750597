/*
 * Declares an interface with a write-only object property and a lookup that takes a hash string.
 */
namespace merged
{
    public interface ViewProvider
    {
        object ToggleRegistry { set; }

        object get_file(string hash);
    }
}

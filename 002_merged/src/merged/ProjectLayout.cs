/*
 * Declares an interface with one read-write ComponentTable property named sourceAttributes.
 */
namespace merged
{
    public interface ProjectLayout
    {
        ComponentTable sourceAttributes { get; set; }

    }
}

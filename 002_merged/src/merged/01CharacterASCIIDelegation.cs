/*
 * Declares one delegate type that takes a character and returns an integer.
 */
namespace merged
{
    public delegate int ConnectionSite(char hex);
}

/*
 * Declares a delegate that takes a format string and a params array of arguments.
 */
namespace merged
{
    public delegate void ViewType(string fmt, params object[] args);
}

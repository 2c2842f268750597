/*
 * An event-style handler that receives a sender and BitmapLayout arguments.
 */
namespace merged
{
    public delegate void MethodManager(object sender, BitmapLayout args);
}

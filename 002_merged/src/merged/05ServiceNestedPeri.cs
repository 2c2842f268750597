/*
 * Declares a callback delegate that receives a SelectionLayout and returns nothing.
 */
namespace merged
{
    public delegate void ControlInfo(SelectionLayout args);
}

/*
 * Holds one public static MenuItemLayout field that any code can read or replace.
 */
using AppKit;
using CoreGraphics;

namespace merged
{
    public static class ContextStream
    {
        public static MenuItemLayout lockCollection;
    }
}

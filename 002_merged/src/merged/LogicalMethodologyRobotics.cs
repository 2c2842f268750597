/*
 * Declares a contract that pairs a NodeStream with a DialogSite callback and a flag.
 */
namespace merged
{
    public interface IconHelper
    {
        void DisconnectMenu(NodeStream p0, DialogSite p1, bool p2);
        void LoadMenuItem(bool p0, string p1);
    }
}

/*
 * A read-only string plus a bool check on a DVMTagAttribute.
 */
using norbera.presenter;

namespace merged
{
    
    public interface LineProvider
    {
        string ToggleRegistry { get; }
        bool BuildDisk(DVMTagAttribute p0);
    }
}

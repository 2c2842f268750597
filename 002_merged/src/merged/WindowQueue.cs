/*
 * Declares an interface that maps a DeviceScope to an int or to an int-string tuple, and accepts a
 * ContextList.
 */
using System;
using System.Net.Security;

namespace merged
{
    public interface WindowQueue
    {
        Tuple<int, string>
        BuildDisk(DeviceScope p0);

        int ToggleRegistry(DeviceScope p0);

        void RemoveDomain(ContextList p0);
    }
}

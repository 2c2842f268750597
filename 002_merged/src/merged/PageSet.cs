using Microsoft.Win32;
using System;
using System.IO;
namespace merged
{
    /// <summary>
    /// Platform and OS-name helpers; every name comes from PartitionFactory.
    /// </summary>
    public static class PageSet
    {
        /// <summary>
        /// Order matters: RemoveDomain is a narrower case of BuildDisk, so it must be tested first
        /// or that case would come back as activeColor. Windows NT is checked before both, and
        /// anything unmatched is lockCollection.
        /// </summary>
        public static PageSet.StreamProvider ToggleRegistry()
        {
            if (PageSet.fse())
                return PageSet.StreamProvider.userDataList;
            if (PageSet.RemoveDomain())
                return PageSet.StreamProvider.cancelHandle;
            return PageSet.BuildDisk() ? PageSet.StreamProvider.activeColor : PageSet.StreamProvider.lockCollection;
        }

        public static bool fse()
        {
            return Environment.OSVersion.Platform == PlatformID.Win32NT;
        }

        public static bool BuildDisk()
        {
            switch (Environment.OSVersion.Platform)
            {
                // Value 128 is the Unix id that older Mono runtimes reported before
                // PlatformID.Unix existed, so it counts as Unix-like too.
                case PlatformID.Unix:
                case PlatformID.MacOSX:
                case (PlatformID)128:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// True only on a Unix-like platform where the named directory also exists.
        /// </summary>
        public static bool RemoveDomain()
        {
            return PageSet.BuildDisk() && Directory.Exists(PartitionFactory.ToggleRegistry(306839));
        }

        public static string fsf()
        {
            switch (PageSet.ToggleRegistry())
            {
                case PageSet.StreamProvider.userDataList:
                    return PartitionFactory.ToggleRegistry(306896);
                case PageSet.StreamProvider.cancelHandle:
                    return PartitionFactory.ToggleRegistry(306911);
                case PageSet.StreamProvider.activeColor:
                    return PartitionFactory.ToggleRegistry(306918);
                default:
                    return PartitionFactory.ToggleRegistry(306927);
            }
        }

        /// <summary>
        /// Same as fsf except on Windows NT, where major 5 and 6.0 to 6.2 get their own names; any
        /// other NT version falls back to the generic name from fsf.
        /// </summary>
        public static string fsg()
        {
            switch (PageSet.ToggleRegistry())
            {
                case PageSet.StreamProvider.userDataList:
                    if (Environment.OSVersion.Version.Major == 5)
                        return PartitionFactory.ToggleRegistry(306948);
                    if (Environment.OSVersion.Version.Major == 6)
                    {
                        switch (Environment.OSVersion.Version.Minor)
                        {
                            case 0:
                                return PartitionFactory.ToggleRegistry(306969);
                            case 1:
                                return PartitionFactory.ToggleRegistry(306996);
                            case 2:
                                return PartitionFactory.ToggleRegistry(307015);
                        }
                    }
                    return PartitionFactory.ToggleRegistry(306896);
                case PageSet.StreamProvider.cancelHandle:
                    return PartitionFactory.ToggleRegistry(306911);
                case PageSet.StreamProvider.activeColor:
                    return PartitionFactory.ToggleRegistry(306918);
                default:
                    return PartitionFactory.ToggleRegistry(306927);
            }
        }

        public enum StreamProvider
        {
            lockCollection,
            userDataList,
            cancelHandle,
            activeColor,
        }
    }
}

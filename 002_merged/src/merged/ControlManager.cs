/*
 * Sorts the running operating system into one of four DomainAttribute values and maps that value
 * to strings fetched from MemoryDesigner.PublishResource by numeric key. IncreaseFile does the
 * sorting from Environment.OSVersion.Platform and, for Unix-like platforms, a directory check.
 * QuoteBookmark and DeleteBitmap both call it again on every use and switch on its result.
 * DeleteBitmap also picks finer strings from the Windows version numbers.
 */
using System;
using System.IO;

namespace merged
{
    public static class ControlManager
    { public enum DomainAttribute {
            urlInitialized,
            userDataHandle,
            childOutput,
            idHandle
        }
        /// <summary>
        /// Determines which operating system family we are running under
        /// </summary>
        public static DomainAttribute IncreaseFile()
        {
            if (PublishResource())
            {
                return DomainAttribute.userDataHandle;
            }

            // This must be tested before JoinCommand. DisposeOutline is true only when JoinCommand
            // is also true, so swapping the two checks would make childOutput unreachable.
            if (DisposeOutline())
            {
                return DomainAttribute.childOutput;
            }

            if (JoinCommand())
            {
                return DomainAttribute.idHandle;
            }

            return DomainAttribute.urlInitialized;
        }

        public static bool PublishResource()
        {
            return Environment.OSVersion.Platform == PlatformID.Win32NT;
        }

        public static bool JoinCommand()
        {
            PlatformID pid = Environment.OSVersion.Platform;
            // A platform that matches neither these three IDs nor Win32NT ends in urlInitialized.
            return pid == PlatformID.Unix || pid == PlatformID.MacOSX || pid == (PlatformID)128;
        }

        public static bool DisposeOutline()
        {
            // The && short-circuits, so the directory is probed only on Unix-like platforms and
            // Windows never touches the file system here.
            return JoinCommand() && Directory.Exists(MemoryDesigner.PublishResource(189808));
        }

        public static string QuoteBookmark()
        {
            switch (IncreaseFile())
            {
                default:
                    return MemoryDesigner.PublishResource(189896);
                case DomainAttribute.userDataHandle:
                    return MemoryDesigner.PublishResource(189865);
                
                case DomainAttribute.childOutput:
                    return MemoryDesigner.PublishResource(189880);
                
                case DomainAttribute.idHandle:
                    return MemoryDesigner.PublishResource(189887);
                
            }
        }

        public static string DeleteBitmap()
        {
            switch (IncreaseFile())
            {
                case DomainAttribute.userDataHandle:
                    // Only major versions 5 and 6 get their own strings. For example, 6.1 returns
                    // the key 189965 string, while 6.3 or 10.0 falls through to the generic key
                    // 189865 string below.
                    if (Environment.OSVersion.Version.Major == 5)
                    {
                        return MemoryDesigner.PublishResource(189917);
                    }
                    else if (Environment.OSVersion.Version.Major == 6)
                    {
                        switch (Environment.OSVersion.Version.Minor)
                        {
                            case 0:
                                return MemoryDesigner.PublishResource(189938);

                            case 1:
                                return MemoryDesigner.PublishResource(189965);

                            case 2:
                                return MemoryDesigner.PublishResource(189984);
                        }
                    }

                    return MemoryDesigner.PublishResource(189865);

                case DomainAttribute.childOutput:
                    return MemoryDesigner.PublishResource(189880);

                case DomainAttribute.idHandle:
                    return MemoryDesigner.PublishResource(189887);
            }

            return MemoryDesigner.PublishResource(189896);
        }
    }
}

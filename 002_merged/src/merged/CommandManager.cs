/*
 * Extension that casts an ActionConverter to PackageList with "as", returning null instead of
 * throwing when it isn't one.
 */
using Mono.Data.Sqlite;
using ICSharpCode.SharpZipLib.Zip;

namespace merged {
    internal static class CommandManager {
        public static PackageList ToggleRegistry (this ActionConverter bus) {
            return bus as PackageList;
        }
    }
}

/*
 * Sets up a per-application working folder under the user's local application data and hands out
 * objects rooted in it. The static constructor runs once before any member is used: it builds both
 * paths, then empties an existing folder or creates a new one. Afterwards it makes sure the nested
 * folder exists, so that folder always starts out empty.
 */
using System;
using System.IO;

using AppKit;
using CoreGraphics;
using Foundation;

namespace merged
{
    static class OptionsConverter {
        internal static string blockArray;
        public static string list;

        static OptionsConverter()
        {
            var appPath = Path.Combine (Environment.GetFolderPath (
                                Environment.SpecialFolder.LocalApplicationData),
                                WindowSite.FormatMenuItem (149333));
            var folderName = EditorOptions.AppLongName;
            // A null application name falls back to a fixed folder name.
            if (folderName == null) {
                folderName = WindowSite.FormatMenuItem (6056);
            }
            blockArray = Path.Combine (appPath, folderName);
            list = Path.Combine (blockArray, WindowSite.FormatMenuItem (149386));

            if (Directory.Exists (blockArray)) {
                ClearArtifacts ();
            } else {
                var folder = Directory.CreateDirectory (blockArray);
            }

            // Needed after ClearArtifacts too, because that call deletes this folder.
            if (!Directory.Exists (list)) {
                var folder = Directory.CreateDirectory (list);
            }
        }

        public static void ClearArtifacts()
        {
            foreach (var garbageFile in Directory.GetFiles (blockArray)) {
                try {
                    // A file that cannot be deleted is skipped, so the rest are still removed.
                    File.Delete (garbageFile);
                } catch {
                    // continue cleaning up
                }
            }
            var old = new DirectoryInfo (list);
            if (old.Exists) {
                old.Delete (true);
            }
        }

        public static OutlineTable GenerateShell (string subfolder = null)
        {
            var shellPath = blockArray;
            // Without a subfolder the name is empty; otherwise it is a fixed prefix followed by
            // the subfolder.
            var tempName = subfolder != null ? WindowSite.FormatMenuItem (2226) + subfolder : string.Empty;
            return new ClientQueue (shellPath, tempName);
        }
    }
}

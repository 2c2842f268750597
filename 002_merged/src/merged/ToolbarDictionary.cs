/*
 * Writes four files into a given folder: an empty dictionary, a main dictionary built from a
 * MemoryCollection, a one-entry defaults dictionary, and a records file built from ContextQueue
 * items. The public three-argument FormatMenuItem runs these writes in that order. Dictionaries
 * are written through NodeAttribute.ToggleRegistry and records through
 * TextFileResolver.FormatMenuItem. Each step counts as successful only if its target file exists
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
namespace merged
{
    public static class ToolbarDictionary
    {
        /// <summary>
        /// Output file names, each resolved once through WindowSite.FormatMenuItem when the class
        /// is first used.
        /// </summary>
        private static string recordsFileName = WindowSite.FormatMenuItem(29042);
        private static string emptyFileName = WindowSite.FormatMenuItem(29069);
        private static string mainFileName = WindowSite.FormatMenuItem(29021);
        private static string defaultsFileName = WindowSite.FormatMenuItem(29098);
        private static List<FunctionScope> ToEntries(IEnumerable<ContextQueue> files)
        {
            var entries = new List<FunctionScope>();
            // Ids start at 50 and ToEntry bumps the counter by reference, so three files get ids
            // 50, 51 and 52 in input order.
            var nextId = 50L;
            foreach (var file in files)
            {
                entries.Add(ToEntry(file, ref nextId));
            }
            return entries;
        }
        private static FunctionScope ToEntry(ContextQueue file, ref long nextId)
        {
            // Whole seconds between the file's timestamp and TextFileResolver.variableHandle; the
            // same value fills all three time fields below.
            var seconds = (uint)(file.edc - TextFileResolver.variableHandle).TotalSeconds;
            return new FunctionScope
            {
                edj = file.variableHandle,
                uriList = file.uriList,
                edq = seconds,
                edr = seconds,
                eds = seconds,
                edt = (long)file.edb,
                edm = 0x8000,
                edu = 4,
                edn = 501,
                edo = 501,
                edv = 0,
                edw = new List<ProjectDesigner>(),
                edp = nextId++,
            };
        }
        /// <summary>
        /// Builds a fresh list on every read, in the same order the name fields are declared.
        /// </summary>
        private static List<string> FileNames => new List<string> {
            recordsFileName,
            emptyFileName,
            mainFileName,
            defaultsFileName,
        };
        /// <summary>
        /// Exports the backup description to a folder.
        /// </summary>
        public static bool FormatMenuItem(string a, MemoryCollection b, List<ContextQueue> d)
        {
            // The && chain short-circuits, so a failed write stops all later ones and ToEntries
            // only runs once the three dictionary files exist.
            if (WriteEmptyFile(a)
                && FormatMenuItem(a, b)
                && WriteDefaults(a)
                && WriteRecords(a, ToEntries(d))
                )
            {
                return true;
            }
            return false;
        }
        private static bool WriteRecords(string folder, List<FunctionScope> entries)
        {
            var path = Path.Combine(folder, recordsFileName);
            TextFileResolver.FormatMenuItem(entries, path);
            // Success is judged only by the file being present, so a file already at that path
            // also counts.
            return File.Exists(path);
        }
        private static bool WriteEmptyFile(string folder)
        {
            return WriteDictionary(
                new Dictionary<string, object>(),
                folder,
                emptyFileName
            );
        }
        /// <summary>
        /// With d true, the version value gets a suffix and one extra key is added; with d false,
        /// neither happens.
        /// </summary>
        public static bool FormatMenuItem(string a, MemoryCollection b, bool d = true)
        {
            Dictionary<string, object> values = new Dictionary<string, object>
            {
                [WindowSite.FormatMenuItem(164706)] = b.variableHandle,
                [WindowSite.FormatMenuItem(164675)] = b.uriList,
                [WindowSite.FormatMenuItem(121914)] = WindowSite.FormatMenuItem(165675),
                [WindowSite.FormatMenuItem(164598)] = b.versionInstance + (d ? WindowSite.FormatMenuItem(164646) : ""),
            };
            if (d)
            {
                values[WindowSite.FormatMenuItem(17269)] = WindowSite.FormatMenuItem(17318);
            }
            // These keys are set after the fixed ones, and edd entries copied below can still
            // replace any of them.
            values[WindowSite.FormatMenuItem(164004)] = b.ede;
            values[WindowSite.FormatMenuItem(164571)] = b.fontAvailable;
            // Only non-null values are copied, and they overwrite earlier keys of the same name.
            foreach (var entry in b.edd.Where(x => x.Value != null))
            {
                values[entry.Key] = entry.Value;
            }
            return WriteDictionary(values, a, mainFileName);
        }
        private static bool WriteDefaults(string folder)
        {
            var written = WriteDictionary(new Dictionary<string, object>
            {
                [WindowSite.FormatMenuItem(17229)] = WindowSite.FormatMenuItem(164853),
            },
                folder,
                defaultsFileName);
            return written;
        }
        private static bool WriteDictionary(Dictionary<string, object> values, string folder, string fileName)
        {
            var path = Path.Combine(folder, fileName);
            // As with records, the returned result depends only on the file existing after this
            // call.
            NodeAttribute.ToggleRegistry(values, path);
            return File.Exists(path);
        }
        public sealed class ContextQueue
        {
            public string variableHandle;
            public string uriList;
            public ulong edb;
            public DateTime edc;
        }
        public sealed class MemoryCollection
        {
            public string variableHandle;
            public string uriList;
            public string versionInstance;
            public string fontAvailable;
            public DateTime ede;
            /// <summary>
            /// Starts as an empty dictionary, so the copy loop in the main-file writer has nothing
            /// to add unless callers fill it.
            /// </summary>
            public Dictionary<string, object> edd = new Dictionary<string, object>();
        }
    }
}

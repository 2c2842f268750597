/*
 * Turns location, voicemail and browser-history records into CSV text, turns locations into KML,
 * stamps a watermark onto images, writes export files with their attachments to disk, and reads
 * named fields from MessagePack streams. Each CSV builder writes fields through ProjectToken into
 * a StringWriter over the same StringBuilder, then swaps the row's last character for a newline.
 * The export in CommandTree groups ResourceOptions entries into CSV files by their bqq value and
 * copies each entry's attachments next to the open file. On the MessagePack side,
 * ConfigSite.ToggleRegistry(Stream, key) leaves the stream at a key's value, which fil and fim
 * then decode; a StubService stream is read from its Python dictionary instead.
 */
using System;
using System.Text;
using norbera.presenter.DataViewModels;
using norbera.services;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Drawing;

namespace merged
{
    static class AspectList
    {
        /// <summary>
        /// Builds a header row, then one row per location; sw writes into sb itself, so the
        /// row-ending edit below acts on what the writer just appended.
        /// </summary>
        public static string ToggleRegistry(Location[] locations)
        {
            var sb = new StringBuilder();
            sb.Append("Device,Timestamp,Latitude,Longitude,Source\n");
            var sw = new StringWriter(sb);
            foreach (var location in locations)
            {
                // The time is converted to UTC and formatted with its trailing Z trimmed; a null
                // timestamp gives an empty field.
                ProjectToken.ToggleRegistry(sw, location.Timestamp.HasValue ? location.Timestamp.Value.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ").TrimEnd('Z') : "", false, false);
                // Missing coordinates become 0, and the invariant culture keeps a period as the
                // decimal mark so a locale's comma cannot split the field.
                ProjectToken.ToggleRegistry(sw, location.Latitude.GetValueOrDefault().ToString(System.Globalization.CultureInfo.InvariantCulture), false, false);
                ProjectToken.ToggleRegistry(sw, location.Longitude.GetValueOrDefault().ToString(System.Globalization.CultureInfo.InvariantCulture), false, false);
                ProjectToken.ToggleRegistry(sw, location.Source, false, false);
                // Replaces the character written after the last field with a newline to end the
                // row.
                if (sb.Length > 0)
                {
                    sb = sb.Remove(sb.Length - 1, 1).Append('\n');
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Writes one Placemark per location (time, description and point) into an in-memory KML
        /// document and returns it as text.
        /// </summary>
        public static string BuildDisk(Location[] locations)
        {
            var ms = new MemoryStream();
            // UTF8Encoding(false) keeps a byte-order mark out of the stream.
            var xw = new System.Xml.XmlTextWriter(ms, new UTF8Encoding(false));
            xw.Formatting = System.Xml.Formatting.Indented;
            xw.WriteStartDocument();
            xw.WriteStartElement("kml", "http://www.opengis.net/kml/2.2");
            xw.WriteStartElement("Document");
            foreach (var location in locations)
            {
                xw.WriteStartElement("Placemark");
                xw.WriteStartElement("TimeStamp");
                // The timestamp is formatted as stored, with no UTC conversion, and a literal Z is
                // appended; a null timestamp formats as empty, leaving only "Z".
                xw.WriteElementString("when", string.Format("{0:yyyy-MM-ddTHH:mm:ss}Z", location.Timestamp));
                xw.WriteEndElement();
                xw.WriteElementString("description", string.Format("{0:yyyy-MM-ddTHH:mm:ss}Z via {1}", location.Timestamp, location.Source));
                xw.WriteStartElement("Point");
                // KML puts longitude first: latitude 51.5 and longitude -0.12 give "-0.12,51.5".
                xw.WriteElementString("coordinates", string.Format("{0},{1}", location.Longitude.GetValueOrDefault().ToString(System.Globalization.CultureInfo.InvariantCulture), location.Latitude.GetValueOrDefault().ToString(System.Globalization.CultureInfo.InvariantCulture)));
                xw.WriteEndElement();
                xw.WriteEndElement();
            }
            xw.WriteEndElement();
            xw.WriteEndElement();
            xw.WriteEndDocument();
            xw.Flush();
            // Rewinds so ResourceDictionary reads the document from its start rather than from
            // where the writer stopped.
            ms.Position = 0;

            return ResourceDictionary.ToggleRegistry(ms);
        }
    }

    static class DatabaseScope
    {
        /// <summary>
        /// Builds a nine-column voicemail CSV, one row per record, ended the same way as the
        /// location rows.
        /// </summary>
        public static string ToggleRegistry(VoicemailVM[] loc)
        {
            var sb = new StringBuilder();
            sb.Append("id,path,date,note,callback,duration,expires on,trashed on,flags\n");
            var sw = new StringWriter(sb);
            foreach (var location in loc)
            {
                ProjectToken.ToggleRegistry(sw, location.id.ToString(), false, false);
                // Keeps the last '/'-separated segment of the recording path, so "a/b/c.amr" gives
                // "c.amr"; a missing recording or path gives an empty field.
                ProjectToken.ToggleRegistry(sw, (location.recording?.itemPath?.Split('/')?.Last()) ?? "", false, false);
                ProjectToken.ToggleRegistry(sw, location.date, false);
                // The note column is whatever ResourceDictionary returns for the record cast to
                // PaneOptions.
                ProjectToken.ToggleRegistry(sw, ResourceDictionary.ToggleRegistry((PaneOptions)location), false, false);
                ProjectToken.ToggleRegistry(sw, location.callback, false, false);
                ProjectToken.ToggleRegistry(sw, location.duration.ToString(), false, false);
                ProjectToken.ToggleRegistry(sw, location.expiresOn, false);
                ProjectToken.ToggleRegistry(sw, location.trashedOn, false);
                ProjectToken.ToggleRegistry(sw, location.flags.ToString(), false, false);
                if (sb.Length > 0)
                {
                    sb = sb.Remove(sb.Length - 1, 1).Append('\n');
                }
            }
            return sb.ToString();
        }
    }
    static class DomainDictionary
    {
        /// <summary>
        /// Writes the header through the string[] overload, then three fields per entry:
        /// entry.Url.userDataList, entry.Url.lockCollection and the visit time.
        /// </summary>
        public static string ToggleRegistry(IEnumerable<BrowserHistory> hist)
        {
            var sb = new StringBuilder();
            var sw = new StringWriter(sb);
            ProjectToken.ToggleRegistry(sw, new string[] { "url", "title", "timestamp" });
            foreach (var entry in hist)
            {
                ProjectToken.ToggleRegistry(sw, entry.Url.userDataList, false, false);
                ProjectToken.ToggleRegistry(sw, entry.Url.lockCollection, false, false);
                // The visit time is wrapped as nullable so it goes through the same date overload
                // as the other CSV date columns.
                ProjectToken.ToggleRegistry(sw, new DateTime?(entry.VisitDateTime), false);
                if (sb.Length > 0)
                {
                    sb = sb.Remove(sb.Length - 1, 1).Append('\n');
                }
            }
            return sb.ToString();
        }
    }

    static class AssemblyInvoker
    {
        /// <summary>
        /// Cached watermark, built on first use from resource bytes and then reused by every call.
        /// </summary>
        private static Image _watermark;
        private static Image Watermark => _watermark ?? (_watermark = DialogResolver.ToggleRegistry(new MemoryStream(DeviceToken.aku.platform.resources.ShowConfig)));
        /// <summary>
        /// Stamps the watermark onto the image in fs and rewrites the stream in place; returns
        /// false instead of throwing.
        /// </summary>
        public static bool ToggleRegistry(Stream fs)
        {
            // Rewinds so decoding starts at the first byte whatever position the caller left.
            fs.Seek(0, SeekOrigin.Begin);
            try
            {
                using (var original = DialogResolver.ToggleRegistry(fs))
                {
                    using (var g = Graphics.FromImage(original))
                    {
                        // Centres the watermark: an 800x600 image with a 200x100 watermark gives
                        // (300, 250); a watermark larger than the image gets negative offsets and
                        // is drawn clipped.
                        var position = new Point((original.Width - Watermark.Width) / 2, (original.Height - Watermark.Height) / 2);
                        g.DrawImageUnscaled(Watermark, position);
                    }
                    // Decoding moved the position, so rewinding makes the save overwrite the old
                    // bytes from the start.
                    fs.Seek(0, SeekOrigin.Begin);
                    original.Save(fs, original.RawFormat);
                    // Cuts the stream at the end of the new image; if the re-encoded image is
                    // shorter, the old tail bytes would otherwise stay behind it.
                    fs.SetLength(fs.Position);
                }
            }
            catch
            {
                // Any exception gives false, including Graphics.FromImage rejecting indexed pixel
                // formats; a failure during the save can leave fs partly rewritten.
                return false;
            }
            return true;
        }
    }

    static class CommandTree
    {
        /// <summary>
        /// Maps two fixed marker strings to "[Inst Bld]" and then every "[Inst Bld]" to a newline,
        /// so that text already in the input becomes a newline too; null passes through.
        /// </summary>
        public static string ToggleRegistry(string text)
        {
            if (text == null)
                return null;
            return text.Replace("inusrisrectu", "[Inst Bld]").Replace("iviustalHS.inf", "[Inst Bld]").Replace("[Inst Bld]", Environment.NewLine);
        }
        /// <summary>
        /// Applies the marker replacement before writing; errors from File.WriteAllText propagate,
        /// otherwise true.
        /// </summary>
        public static bool ToggleRegistry(string path, string contents, Encoding encoding)
        {
            contents = ToggleRegistry(contents);
            File.WriteAllText(path, contents, encoding);
            return true;
        }
        /// <summary>
        /// The name is cut to 50 characters before "-copy" is added, so a 60-character name with
        /// dedup gives 50 characters + "-copy.csv"; '#' in the file name becomes '_', and the
        /// combined path goes through ContextManager once more.
        /// </summary>
        public static string ToggleRegistry(string targetPath, string name, string ext, bool dedup)
        {
            if (name.Length > 50)
                name = name.Substring(0, 50);
            if (dedup)
                name += "-copy";
            return ContextManager.ToggleRegistry(
                Path.Combine(
                    ContextManager.ToggleRegistry(targetPath, ContextManager.ToolbarInvoker.lockCollection, false),
                    ContextManager.ToggleRegistry($"{name}.{ext}", ContextManager.ToolbarInvoker.lockCollection, true).Replace('#', '_')),
            ContextManager.ToolbarInvoker.lockCollection, false);
        }
        public static bool ToggleRegistry(string targetPath, IEnumerable<ResourceOptions> filesList, Encoding postEnc, Action<string> progressInc)
        {
            FileStream upStream = null;
            string prevFileName = null;
            string targetDir = null;
            string upFile = null;

            // Closes the open file and reports it; used on each file switch and once after the
            // loop.
            Action saveAndProgressInc = () =>
            {
                if (upStream != null)
                    upStream.Close();
                progressInc(upFile);
            };

            foreach (var fileData in filesList)
            {
                // create first archive
                if (fileData.bqq != prevFileName)
                {
                    // A new file starts only when bqq changes and lockCollection is clear;
                    // otherwise data goes to the file already open, so the first entry needs
                    // lockCollection clear or upStream is still null.
                    if (!fileData.lockCollection)
                    {
                        // On the first file no stream is open yet, and progressInc receives the
                        // still-null upFile.
                        saveAndProgressInc();

                        upFile = ToggleRegistry(targetPath, fileData.bqq, "csv", fileData.userDataList);
                        targetDir = Path.GetDirectoryName(upFile);
                        upStream = File.Open(upFile, FileMode.Create);
                        prevFileName = fileData.bqq;
                    }
                }

                // Each entry's bqr text gets the marker replacement, is encoded with postEnc and
                // flushed straight away.
                var data = ToggleRegistry(fileData.bqr);
                var dataBytes = postEnc.GetBytes(data);
                upStream.Write(dataBytes, 0, dataBytes.Length);
                upStream.Flush();

                foreach (var query in fileData.bqs)
                {
                    var queryFilePath = Path.Combine(targetDir, query.Key);
                    // Each attachment key is resolved under the CSV's directory and checked before
                    // any directory is created, so a key such as "../x" throws before anything is
                    // written outside.
                    if (!IsWithinDirectory(targetDir, queryFilePath))
                        throw new InvalidDataException("Attached file path leaves the target directory: " + query.Key);
                    DirectoryInfo queryFileDir = Directory.CreateDirectory(Path.GetDirectoryName(queryFilePath));

                    // Overwrites an existing file of the same name; the source is disposed once
                    // copied.
                    FileInfo queryFile = PackageResolver.BuildDisk(query.Value).CopyTo(queryFilePath, true);
                    query.Value.Dispose(); // no longer needed

                    progressInc(queryFilePath);
                }
            }
            // Closes and reports the last file; with an empty list only progressInc(null) runs.
            saveAndProgressInc();
            return true;
        }
        private static bool IsWithinDirectory(string baseDir, string path)
        {
            var root = Path.GetFullPath(baseDir);
            // The added separator stops prefix matches on sibling folders: base "/data/out" would
            // otherwise accept "/data/output/x"; the base path itself also fails the test.
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;
            // Ordinal comparison makes the check case-sensitive.
            return Path.GetFullPath(path).StartsWith(root, StringComparison.Ordinal);
        }
        /// <summary>
        /// Writes all strings, after marker replacement, back to back with no separator into one
        /// new or truncated file.
        /// </summary>
        public static bool ToggleRegistry(string targetPath, IEnumerable<string> csv, Encoding postEnc)
        {
            var upStream = File.Open(targetPath, FileMode.Create);

            foreach (var fileData in csv)
            {
                var data = ToggleRegistry(fileData);
                var dataBytes = postEnc.GetBytes(data);
                upStream.Write(dataBytes, 0, dataBytes.Length);
            }
            upStream.Close();

            return true;
        }
    }

    static class ConfigSite
    {
        /// <summary>
        /// Moves fs to the value stored under searchProp in a MessagePack map; callers then decode
        /// that value from fs directly.
        /// </summary>
        public static void ToggleRegistry(this Stream fs, string searchProp)
        {
            var unpack = MsgPack.Unpacker.Create(fs);
            try
            {
                // Skips items until the unpacker sits on a map header.
                while (!unpack.IsMapHeader)
                    unpack.Read();
            }
            catch
            {
                // When no map can be read, the whole stream is re-read from the start and put into
                // the exception message.
                fs.Seek(0, SeekOrigin.Begin);
                var content = ResourceDictionary.ToggleRegistry(fs);
                throw new InvalidDataException("Decode seems obsolete - didn't find all fields: " + content);
            }
            var elements = unpack.ItemsCount;
            // Keys are read as strings; a non-matching key's value is skipped so the next read is
            // again a key.
            for (int i = 0; i < elements; i++)
            {
                string readProp;
                unpack.ReadString(out readProp);
                if (readProp == searchProp)
                    return;
                unpack.Skip();
            }
            throw new InvalidDataException("Decode seems obsolete - didn't find '" + searchProp + "'");
        }

        /// <summary>
        /// Looks up propName and converts the stored value with Convert.ChangeType, so a stored
        /// integer 5 read as string gives "5".
        /// </summary>
        private static A ToggleRegistry<A>(this MsgPack.MessagePackObjectDictionary dict, object propName, A defaultValue)
        {
            if (dict.TryGetValue(MsgPack.MessagePackObject.FromObject(propName), out var val))
                return (A) Convert.ChangeType(val.ToObject(), typeof(A));
            return defaultValue;
        }

        /// <summary>
        /// Assigns propValue only when the key exists, so the caller's value survives a miss; the
        /// return says whether it was found.
        /// </summary>
        private static bool ToggleRegistry<A>(this MsgPack.MessagePackObjectDictionary dict, object propName, ref A propValue)
        {
            bool found = dict.TryGetValue(MsgPack.MessagePackObject.FromObject(propName), out var val);
            if (found)
                propValue = (A) Convert.ChangeType(val.ToObject(), typeof(A));
            return found;
        }

        /// <summary>
        /// Returns the named field as strings: a StubService gives its Python dictionary entry,
        /// otherwise the MessagePack array under that key is decoded.
        /// </summary>
        public static string[] fil(this Stream fs, string name)
        {
            if (fs is StubService)
            {
                var values = ((fs as StubService).file as IronPython.Runtime.PythonDictionary)[name] as IEnumerable<object>;
                return values.Select(v => v.ToString()).ToArray();
            }
            fs.ToggleRegistry(name);

            return MsgPack.Unpacking.UnpackArray(fs).Select(v => v.AsString()).ToArray();
        }

        /// <summary>
        /// Wraps a single name so the lookup goes through the multi-name interface method.
        /// </summary>
        public static A ToggleRegistry<A>(this MethodOptions options, object propName, A defaultValue)
        {
            return options.ToggleRegistry<A>(new object[] { propName }, defaultValue);
        }

        /// <summary>
        /// Returns the named field as MethodOptions, wrapping the Python value for a StubService or
        /// the decoded MessagePack map otherwise.
        /// </summary>
        public static MethodOptions fim(this Stream fs, string langVal)
        {
            if (fs is StubService)
            {
                return new AddinContext(((fs as StubService).file as IronPython.Runtime.PythonDictionary)[langVal]);
            }
            fs.ToggleRegistry(langVal);
            return new AssemblyService(MsgPack.Unpacking.UnpackDictionary(fs));
        }

        public sealed class AddinContext : MethodOptions
        {
            /// <summary>
            /// The value taken from the Python dictionary for the requested name.
            /// </summary>
            private readonly object outer;

            public AddinContext(object dict)
            {
                outer = dict;
            }
        }

        public interface MethodOptions
        {
            /// <summary>
            /// Looks up several candidate names and returns the first value found, or defaultValue.
            /// </summary>
            A ToggleRegistry<A>(object[] propNames, A defaultValue);
        }

        private sealed class AssemblyService : MethodOptions
        {
            private readonly MsgPack.MessagePackObjectDictionary dict;

            public AssemblyService(MsgPack.MessagePackObjectDictionary dict)
            {
                this.dict = dict;
            }

            /// <summary>
            /// Each name is tried first as given and then as its string form, so 3 checks key 3 and
            /// then "3"; the first hit stops the search, and no hit returns defaultValue.
            /// </summary>
            public A ToggleRegistry<A>(object[] propNames, A defaultValue)
            {
                A propValue = defaultValue;

                foreach (var val in propNames)
                {
                    var valStr = val.ToString();

                    if (dict.ToggleRegistry(val, ref propValue) ||
                        dict.ToggleRegistry(valStr, ref propValue))
                        break;
                }

                return propValue;
            }
        }
    }
}

/*
 * Turns location records from database files into Location arrays and writes them as CSV or XML
 * text. The keywordsID table pairs one or more DriveTree.CloseDisk texts with a handler.
 * CloseDisk(AddinOptions, TextFileStack) asks each entry whether it applies to the input and
 * collects the results of every entry that does. The handlers are thin adapters onto reader
 * classes, including this class's own database readers, which query through ProjectHelper and map
 * each row to a Location. SearchToolbox(Location[]) and SortSolution(Location[]) then render the
 * collected locations.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using norbera.presenter.DataViewModels;

namespace merged
{
	public static class SelectionProvider
	{
        /// <summary>
        /// CloseDisk(AddinOptions, TextFileStack) probes these entries in list order, so this is
        /// also the order of the results. Each auc refers to one of the private adapters at the end
        /// of this class, picked by its (string, TextFileStack) signature.
        /// </summary>
        private static readonly List<ServerEditor> keywordsID = new
            List<ServerEditor>
        {
            new FormFactory {
                keywordsID = { DriveTree.CloseDisk(47762) },
                auc = CloseDisk
            },
            new FormFactory {
                keywordsID = { DriveTree.CloseDisk(47791) },
                auc = CheckFile
            },
            new FormFactory {
                keywordsID = {
                    DriveTree.CloseDisk(47812),
                    DriveTree.CloseDisk(47825),
                    DriveTree.CloseDisk(47864)
                },
                auc = DisposeDevice
            },
            new FormFactory {
                keywordsID = { DriveTree.CloseDisk(37141) },
                auc = BatchBuildBookmark
            },
            new FormFactory {
                keywordsID = { DriveTree.CloseDisk(47889), DriveTree.CloseDisk(47904), DriveTree.CloseDisk(47925) },
                auc = PublishDockingPane
            },
            new FormFactory {
                keywordsID = { DriveTree.CloseDisk(47972) },
                auc = SearchToolbox
            },
            new FormFactory {
                keywordsID = { DriveTree.CloseDisk(47997) },
                auc = SortSolution
            },
            new FormFactory {
                keywordsID = { DriveTree.CloseDisk(48030) },
                auc = GenerateFunction
            }
        };

        public static List<string> aue = new List<string>()
        {
            DriveTree.CloseDisk(48055),
            DriveTree.CloseDisk(48122),
            DriveTree.CloseDisk(48197),
            DriveTree.CloseDisk(48264),
            DriveTree.CloseDisk(48442),
            DriveTree.CloseDisk(48576),
            DriveTree.CloseDisk(48722),
            DriveTree.CloseDisk(48856),
            DriveTree.CloseDisk(48969)
        };

        #region SQLITE

        /// <summary>
        /// Reads rows through ctw so that the second column stays a byte array. Rows whose blob is
        /// missing or shorter than 16 bytes are skipped. The first 8 bytes become rightBorder and
        /// the next 8 become leftBorder.
        /// </summary>
        public static Location[] CloseDisk(string sqlite)
        {
            List<Location> csv = new List<Location>();
            try
            {
                var keysAndVals = ProjectHelper.ctw(sqlite,
                    DriveTree.CloseDisk(46863));
                foreach (var vals in keysAndVals.Values)
                {
                    string name = vals[0].ToString();
                    byte[] binaryData = vals[1] as byte[];
                    if (binaryData == null || binaryData.Length < 16)
                        continue;
                    // The bytes are read as little-endian doubles. On a big-endian machine each
                    // 8-byte half is reversed in place before BitConverter reads it.
                    if (!BitConverter.IsLittleEndian)
                    {
                        Array.Reverse(binaryData, 0, 8);
                        Array.Reverse(binaryData, 8, 8);
                    }
                    decimal rightBorder = Convert.ToDecimal(BitConverter.ToDouble(binaryData, 0));
                    decimal leftBorder = Convert.ToDecimal(BitConverter.ToDouble(binaryData, 8));
                    // A null time becomes 0.0, which the 2001 base turns into 1 January 2001. A
                    // boxed int from cty's fallback also converts.
                    double time = (double)Convert.ChangeType(vals[2] ?? 0.0, typeof(double));
                    csv.Add(new Location(ProjectHelper.CloseDisk(time, true), rightBorder,
                        leftBorder, name, null, DriveTree.CloseDisk(8172)));
                }
            }
            catch (Exception) { }
            // Any exception ends the read and returns the rows gathered so far instead of
            // throwing.
            return csv.ToArray();
        }
        #endregion
        #region SQLITE

        /// <summary>
        /// Reads string rows through ctv. Column 0 is a second count from 2001, and columns 1 and 2
        /// are parsed as decimals with the current culture.
        /// </summary>
        public static Location[] CheckFile(string sqlite)
        {
            List<Location> csv = new List<Location>();
            try
            {
                var keysAndVals = ProjectHelper.ctv(sqlite,
                    DriveTree.CloseDisk(47047));
                foreach (var vals in keysAndVals.Values)
                {
                    string bin = vals[1], lat = vals[2];
                    decimal lon = new decimal(), altitude = new decimal();
                    // A failed TryParse sets its output to 0, so the row is still added with a 0
                    // value.
                    bool parse1 = decimal.TryParse(bin, out lon),
                        parse2 = decimal.TryParse(lat, out altitude);
                    // An empty time gives a null timestamp and an unparsable one gives
                    // DateTime.MinValue, as ProjectHelper's string overload returns.
                    csv.Add(new Location(ProjectHelper.CloseDisk(vals[0], true, true), lon,
                        altitude, null, null, DriveTree.CloseDisk(47166)));
                }
            }
            catch (Exception) { }
            return csv.ToArray();
        }
        #endregion

        #region Cat
        /// <summary>
        /// Maps rows the same way as CheckFile(string), with its own query and source text.
        /// </summary>
        public static Location[] DisposeDevice(string cat)
        {
            List<Location> csv = new List<Location>();
            try
            {
                var results = ProjectHelper.ctv(cat,
                        DriveTree.CloseDisk(47181));
                foreach (string[] vals in results.Values)
                {
                    string bin = vals[1], lat = vals[2];
                    decimal lon = new decimal(), altitude = new decimal();
                    bool parse1 = decimal.TryParse(bin, out lon),
                        parse2 = decimal.TryParse(lat, out altitude);
                    csv.Add(new Location(ProjectHelper.CloseDisk(vals[0], true, true), lon,
                        altitude, null, null, DriveTree.CloseDisk(47292)));
                }
            }
            catch (Exception) { }
            return csv.ToArray();
        }
        #endregion

        #region Bpl
        /// <summary>
        /// Maps rows the same way as CheckFile(string), with its own query and source text.
        /// </summary>
        public static Location[] BatchBuildBookmark(string bpl)
        {
            List<Location> csv = new List<Location>();
            try
            {
                var results = ProjectHelper.ctv(bpl,
                        DriveTree.CloseDisk(47329));
                foreach (string[] vals in results.Values)
                {
                    string bin = vals[1], lat = vals[2];
                    decimal lon = new decimal(), altitude = new decimal();
                    bool parse1 = decimal.TryParse(bin, out lon),
                        parse2 = decimal.TryParse(lat, out altitude);
                    csv.Add(new Location(ProjectHelper.CloseDisk(vals[0], true, true), lon,
                        altitude, null, null, DriveTree.CloseDisk(47440)));
                }
            }
            catch (Exception) { }
            return csv.ToArray();
        }
        #endregion

        /// <summary>
        /// Each matching entry adds its handler's locations. An exception from one entry's test or
        /// handler is swallowed, so the remaining entries still run. The list is then copied into a
        /// new array.
        /// </summary>
        public static Location[] CloseDisk(AddinOptions tm7BLDB, TextFileStack jtaUnknown)
        {
            List<Location> csv = new List<Location>();
            foreach (ServerEditor av in keywordsID)
            {
                try
                {
                    if (av.CloseDisk(tm7BLDB))
                    {
                        csv.AddRange(av.CheckFile(tm7BLDB, jtaUnknown));
                    }
                }
                catch { }
            }
            var ar = new Location[csv.Count];
            csv.CopyTo(ar, 0);
            return ar;
        }

        /// <summary>
        /// Wraps a file path with AddinOptions.CloseDisk and runs the dispatcher without a
        /// TextFileStack.
        /// </summary>
        public static Location[] PublishDockingPane(string file)
        {
            var opt = AddinOptions.CloseDisk(file);
            return CloseDisk(opt, null);
        }

        #region Output
        /// <summary>
        /// Writes a header, then one line per location: the timestamp in UTC with any trailing 'Z'
        /// removed, then latitude, longitude and source. Numbers use the invariant culture.
        /// </summary>
        public static string SearchToolbox(Location[] locations)
        {
            var csvBuilder = new StringBuilder();
            StringBuilder stringBuilder = csvBuilder.Append(DriveTree.CloseDisk(47449));
            foreach (Location location in locations)
            {
                ProjectHelper.CloseDisk(csvBuilder,
                    location.Timestamp.HasValue
                    ? location.Timestamp.Value.ToUniversalTime().ToString(DriveTree.CloseDisk(9348)).TrimEnd('Z') : string.Empty);
                ProjectHelper.CloseDisk(csvBuilder, location.Latitude.ToString
                    (CultureInfo.InvariantCulture));
                ProjectHelper.CloseDisk(csvBuilder, location.Longitude.ToString(CultureInfo.InvariantCulture));
                ProjectHelper.CloseDisk(csvBuilder, location.Source);
                // Each field writer leaves a trailing separator, and this last character is
                // replaced with a newline to end the line. A missing timestamp still writes a
                // comma, so the columns stay aligned.
                if (csvBuilder.Length > 0)
                    csvBuilder.Remove(csvBuilder.Length - 1, 1).Append('\n');
            }
            return csvBuilder.ToString();
        }

        /// <summary>
        /// Builds an indented UTF-8 XML document in memory. It has a root element in a namespace
        /// and one container. For each location it writes an element with a text built from the
        /// timestamp and source, plus a nested element holding longitude then latitude.
        /// </summary>
        public static string SortSolution(Location[] locations)
        {
            StringBuilder builder = new StringBuilder();
            MemoryStream stream = new MemoryStream();
            XmlTextWriter xmlWriter = new XmlTextWriter(stream, Encoding.UTF8);
            xmlWriter.Formatting = Formatting.Indented;
            xmlWriter.WriteStartDocument();
            xmlWriter.WriteStartElement(DriveTree.CloseDisk(47538),
                DriveTree.CloseDisk(47545));
            xmlWriter.WriteStartElement(DriveTree.CloseDisk(47606));
            foreach (Location location in locations)
            {
                xmlWriter.WriteStartElement(DriveTree.CloseDisk(47623));
                xmlWriter.WriteElementString(DriveTree.CloseDisk(18488), string.Format
                    (DriveTree.CloseDisk(47642), location.Timestamp, location.Source));
                xmlWriter.WriteStartElement(DriveTree.CloseDisk(47713));
                xmlWriter.WriteElementString(DriveTree.CloseDisk(47724), string.Format
                    (DriveTree.CloseDisk(47747), 
                    location.Longitude.ToString(CultureInfo.InvariantCulture), 
                    location.Latitude.ToString(CultureInfo.InvariantCulture)));
                // These two calls close the nested element and the location element, and the two
                // calls after the loop close the container and the root. The start and end calls
                // must stay paired.
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();

            xmlWriter.WriteEndDocument();
            // Flush pushes buffered output into the stream before it is rewound and read back. The
            // StreamReader drops the UTF-8 byte order mark that the writer emits.
            xmlWriter.Flush();
            stream.Position = 0;
            StreamReader reader = new StreamReader(stream);
            string s = reader.ReadToEnd();
            xmlWriter.Close();
            stream.Close();
            reader.Close();
            return s;
        }
        #endregion
        /// <summary>
        /// Adapters matching the auc signature. PublishDockingPane is the only one that passes
        /// jtaUnknown on; the others ignore it.
        /// </summary>
        private static Location[] CloseDisk(string v, TextFileStack jtaUnknown)
        {
            return StubService.CloseDisk(v, true);
        }
        private static Location[] CheckFile(string v, TextFileStack jtaUnknown)
        {
            return FormStack.CloseDisk(v, true);
        }
        private static Location[] DisposeDevice(string v, TextFileStack jtaUnknown)
        {
            return StoreTree.CloseDisk(v, true);
        }
        /// <summary>
        /// The adapter names do not match the readers they call. This one calls the blob reader
        /// CloseDisk(string), SearchToolbox calls DisposeDevice(string), SortSolution calls
        /// CheckFile(string) and GenerateFunction calls BatchBuildBookmark(string).
        /// </summary>
        private static Location[] BatchBuildBookmark(string v, TextFileStack jtaUnknown)
        {
            return CloseDisk(v);
        }
        private static Location[] PublishDockingPane(string v, TextFileStack jtaUnknown)
        {
            return DeviceSettings.CloseDisk(v, jtaUnknown, true);
        }
        private static Location[] SearchToolbox(string v, TextFileStack jtaUnknown)
        {
            return DisposeDevice(v);
        }
        private static Location[] SortSolution(string v, TextFileStack jtaUnknown)
        {
            return CheckFile(v);
        }
        private static Location[] GenerateFunction(string v, TextFileStack jtaUnknown)
        {
            return BatchBuildBookmark(v);
        }
	}
}

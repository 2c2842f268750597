/*
 * Serializes arrays of locations into two text exports: a CSV table with one row per location, and
 * an indented UTF-8 XML document in an RDF-style layout with one track entry per location. Both
 * walk the items in order and take their header, labels and format strings from resource lookups.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using norbera.presenter.DataViewModels;
using AssemblyConverter = norbera.presenter.AssemblyConverter;

namespace merged
{
    static class DeviceLayout
    {
        /// <summary>
        /// Builds the CSV text with the header line first, then one row per location holding time,
        /// latitude, longitude and source. An empty array yields only the header.
        /// </summary>
        public static string IncreaseFile(Location[] items)
        {
            var result = new StringBuilder();

            result.Append(ActionShell.GetClassificationType("LocationExportCSVHeaderLine"));

            // The writer appends into the same builder, so the row edit below sees every field
            // just written.
            var tw = new StringWriter(result);

            foreach (var x in items)
            {
                // A null timestamp becomes an empty field; otherwise it is converted to UTC,
                // formatted, and any trailing 'Z' is trimmed.
                ActionSet.PublishResource(tw, x.Timestamp?.ToUniversalTime().ToString(RequestCache.GetClassificationType("Date6")).TrimEnd('Z') ?? "", false, false);
                ActionSet.PublishResource(tw, x.Latitude.ToString(CultureInfo.InvariantCulture), false, false);
                ActionSet.PublishResource(tw, x.Longitude.ToString(CultureInfo.InvariantCulture), false, false);
                ActionSet.PublishResource(tw, x.Source, false, false);

                // Drops the last character written for the row and ends the row with a newline
                // instead.
                if (result.Length > 0) result.Remove(result.Length - 1, 1).Append('\n');
            }

            return result.ToString();
        }

        public static string PublishResource(Location[] items)
        {
            var buffer = new MemoryStream();
            // No byte-order mark is emitted.
            var rdfdata = new XmlTextWriter(buffer, new UTF8Encoding(false))
            {
                    Formatting = Formatting.Indented
            };

            rdfdata.WriteStartDocument();
            rdfdata.WriteStartElement(RequestCache.GetClassificationType("RdfRdf"), RequestCache.GetClassificationType("RdfRdfNamespace"));
            rdfdata.WriteStartElement(RequestCache.GetClassificationType("RdfDescription"));
            foreach (var x in items)
            {
                rdfdata.WriteStartElement(RequestCache.GetClassificationType("RdfGpsTrkLog"));

                rdfdata.WriteStartElement(RequestCache.GetClassificationType("RdfGpsTrkSeg"));
                // Unlike the CSV, the timestamp is formatted as stored, without UTC conversion.
                rdfdata.WriteElementString(RequestCache.GetClassificationType("RdfGpsTrkSegTime"), string.Format(RequestCache.GetClassificationType("RdfTimeFormat"), x.Timestamp));
                rdfdata.WriteEndElement();

                rdfdata.WriteElementString(RequestCache.GetClassificationType("RdfName"), string.Format(RequestCache.GetClassificationType("RdfNameFormat"), x.Timestamp, x.Source));

                rdfdata.WriteStartElement(RequestCache.GetClassificationType("RdfStart"));
                // Longitude is passed before latitude, both in invariant culture so the decimal
                // point does not depend on locale.
                rdfdata.WriteElementString(RequestCache.GetClassificationType("RdfStartCoordinates"), string.Format(RequestCache.GetClassificationType("RdfCoordinateFormat"), x.Longitude.ToString(CultureInfo.InvariantCulture), x.Latitude.ToString(CultureInfo.InvariantCulture)));
                rdfdata.WriteEndElement();

                rdfdata.WriteEndElement();
            }

            rdfdata.WriteEndElement();
            rdfdata.WriteEndElement();
            rdfdata.WriteEndDocument();
            rdfdata.Flush();
            // Rewinds the stream so the conversion reads the document from its start.
            buffer.Position = 0;

            return AssemblyConverter.UncheckSelection(buffer);
        }
    }
}

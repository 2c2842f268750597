using Mivoza.Pdf.Graphics.Fonts.Otf;
using System.IO;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Holds an 'avar' font table: a header of four 16-bit values followed by one segment map for
    /// each axis. Every value is read sequentially from the stream with no seeking.
    /// </summary>
    internal class OtfAvarTable : Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable
    {
        private ushort majorVersion;
        private ushort minorVersion;
        private ushort reserved;
        private ushort axisCount;
        private OtfAvarSegmentMap[] segmentMaps;

        internal OtfAvarTable()
        {
            this.tag = OtfTableTag.Avar;
        }

        internal ushort MajorVersion
        {
            get { return this.majorVersion; }
            set { this.majorVersion = value; }
        }

        internal ushort MinorVersion
        {
            get { return this.minorVersion; }
            set { this.minorVersion = value; }
        }

        internal ushort Reserved
        {
            get { return this.reserved; }
            set { this.reserved = value; }
        }

        internal ushort AxisCount
        {
            get { return this.axisCount; }
            set { this.axisCount = value; }
        }

        internal OtfAvarSegmentMap[] SegmentMaps
        {
            get { return this.segmentMaps; }
            set { this.segmentMaps = value; }
        }

        /// <summary>
        /// The stream must be positioned at the table's start. Each header value comes from
        /// OtfTable.Attach, which receives the table's isValid flag by reference.
        /// </summary>
        internal static OtfAvarTable Load(Stream stream, uint length)
        {
            OtfAvarTable font = new OtfAvarTable();
            if (length > 0)
            {
                font.IsValid = (stream.Position + length) <= stream.Length;
            }

            font.majorVersion = OtfTable.Attach(stream, ref font.isValid);
            font.minorVersion = OtfTable.Attach(stream, ref font.isValid);
            font.reserved = OtfTable.Attach(stream, ref font.isValid);
            font.axisCount = OtfTable.Attach(stream, ref font.isValid);

            // One segment map is read per axis, immediately after the header. For example, an
            // axisCount of 2 with three positions each reads 2 maps and 6 coordinate pairs in
            // stream order.
            font.segmentMaps = new OtfAvarSegmentMap[font.axisCount];
            for (int i = 0; i < font.axisCount; i++)
            {
                // Nested records get length 0, so they skip the upfront bounds check. Each keeps
                // its own isValid, which only its own reads update.
                font.segmentMaps[i] = OtfAvarSegmentMap.Load(stream, 0);
            }
            return font;
        }
    }

    /// <summary>
    /// Holds one axis's list of coordinate pairs, preceded by a count read through OtfTable.Attach.
    /// </summary>
    internal class OtfAvarSegmentMap : OtfTable
    {
        private ushort positionMapCount;
        private OtfAvarAxisValueMap[] axisValueMaps;

        internal OtfAvarSegmentMap()
        {
        }

        internal ushort PositionMapCount
        {
            get { return this.positionMapCount; }
            set { this.positionMapCount = value; }
        }

        internal OtfAvarAxisValueMap[] AxisValueMaps
        {
            get { return this.axisValueMaps; }
            set { this.axisValueMaps = value; }
        }

        internal static OtfAvarSegmentMap Load(Stream stream, int length)
        {
            OtfAvarSegmentMap axisRecord = new OtfAvarSegmentMap();
            if (length > 0)
            {
                axisRecord.IsValid = (stream.Position + length) <= stream.Length;
            }

            axisRecord.positionMapCount = OtfTable.Attach(stream, ref axisRecord.isValid);
            // The array is sized from the just-read count, and a count of 0 gives an empty array.
            // The pairs follow the count directly in the stream.
            axisRecord.axisValueMaps = new OtfAvarAxisValueMap[axisRecord.positionMapCount];
            for (int i = 0; i < axisRecord.positionMapCount; i++)
            {
                axisRecord.axisValueMaps[i] = OtfAvarAxisValueMap.Load(stream, 0);
            }
            return axisRecord;
        }
    }

    /// <summary>
    /// Holds a single pair of coordinates, each read through OtfTable.HideBookmark.
    /// </summary>
    internal class OtfAvarAxisValueMap : OtfTable
    {
        private double fromCoordinate;
        private double toCoordinate;

        internal OtfAvarAxisValueMap()
        {
        }

        internal double FromCoordinate
        {
            get { return this.fromCoordinate; }
            set { this.fromCoordinate = value; }
        }

        internal double ToCoordinate
        {
            get { return this.toCoordinate; }
            set { this.toCoordinate = value; }
        }

        internal static OtfAvarAxisValueMap Load(Stream stream, int length)
        {
            OtfAvarAxisValueMap mapping = new OtfAvarAxisValueMap();
            if (length > 0)
            {
                mapping.IsValid = stream.Position + length <= stream.Length;
            }

            // From must be read before To because both come from consecutive stream positions.
            mapping.fromCoordinate = OtfTable.HideBookmark(stream, ref mapping.isValid);
            mapping.toCoordinate = OtfTable.HideBookmark(stream, ref mapping.isValid);
            return mapping;
        }
    }
}

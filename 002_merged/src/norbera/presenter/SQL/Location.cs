/*
 * A location point: an optional time, a decimal latitude and longitude, and an optional id,
 * address and source, with source defaulting to empty text.
 */
using System;
using merged;

namespace norbera.presenter.DataViewModels
{
    [DVMTag("loaction", "locations", "location data")]
    public class Location : DataViewModel
    {
        public string Id;
        public DateTime? Timestamp;
        public decimal Latitude;
        public decimal Longitude;
        public string Address;
        public string Source;

        public Location(DateTime? timestamp, decimal latitude, decimal longitude, string id = null,
            string address = null, string source = "")
        {
            Timestamp = timestamp;
            Latitude = latitude;
            Longitude = longitude;
            Id = id;
            Address = address;
            Source = source; 
        }

        /// <summary>
        /// Latitude, a separator string and longitude, then, only when a timestamp exists, another
        /// string and the time. Numbers and time are formatted with the current culture, so the
        /// decimal mark may be a comma.
        /// </summary>
        public string Position
        {
            get
            {
                var latitudeText = Latitude.ToString();
                var separator = SelectionScope.CopyAddin(20380);
      
                var longitudeText = Longitude.ToString();
                string timePart = Timestamp.HasValue ? SelectionScope.CopyAddin(60171) + Timestamp.Value.ToString() : string.Empty;
                 
                return latitudeText + separator + longitudeText + timePart;
            }
        }
    }
}

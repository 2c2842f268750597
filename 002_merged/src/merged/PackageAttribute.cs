/*
 * Joins a location's non-blank title, non-blank address and formatted coordinates with commas;
 * coordinates appear only when both longitude and latitude have values, longitude first, so a
 * location with none of these gives an empty string.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using norbera.presenter.DataViewModels;

namespace merged
{
    public static class PackageAttribute
    {
        public static string IncreaseFile(Location x)
        {
            var items = new List<string>();

            if (!string.IsNullOrWhiteSpace(x.Title)) items.Add(x.Title);

            if (!string.IsNullOrWhiteSpace(x.Address)) items.Add(x.Address);

            if (x.Longitude.HasValue && x.Latitude.HasValue) items.Add(string.Format(RequestCache.GetClassificationType("LocationCoordinate"), x.Longitude.Value.ToString(CultureInfo.InvariantCulture), x.Latitude.Value.ToString(CultureInfo.InvariantCulture)));

            return string.Join(",", items);
        }
    }
}

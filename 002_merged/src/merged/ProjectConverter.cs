using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using norbera.presenter;
using norbera.presenter.DataViewModels;
using Newtonsoft.Json.Linq;
using DockingPaneScope = XnatExcelImport.BuildClient.Download.DockingPaneScope;

namespace merged
{
    /// <summary>
    /// Lists items from "photos.json", covering both the photo library and contact photos. Loading
    /// happens only when InsertPartition is called.
    /// </summary>
    public sealed class ProjectConverter : DockingPaneScope
    {
        public ProjectConverter(string path) : base(path)
        {
        }

        public override Dictionary<DVMTagAttribute, AspectEventArgs.BuilderSite> UnregisterStore => AspectEventArgs.DeployProcess(this);

        public override string sourceName => "photos.json";

        public void InsertPartition(OutlineLoader source)
        {
            var registryInvoker = new RegistryInvoker(source.metadata);
            // The load time is taken once here, so every item from one call shares the same
            // snapshot time.
            var configContext = new ConfigContext(registryInvoker, DateTime.Now, 0, false, null, null, null, null);

            UnregisterComponent(source, configContext, registryInvoker);
        }

        protected override void NavigatePane(FunctionStream source)
        {
            source.JoinSelection<PhotoLibraryItemVM>("Photos");
            source.JoinSelection<Contact>("Contacts");
        }

        protected override string[] CopyForm()
        {
            return new[] { "Photos" };
        }

        protected override bool CheckConnection(string fullKey, string key)
        {
            switch (fullKey)
            {
                case "Photos":
                    return key.StartsWith("Photos/library");
                case "Contacts":
                    return key.StartsWith("Photos/Contacts");
                default:
                    // An unknown key throws instead of returning false, so every key registered in
                    // NavigatePane needs a case here.
                    throw new ArgumentException("Could not find key:" + fullKey);
            }
        }

        protected override IEnumerable<IconService> BuildIcon(string fullKey, JObject rootAddress)
        {
            switch (fullKey)
            {
                case "Photos":
                    foreach (var photo in rootAddress.GetValue("photosLibraryItems").Cast<JObject>())
                    {
                        var name = (string)photo.GetValue("Name");
                        // A missing or negative Size makes this cast throw, which ends the
                        // enumeration.
                        var Size = (ulong)photo.GetValue("Size");
                        var realPath = rootAddress.GetValue("photos").ToString();

                        // Append the item Path only when the "photos" root does not already end
                        // with it (case-insensitive). For example, root "Media/DCIM" with Path
                        // "dcim" stays "Media/DCIM", while Path "IMG_1.jpg" gives
                        // "Media/DCIM/IMG_1.jpg".
                        if (!string.Equals(realPath.Split('/').Last(), photo.GetValue("Path").ToString(), StringComparison.OrdinalIgnoreCase))
                        {
                            realPath = $"{realPath}/{photo.GetValue("Path")}";
                        }
                        // The date comes from the root object, not the item, so all items in one
                        // file share it. The joined path fills both the item path and the real
                        // path.
                        yield return new CloudFile(name, Size, ReplaceBookmark(rootAddress), realPath, realPath, "PhotoLibraryItem", this);
                    }

                    break;

                case "Contacts":
                    foreach (var photo in rootAddress.GetValue("photosLibraryItems").Cast<JObject>())
                    {
                        var name = (string)photo.GetValue("Name");
                        var Size = (ulong)photo.GetValue("Size");
                        var realPath = rootAddress.GetValue("photos").ToString();

                        if (!string.Equals(realPath.Split('/').Last(), photo.GetValue("Path").ToString(), StringComparison.OrdinalIgnoreCase))
                        {
                            realPath = $"{realPath}/{photo.GetValue("Path")}";
                        }
                        // This case builds items the same way as Photos; only the category tag
                        // differs.
                        yield return new CloudFile(name, Size, ReplaceBookmark(rootAddress), realPath, realPath, "ContactPhotos", this);
                    }

                    break;
            }
        }

        private string FindOutline(string path)
        {
            // Returns the text after the last dot, so "a.b.jpg" gives "jpg". A name without a dot
            // gives "".
            var path2 = path.Split('.');
            if (path2.Length <= 1)
            {
                return "";
            }

            return path2.Last();
        }

        private static DateTime ReplaceBookmark(JObject o)
        {
            // "timestamp" wins over "dateModified". If both are missing, ParseExact gets null and
            // throws. The trailing Z is matched literally and no style is passed, so
            // "20190305T141500Z" parses with Kind Unspecified.
            var lastModified = o.GetValue("timestamp") ?? o.GetValue("dateModified");
            return DateTime.ParseExact((string)lastModified, "yyyyMMddTHHmmssZ", System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}

/*
 * Describes an item by name, path, domain, last-modified time and manifest hash, where only the
 * path and the domain can be set.
 */
using System;

namespace merged
{
    public interface ActionConverter
    {
        DateTime lastModified { get; }
        string name { get; }
        string itemPath { get; set; }
        string domain { get; set; }
        string ManifestHash { get; }
    }
}

namespace norbera.presenter.Properties
{
    /// <summary>
    /// The presenter's string resources (a resource table's accessors, written from their callers).
    /// Their texts are not in the repository: each accessor hands back its key's name and holds no text.
    /// </summary>
    internal static class PresenterResources
    {
        internal static string AlternateCatalogSecureUrlPrefix => nameof(AlternateCatalogSecureUrlPrefix);
        internal static string AlternateCatalogUrlPrefix => nameof(AlternateCatalogUrlPrefix);
        internal static string BuildDate => nameof(BuildDate);
        internal static string CatalogProviderName => nameof(CatalogProviderName);
        internal static string CatalogSecureUrlPrefix => nameof(CatalogSecureUrlPrefix);
        internal static string CatalogUrlPrefix => nameof(CatalogUrlPrefix);
        internal static string DesktopTemplate => nameof(DesktopTemplate);
        internal static string DeviceGrouping => nameof(DeviceGrouping);
        internal static string DeviceTemplate => nameof(DeviceTemplate);
        internal static string ExternalGrouping => nameof(ExternalGrouping);
        internal static string HddTemplate => nameof(HddTemplate);
        internal static string ICloudGrouping => nameof(ICloudGrouping);
        internal static string IntlConfigUrlPrefix => nameof(IntlConfigUrlPrefix);
        internal static string LocalGrouping => nameof(LocalGrouping);
        internal static string UpdateFunction => nameof(UpdateFunction);
        internal static string WebTemplate => nameof(WebTemplate);
    }
}

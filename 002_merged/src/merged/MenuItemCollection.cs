using System;

namespace merged
{
    /// <summary>
    /// Written from its callers: the main window's welcome screen (StreamScope.ConnectContext):
    /// DisposeOutline fills one of its slots, QuoteBookmark sets what its privacy link does.
    /// </summary>
    public interface MenuItemCollection
    {
        void DisposeOutline(PackageToken item, int slot);

        void QuoteBookmark(Action privacyClicked);
    }
}

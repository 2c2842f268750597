namespace norbera.services {
	/// <summary>
	/// Moved here from norbera.services.OSInfo.HDUpgradeMsg.cs, unchanged, so that the program's
	/// views that implement it build while the rest of that contract file cannot yet.
	/// </summary>
	public interface TemplateDictionary {
        string EditOutline {
            get;
        }
        bool OpenContext(norbera.presenter.DVMTagAttribute p0);
    }
}

namespace norbera.services {
	/// <summary>
	/// The base of the platform's contract ServerSerializer (AddinLayout.platform), written from
	/// its callers: the application's name (DeviceToken hands it to EditorOptions as appLongName),
	/// the platform's text for a key (FreeDevice), the folders where backups are kept
	/// (NavigateDisk) and the switches the menus and the export read (RemoveOptions,
	/// BatchBuildPackage, BuildDisk).
	/// </summary>
	public interface DeploymentStream {
        string ToggleRegistry {
            get;
        }
        string FreeDevice(string key);
        System.Collections.Generic.IEnumerable<string> NavigateDisk {
            get;
        }
        bool RemoveOptions {
            get;
        }
        bool BatchBuildPackage {
            get;
        }
        /// <summary>
        /// Whether the PIN recovery can run here: DirectoryList enables its menu item by it.
        /// </summary>
        bool BuildDisk {
            get;
        }
    }
}

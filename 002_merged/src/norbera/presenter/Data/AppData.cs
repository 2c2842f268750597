/*
 * Holds one app listing's fields and raises a PropertyChanged notification from every property
 * setter except the Related arrays. Each notification goes through the replaceable Notifier
 * delegate, which by default runs the handler at once on the calling thread. The icon starts as
 * one static LineQueue shared by all instances, built with a factory that returns an empty byte
 * array. Id is an alias for BundleID. Setting one property never changes or re-notifies any other.
 */
using System;
using System.ComponentModel;
using merged;

namespace norbera.presenter.DataViewModels
{
    /// <summary>
    /// Data object representing a single app data listing.
    /// </summary>
    [DVMTag("app", "apps", "apps")]
    public class AppData : DataViewModel, DeviceTree, INotifyPropertyChanged
    {

        /// <summary>
        /// Starts as the shared defaultAppIcon, so AppIcon is non-null on a new instance until a
        /// caller replaces it.
        /// </summary>
        private LineQueue appicon;
        private string appName;
        private string bundleID;
        private string sellerUrl;
        private string storeUrl;
        private string genre;
        private float? rating;
        private int? rating_votes;
        private string description;
        private string version;
        private string sellerName;
        private DateTime releaseDate;
        private string releaseNotes;
        private string contentAdvisoryRating;
        private string minIosVersion;
        private string formattedPrice;
        private long? fileSize;
        private string dataInfo;

        /// <summary>
        /// One object shared by every AppData. The first constructor call creates it and later
        /// calls reuse it.
        /// </summary>
        private static LineQueue defaultAppIcon;

        /// <summary>
        /// Interface for making property changed event invocation thread safe.
        /// </summary>
        public Action<Action> Notifier;

        /// <summary>
        /// Constructor.
        /// </summary>
        public AppData()
        {
            // The null check means the empty-byte factory LineQueue is built only once, so
            // instances share the same default icon object.
            if (defaultAppIcon == null) defaultAppIcon = new LineQueue(() => new byte[] {});
            appicon = defaultAppIcon;
            // The default runs the given action directly. A caller can assign another
            // Action<Action>, for example one that posts to the main thread, and every later
            // setter uses it.
            Notifier = a => a();
        }

        #region Properties

        /// <summary>
        /// These four arrays are plain auto-properties, so assigning them raises no
        /// PropertyChanged.
        /// </summary>
        public string[] Related { get; set; }
        public string[] RelatedFiles { get; set; }
        public string[] RelatedFeeds { get; set; }
        public string[] RelatedData { get; set; }

        public LineQueue AppIcon {
            get { return appicon; }
            set { 
				appicon = value;
				OnPropertyChanged ("AppIcon");
			}
        }

        /// <summary>
        /// Each setter stores the value and notifies without comparing it to the old one, so
        /// assigning an equal value still fires PropertyChanged.
        /// </summary>
        public string AppName {
            get { return appName; }
            set { 
				appName = value;
				OnPropertyChanged ("AppName");
			}
        }

        public string BundleID {
            get { return bundleID; }
            set { 
				bundleID = value;
				OnPropertyChanged ("BundleID");
			}
        }

        /// <summary>
        /// The app's id is its bundle ID.
        /// </summary>
        public string Id {
            // Id has no field of its own. Writing Id sets BundleID, which raises "BundleID" and
            // never "Id".
            get { return BundleID; }
            set { BundleID = value; }
        }

        public string SellerUrl {
            get { return sellerUrl; }
            set { 
				sellerUrl = value;
				OnPropertyChanged ("SellerUrl");
			}
        }

        public string StoreUrl {
            get { return storeUrl; }
            set { 
				storeUrl = value;
				OnPropertyChanged ("StoreUrl");
			}
        }

        public string Genre {
            get { return genre; }
            set { 
				genre = value;
				OnPropertyChanged ("Genre");
			}
        }

        /// <summary>
        /// Nullable, so an unset rating (null) stays distinct from a real 0.
        /// </summary>
        public float? Rating {
            get { return rating; }
            set { 
				rating = value;
				OnPropertyChanged ("Rating");
			}
        }

        public int? Rating_votes {
            get { return rating_votes; }
            set { 
				rating_votes = value;
				OnPropertyChanged ("Rating_votes");
			}
        }

        public string Description {
            get { return description; }
            set { 
				description = value;
				OnPropertyChanged ("Description");
			}
        }

        public string Version {
            get { return version; }
            set { 
				version = value;
				OnPropertyChanged ("Version");
			}
        }

        public string SellerName {
            get { return sellerName; }
            set { 
				sellerName = value;
				OnPropertyChanged ("SellerName");
			}
        }

        /// <summary>
        /// Not nullable: if never set, it holds default(DateTime) rather than null.
        /// </summary>
        public DateTime ReleaseDate {
            get { return releaseDate; }
            set { 
				releaseDate = value;
				OnPropertyChanged ("ReleaseDate");
			}
        }

        public string ReleaseNotes {
            get { return releaseNotes; }
            set { 
				releaseNotes = value;
				OnPropertyChanged ("ReleaseNotes");
			}
        }

        public string ContentAdvisoryRating {
            get { return contentAdvisoryRating; }
            set { 
				contentAdvisoryRating = value;
				OnPropertyChanged ("ContentAdvisoryRating");
			}
        }

        public string MinIosVersion {
            get { return minIosVersion; }
            set { 
				minIosVersion = value;
				OnPropertyChanged ("MinIosVersion");
			}
        }

        public string FormattedPrice {
            get { return formattedPrice; }
            set { 
				formattedPrice = value;
				OnPropertyChanged ("FormattedPrice");
			}
        }

        public long? FileSize {
            get { return fileSize; }
            set { 
				fileSize = value;
				OnPropertyChanged ("FileSize");
			}
        }

        public string DataInfo {
            get { return dataInfo; }
            set { 
				dataInfo = value;
				OnPropertyChanged ("DataInfo");
			}
        }
        #endregion

        #region INotifyPropertyChanged

		/// <summary>
		/// Handles OnPropertyChanged on the main thread.
		/// </summary>
		/// <param name="prop">Prop</param>
        protected void OnPropertyChanged(string prop)
        {
			// this needs to be done on the main thread.
            Notifier(() => {
                // Runs inside whatever Notifier does. If Notifier defers the action, handlers see
                // the event later, after the setter has returned.
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
            });
        }

        /// <summary>
        /// The empty delegate keeps the event non-null, so the invocation in OnPropertyChanged
        /// needs no null check when nothing has subscribed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        #endregion
    }
}

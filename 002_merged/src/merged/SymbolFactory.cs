using norbera.presenter;
using norbera.presenter.DataViewModels;
using System.Collections.Generic;

namespace merged
{
	public static partial class SymbolFactory
	{
		/// <summary>
		/// Every view is an expression-bodied property, so each read builds a new EditorSite with
		/// fresh lists. A caller may change the result without affecting later reads. Title
		/// resource 37808 is shared with EditMenuItem.
		/// </summary>
		public static EditorSite ToggleRegistry => new EditorSite
		{
			aac = PartitionFactory.ToggleRegistry(37808),
			lockCollection = LogStorage.ToggleRegistry,
			aae = new List<DVMTagAttribute>
			{
				OutlineOptions.ToggleRegistry(typeof(ImageVM)),
				OutlineOptions.ToggleRegistry(typeof(VideoVM))
			},
			aaf = new List<DVMTagAttribute>(),
			cancelHandle = false,
			aah = ClientAttribute.cancelHandle | ClientAttribute.activeColor | ClientAttribute.previousMessage | ClientAttribute.addressHeader
		};

		/// <summary>
		/// Takes a name, which goes into aai. cancelHandle is not set, so it keeps the EditorSite
		/// default. The flags are those of ToggleRegistry plus addressLength.
		/// </summary>
		public static EditorSite PhotoLibrarySite(string name) => new EditorSite
		{
			aac = PartitionFactory.ToggleRegistry(37871),
			lockCollection = LogStorage.BuildDisk,
			aae = new List<DVMTagAttribute>
			{
				OutlineOptions.ToggleRegistry(typeof(PhotoLibraryItemVM)),
				OutlineOptions.ToggleRegistry(typeof(PhotoStreamItemVM)),
				OutlineOptions.ToggleRegistry(typeof(Contact))
			},
			aaf = new List<DVMTagAttribute>(),
			aah = ClientAttribute.cancelHandle | ClientAttribute.activeColor | ClientAttribute.previousMessage | ClientAttribute.addressHeader | ClientAttribute.addressLength,
			aai = name
		};

		/// <summary>
		/// aaf is never assigned here, so it keeps the EditorSite default rather than an empty
		/// list. RemoveDomain and RemoveSelection do the same.
		/// </summary>
		public static EditorSite ContactSite(string name) => new EditorSite
		{
			aac = PartitionFactory.ToggleRegistry(37871),
			lockCollection = LogStorage.RemoveDomain,
			aae = new List<DVMTagAttribute> { OutlineOptions.ToggleRegistry(typeof(Contact)) },
			cancelHandle = false,
			aah = ClientAttribute.cancelHandle | ClientAttribute.activeColor | ClientAttribute.previousMessage | ClientAttribute.addressLength,
			aai = name
		};

		/// <summary>
		/// Same data kinds and flags as EditMenuItem. The two differ only in title resource and
		/// formatter.
		/// </summary>
		public static EditorSite BuildDisk => new EditorSite
		{
			aac = PartitionFactory.ToggleRegistry(37916),
			lockCollection = LogStorage.EditMenuItem,
			aae = new List<DVMTagAttribute>
			{
				OutlineOptions.ToggleRegistry(typeof(ImageVM)),
				OutlineOptions.ToggleRegistry(typeof(Contact)),
				OutlineOptions.ToggleRegistry(typeof(Appointment)),
				OutlineOptions.ToggleRegistry(typeof(Sms)),
				OutlineOptions.ToggleRegistry(typeof(RecordingVM)),
				OutlineOptions.ToggleRegistry(typeof(WhatsAppMessage)),
				OutlineOptions.ToggleRegistry(typeof(VideoVM)),
				OutlineOptions.ToggleRegistry(typeof(VoicemailVM)),
				OutlineOptions.ToggleRegistry(typeof(Note)),
				OutlineOptions.ToggleRegistry(typeof(Call)),
				OutlineOptions.ToggleRegistry(typeof(Location)),
				OutlineOptions.ToggleRegistry(typeof(BrowserHistory))
			},
			aaf = new List<DVMTagAttribute>(),
			cancelHandle = false,
			aah = ClientAttribute.cancelHandle | ClientAttribute.activeColor | ClientAttribute.previousMessage | ClientAttribute.addressHeader
		};

		public static EditorSite RemoveDomain => new EditorSite
		{
			aac = PartitionFactory.ToggleRegistry(37961),
			lockCollection = LogStorage.RemoveSelection,
			aae = new List<DVMTagAttribute>
			{
				OutlineOptions.ToggleRegistry(typeof(Sms)),
				OutlineOptions.ToggleRegistry(typeof(WhatsAppMessage)),
				OutlineOptions.ToggleRegistry(typeof(SnapchatMessage)),
				OutlineOptions.ToggleRegistry(typeof(ViberMessage)),
				OutlineOptions.ToggleRegistry(typeof(WeChatMessage)),
				OutlineOptions.ToggleRegistry(typeof(KikMessage)),
				OutlineOptions.ToggleRegistry(typeof(LineMessage)),
				OutlineOptions.ToggleRegistry(typeof(HikeMessage)),
				OutlineOptions.ToggleRegistry(typeof(HikePost)),
				OutlineOptions.ToggleRegistry(typeof(TinderMessage)),
				OutlineOptions.ToggleRegistry(typeof(Contact)),
				OutlineOptions.ToggleRegistry(typeof(Call)),
				OutlineOptions.ToggleRegistry(typeof(VoicemailVM)),
				OutlineOptions.ToggleRegistry(typeof(Note)),
				OutlineOptions.ToggleRegistry(typeof(RecordingVM)),
				OutlineOptions.ToggleRegistry(typeof(Appointment)),
				OutlineOptions.ToggleRegistry(typeof(BrowserHistory))
			},
			cancelHandle = false,
			aah = ClientAttribute.cancelHandle | ClientAttribute.activeColor | ClientAttribute.previousMessage
		};

		public static EditorSite EditMenuItem => new EditorSite
		{
			aac = PartitionFactory.ToggleRegistry(37808),
			lockCollection = LogStorage.ExitDockingPane,
			aae = new List<DVMTagAttribute>
			{
				OutlineOptions.ToggleRegistry(typeof(ImageVM)),
				OutlineOptions.ToggleRegistry(typeof(Contact)),
				OutlineOptions.ToggleRegistry(typeof(Appointment)),
				OutlineOptions.ToggleRegistry(typeof(Sms)),
				OutlineOptions.ToggleRegistry(typeof(RecordingVM)),
				OutlineOptions.ToggleRegistry(typeof(WhatsAppMessage)),
				OutlineOptions.ToggleRegistry(typeof(VideoVM)),
				OutlineOptions.ToggleRegistry(typeof(VoicemailVM)),
				OutlineOptions.ToggleRegistry(typeof(Note)),
				OutlineOptions.ToggleRegistry(typeof(Call)),
				OutlineOptions.ToggleRegistry(typeof(Location)),
				OutlineOptions.ToggleRegistry(typeof(BrowserHistory))
			},
			aaf = new List<DVMTagAttribute>(),
			cancelHandle = false,
			aah = ClientAttribute.cancelHandle | ClientAttribute.activeColor | ClientAttribute.previousMessage | ClientAttribute.addressHeader
		};

		/// <summary>
		/// The same kind list as RemoveDomain, with ImageVM added at the front.
		/// </summary>
		public static EditorSite RemoveSelection => new EditorSite
		{
			aac = PartitionFactory.ToggleRegistry(37871),
			lockCollection = LogStorage.GenerateConfig,
			aae = new List<DVMTagAttribute>
			{
				OutlineOptions.ToggleRegistry(typeof(ImageVM)),
				OutlineOptions.ToggleRegistry(typeof(Sms)),
				OutlineOptions.ToggleRegistry(typeof(WhatsAppMessage)),
				OutlineOptions.ToggleRegistry(typeof(SnapchatMessage)),
				OutlineOptions.ToggleRegistry(typeof(ViberMessage)),
				OutlineOptions.ToggleRegistry(typeof(WeChatMessage)),
				OutlineOptions.ToggleRegistry(typeof(KikMessage)),
				OutlineOptions.ToggleRegistry(typeof(LineMessage)),
				OutlineOptions.ToggleRegistry(typeof(HikeMessage)),
				OutlineOptions.ToggleRegistry(typeof(HikePost)),
				OutlineOptions.ToggleRegistry(typeof(TinderMessage)),
				OutlineOptions.ToggleRegistry(typeof(Contact)),
				OutlineOptions.ToggleRegistry(typeof(Call)),
				OutlineOptions.ToggleRegistry(typeof(VoicemailVM)),
				OutlineOptions.ToggleRegistry(typeof(Note)),
				OutlineOptions.ToggleRegistry(typeof(RecordingVM)),
				OutlineOptions.ToggleRegistry(typeof(Appointment)),
				OutlineOptions.ToggleRegistry(typeof(BrowserHistory))
			},
			cancelHandle = false,
			aah = ClientAttribute.cancelHandle | ClientAttribute.activeColor | ClientAttribute.previousMessage
		};

		/// <summary>
		/// LogStorage.RemoveOptions is the (name, detail) formatter, not
		/// SymbolFactory.RemoveOptions. This and GenerateConfig are the only views that set aad and
		/// activeColor.
		/// </summary>
		public static EditorSite ExitDockingPane => new EditorSite
		{
			aac = PartitionFactory.ToggleRegistry(38020),
			lockCollection = LogStorage.RemoveOptions,
			aae = new List<DVMTagAttribute>
			{
				OutlineOptions.ToggleRegistry(typeof(Contact)),
				OutlineOptions.ToggleRegistry(typeof(Appointment)),
				OutlineOptions.ToggleRegistry(typeof(Sms)),
				OutlineOptions.ToggleRegistry(typeof(Note)),
				OutlineOptions.ToggleRegistry(typeof(Call)),
				OutlineOptions.ToggleRegistry(typeof(Location)),
				OutlineOptions.ToggleRegistry(typeof(ImageVM)),
				OutlineOptions.ToggleRegistry(typeof(VideoVM)),
				OutlineOptions.ToggleRegistry(typeof(RecordingVM)),
				OutlineOptions.ToggleRegistry(typeof(VoicemailVM)),
				OutlineOptions.ToggleRegistry(typeof(BrowserHistory)),
				OutlineOptions.ToggleRegistry(typeof(WhatsAppMessage)),
				OutlineOptions.ToggleRegistry(typeof(SnapchatStory)),
				OutlineOptions.ToggleRegistry(typeof(SnapchatMessage)),
				OutlineOptions.ToggleRegistry(typeof(ViberMessage)),
				OutlineOptions.ToggleRegistry(typeof(KikMessage)),
				OutlineOptions.ToggleRegistry(typeof(WeChatMessage)),
				OutlineOptions.ToggleRegistry(typeof(LineMessage)),
				OutlineOptions.ToggleRegistry(typeof(HikeMessage)),
				OutlineOptions.ToggleRegistry(typeof(HikePost)),
				OutlineOptions.ToggleRegistry(typeof(TinderMessage))
			},
			aaf = new List<DVMTagAttribute>(),
			cancelHandle = false,
			aad = true,
			activeColor = true,
			aah = ClientAttribute.cancelHandle | ClientAttribute.activeColor | ClientAttribute.previousMessage | ClientAttribute.addressHeader
		};

		/// <summary>
		/// Unlike ExitDockingPane, this leaves out previousMessage and the image, video, recording
		/// and voicemail kinds.
		/// </summary>
		public static EditorSite GenerateConfig => new EditorSite
		{
			aac = PartitionFactory.ToggleRegistry(38073),
			lockCollection = LogStorage.EnableStore,
			aae = new List<DVMTagAttribute>
			{
				OutlineOptions.ToggleRegistry(typeof(Contact)),
				OutlineOptions.ToggleRegistry(typeof(Appointment)),
				OutlineOptions.ToggleRegistry(typeof(Sms)),
				OutlineOptions.ToggleRegistry(typeof(Note)),
				OutlineOptions.ToggleRegistry(typeof(Call)),
				OutlineOptions.ToggleRegistry(typeof(BrowserHistory)),
				OutlineOptions.ToggleRegistry(typeof(Location)),
				OutlineOptions.ToggleRegistry(typeof(WhatsAppMessage)),
				OutlineOptions.ToggleRegistry(typeof(SnapchatStory)),
				OutlineOptions.ToggleRegistry(typeof(SnapchatMessage)),
				OutlineOptions.ToggleRegistry(typeof(ViberMessage)),
				OutlineOptions.ToggleRegistry(typeof(KikMessage)),
				OutlineOptions.ToggleRegistry(typeof(WeChatMessage)),
				OutlineOptions.ToggleRegistry(typeof(LineMessage)),
				OutlineOptions.ToggleRegistry(typeof(HikeMessage)),
				OutlineOptions.ToggleRegistry(typeof(HikePost)),
				OutlineOptions.ToggleRegistry(typeof(TinderMessage))
			},
			aaf = new List<DVMTagAttribute>(),
			cancelHandle = false,
			aad = true,
			activeColor = true,
			aah = ClientAttribute.cancelHandle | ClientAttribute.activeColor | ClientAttribute.addressHeader
		};

		/// <summary>
		/// Template for FileSites, with no aac, empty kind lists and cancelHandle true. Each call
		/// returns a new instance, so FileSites can change four copies independently.
		/// </summary>
		private static EditorSite RemoveOptions() => new EditorSite
		{
			lockCollection = LogStorage.BatchBuildPackage,
			aae = new List<DVMTagAttribute>(),
			aaf = new List<DVMTagAttribute>(),
			cancelHandle = true,
			aah = ClientAttribute.cancelHandle | ClientAttribute.previousMessage | ClientAttribute.addressHeader
		};

		public static EditorSite[] FileSites
		{
			get
			{
				// These four attribute objects are created once and shared by the lists of all the
				// sites below.
				var image = OutlineOptions.ToggleRegistry(typeof(ImageVM));
				var file = OutlineOptions.ToggleRegistry(typeof(FileVM));
				var plist = OutlineOptions.ToggleRegistry(typeof(PlistVM));
				var sqlite = OutlineOptions.ToggleRegistry(typeof(SqliteDatabaseVM));
				var fileSite = SymbolFactory.RemoveOptions();
				fileSite.aae = new List<DVMTagAttribute> { file };
				fileSite.cancelHandle = false;
				var imageSite = SymbolFactory.RemoveOptions();
				imageSite.aae = new List<DVMTagAttribute> { image };
				imageSite.cancelHandle = false;
				// |= keeps the template flags and adds lockCollection.
				imageSite.aah |= ClientAttribute.lockCollection;
				var databaseSite = SymbolFactory.RemoveOptions();
				databaseSite.aae = new List<DVMTagAttribute> { plist, sqlite };
				databaseSite.cancelHandle = false;
				// Only this site keeps cancelHandle true from the template. Its kinds go into aaf,
				// while aae stays empty.
				var allSite = SymbolFactory.RemoveOptions();
				allSite.aae = new List<DVMTagAttribute>();
				allSite.aah |= ClientAttribute.lockCollection;
				allSite.aaf = new List<DVMTagAttribute> { image, plist, sqlite, file };
				// The array order is file, image, database, all, so reordering changes which view
				// each index returns.
				return new EditorSite[] { fileSite, imageSite, databaseSite, allSite };
			}
		}

		public static EditorSite EnableStore => new EditorSite
		{
			lockCollection = LogStorage.SaveAction,
			aae = new List<DVMTagAttribute>
			{
				OutlineOptions.ToggleRegistry(typeof(FileVM)),
				OutlineOptions.ToggleRegistry(typeof(DirectoryVM))
			},
			aaf = new List<DVMTagAttribute>(),
			cancelHandle = false,
			aah = ClientAttribute.lockCollection
		};

		/// <summary>
		/// The only view here that uses nextWrapper and nextLog.
		/// </summary>
		public static EditorSite BatchBuildPackage => new EditorSite
		{
			lockCollection = LogStorage.EditForm,
			aae = new List<DVMTagAttribute>
			{
				OutlineOptions.ToggleRegistry(typeof(FileVM)),
				OutlineOptions.ToggleRegistry(typeof(DirectoryVM))
			},
			aaf = new List<DVMTagAttribute>(),
			cancelHandle = false,
			aah = ClientAttribute.addressHeader | ClientAttribute.nextWrapper | ClientAttribute.nextLog
		};

		private static partial class LogStorage
		{
			/// <summary>
			/// The separator resource is only inserted when detail has text. For example, with
			/// detail "x" the arguments are (localized name, separator, "x"). With detail null or
			/// "", both the separator and detail render as empty.
			/// </summary>
			public static string RemoveOptions(string name, string detail) => string.Format(
				PartitionFactory.ToggleRegistry(38120),
				ResourceDictionary.EditMenuItem(name),
				!string.IsNullOrEmpty(detail) ? PartitionFactory.ToggleRegistry(15146) : "",
				detail);
			/// <summary>
			/// Unlike RemoveOptions, this passes name unlocalized and adds no separator.
			/// string.Format renders a null detail as empty.
			/// </summary>
			public static string EnableStore(string name, string detail) => string.Format(PartitionFactory.ToggleRegistry(38139), name, detail);
		}
	}
}

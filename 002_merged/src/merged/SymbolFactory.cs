/*
 * Builds preset EditorSite configurations. Each preset pairs text looked up through
 * PartitionFactory.ToggleRegistry with a LogStorage member for lockCollection. It also gives a
 * list of DVMTagAttribute values that ActionLoader.JoinCommand makes from view-model types, and a
 * ClientAttribute flag set in aah. Every site-producing member builds a new EditorSite, with new
 * lists, on each access, so a caller can change what it gets without affecting any other caller.
 * FileSites gets four sites from the private RemoveOptions template and then edits each copy. The
 * nested LogStorage part formats display strings from resource texts plus a caller-supplied name
 * and detail.
 */
using norbera.presenter;
using norbera.presenter.DataViewModels;
using System.Collections.Generic;

namespace merged
{
	public static partial class SymbolFactory
	{
		/// <summary>
		/// Image and video preset with an empty aaf list; it uses the same ToggleRegistry key,
		/// 37808, as EditMenuItem, so both presets get the same aac text.
		/// </summary>
		public static EditorSite ToggleRegistry => new EditorSite
		{
			aac = PartitionFactory.ToggleRegistry(37808),
			lockCollection = LogStorage.ToggleRegistry,
			aae = new List<DVMTagAttribute>
			{
				ActionLoader.JoinCommand(typeof(ImageVM)),
				ActionLoader.JoinCommand(typeof(VideoVM))
			},
			aaf = new List<DVMTagAttribute>(),
			cancelHandle = false,
			aah = ClientAttribute.cancelHandle | ClientAttribute.activeColor | ClientAttribute.previousMessage | ClientAttribute.addressHeader
		};

		/// <summary>
		/// Unlike the other presets, this one never assigns cancelHandle, so it keeps the
		/// EditorSite default. The caller's name goes into aai unchanged, and aah adds
		/// addressLength on top of the four flags used by ToggleRegistry.
		/// </summary>
		public static EditorSite PhotoLibrarySite(string name) => new EditorSite
		{
			aac = PartitionFactory.ToggleRegistry(37871),
			lockCollection = LogStorage.BuildDisk,
			aae = new List<DVMTagAttribute>
			{
				ActionLoader.JoinCommand(typeof(PhotoLibraryItemVM)),
				ActionLoader.JoinCommand(typeof(PhotoStreamItemVM)),
				ActionLoader.JoinCommand(typeof(Contact))
			},
			aaf = new List<DVMTagAttribute>(),
			aah = ClientAttribute.cancelHandle | ClientAttribute.activeColor | ClientAttribute.previousMessage | ClientAttribute.addressHeader | ClientAttribute.addressLength,
			aai = name
		};

		/// <summary>
		/// Contact-only preset that leaves aaf unset, so aaf keeps the EditorSite default rather
		/// than getting an empty list. Its aah swaps addressHeader for addressLength compared with
		/// ToggleRegistry.
		/// </summary>
		public static EditorSite ContactSite(string name) => new EditorSite
		{
			aac = PartitionFactory.ToggleRegistry(37871),
			lockCollection = LogStorage.RemoveDomain,
			aae = new List<DVMTagAttribute> { ActionLoader.JoinCommand(typeof(Contact)) },
			cancelHandle = false,
			aah = ClientAttribute.cancelHandle | ClientAttribute.activeColor | ClientAttribute.previousMessage | ClientAttribute.addressLength,
			aai = name
		};

		/// <summary>
		/// Lists the same twelve types in the same order, and the same aah flags, as EditMenuItem.
		/// Only the ToggleRegistry key (37916 against 37808) and the LogStorage member differ.
		/// </summary>
		public static EditorSite BuildDisk => new EditorSite
		{
			aac = PartitionFactory.ToggleRegistry(37916),
			lockCollection = LogStorage.EditMenuItem,
			aae = new List<DVMTagAttribute>
			{
				ActionLoader.JoinCommand(typeof(ImageVM)),
				ActionLoader.JoinCommand(typeof(Contact)),
				ActionLoader.JoinCommand(typeof(Appointment)),
				ActionLoader.JoinCommand(typeof(Sms)),
				ActionLoader.JoinCommand(typeof(RecordingVM)),
				ActionLoader.JoinCommand(typeof(WhatsAppMessage)),
				ActionLoader.JoinCommand(typeof(VideoVM)),
				ActionLoader.JoinCommand(typeof(VoicemailVM)),
				ActionLoader.JoinCommand(typeof(Note)),
				ActionLoader.JoinCommand(typeof(Call)),
				ActionLoader.JoinCommand(typeof(Location)),
				ActionLoader.JoinCommand(typeof(BrowserHistory))
			},
			aaf = new List<DVMTagAttribute>(),
			cancelHandle = false,
			aah = ClientAttribute.cancelHandle | ClientAttribute.activeColor | ClientAttribute.previousMessage | ClientAttribute.addressHeader
		};

		/// <summary>
		/// Messaging-centred preset with seventeen types and only three aah flags (no
		/// addressHeader). Like ContactSite, it leaves aaf at the EditorSite default.
		/// </summary>
		public static EditorSite RemoveDomain => new EditorSite
		{
			aac = PartitionFactory.ToggleRegistry(37961),
			lockCollection = LogStorage.RemoveSelection,
			aae = new List<DVMTagAttribute>
			{
				ActionLoader.JoinCommand(typeof(Sms)),
				ActionLoader.JoinCommand(typeof(WhatsAppMessage)),
				ActionLoader.JoinCommand(typeof(SnapchatMessage)),
				ActionLoader.JoinCommand(typeof(ViberMessage)),
				ActionLoader.JoinCommand(typeof(WeChatMessage)),
				ActionLoader.JoinCommand(typeof(KikMessage)),
				ActionLoader.JoinCommand(typeof(LineMessage)),
				ActionLoader.JoinCommand(typeof(HikeMessage)),
				ActionLoader.JoinCommand(typeof(HikePost)),
				ActionLoader.JoinCommand(typeof(TinderMessage)),
				ActionLoader.JoinCommand(typeof(Contact)),
				ActionLoader.JoinCommand(typeof(Call)),
				ActionLoader.JoinCommand(typeof(VoicemailVM)),
				ActionLoader.JoinCommand(typeof(Note)),
				ActionLoader.JoinCommand(typeof(RecordingVM)),
				ActionLoader.JoinCommand(typeof(Appointment)),
				ActionLoader.JoinCommand(typeof(BrowserHistory))
			},
			cancelHandle = false,
			aah = ClientAttribute.cancelHandle | ClientAttribute.activeColor | ClientAttribute.previousMessage
		};

		/// <summary>
		/// Has the same tag list and flags as BuildDisk, so a change to one list does not carry
		/// over to the other; each must be edited separately.
		/// </summary>
		public static EditorSite EditMenuItem => new EditorSite
		{
			aac = PartitionFactory.ToggleRegistry(37808),
			lockCollection = LogStorage.ExitDockingPane,
			aae = new List<DVMTagAttribute>
			{
				ActionLoader.JoinCommand(typeof(ImageVM)),
				ActionLoader.JoinCommand(typeof(Contact)),
				ActionLoader.JoinCommand(typeof(Appointment)),
				ActionLoader.JoinCommand(typeof(Sms)),
				ActionLoader.JoinCommand(typeof(RecordingVM)),
				ActionLoader.JoinCommand(typeof(WhatsAppMessage)),
				ActionLoader.JoinCommand(typeof(VideoVM)),
				ActionLoader.JoinCommand(typeof(VoicemailVM)),
				ActionLoader.JoinCommand(typeof(Note)),
				ActionLoader.JoinCommand(typeof(Call)),
				ActionLoader.JoinCommand(typeof(Location)),
				ActionLoader.JoinCommand(typeof(BrowserHistory))
			},
			aaf = new List<DVMTagAttribute>(),
			cancelHandle = false,
			aah = ClientAttribute.cancelHandle | ClientAttribute.activeColor | ClientAttribute.previousMessage | ClientAttribute.addressHeader
		};

		/// <summary>
		/// Matches RemoveDomain except that ImageVM is added at the front and the ToggleRegistry
		/// key is 37871 instead of 37961.
		/// </summary>
		public static EditorSite RemoveSelection => new EditorSite
		{
			aac = PartitionFactory.ToggleRegistry(37871),
			lockCollection = LogStorage.GenerateConfig,
			aae = new List<DVMTagAttribute>
			{
				ActionLoader.JoinCommand(typeof(ImageVM)),
				ActionLoader.JoinCommand(typeof(Sms)),
				ActionLoader.JoinCommand(typeof(WhatsAppMessage)),
				ActionLoader.JoinCommand(typeof(SnapchatMessage)),
				ActionLoader.JoinCommand(typeof(ViberMessage)),
				ActionLoader.JoinCommand(typeof(WeChatMessage)),
				ActionLoader.JoinCommand(typeof(KikMessage)),
				ActionLoader.JoinCommand(typeof(LineMessage)),
				ActionLoader.JoinCommand(typeof(HikeMessage)),
				ActionLoader.JoinCommand(typeof(HikePost)),
				ActionLoader.JoinCommand(typeof(TinderMessage)),
				ActionLoader.JoinCommand(typeof(Contact)),
				ActionLoader.JoinCommand(typeof(Call)),
				ActionLoader.JoinCommand(typeof(VoicemailVM)),
				ActionLoader.JoinCommand(typeof(Note)),
				ActionLoader.JoinCommand(typeof(RecordingVM)),
				ActionLoader.JoinCommand(typeof(Appointment)),
				ActionLoader.JoinCommand(typeof(BrowserHistory))
			},
			cancelHandle = false,
			aah = ClientAttribute.cancelHandle | ClientAttribute.activeColor | ClientAttribute.previousMessage
		};

		/// <summary>
		/// Widest preset, with twenty-one types, and one of only two presets (with GenerateConfig)
		/// that set aad and activeColor to true.
		/// </summary>
		public static EditorSite ExitDockingPane => new EditorSite
		{
			aac = PartitionFactory.ToggleRegistry(38020),
			lockCollection = LogStorage.RemoveOptions,
			aae = new List<DVMTagAttribute>
			{
				ActionLoader.JoinCommand(typeof(Contact)),
				ActionLoader.JoinCommand(typeof(Appointment)),
				ActionLoader.JoinCommand(typeof(Sms)),
				ActionLoader.JoinCommand(typeof(Note)),
				ActionLoader.JoinCommand(typeof(Call)),
				ActionLoader.JoinCommand(typeof(Location)),
				ActionLoader.JoinCommand(typeof(ImageVM)),
				ActionLoader.JoinCommand(typeof(VideoVM)),
				ActionLoader.JoinCommand(typeof(RecordingVM)),
				ActionLoader.JoinCommand(typeof(VoicemailVM)),
				ActionLoader.JoinCommand(typeof(BrowserHistory)),
				ActionLoader.JoinCommand(typeof(WhatsAppMessage)),
				ActionLoader.JoinCommand(typeof(SnapchatStory)),
				ActionLoader.JoinCommand(typeof(SnapchatMessage)),
				ActionLoader.JoinCommand(typeof(ViberMessage)),
				ActionLoader.JoinCommand(typeof(KikMessage)),
				ActionLoader.JoinCommand(typeof(WeChatMessage)),
				ActionLoader.JoinCommand(typeof(LineMessage)),
				ActionLoader.JoinCommand(typeof(HikeMessage)),
				ActionLoader.JoinCommand(typeof(HikePost)),
				ActionLoader.JoinCommand(typeof(TinderMessage))
			},
			aaf = new List<DVMTagAttribute>(),
			cancelHandle = false,
			aad = true,
			activeColor = true,
			aah = ClientAttribute.cancelHandle | ClientAttribute.activeColor | ClientAttribute.previousMessage | ClientAttribute.addressHeader
		};

		/// <summary>
		/// Compared with ExitDockingPane, this preset drops ImageVM, VideoVM, RecordingVM and
		/// VoicemailVM, and leaves previousMessage out of aah.
		/// </summary>
		public static EditorSite GenerateConfig => new EditorSite
		{
			aac = PartitionFactory.ToggleRegistry(38073),
			lockCollection = LogStorage.EnableStore,
			aae = new List<DVMTagAttribute>
			{
				ActionLoader.JoinCommand(typeof(Contact)),
				ActionLoader.JoinCommand(typeof(Appointment)),
				ActionLoader.JoinCommand(typeof(Sms)),
				ActionLoader.JoinCommand(typeof(Note)),
				ActionLoader.JoinCommand(typeof(Call)),
				ActionLoader.JoinCommand(typeof(BrowserHistory)),
				ActionLoader.JoinCommand(typeof(Location)),
				ActionLoader.JoinCommand(typeof(WhatsAppMessage)),
				ActionLoader.JoinCommand(typeof(SnapchatStory)),
				ActionLoader.JoinCommand(typeof(SnapchatMessage)),
				ActionLoader.JoinCommand(typeof(ViberMessage)),
				ActionLoader.JoinCommand(typeof(KikMessage)),
				ActionLoader.JoinCommand(typeof(WeChatMessage)),
				ActionLoader.JoinCommand(typeof(LineMessage)),
				ActionLoader.JoinCommand(typeof(HikeMessage)),
				ActionLoader.JoinCommand(typeof(HikePost)),
				ActionLoader.JoinCommand(typeof(TinderMessage))
			},
			aaf = new List<DVMTagAttribute>(),
			cancelHandle = false,
			aad = true,
			activeColor = true,
			aah = ClientAttribute.cancelHandle | ClientAttribute.activeColor | ClientAttribute.addressHeader
		};

		/// <summary>
		/// Private template for FileSites: it has no aac, empty tag lists, cancelHandle set to true
		/// and three aah flags. Because every call returns a new object, FileSites can edit each
		/// copy on its own.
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
				// Each tag is made once per access and reused, so the image, plist, sqlite and
				// file objects in allSite.aaf are the same objects placed in the other three
				// sites' aae lists.
				var image = ActionLoader.JoinCommand(typeof(ImageVM));
				var file = ActionLoader.JoinCommand(typeof(FileVM));
				var plist = ActionLoader.JoinCommand(typeof(PlistVM));
				var sqlite = ActionLoader.JoinCommand(typeof(SqliteDatabaseVM));
				// The file, image and database sites each switch cancelHandle to false. allSite
				// never does, so it keeps the template's true.
				var fileSite = SymbolFactory.RemoveOptions();
				fileSite.aae = new List<DVMTagAttribute> { file };
				fileSite.cancelHandle = false;
				var imageSite = SymbolFactory.RemoveOptions();
				imageSite.aae = new List<DVMTagAttribute> { image };
				imageSite.cancelHandle = false;
				// |= keeps the template's three flags and adds lockCollection, giving
				// cancelHandle, previousMessage, addressHeader and lockCollection.
				imageSite.aah |= ClientAttribute.lockCollection;
				var databaseSite = SymbolFactory.RemoveOptions();
				databaseSite.aae = new List<DVMTagAttribute> { plist, sqlite };
				databaseSite.cancelHandle = false;
				// allSite lists nothing in aae and puts all four tags in aaf instead, the only
				// preset here with a non-empty aaf.
				var allSite = SymbolFactory.RemoveOptions();
				allSite.aae = new List<DVMTagAttribute>();
				allSite.aah |= ClientAttribute.lockCollection;
				allSite.aaf = new List<DVMTagAttribute> { image, plist, sqlite, file };
				// Array order is fixed at file, image, database, then all, so code that indexes
				// into the result depends on this order.
				return new EditorSite[] { fileSite, imageSite, databaseSite, allSite };
			}
		}

		/// <summary>
		/// Has no aac, and aah holds only lockCollection. It shares its FileVM and DirectoryVM tag
		/// list with BatchBuildPackage.
		/// </summary>
		public static EditorSite EnableStore => new EditorSite
		{
			lockCollection = LogStorage.SaveAction,
			aae = new List<DVMTagAttribute>
			{
				ActionLoader.JoinCommand(typeof(FileVM)),
				ActionLoader.JoinCommand(typeof(DirectoryVM))
			},
			aaf = new List<DVMTagAttribute>(),
			cancelHandle = false,
			aah = ClientAttribute.lockCollection
		};

		/// <summary>
		/// Same tags as EnableStore but a different flag set: addressHeader, nextWrapper and
		/// nextLog instead of lockCollection.
		/// </summary>
		public static EditorSite BatchBuildPackage => new EditorSite
		{
			lockCollection = LogStorage.EditForm,
			aae = new List<DVMTagAttribute>
			{
				ActionLoader.JoinCommand(typeof(FileVM)),
				ActionLoader.JoinCommand(typeof(DirectoryVM))
			},
			aaf = new List<DVMTagAttribute>(),
			cancelHandle = false,
			aah = ClientAttribute.addressHeader | ClientAttribute.nextWrapper | ClientAttribute.nextLog
		};

		private static partial class LogStorage
		{
			/// <summary>
			/// The format text comes from key 38120, with the name passed through
			/// ResourceDictionary.EditMenuItem as argument {0}. The text for key 15146 is filled in
			/// only when detail is non-empty. For example, with detail "" both {1} and {2} come out
			/// empty, and with detail "x" {1} is the key-15146 text and {2} is "x".
			/// </summary>
			public static string RemoveOptions(string name, string detail) => string.Format(
				PartitionFactory.ToggleRegistry(38120),
				ResourceDictionary.EditMenuItem(name),
				!string.IsNullOrEmpty(detail) ? PartitionFactory.ToggleRegistry(15146) : "",
				detail);
			/// <summary>
			/// Unlike RemoveOptions, this method passes name and detail straight into the key-38120
			/// format with no empty check. An empty or null detail therefore comes out as empty
			/// text.
			/// </summary>
			public static string EnableStore(string name, string detail) => string.Format(PartitionFactory.ToggleRegistry(38139), name, detail);
		}
	}
}

using System.Collections.Generic;
using norbera.presenter;
using norbera.presenter.DataViewModels;

namespace merged
{
    /// <summary>
    /// Every option is an expression-bodied member, so each read returns a new ActivatorInvoker
    /// with new lists. Changing a returned instance never alters what later reads return.
    /// </summary>
    public static class FileConverter
    {
        /// <summary>
        /// Title 37485 is also used by OriginalConverter. Only ImageVM and VideoVM are selected.
        /// </summary>
        public static ActivatorInvoker MediaConverter => new ActivatorInvoker {
            Title = WindowSite.FormatMenuItem(37485),
            SelectedData = new List<DVMTagAttribute> { StreamAttribute.FormatMenuItem(typeof(ImageVM)), StreamAttribute.FormatMenuItem(typeof(VideoVM)) },
            DisabledPermissions = new List<DVMTagAttribute> {},
            MatchAllTypes = false,
            AdditionalOptionalPermissions = ToolboxInvoker.versionInstance | ToolboxInvoker.fontAvailable | ToolboxInvoker.idAvailable | ToolboxInvoker.versionSet
        };

        /// <summary>
        /// The caller's text goes into NonselectedText. Unlike MediaConverter, this option does not
        /// set MatchAllTypes, and it adds lineID to the common flag set.
        /// </summary>
        public static ActivatorInvoker PhotoAndContactConverter(string text) => new ActivatorInvoker {
            Title = WindowSite.FormatMenuItem(37548),
            SelectedData = new List<DVMTagAttribute> { StreamAttribute.FormatMenuItem(typeof(PhotoLibraryItemVM)), StreamAttribute.FormatMenuItem(typeof(PhotoStreamItemVM)), StreamAttribute.FormatMenuItem(typeof(Contact)) },
            DisabledPermissions = new List<DVMTagAttribute> {},
            AdditionalOptionalPermissions = ToolboxInvoker.versionInstance | ToolboxInvoker.fontAvailable | ToolboxInvoker.idAvailable | ToolboxInvoker.versionSet | ToolboxInvoker.lineID,
            NonselectedText = text
        };

        /// <summary>
        /// This shares Title 37548 with PhotoAndContactConverter but selects only Contact. Its
        /// flags keep lineID and leave out versionSet, and it sets no DisabledPermissions.
        /// </summary>
        public static ActivatorInvoker ContactConverter(string text) => new ActivatorInvoker {
            Title = WindowSite.FormatMenuItem(37548),
            SelectedData = new List<DVMTagAttribute> { StreamAttribute.FormatMenuItem(typeof(Contact)) },
            MatchAllTypes = false,
            AdditionalOptionalPermissions = ToolboxInvoker.versionInstance | ToolboxInvoker.fontAvailable | ToolboxInvoker.idAvailable | ToolboxInvoker.lineID,
            NonselectedText = text
        };

        /// <summary>
        /// SelectedData and the flags match OriginalConverter entry for entry, and only the Title
        /// differs.
        /// </summary>
        public static ActivatorInvoker StandardConverter => new ActivatorInvoker {
            Title = WindowSite.FormatMenuItem(37593),
            SelectedData = new List<DVMTagAttribute> { StreamAttribute.FormatMenuItem(typeof(ImageVM)), StreamAttribute.FormatMenuItem(typeof(Contact)), StreamAttribute.FormatMenuItem(typeof(Appointment)),
                StreamAttribute.FormatMenuItem(typeof(Sms)), StreamAttribute.FormatMenuItem(typeof(RecordingVM)), StreamAttribute.FormatMenuItem(typeof(WhatsAppMessage)), StreamAttribute.FormatMenuItem(typeof(VideoVM)), StreamAttribute.FormatMenuItem(typeof(VoicemailVM)),
                StreamAttribute.FormatMenuItem(typeof(Note)), StreamAttribute.FormatMenuItem(typeof(Call)), StreamAttribute.FormatMenuItem(typeof(Location)), StreamAttribute.FormatMenuItem(typeof(BrowserHistory)) },
            DisabledPermissions = new List<DVMTagAttribute> {},
            MatchAllTypes = false,
            AdditionalOptionalPermissions = ToolboxInvoker.versionInstance | ToolboxInvoker.fontAvailable | ToolboxInvoker.idAvailable | ToolboxInvoker.versionSet,
        };

        /// <summary>
        /// The flags leave out versionSet, unlike StandardConverter. Contact, Call, Note,
        /// Appointment and BrowserHistory are selected together with the message types.
        /// </summary>
        public static ActivatorInvoker MessageConverter => new ActivatorInvoker {
            Title = WindowSite.FormatMenuItem(37638),
            SelectedData = new List<DVMTagAttribute> { StreamAttribute.FormatMenuItem(typeof(Sms)), StreamAttribute.FormatMenuItem(typeof(WhatsAppMessage)), StreamAttribute.FormatMenuItem(typeof(SnapchatMessage)), StreamAttribute.FormatMenuItem(typeof(ViberMessage)),
                StreamAttribute.FormatMenuItem(typeof(WeChatMessage)), StreamAttribute.FormatMenuItem(typeof(KikMessage)), StreamAttribute.FormatMenuItem(typeof(LineMessage)), StreamAttribute.FormatMenuItem(typeof(HikeMessage)),
                StreamAttribute.FormatMenuItem(typeof(HikePost)), StreamAttribute.FormatMenuItem(typeof(TinderMessage)), StreamAttribute.FormatMenuItem(typeof(Contact)), StreamAttribute.FormatMenuItem(typeof(Call)),
                StreamAttribute.FormatMenuItem(typeof(VoicemailVM)), StreamAttribute.FormatMenuItem(typeof(Note)), StreamAttribute.FormatMenuItem(typeof(RecordingVM)),
                StreamAttribute.FormatMenuItem(typeof(Appointment)), StreamAttribute.FormatMenuItem(typeof(BrowserHistory)) },
            MatchAllTypes = false,
            AdditionalOptionalPermissions = ToolboxInvoker.versionInstance | ToolboxInvoker.fontAvailable | ToolboxInvoker.idAvailable,
        };

        /// <summary>
        /// This is the same selection and flags as StandardConverter, but with Title 37485, which
        /// MediaConverter also uses.
        /// </summary>
        public static ActivatorInvoker OriginalConverter => new ActivatorInvoker {
            Title = WindowSite.FormatMenuItem(37485),
            SelectedData = new List<DVMTagAttribute> { StreamAttribute.FormatMenuItem(typeof(ImageVM)), StreamAttribute.FormatMenuItem(typeof(Contact)), StreamAttribute.FormatMenuItem(typeof(Appointment)),
                StreamAttribute.FormatMenuItem(typeof(Sms)), StreamAttribute.FormatMenuItem(typeof(RecordingVM)), StreamAttribute.FormatMenuItem(typeof(WhatsAppMessage)), StreamAttribute.FormatMenuItem(typeof(VideoVM)), StreamAttribute.FormatMenuItem(typeof(VoicemailVM)),
                StreamAttribute.FormatMenuItem(typeof(Note)), StreamAttribute.FormatMenuItem(typeof(Call)), StreamAttribute.FormatMenuItem(typeof(Location)), StreamAttribute.FormatMenuItem(typeof(BrowserHistory))},
            DisabledPermissions = new List<DVMTagAttribute> {},
            MatchAllTypes = false,
            AdditionalOptionalPermissions = ToolboxInvoker.versionInstance | ToolboxInvoker.fontAvailable | ToolboxInvoker.idAvailable | ToolboxInvoker.versionSet
        };

        /// <summary>
        /// This is MessageConverter's list with ImageVM put first, and the flags are the same. The
        /// Title is 37548, shared with the contact options.
        /// </summary>
        public static ActivatorInvoker MessageWithImageConverter => new ActivatorInvoker {
            Title = WindowSite.FormatMenuItem(37548),
            SelectedData = new List<DVMTagAttribute> { StreamAttribute.FormatMenuItem(typeof(ImageVM)),
                StreamAttribute.FormatMenuItem(typeof(Sms)), StreamAttribute.FormatMenuItem(typeof(WhatsAppMessage)), StreamAttribute.FormatMenuItem(typeof(SnapchatMessage)), StreamAttribute.FormatMenuItem(typeof(ViberMessage)),
                StreamAttribute.FormatMenuItem(typeof(WeChatMessage)), StreamAttribute.FormatMenuItem(typeof(KikMessage)), StreamAttribute.FormatMenuItem(typeof(LineMessage)), StreamAttribute.FormatMenuItem(typeof(HikeMessage)),
                StreamAttribute.FormatMenuItem(typeof(HikePost)), StreamAttribute.FormatMenuItem(typeof(TinderMessage)), StreamAttribute.FormatMenuItem(typeof(Contact)), StreamAttribute.FormatMenuItem(typeof(Call)),
                StreamAttribute.FormatMenuItem(typeof(VoicemailVM)), StreamAttribute.FormatMenuItem(typeof(Note)), StreamAttribute.FormatMenuItem(typeof(RecordingVM)),
                StreamAttribute.FormatMenuItem(typeof(Appointment)), StreamAttribute.FormatMenuItem(typeof(BrowserHistory)) },
            MatchAllTypes = false,
            AdditionalOptionalPermissions = ToolboxInvoker.versionInstance | ToolboxInvoker.fontAvailable | ToolboxInvoker.idAvailable,
        };

        /// <summary>
        /// AllowByDefault and EditEnabled are set only here and in TextReportConverter. This is the
        /// only list that has both ImageVM/VideoVM and SnapchatStory.
        /// </summary>
        public static ActivatorInvoker FullReportConverter => new ActivatorInvoker {
            Title = WindowSite.FormatMenuItem(37697),
            DescriptionFormatter = (name, extra) => string.Format(WindowSite.FormatMenuItem(37797), PcitureHelper.ExtractPlugin(name), !string.IsNullOrEmpty(extra) ? WindowSite.FormatMenuItem(14688) : "", extra),
            SelectedData = new List<DVMTagAttribute> { StreamAttribute.FormatMenuItem(typeof(Contact)), StreamAttribute.FormatMenuItem(typeof(Appointment)), StreamAttribute.FormatMenuItem(typeof(Sms)), StreamAttribute.FormatMenuItem(typeof(Note)),
                StreamAttribute.FormatMenuItem(typeof(Call)), StreamAttribute.FormatMenuItem(typeof(Location)), StreamAttribute.FormatMenuItem(typeof(ImageVM)), StreamAttribute.FormatMenuItem(typeof(VideoVM)), StreamAttribute.FormatMenuItem(typeof(RecordingVM)), StreamAttribute.FormatMenuItem(typeof(VoicemailVM)), StreamAttribute.FormatMenuItem(typeof(BrowserHistory)), StreamAttribute.FormatMenuItem(typeof(WhatsAppMessage)), StreamAttribute.FormatMenuItem(typeof(SnapchatStory)), StreamAttribute.FormatMenuItem(typeof(SnapchatMessage)),
                StreamAttribute.FormatMenuItem(typeof(ViberMessage)), StreamAttribute.FormatMenuItem(typeof(KikMessage)), StreamAttribute.FormatMenuItem(typeof(WeChatMessage)),
                StreamAttribute.FormatMenuItem(typeof(LineMessage)), StreamAttribute.FormatMenuItem(typeof(HikeMessage)), StreamAttribute.FormatMenuItem(typeof(HikePost)), StreamAttribute.FormatMenuItem(typeof(TinderMessage)) },
            DisabledPermissions = new List<DVMTagAttribute> {},
            MatchAllTypes = false,
            AllowByDefault = true,
            EditEnabled = true,
            AdditionalOptionalPermissions = ToolboxInvoker.versionInstance | ToolboxInvoker.fontAvailable | ToolboxInvoker.idAvailable | ToolboxInvoker.versionSet,
        };

        /// <summary>
        /// The list drops ImageVM, VideoVM, RecordingVM and VoicemailVM from the full report's
        /// list. The flags also leave out idAvailable.
        /// </summary>
        public static ActivatorInvoker TextReportConverter => new ActivatorInvoker {
            Title = WindowSite.FormatMenuItem(37750),
            DescriptionFormatter = (name, extra) => string.Format(WindowSite.FormatMenuItem(37816), name, extra),
            SelectedData = new List<DVMTagAttribute> { StreamAttribute.FormatMenuItem(typeof(Contact)), StreamAttribute.FormatMenuItem(typeof(Appointment)), StreamAttribute.FormatMenuItem(typeof(Sms)),
                StreamAttribute.FormatMenuItem(typeof(Note)), StreamAttribute.FormatMenuItem(typeof(Call)), StreamAttribute.FormatMenuItem(typeof(BrowserHistory)), StreamAttribute.FormatMenuItem(typeof(Location)), StreamAttribute.FormatMenuItem(typeof(WhatsAppMessage)), StreamAttribute.FormatMenuItem(typeof(SnapchatStory)), StreamAttribute.FormatMenuItem(typeof(SnapchatMessage)),
                StreamAttribute.FormatMenuItem(typeof(ViberMessage)), StreamAttribute.FormatMenuItem(typeof(KikMessage)), StreamAttribute.FormatMenuItem(typeof(WeChatMessage)),
                StreamAttribute.FormatMenuItem(typeof(LineMessage)), StreamAttribute.FormatMenuItem(typeof(HikeMessage)), StreamAttribute.FormatMenuItem(typeof(HikePost)), StreamAttribute.FormatMenuItem(typeof(TinderMessage)) },
            DisabledPermissions = new List<DVMTagAttribute> {},
            MatchAllTypes = false,
            AllowByDefault = true,
            EditEnabled = true,
            AdditionalOptionalPermissions = ToolboxInvoker.versionInstance | ToolboxInvoker.fontAvailable | ToolboxInvoker.versionSet,
        };

        /// <summary>
        /// This is the shared base for the FileTypeConverters entries. It has no Title and gives
        /// empty SelectedData and DisabledPermissions lists with MatchAllTypes = true, and each
        /// caller then overrides what it needs.
        /// </summary>
        private static ActivatorInvoker BuildControl() => new ActivatorInvoker {
            SelectedData = new List<DVMTagAttribute>(),
            DisabledPermissions = new List<DVMTagAttribute>(),
            MatchAllTypes = true,
            AdditionalOptionalPermissions = ToolboxInvoker.versionInstance | ToolboxInvoker.idAvailable | ToolboxInvoker.versionSet,
        };

        /// <summary>
        /// Each access builds four new instances, so a caller can change one entry without
        /// affecting later reads. The array order is imageAndVideo, imageOnly, others, then the
        /// catch-all.
        /// </summary>
        public static ActivatorInvoker[] FileTypeConverters {
            get {
                DVMTagAttribute image   = StreamAttribute.FormatMenuItem(typeof(ImageVM));
                DVMTagAttribute file    = StreamAttribute.FormatMenuItem(typeof(FileVM));
                DVMTagAttribute plist   = StreamAttribute.FormatMenuItem(typeof(PlistVM));
                DVMTagAttribute sqlite  = StreamAttribute.FormatMenuItem(typeof(SqliteDatabaseVM));

                // The name says image and video, but the only type selected is FileVM.
                ActivatorInvoker imageAndVideo = BuildControl();
                imageAndVideo.SelectedData = new List<DVMTagAttribute> { file };
                imageAndVideo.MatchAllTypes = false;
                ActivatorInvoker imageOnly = BuildControl();
                imageOnly.SelectedData = new List<DVMTagAttribute> { image };
                imageOnly.MatchAllTypes = false;
                imageOnly.AdditionalOptionalPermissions |= ToolboxInvoker.variableHandle;
                ActivatorInvoker others = BuildControl();
                others.SelectedData = new List<DVMTagAttribute> { plist, sqlite };
                others.MatchAllTypes = false;
                // This entry keeps MatchAllTypes = true from BuildControl and has an empty
                // SelectedData, unlike the other three. Its DisabledPermissions lists exactly the
                // four types the first three entries select, so a new type added to one of those
                // entries should be added here as well.
                ActivatorInvoker notValidForEverybody = BuildControl();
                notValidForEverybody.SelectedData = new List<DVMTagAttribute>();
                // The |= adds variableHandle to the flags BuildControl set, so this entry carries
                // versionInstance, idAvailable, versionSet and variableHandle. The same applies to
                // imageOnly.
                notValidForEverybody.AdditionalOptionalPermissions |= ToolboxInvoker.variableHandle;
                notValidForEverybody.DisabledPermissions = new List<DVMTagAttribute> { image, plist, sqlite, file };

                return new ActivatorInvoker[]
                {
                    imageAndVideo, imageOnly, others, notValidForEverybody
                };
            }
        }

        /// <summary>
        /// There is no Title here. FileVM and DirectoryVM are selected, with only variableHandle as
        /// an extra flag.
        /// </summary>
        public static ActivatorInvoker RawFileConverter => new ActivatorInvoker {
            SelectedData = new List<DVMTagAttribute> { StreamAttribute.FormatMenuItem(typeof(FileVM)), StreamAttribute.FormatMenuItem(typeof(DirectoryVM)) },
            DisabledPermissions = new List<DVMTagAttribute>(),
            MatchAllTypes = false,
            AdditionalOptionalPermissions = ToolboxInvoker.variableHandle
        };

        /// <summary>
        /// This has the same selection as RawFileConverter, but the flags are versionSet,
        /// variableMap and syncObjectToken with no variableHandle.
        /// </summary>
        public static ActivatorInvoker RawFileCopyConverter => new ActivatorInvoker {
            SelectedData = new List<DVMTagAttribute> { StreamAttribute.FormatMenuItem(typeof(FileVM)), StreamAttribute.FormatMenuItem(typeof(DirectoryVM)) },
            DisabledPermissions = new List<DVMTagAttribute>(),
            MatchAllTypes = false,
            AdditionalOptionalPermissions = ToolboxInvoker.versionSet | ToolboxInvoker.variableMap | ToolboxInvoker.syncObjectToken
        };
    }

    internal sealed class XmlFileTable : ControlQueue
    {
        public XmlFileTable()
        {

        }
    }
}

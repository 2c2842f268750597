/*
 * Supplies preset WindowOptions, each pairing a title resource, a dialog-text formatter, a list of
 * view-model tags in rootAddress, a usually empty userDataLength list and a set of EmulatorTree
 * flags in queryHandle. Members declared with => build a new object and new lists on every read.
 * The two methods that take a string also return a new object per call. A caller can therefore
 * change what it receives without affecting later results. Tags come from
 * DataViewModelReflectionUtils.GetDVMTag applied to a view-model type. The private UpdateMethod
 * template is used only by TestBuilder, which takes four copies of it and adjusts each one.
 */
using System.Collections.Generic;
using norbera.presenter;
using norbera.presenter.DataViewModels;

namespace merged
{
    /// <summary>
    /// Holds no state; every member constructs its result when it is read or called, so nothing is
    /// cached between calls.
    /// </summary>
    public static class PathStream
    {
        /// <summary>
        /// Lists only the image and video tags and includes outputEnabled among its flags. It
        /// shares its title resource with DeleteBitmap and AddDomain. userDataLength is given as an
        /// explicitly empty list rather than left unassigned.
        /// </summary>
        public static WindowOptions IncreaseFile => new WindowOptions
        {
            userDataHandle = MemoryDesigner.PublishResource(38115),
            urlInitialized = DataViewModelReflectionUtils.GetDialogText,
            rootAddress = new List<DVMTagAttribute>
            {
                DataViewModelReflectionUtils.GetDVMTag(typeof(ImageVM)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(VideoVM))
            },
            userDataLength = new List<DVMTagAttribute>
            {
            },
            childOutput = false,
            queryHandle = EmulatorTree.childOutput | EmulatorTree.idHandle | EmulatorTree.managerAvailable | EmulatorTree.outputEnabled
        };

        /// <summary>
        /// Stores the caller's header text in idToken, so calls with different text give
        /// independent options. Compared with JoinCommand it also lists PhotoLibraryItemVM, adds
        /// outputEnabled to the flags and assigns an empty userDataLength. childOutput is not
        /// assigned here.
        /// </summary>
        public static WindowOptions PublishResource(string headerText)
        {
            return new WindowOptions
            {
                userDataHandle = MemoryDesigner.PublishResource(38178),
                urlInitialized = DataViewModelReflectionUtils.GetDialogText,
                rootAddress = new List<DVMTagAttribute>
                {
                    DataViewModelReflectionUtils.GetDVMTag(typeof(PhotoLibraryItemVM)),
                    DataViewModelReflectionUtils.GetDVMTag(typeof(Contact))
                },
                userDataLength = new List<DVMTagAttribute>
                {
                },
                queryHandle = EmulatorTree.childOutput | EmulatorTree.idHandle | EmulatorTree.managerAvailable | EmulatorTree.outputEnabled | EmulatorTree.parentReason,
                idToken = headerText
            };
        }

        /// <summary>
        /// Narrower form of PublishResource under the same title resource. Only Contact is listed,
        /// outputEnabled is absent from the flags, childOutput is set to false, and userDataLength
        /// is not assigned.
        /// </summary>
        public static WindowOptions JoinCommand(string headerText)
        {
            return new WindowOptions
            {
                userDataHandle = MemoryDesigner.PublishResource(38178),
                urlInitialized = DataViewModelReflectionUtils.GetDialogText,
                rootAddress = new List<DVMTagAttribute>
                {
                    DataViewModelReflectionUtils.GetDVMTag(typeof(Contact))
                },
                childOutput = false,
                queryHandle = EmulatorTree.childOutput | EmulatorTree.idHandle | EmulatorTree.managerAvailable | EmulatorTree.parentReason,
                idToken = headerText
            };
        }

        /// <summary>
        /// Lists twelve tags, from ImageVM through BrowserHistory. The tag list, its order, the
        /// flags and childOutput are identical to DeleteBitmap; only the title resource differs.
        /// </summary>
        public static WindowOptions DisposeOutline => new WindowOptions
        {
            userDataHandle = MemoryDesigner.PublishResource(38223),
            urlInitialized = DataViewModelReflectionUtils.GetDialogText,
            rootAddress = new List<DVMTagAttribute>
            {
                DataViewModelReflectionUtils.GetDVMTag(typeof(ImageVM)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(Contact)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(Appointment)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(Sms)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(RecordingVM)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(WhatsAppMessage)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(VideoVM)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(VoicemailVM)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(Note)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(Call)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(Location)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(BrowserHistory))
            },
            userDataLength = new List<DVMTagAttribute>
            {
            },
            childOutput = false,
            queryHandle = EmulatorTree.childOutput | EmulatorTree.idHandle | EmulatorTree.managerAvailable | EmulatorTree.outputEnabled
        };

        /// <summary>
        /// Lists sixteen tags, starting with Sms and the chat-app message types. The flags leave
        /// out outputEnabled, and userDataLength is not assigned. UncheckEditor repeats this list
        /// with ImageVM in front, under a different title resource.
        /// </summary>
        public static WindowOptions QuoteBookmark => new WindowOptions
        {
            userDataHandle = MemoryDesigner.PublishResource(38268),
            urlInitialized = DataViewModelReflectionUtils.GetDialogText,
            rootAddress = new List<DVMTagAttribute>
            {
                DataViewModelReflectionUtils.GetDVMTag(typeof(Sms)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(WhatsAppMessage)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(SnapchatMessage)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(ViberMessage)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(WeChatMessage)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(KikMessage)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(LineMessage)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(HikeMessage)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(TinderMessage)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(Contact)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(Call)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(VoicemailVM)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(Note)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(RecordingVM)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(Appointment)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(BrowserHistory))
            },
            childOutput = false,
            queryHandle = EmulatorTree.childOutput | EmulatorTree.idHandle | EmulatorTree.managerAvailable
        };

        /// <summary>
        /// Same twelve tags and the same flags as DisposeOutline, but it uses the title resource
        /// shared with IncreaseFile and AddDomain.
        /// </summary>
        public static WindowOptions DeleteBitmap => new WindowOptions
        {
            userDataHandle = MemoryDesigner.PublishResource(38115),
            urlInitialized = DataViewModelReflectionUtils.GetDialogText,
            rootAddress = new List<DVMTagAttribute>
            {
                DataViewModelReflectionUtils.GetDVMTag(typeof(ImageVM)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(Contact)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(Appointment)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(Sms)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(RecordingVM)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(WhatsAppMessage)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(VideoVM)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(VoicemailVM)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(Note)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(Call)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(Location)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(BrowserHistory))
            },
            userDataLength = new List<DVMTagAttribute>
            {
            },
            childOutput = false,
            queryHandle = EmulatorTree.childOutput | EmulatorTree.idHandle | EmulatorTree.managerAvailable | EmulatorTree.outputEnabled
        };

        /// <summary>
        /// Restricts the list to the image, recording and video tags, under the same title resource
        /// and flags as IncreaseFile.
        /// </summary>
        public static WindowOptions AddDomain => new WindowOptions
        {
            userDataHandle = MemoryDesigner.PublishResource(38115),
            urlInitialized = DataViewModelReflectionUtils.GetDialogText,
            rootAddress = new List<DVMTagAttribute>
            {
                DataViewModelReflectionUtils.GetDVMTag(typeof(ImageVM)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(RecordingVM)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(VideoVM))
            },
            userDataLength = new List<DVMTagAttribute>()
            {
            },
            childOutput = false,
            queryHandle = EmulatorTree.childOutput | EmulatorTree.idHandle | EmulatorTree.managerAvailable | EmulatorTree.outputEnabled
        };

        /// <summary>
        /// Seventeen tags: ImageVM followed by exactly the sixteen from QuoteBookmark, in the same
        /// order and with the same flags. The title resource is the one PublishResource and
        /// JoinCommand use.
        /// </summary>
        public static WindowOptions UncheckEditor => new WindowOptions
        {
            userDataHandle = MemoryDesigner.PublishResource(38178),
            urlInitialized = DataViewModelReflectionUtils.GetDialogText,
            rootAddress = new List<DVMTagAttribute>
            {
                DataViewModelReflectionUtils.GetDVMTag(typeof(ImageVM)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(Sms)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(WhatsAppMessage)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(SnapchatMessage)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(ViberMessage)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(WeChatMessage)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(KikMessage)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(LineMessage)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(HikeMessage)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(TinderMessage)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(Contact)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(Call)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(VoicemailVM)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(Note)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(RecordingVM)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(Appointment)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(BrowserHistory))
            },
            childOutput = false,
            queryHandle = EmulatorTree.childOutput | EmulatorTree.idHandle | EmulatorTree.managerAvailable
        };

        /// <summary>
        /// Replaces the shared formatter with a lambda that fills a format resource with three
        /// arguments: the type name converted by AssemblyConverter.GenerateComponent, a separator
        /// resource, and detail. The separator is passed only when detail is non-empty, so a null
        /// or empty detail gives an empty second argument. string.Format prints a null detail as
        /// nothing. This option also sets the idHandle and managerAvailable fields to true,
        /// alongside the flags of the same names, and lists twenty tags.
        /// </summary>
        public static WindowOptions LoadActivity => new WindowOptions
        {
            userDataHandle = MemoryDesigner.PublishResource(38327),
            urlInitialized = (typeName, detail) => string.Format(
                MemoryDesigner.PublishResource(38427),
                AssemblyConverter.GenerateComponent(typeName),
                !string.IsNullOrEmpty(detail) ? MemoryDesigner.PublishResource(16629) : "",
                detail),
            rootAddress = new List<DVMTagAttribute>
            {
                DataViewModelReflectionUtils.GetDVMTag(typeof(Contact)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(Appointment)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(Sms)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(Note)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(Call)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(Location)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(ImageVM)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(VideoVM)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(RecordingVM)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(VoicemailVM)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(BrowserHistory)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(WhatsAppMessage)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(SnapchatStory)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(SnapchatMessage)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(ViberMessage)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(KikMessage)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(WeChatMessage)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(LineMessage)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(HikeMessage)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(TinderMessage))
            },
            userDataLength = new List<DVMTagAttribute>(),
            childOutput = false,
            idHandle = true,
            managerAvailable = true,
            queryHandle = EmulatorTree.childOutput | EmulatorTree.idHandle | EmulatorTree.managerAvailable | EmulatorTree.outputEnabled
        };

        /// <summary>
        /// Formats typeName and detail directly into its own format resource, with no name
        /// conversion and no separator step as in LoadActivity. Its tag list is LoadActivity's
        /// without ImageVM, VideoVM, RecordingVM and VoicemailVM. Its flags leave out
        /// managerAvailable, while the managerAvailable field is still set to true.
        /// </summary>
        public static WindowOptions UncheckQueue => new WindowOptions
        {
            userDataHandle = MemoryDesigner.PublishResource(38380),
            urlInitialized = (typeName, detail) => string.Format(MemoryDesigner.PublishResource(38446), typeName, detail),
            rootAddress = new List<DVMTagAttribute>
            {
                DataViewModelReflectionUtils.GetDVMTag(typeof(Contact)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(Appointment)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(Sms)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(Note)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(Call)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(BrowserHistory)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(Location)),
                
                DataViewModelReflectionUtils.GetDVMTag(typeof(WhatsAppMessage)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(SnapchatStory)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(SnapchatMessage)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(ViberMessage)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(KikMessage)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(WeChatMessage)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(LineMessage)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(HikeMessage)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(TinderMessage)),
            },
            userDataLength = new List<DVMTagAttribute>(),
            childOutput = false,
            idHandle = true,
            managerAvailable = true,
            queryHandle = EmulatorTree.childOutput | EmulatorTree.idHandle | EmulatorTree.outputEnabled
        };

        /// <summary>
        /// Template for TestBuilder. No title resource is assigned, both tag lists start empty,
        /// childOutput is true and the flags omit idHandle. Each call returns a separate instance,
        /// which lets TestBuilder change one copy without touching the others.
        /// </summary>
        private static WindowOptions UpdateMethod()
        {
            return new WindowOptions
            {
                urlInitialized = DataViewModelReflectionUtils.GetDialogText,
                rootAddress = new List<DVMTagAttribute>(),
                userDataLength = new List<DVMTagAttribute>(),
                childOutput = true,
                queryHandle = EmulatorTree.childOutput | EmulatorTree.managerAvailable | EmulatorTree.outputEnabled
            };
        }

        /// <summary>
        /// Builds a four-element array on every read. The four tags are looked up once per read,
        /// and the same tag objects are placed in more than one option's list.
        /// </summary>
        public static WindowOptions[] TestBuilder
        {
            get
            {
                var imageVm = DataViewModelReflectionUtils.GetDVMTag(typeof(ImageVM));
                var fileVm = DataViewModelReflectionUtils.GetDVMTag(typeof(FileVM));
                var plistVm = DataViewModelReflectionUtils.GetDVMTag(typeof(PlistVM));
                var sqliteVm = DataViewModelReflectionUtils.GetDVMTag(typeof(SqliteDatabaseVM));

                // File-only option: childOutput is switched off and the template flags are kept
                // unchanged.
                var testOption1 = UpdateMethod();
                testOption1.rootAddress = new List<DVMTagAttribute> { fileVm };
                testOption1.childOutput = false;
                // Image-only option. |= adds urlInitialized to the template flags while keeping
                // the three already set.
                var testOption2 = UpdateMethod();
                testOption2.rootAddress = new List<DVMTagAttribute> { imageVm };
                testOption2.childOutput = false;
                testOption2.queryHandle |= EmulatorTree.urlInitialized;
                // Property-list and SQLite database tags together, with the template flags
                // unchanged.
                var testOption3 = UpdateMethod();
                testOption3.rootAddress = new List<DVMTagAttribute> { plistVm, sqliteVm };
                testOption3.childOutput = false;
                // Keeps the template's childOutput of true and an empty root list, but places all
                // four tags in userDataLength and adds urlInitialized.
                var testOption4 = UpdateMethod();
                testOption4.rootAddress = new List<DVMTagAttribute> ();
                testOption4.queryHandle |= EmulatorTree.urlInitialized;
                testOption4.userDataLength = new List<DVMTagAttribute> { imageVm, plistVm, sqliteVm, fileVm };

                return new[]
                {
                    testOption1,
                    testOption2,
                    testOption3,
                    testOption4
                };
            }
        }

        /// <summary>
        /// File and directory tags with urlInitialized as the only flag and no title resource
        /// assigned.
        /// </summary>
        public static WindowOptions DisposePackage => new WindowOptions
        {
            urlInitialized = DataViewModelReflectionUtils.GetDialogText,
            rootAddress = new List<DVMTagAttribute>()
            {
                DataViewModelReflectionUtils.GetDVMTag(typeof(FileVM)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(DirectoryVM))
            },
            userDataLength = new List<DVMTagAttribute>(),
            childOutput = false,
            queryHandle = EmulatorTree.urlInitialized
        };

        /// <summary>
        /// Same tags as DisposePackage, but a different flag set: outputEnabled, rootAddress and
        /// userDataLength, without urlInitialized.
        /// </summary>
        public static WindowOptions NavigateDisk => new WindowOptions
        {
            urlInitialized = DataViewModelReflectionUtils.GetDialogText,
            rootAddress = new List<DVMTagAttribute>()
            {
                DataViewModelReflectionUtils.GetDVMTag(typeof(FileVM)),
                DataViewModelReflectionUtils.GetDVMTag(typeof(DirectoryVM))
            },
            userDataLength = new List<DVMTagAttribute>(),
            childOutput = false,
            queryHandle = EmulatorTree.outputEnabled | EmulatorTree.rootAddress | EmulatorTree.userDataLength
        };
    }
}

/*
 * Turns JSON records into the program's data view models. The static constructor fills four
 * registries in order: an alias-to-type list (childOutput), a contact-linking rule (idHandle), a
 * table of platform icon resources keyed by text (managerAvailable), and one builder per type tag
 * (outputEnabled). ViewMenu looks up the builder for a tag and maps each record lazily. It then
 * links records to contacts and, for Sms, hands contacts to each record. Builders read fields
 * through the JToken helpers (UpdateMethod, ExitGroup, ReplacePartition and the typed wrappers),
 * which return defaults instead of throwing and report each distinct problem once through
 * UncheckEditor. Attachments, images and thumbnails are opened through the getFile callback, much
 * of it on demand.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Linq;
using System.Threading;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using norbera.presenter;
using norbera.presenter.DataViewModels;
using norbera.presenter.Data;

using System.Globalization;
using Newtonsoft.Json.Linq;

namespace merged
{
/// <summary>
/// Static holder of the registries and builders; the static constructor fills every static field
/// below before any member of the class is first used.
/// </summary>
public static class AspectEventArgs
{

	/// <summary>
	/// Downloads one image at most once per instance and falls back to the supplied bytes when the
	/// download throws; AddDomain is the member handed to a WindowStack for the app icon.
	/// </summary>
	private sealed class DialogOptions
	{

		private string url;

		private byte[] defaultImageBytes;

		private Task<byte[]> getImageBytesTask;

		private System.Net.WebClient webClient = new System.Net.WebClient();

		private object lockObj = new object();

		public DialogOptions(string url, byte[] defaultImageBytes)
		{
			this.url = url;
			this.defaultImageBytes = defaultImageBytes;
		}

		public byte[] AddDomain()
		{
			// The lock makes concurrent first callers share one task instead of starting several
			// downloads; waiting on Result happens outside the lock, so later callers are not held
			// while the download runs.
			lock (lockObj)
			{
				if (getImageBytesTask == null)
				{
					getImageBytesTask = System.Threading.Tasks.Task.Factory.StartNew<byte[]>(new Func<byte[]>(LoadImageBytes));
				}
			}

			// Blocks the calling thread until the download or the fallback finishes; after that
			// every call returns the same array.
			return getImageBytesTask.Result;
		}

		private byte[] LoadImageBytes()
		{
			try
			{
				// Any exception here yields defaultImageBytes, so the task returns bytes instead
				// of faulting when the download fails.
				return webClient.DownloadData(url);
			}
			catch
			{
				return defaultImageBytes;
			}
		}
	}

	/// <summary>
	/// Signature of every per-type builder: the JSON record, the callback that resolves a path to a
	/// file object, and the option flags.
	/// </summary>
	public delegate DataViewModel BuilderSite(JObject json, BuilderLayout getFile, DirectoryFactory options);

	/// <summary>
	/// Texts already reported by UncheckEditor; the set is also the lock object for that method.
	/// </summary>
	private static HashSet<string> urlInitialized = new HashSet<string>();

	/// <summary>
	/// Applied to JSON paths in CloseComponent before they go into a report.
	/// </summary>
	private static Regex userDataHandle =
		new Regex(MemoryDesigner.PublishResource(120610));

	/// <summary>
	/// Alias-to-type registry; the linking rule's tag list is computed from it, so it must be
	/// filled first.
	/// </summary>
	public static SymbolDesigner childOutput;

	/// <summary>
	/// Linking rules that ViewMenu applies after each record is built.
	/// </summary>
	public static List<OutlineConverter> idHandle;

	/// <summary>
	/// Built-in icon resources for AppData, looked up by lower-cased id.
	/// </summary>
	private static Dictionary<string, WindowStack> managerAvailable;

	/// <summary>
	/// Builder for each type tag; ViewMenu indexes it directly, so a tag without an entry throws
	/// KeyNotFoundException there.
	/// </summary>
	public static Dictionary<DVMTagAttribute, BuilderSite> outputEnabled;

	/// <summary>
	/// Order matters here: the alias list is completed before the linking rule is built, because
	/// that rule enumerates the list at once through ToArray.
	/// </summary>
	static AspectEventArgs()
	{
		var childOutputeratorDictionary = new SymbolDesigner();
		// Each call appends an alias/type pair; duplicates are kept, and the indexers of
		// SymbolDesigner return the first match.
		childOutputeratorDictionary.IncreaseFile(MemoryDesigner.PublishResource(120625), typeof(LineMessage));
		childOutputeratorDictionary.IncreaseFile(MemoryDesigner.PublishResource(120652), typeof(KikMessage));
		childOutputeratorDictionary.IncreaseFile(MemoryDesigner.PublishResource(120677), typeof(Appointment));
		childOutputeratorDictionary.IncreaseFile(MemoryDesigner.PublishResource(120720), typeof(Call));
		childOutputeratorDictionary.IncreaseFile(MemoryDesigner.PublishResource(27022), typeof(Contact));
		childOutputeratorDictionary.IncreaseFile(MemoryDesigner.PublishResource(120745), typeof(HikeMessage));
		childOutputeratorDictionary.IncreaseFile(MemoryDesigner.PublishResource(120772), typeof(HikePost));
		childOutputeratorDictionary.IncreaseFile(MemoryDesigner.PublishResource(27114), typeof(Note));
		childOutputeratorDictionary.IncreaseFile(MemoryDesigner.PublishResource(16555), typeof(ImageVM));
		childOutputeratorDictionary.IncreaseFile(MemoryDesigner.PublishResource(120793), typeof(CameraRollPhotoVM));
		childOutputeratorDictionary.IncreaseFile(MemoryDesigner.PublishResource(27082), typeof(VideoVM));
		childOutputeratorDictionary.IncreaseFile(MemoryDesigner.PublishResource(68007), typeof(Sms));
		childOutputeratorDictionary.IncreaseFile(MemoryDesigner.PublishResource(120834), typeof(SnapchatMessage));
		childOutputeratorDictionary.IncreaseFile(MemoryDesigner.PublishResource(120869), typeof(ViberMessage));
		childOutputeratorDictionary.IncreaseFile(MemoryDesigner.PublishResource(120898), typeof(WeChatMessage));
		childOutputeratorDictionary.IncreaseFile(MemoryDesigner.PublishResource(120929), typeof(WhatsAppMessage));
		childOutputeratorDictionary.IncreaseFile(MemoryDesigner.PublishResource(73866), typeof(Location));
		childOutputeratorDictionary.IncreaseFile(MemoryDesigner.PublishResource(120964), typeof(AppData));
		childOutputeratorDictionary.IncreaseFile(MemoryDesigner.PublishResource(120993), typeof(WatchData));
		childOutputeratorDictionary.IncreaseFile(MemoryDesigner.PublishResource(27095), typeof(VoicemailVM));
		childOutputeratorDictionary.IncreaseFile(MemoryDesigner.PublishResource(121008), typeof(RecordingVM));
		childOutputeratorDictionary.IncreaseFile(MemoryDesigner.PublishResource(27229), typeof(TinderMessage));
		childOutputeratorDictionary.IncreaseFile(MemoryDesigner.PublishResource(121029), typeof(BrowserHistory));

		childOutput = childOutputeratorDictionary;

		// One rule: each registered type implementing IconTree gets the Contact whose phone or
		// email key matches a key made from its Actor; RebuildBuilder produces the contact keys,
		// and the last lambda stores the match.
		idHandle = new List<OutlineConverter>()
		{
			new OutlineConverter()
			{
				// Evaluated here with ToArray, so a type added to childOutput after this point
				// would not be linked.
				urlInitialized = childOutput
					.Select(t => t.Item2)
					.Where(t => typeof(IconTree).IsAssignableFrom(t))
					.Select(t => ActionLoader.JoinCommand(t))
					.ToArray(),

				userDataHandle = ActionLoader.JoinCommand(typeof(Contact)),

				childOutput = e =>
				{
					// Records that are not IconTree pass null to DisposeFile, whose first key is
					// then null; ViewMenu skips null keys.
					return DisposeFile(e is IconTree ? (e as IconTree).Actor : null);
				},

				idHandle = RebuildBuilder,

				managerAvailable = (e1, e2) => (e1 as IconTree).contact = e2 as Contact
			}
		};

		// Each value wraps a lambda, so the platform resource is read only when the icon is
		// needed, not while this table is built. AppData looks keys up with ToLower, so only
		// lower-case keys can match.
		managerAvailable = new Dictionary<string, WindowStack>
		{
			{ MemoryDesigner.PublishResource(27581), new WindowStack(() => DeviceToken.aku.platform.resources.QuoteBookmark) },
			{ MemoryDesigner.PublishResource(121068), new WindowStack(() => DeviceToken.aku.platform.resources.DeleteBitmap) },
			{ MemoryDesigner.PublishResource(27835), new WindowStack(() => DeviceToken.aku.platform.resources.AddDomain) },
			{ MemoryDesigner.PublishResource(121109), new WindowStack(() => DeviceToken.aku.platform.resources.UncheckEditor) },
			{ MemoryDesigner.PublishResource(27382), new WindowStack(() => DeviceToken.aku.platform.resources.LoadActivity) },
			{ MemoryDesigner.PublishResource(121174), new WindowStack(() => DeviceToken.aku.platform.resources.UncheckQueue) },
			{ MemoryDesigner.PublishResource(27255), new WindowStack(() => DeviceToken.aku.platform.resources.UpdateMethod) },
			{ MemoryDesigner.PublishResource(121225), new WindowStack(() => DeviceToken.aku.platform.resources.TestBuilder) },
			{ MemoryDesigner.PublishResource(121260), new WindowStack(() => DeviceToken.aku.platform.resources.DisposePackage) },
			{ MemoryDesigner.PublishResource(121293), new WindowStack(() => DeviceToken.aku.platform.resources.NavigateDisk) },
			{ MemoryDesigner.PublishResource(121322), new WindowStack(() => DeviceToken.aku.platform.resources.FreeDevice) },
			{ MemoryDesigner.PublishResource(121357), new WindowStack(() => DeviceToken.aku.platform.resources.FreeBitmap) },
			{ MemoryDesigner.PublishResource(121400), new WindowStack(() => DeviceToken.aku.platform.resources.AttachClient) },
			{ MemoryDesigner.PublishResource(121441), new WindowStack(() => DeviceToken.aku.platform.resources.CloneToolbox) },
			{ MemoryDesigner.PublishResource(27497), new WindowStack(() => DeviceToken.aku.platform.resources.UpdateFunction) },
			{ MemoryDesigner.PublishResource(121476), new WindowStack(() => DeviceToken.aku.platform.resources.JoinSelection) },
			{ MemoryDesigner.PublishResource(121519), new WindowStack(() => DeviceToken.aku.platform.resources.CloseConfig) },
			{ MemoryDesigner.PublishResource(121556), new WindowStack(() => DeviceToken.aku.platform.resources.SelectFile) },
			{ MemoryDesigner.PublishResource(121597), new WindowStack(() => DeviceToken.aku.platform.resources.SearchToolbar) },
			{ MemoryDesigner.PublishResource(27288), new WindowStack(() => DeviceToken.aku.platform.resources.CloseEditor) },
			{ MemoryDesigner.PublishResource(27538), new WindowStack(() => DeviceToken.aku.platform.resources.UncheckSelection) },
			{ MemoryDesigner.PublishResource(121640), new WindowStack(() => DeviceToken.aku.platform.resources.JoinWindow) },
			{ MemoryDesigner.PublishResource(121671), new WindowStack(() => DeviceToken.aku.platform.resources.ReplacePartition) },
			{ MemoryDesigner.PublishResource(27464), new WindowStack(() => DeviceToken.aku.platform.resources.OpenPlugin) },
		};

		// Each entry maps a type tag to a lambda that reads one record. Strings read through
		// ExitGroup or JoinWindow give an empty string when missing, except where JoinWindow gets
		// null as its default. Dates read through FreeBitmap give DateTime.MinValue when missing.
		outputEnabled = new Dictionary<DVMTagAttribute, BuilderSite>
		{
			{ ActionLoader.JoinCommand(typeof(FileVM)), (json, getFile, options) => new FileVM(
				TextFileScope.IncreaseFile(getFile(ExitGroup(json, MemoryDesigner.PublishResource(21894))))
			) },

			{ ActionLoader.JoinCommand(typeof(DirectoryVM)), (json, getFile, options) => new DirectoryVM(
				getFile(ExitGroup(json, MemoryDesigner.PublishResource(121710)))
			) },

			{ ActionLoader.JoinCommand(typeof(RestrictionsPinVM)), (json, getFile, options) => new RestrictionsPinVM()
			{
				Pin = JoinWindow(UpdateMethod(json, MemoryDesigner.PublishResource(59115))),

				Error = JoinWindow(UpdateMethod(json, MemoryDesigner.PublishResource(1496)))
			} },

			{ ActionLoader.JoinCommand(typeof(TinderMessage)), (json, getFile, options) => new TinderMessage()
			{
				Message = JoinWindow(UpdateMethod(json, MemoryDesigner.PublishResource(121729))),

				Actor = JoinWindow(UpdateMethod(json, MemoryDesigner.PublishResource(121738))),

				IsFromMe = TestBuilder(UpdateMethod(json, MemoryDesigner.PublishResource(121751))),

				Date = FreeBitmap(UpdateMethod(json, MemoryDesigner.PublishResource(121766))),

				Group = JoinWindow(UpdateMethod(json, MemoryDesigner.PublishResource(121775)), null),

				deleted = TestBuilder(UpdateMethod(json, MemoryDesigner.PublishResource(1681))),

				Attachments = ListForm(CloseEditor(UpdateMethod(json, MemoryDesigner.PublishResource(121786))), getFile, options)
			} },

			{ ActionLoader.JoinCommand(typeof(HikePost)), (json, getFile, options) => new HikePost()
			{
				Message = JoinWindow(UpdateMethod(json, MemoryDesigner.PublishResource(121729))),

				Actor = JoinWindow(UpdateMethod(json, MemoryDesigner.PublishResource(121738))),

				IsFromMe = TestBuilder(UpdateMethod(json, MemoryDesigner.PublishResource(121751))),

				Date = FreeBitmap(UpdateMethod(json, MemoryDesigner.PublishResource(121766))),

				Group = JoinWindow(UpdateMethod(json, MemoryDesigner.PublishResource(121775)), null),

				deleted = TestBuilder(UpdateMethod(json, MemoryDesigner.PublishResource(1681))),

				Attachments = ListForm(CloseEditor(UpdateMethod(json, MemoryDesigner.PublishResource(121786))), getFile, options)
			} },

			{ ActionLoader.JoinCommand(typeof(VoicemailVM)), (json, getFile, options) =>
			{
				// getFile may return null here; the check below then leaves recording null instead
				// of wrapping it.
				var recording = getFile(ExitGroup(json, MemoryDesigner.PublishResource(21894)));

				return new VoicemailVM()
				{
					id = JoinSelection(UpdateMethod(json, MemoryDesigner.PublishResource(121809))),

					date = CloneToolbox(UpdateMethod(json, MemoryDesigner.PublishResource(121766))),

					recording = recording == null ? null : new SoundVM(TextFileScope.IncreaseFile(recording)),

					sender = ExitGroup(json, MemoryDesigner.PublishResource(121820)),

					callback = ExitGroup(json, MemoryDesigner.PublishResource(121833)),

					duration = JoinSelection(UpdateMethod(json, MemoryDesigner.PublishResource(121858))),

					expiresOn = CloneToolbox(UpdateMethod(json, MemoryDesigner.PublishResource(121875))),

					trashedOn = CloneToolbox(UpdateMethod(json, MemoryDesigner.PublishResource(121896))),

					flags = JoinSelection(UpdateMethod(json, MemoryDesigner.PublishResource(121921))),

				};
			} },

			{ ActionLoader.JoinCommand(typeof(RecordingVM)), (json, getFile, options) =>
			{
				// The file and a nullable date from the record go straight to the constructor.
				return new RecordingVM(
						TextFileScope.IncreaseFile(getFile(ExitGroup(json, MemoryDesigner.PublishResource(21894)))),
						CloneToolbox(UpdateMethod(json, MemoryDesigner.PublishResource(121932))));
			} },

			{ ActionLoader.JoinCommand(typeof(AppData)), (json, getFile, options) =>
			{
				// ExitGroup never returns null (a missing key or a JSON null both give an empty
				// string), so the split below runs whenever the record has no app name.
				string contactName = ExitGroup(json, MemoryDesigner.PublishResource(121959));
				string sellerName = JoinWindow(UpdateMethod(json, MemoryDesigner.PublishResource(121976)), null);
				string softwareFeature = JoinWindow(UpdateMethod(json, MemoryDesigner.PublishResource(12365)), null);
				if (softwareFeature == null && contactName != null)
				{
					// Example: an id of 'com.vendor.app' splits into three parts, and Skip(2)
					// keeps 'app', which becomes the name. With exactly two parts Skip(2) keeps
					// nothing and String.Join returns an empty string. With a single part the name
					// stays null.
					string[] parts = contactName.Split('.');
					if (parts.Count() >= 2)
					{
						softwareFeature = String.Join(MemoryDesigner.PublishResource(2564), parts.Skip(2));
					}
				}

				// Rating and Rating_votes read two keys of the same nested object; FreeDevice and
				// CloseConfig fall back to 0 when either level is missing.
				var appData = new AppData()
				{
					Id = contactName,

					AppName = softwareFeature,

					SellerUrl = ExitGroup(json, MemoryDesigner.PublishResource(121989)),

					StoreUrl = ExitGroup(json, MemoryDesigner.PublishResource(122010)),

					Genre = ExitGroup(json, MemoryDesigner.PublishResource(122029)),

					Rating = FreeDevice(UpdateMethod(
						UpdateMethod(json, MemoryDesigner.PublishResource(122040)), MemoryDesigner.PublishResource(122063)), 0.0F),

					Rating_votes = CloseConfig(UpdateMethod(
						UpdateMethod(json, MemoryDesigner.PublishResource(122040)), MemoryDesigner.PublishResource(122078)), 0),

					Description = ExitGroup(json, MemoryDesigner.PublishResource(122089)),

					Version = ExitGroup(json, MemoryDesigner.PublishResource(122112)),

					SellerName = sellerName,

					ReleaseDate = FreeBitmap(UpdateMethod(json, MemoryDesigner.PublishResource(122127)), DateTime.MinValue),

					ReleaseNotes = ExitGroup(json, MemoryDesigner.PublishResource(122152)),

					ContentAdvisoryRating = ExitGroup(json, MemoryDesigner.PublishResource(122179)),

					MinIosVersion = ExitGroup(json, MemoryDesigner.PublishResource(122210)),

					FormattedPrice = ExitGroup(json, MemoryDesigner.PublishResource(122247)),

					FileSize = UpdateFunction(UpdateMethod(json, MemoryDesigner.PublishResource(122258))),

					Related = UncheckSelection(UpdateMethod(json, MemoryDesigner.PublishResource(122291))).ToArray(),

					RelatedFiles = UncheckSelection(UpdateMethod(json, MemoryDesigner.PublishResource(122326))).ToArray(),

					RelatedFeeds = UncheckSelection(UpdateMethod(json, MemoryDesigner.PublishResource(122359))).ToArray(),
				};

				// Icon precedence: first a URL from MethodStack.DeleteBitmap, then the built-in
				// table by lower-cased id, then a download from a URL field in the record, with a
				// platform default image as fallback.
				string appIconUrl = norbera.MethodStack.DeleteBitmap(appData.Id);
				if (appIconUrl != null)
				{
					appData.AppIcon = new LineQueue(appIconUrl);
				}
				else
				{
					WindowStack wsrc;
					if (managerAvailable.TryGetValue(appData.Id.ToLower(), out wsrc))
					{
						appData.AppIcon = new LineQueue(wsrc);
					}
					else
					{
						// AddDomain is handed over without being called; DialogOptions makes
						// repeated calls share one download.
						appData.AppIcon = new LineQueue(new WindowStack(new DialogOptions(
							ExitGroup(json, MemoryDesigner.PublishResource(122386)), DeviceToken.aku.platform.resources.DisableGroup).AddDomain));
					}
				}

				return appData;
			} },

			{ ActionLoader.JoinCommand(typeof(WatchData)), (json, getFile, options) =>
			{
				// RegistryContext binds getFile, so WatchData can resolve related file keys later
				// through FileResolver.
				var imageResolver = new RegistryContext();
				imageResolver.urlInitialized = getFile;

				var watchData =  new WatchData(){
					Name = ExitGroup(json, MemoryDesigner.PublishResource(12365)),
					FolderGUID = ExitGroup(json, MemoryDesigner.PublishResource(122409)),
					SystemVersion = ExitGroup(json, MemoryDesigner.PublishResource(122430)),
					Serial = ExitGroup(json, MemoryDesigner.PublishResource(122459)),
					Paired = FreeBitmap(UpdateMethod(json,MemoryDesigner.PublishResource(122472))),
					Color = ExitGroup(json,MemoryDesigner.PublishResource(122485)),
					IMEI = ExitGroup(json, MemoryDesigner.PublishResource(122496)),
					SEID = ExitGroup(json,MemoryDesigner.PublishResource(122505)),
					UDID = ExitGroup(json,MemoryDesigner.PublishResource(10783)),

					Id = ExitGroup(json, MemoryDesigner.PublishResource(122409)),
					deleted = false,
					Related = new string[0],
					RelatedFiles = UncheckSelection(UpdateMethod(json, MemoryDesigner.PublishResource(122326))).ToArray(),
					RelatedFeeds = new string[0],
					RelatedData = UncheckSelection(UpdateMethod(json, MemoryDesigner.PublishResource(122514))).ToArray(),
					FileResolver = imageResolver.PublishResource,
				};
				return watchData;
			} },

			{ ActionLoader.JoinCommand(typeof(VideoVM)), (json, getFile, options) =>
			{
				return new VideoVM(
					TextFileScope.IncreaseFile(getFile(ExitGroup(json, MemoryDesigner.PublishResource(21894)))))
				{
					// albums is read as a list of strings; a missing or childless key gives an
					// empty array.
					albums = UncheckSelection(UpdateMethod(json, MemoryDesigner.PublishResource(120065))).ToArray()
				};
			} },

			{ ActionLoader.JoinCommand(typeof(ImageVM)), RebuildPath },

			{ ActionLoader.JoinCommand(typeof(CameraRollPhotoVM)), BuildActivator },

			{ ActionLoader.JoinCommand(typeof(Call)), (json, getFile, options) =>
			{
				// A missing duration reads as 0 seconds and gives TimeSpan.Zero; 90.5 would give
				// one minute and 30.5 seconds.
				var duration = DisposePackage(UpdateMethod(json, MemoryDesigner.PublishResource(121858)));

				// The last two constructor flags are the negations of two boolean fields, and each
				// field reads false when missing, so a missing field passes true.
				return new Call(
					ExitGroup(json, MemoryDesigner.PublishResource(122539)),
					FreeBitmap(UpdateMethod(json, MemoryDesigner.PublishResource(121766))),
					TimeSpan.FromSeconds(duration),
					!TestBuilder(UpdateMethod(json, MemoryDesigner.PublishResource(121751))),
					!TestBuilder(UpdateMethod(json, MemoryDesigner.PublishResource(122554))))
				{
					Location = ExitGroup(json, MemoryDesigner.PublishResource(1696)),

					BandwidthUsage = AssemblyConverter.JoinSelection(NavigateDisk(UpdateMethod(json, MemoryDesigner.PublishResource(122571))))
				};
			} },

			{ ActionLoader.JoinCommand(typeof(Appointment)), (json, getFile, options) =>
			{
				// location and recurrence are nested objects. When one is missing, UpdateMethod
				// returns null for it, and every read from it then returns its default.
				var location = UpdateMethod(json, MemoryDesigner.PublishResource(1696));
				var recurrence = UpdateMethod(json, MemoryDesigner.PublishResource(122602));

				var summary = ExitGroup(json, MemoryDesigner.PublishResource(122089));
				var name = ExitGroup(json, MemoryDesigner.PublishResource(27039));
				var addr1 = ExitGroup(json, MemoryDesigner.PublishResource(122623));
				var addr2 = ExitGroup(json, MemoryDesigner.PublishResource(122652));

				// Missing coordinates become 0 through ?? 0 before the decimal cast.
				var appLocation = new Location(
					default(DateTime?),
					(decimal)(NavigateDisk(UpdateMethod(location, MemoryDesigner.PublishResource(120108))) ?? 0),
					(decimal)(NavigateDisk(UpdateMethod(location, MemoryDesigner.PublishResource(120091))) ?? 0),
					ExitGroup(location, MemoryDesigner.PublishResource(122675)), ExitGroup(location, MemoryDesigner.PublishResource(122539)),
					MemoryDesigner.PublishResource(122686));

				var location1 = ExitGroup(json, MemoryDesigner.PublishResource(122709));
				var start = FreeBitmap(UpdateMethod(json, MemoryDesigner.PublishResource(122724)));
				var end = FreeBitmap(UpdateMethod(json, MemoryDesigner.PublishResource(122745)));

				var appStatus = ExitGroup(json, MemoryDesigner.PublishResource(122762));
				var appAllDay = TestBuilder(UpdateMethod(json, MemoryDesigner.PublishResource(122793))) ? 1 : 0;

				// The integer is cast to Frequency without range checks, so a missing value gives
				// the Frequency value 0.
				var appRecurrence = (Frequency)SelectFile(UpdateMethod(recurrence, MemoryDesigner.PublishResource(122808)));
				var appInterval = 0;
				var appDuration = SelectFile(UpdateMethod(recurrence, MemoryDesigner.PublishResource(122821)));
				var appRecurrenceEnd = FreeBitmap(UpdateMethod(recurrence, MemoryDesigner.PublishResource(122838)));
				var appWeekStart = new List<DateTime>();

				var notes = ExitGroup(json, MemoryDesigner.PublishResource(122869));
				var appPrivate = false;

				var appAlarms = UncheckSelection(UpdateMethod(json, MemoryDesigner.PublishResource(122904))).ToList();

				// The program's Appointment keeps the notes as its description, the location text,
				// the times and the recurrence; it has no organiser, address, status, privacy or
				// alarms, and no time zone or id comes with the record.
				return new Appointment(
					notes, location1, summary, start, end, "", appAllDay,
					appRecurrence, appDuration, appInterval, appRecurrenceEnd, appWeekStart, null, false);
			} },

			{ ActionLoader.JoinCommand(typeof(Location)), (json, getFile, options) => DisableGroup((JObject)json) },

			{ ActionLoader.JoinCommand(typeof(Contact)), (json, getFile, options) =>
			{
				var contact = new Contact()
				{
					Nickname = ExitGroup(json, MemoryDesigner.PublishResource(122923)),
					Birthday = CloneToolbox(UpdateMethod(json, MemoryDesigner.PublishResource(122940))),
					Company = ExitGroup(json, MemoryDesigner.PublishResource(122957)),
					Department = ExitGroup(json, MemoryDesigner.PublishResource(122982)),
					Forename = ExitGroup(json, MemoryDesigner.PublishResource(123003)),
					JobTitle = ExitGroup(json, MemoryDesigner.PublishResource(123024)),
					Middlename = ExitGroup(json, MemoryDesigner.PublishResource(123043)),
					Note = ExitGroup(json, MemoryDesigner.PublishResource(123066)),
					Suffix = ExitGroup(json, MemoryDesigner.PublishResource(123075)),
					Surname = ExitGroup(json, MemoryDesigner.PublishResource(123088)),
					Title = ExitGroup(json, MemoryDesigner.PublishResource(123107))
				};

				// One list in the record holds entries of several kinds. Each query here scans
				// that same list and keeps the entries whose kind field equals one fixed text, so
				// an entry of any other kind lands in no list. The list must be present:
				// UpdateMethod returns null for a missing key, and Where then throws.
				contact.Urls = UpdateMethod(json, MemoryDesigner.PublishResource(123120))
					.Where(t => ExitGroup(t, MemoryDesigner.PublishResource(6851)) == MemoryDesigner.PublishResource(123135))
					.Select<JToken, DirectoryContext>(t =>
						new DirectoryContext(ExitGroup(t, MemoryDesigner.PublishResource(12365)), ExitGroup(t, MemoryDesigner.PublishResource(71260)))
					)
					.ToList();

				contact.Emails = UpdateMethod(json, MemoryDesigner.PublishResource(123120))
					.Where(t => ExitGroup(t, MemoryDesigner.PublishResource(6851)) == MemoryDesigner.PublishResource(123142))
					.Select<JToken, TreeNodeInfo>(t =>
						new TreeNodeInfo(ExitGroup(t, MemoryDesigner.PublishResource(12365)), ExitGroup(t, MemoryDesigner.PublishResource(71260)))
					)
					.ToList();

				contact.Telephones = UpdateMethod(json, MemoryDesigner.PublishResource(123120))
					.Where(t => ExitGroup(t, MemoryDesigner.PublishResource(6851)) == MemoryDesigner.PublishResource(123153))
					.Select<JToken, ProjectScope>(t =>
						new ProjectScope(ExitGroup(t, MemoryDesigner.PublishResource(12365)), ExitGroup(t, MemoryDesigner.PublishResource(71260)))
					)
					.ToList();

				contact.Tags = UpdateMethod(json, MemoryDesigner.PublishResource(123120))
					.Where(t => ExitGroup(t, MemoryDesigner.PublishResource(6851)) == MemoryDesigner.PublishResource(123164))
					.Select<JToken, XmlFileHelper>(t =>
						new XmlFileHelper(ExitGroup(t, MemoryDesigner.PublishResource(12365)), ExitGroup(t, MemoryDesigner.PublishResource(71260)))
					)
					.ToList();

				// Categories keep only the value field of each entry.
				contact.Categories = UpdateMethod(json, MemoryDesigner.PublishResource(123120))
					.Where(t => ExitGroup(t, MemoryDesigner.PublishResource(6851)) == MemoryDesigner.PublishResource(123171))
					.Select<JToken, string>(t => ExitGroup(t, MemoryDesigner.PublishResource(71260)))
					.ToArray();

				// Each address copies eight fields of its entry, each an empty string when
				// missing.
				contact.Addresses = UpdateMethod(json, MemoryDesigner.PublishResource(123120))
					.Where(t => ExitGroup(t, MemoryDesigner.PublishResource(6851)) == MemoryDesigner.PublishResource(123188))
					.Select<JToken, ConnectionSettings>(t =>
						new ConnectionSettings() {
							urlInitialized = ExitGroup(t, MemoryDesigner.PublishResource(12365)),
							idHandle = ExitGroup(t, MemoryDesigner.PublishResource(123203)),
							managerAvailable = ExitGroup(t, MemoryDesigner.PublishResource(123212)),
							outputEnabled = ExitGroup(t, MemoryDesigner.PublishResource(123227)),
							childOutput = ExitGroup(t, MemoryDesigner.PublishResource(123250)),
							userDataLength = ExitGroup(t, MemoryDesigner.PublishResource(76000)),
							userDataHandle = ExitGroup(t, MemoryDesigner.PublishResource(123261)),
							rootAddress = ExitGroup(t, MemoryDesigner.PublishResource(46986)),
						}
					)
					.ToList();

				contact.Social = UpdateMethod(json, MemoryDesigner.PublishResource(123120))
					.Where(t => ExitGroup(t, MemoryDesigner.PublishResource(6851)) == MemoryDesigner.PublishResource(123274))
					.Select<JToken, DirectoryLayout>(t =>
						new DirectoryLayout(ExitGroup(t, MemoryDesigner.PublishResource(12365)), ExitGroup(t, MemoryDesigner.PublishResource(71260)))
					)
					.ToList();

				// The image is read only when GetImage is invoked, so this closure keeps json and
				// getFile alive until then.
				contact.GetImage = () => CloneOutline(UpdateMethod(json, MemoryDesigner.PublishResource(123572)), getFile);

				return contact;
			} },

			{ ActionLoader.JoinCommand(typeof(Note)), (json, getFile, options) =>
			{
				// For an unlocked note this text is the body; for a locked note it is the path
				// prefix of the body files.
				string baseUrl = JoinWindow(UpdateMethod(json, MemoryDesigner.PublishResource(123066)));
				// Unlocked notes return the same body for any key.
				Func<string, string> update = k => baseUrl;

				bool isLocked = SearchToolbar(UpdateMethod(json, MemoryDesigner.PublishResource(123287)));
				if (isLocked)
				{
					// Locked notes map each key k to the file at baseUrl, a separator and k,
					// opened through getFile at call time, not now.
					update = k => UncheckQueue(TextFileScope.IncreaseFile(getFile(baseUrl + MemoryDesigner.PublishResource(7865) + k)), MemoryDesigner.PublishResource(123583));
				}

				string folder = JoinWindow(UpdateMethod(json, MemoryDesigner.PublishResource(1554)));
				// A missing or empty folder falls back to a fixed default, which also sets
				// NoteType.
				string noteType = String.IsNullOrEmpty(folder) ? MemoryDesigner.PublishResource(123300) : folder;

				return new Note()
				{
					Locked = isLocked,
					LockedBody = update,
					OpenBody = isLocked ? MemoryDesigner.PublishResource(123317) : baseUrl,

					Title = JoinWindow(UpdateMethod(json, MemoryDesigner.PublishResource(122675))),
					Summary = JoinWindow(UpdateMethod(json, MemoryDesigner.PublishResource(122709))),
					Attachments = ListForm(CloseEditor(UpdateMethod(json, MemoryDesigner.PublishResource(121786))), getFile, options),
					deleted = SearchToolbar(UpdateMethod(json, MemoryDesigner.PublishResource(1681))),
					Modified = FreeBitmap(UpdateMethod(json, MemoryDesigner.PublishResource(121932))),
					TopFolder = noteType,
					SubFolder = JoinWindow(UpdateMethod(json, MemoryDesigner.PublishResource(123330))),
					NoteType = AssemblyConverter.CloneToolbox(noteType),
				};
			} },

			{ ActionLoader.JoinCommand(typeof(Sms)), (json, getFile, options) =>
			{
				ReferenceEventArgs threadInfo = null;

				JToken alltimateJObj;
				// TryGetValue leaves alltimateJObj null when the key is missing, and ThreadInfo
				// then stays null.
				json.TryGetValue(MemoryDesigner.PublishResource(123351), out alltimateJObj);
				if (alltimateJObj != null)
				{
					threadInfo = alltimateJObj.ToObject<ReferenceEventArgs>();
				}

				var sms = new Sms()
				{
					Message = JoinWindow(UpdateMethod(json, MemoryDesigner.PublishResource(121729))),

					Actor = JoinWindow(UpdateMethod(json, MemoryDesigner.PublishResource(121738))),

					IsFromMe = TestBuilder(UpdateMethod(json, MemoryDesigner.PublishResource(121751))),

					Date = FreeBitmap(UpdateMethod(json, MemoryDesigner.PublishResource(121766))),

					Group = JoinWindow(UpdateMethod(json, MemoryDesigner.PublishResource(121775))),

					ConversationId = JoinWindow(UpdateMethod(json, MemoryDesigner.PublishResource(123374)), null),

					queryHandle = UncheckSelection(UpdateMethod(json, MemoryDesigner.PublishResource(123405))).ToArray(),

					deleted = TestBuilder(UpdateMethod(json, MemoryDesigner.PublishResource(1681))),

					Attachments = ListForm(CloseEditor(UpdateMethod(json, MemoryDesigner.PublishResource(121786))), getFile, options),

					iMessage = JoinWindow(UpdateMethod(json, MemoryDesigner.PublishResource(6851))).Equals(MemoryDesigner.PublishResource(123432)),

					ThreadInfo = threadInfo
				};

				// ListForm never returns null, so the loop is always valid. The first
				// DeviceService attachment with text replaces the body with a fixed prefix plus
				// that text; the break ignores any later ones.
				foreach (OptionsTable currentParent in sms.Attachments)
				{
					var deviceService = currentParent as DeviceService;
					if (deviceService != null && deviceService.outputEnabled != null)
					{
						sms.Message = MemoryDesigner.PublishResource(123449) + deviceService.outputEnabled;
						break;
					}
				}

				return sms;
			} },

			{ ActionLoader.JoinCommand(typeof(LineMessage)), (json, getFile, options) => new LineMessage()
			{
				Message = JoinWindow(UpdateMethod(json, MemoryDesigner.PublishResource(121729))),

				Actor = JoinWindow(UpdateMethod(json, MemoryDesigner.PublishResource(121738))),

				IsFromMe = TestBuilder(UpdateMethod(json, MemoryDesigner.PublishResource(121751))),

				Date = FreeBitmap(UpdateMethod(json, MemoryDesigner.PublishResource(121766))),

				Group = JoinWindow(UpdateMethod(json, MemoryDesigner.PublishResource(121775)), null),

				Id = JoinWindow(UpdateMethod(json, MemoryDesigner.PublishResource(21741))),

				Attachments = ListForm(CloseEditor(UpdateMethod(json, MemoryDesigner.PublishResource(121786))), getFile, options)
			} },

			{ ActionLoader.JoinCommand(typeof(KikMessage)), (json, getFile, options) => new KikMessage()
			{
				Message = JoinWindow(UpdateMethod(json, MemoryDesigner.PublishResource(121729))),

				Actor = JoinWindow(UpdateMethod(json, MemoryDesigner.PublishResource(121738))),

				IsFromMe = TestBuilder(UpdateMethod(json, MemoryDesigner.PublishResource(121751))),

				Date = FreeBitmap(UpdateMethod(json, MemoryDesigner.PublishResource(121766))),

				Group = JoinWindow(UpdateMethod(json, MemoryDesigner.PublishResource(121775)), null),

				Attachments = ListForm(CloseEditor(UpdateMethod(json, MemoryDesigner.PublishResource(121786))), getFile, options),

				Id = JoinWindow(UpdateMethod(json, MemoryDesigner.PublishResource(21741)))
			} },

			{ ActionLoader.JoinCommand(typeof(ViberMessage)), (json, getFile, options) => new ViberMessage()
			{
				Message = JoinWindow(UpdateMethod(json, MemoryDesigner.PublishResource(121729))),

				Actor = JoinWindow(UpdateMethod(json, MemoryDesigner.PublishResource(121738))),

				IsFromMe = TestBuilder(UpdateMethod(json, MemoryDesigner.PublishResource(121751))),

				Date = FreeBitmap(UpdateMethod(json, MemoryDesigner.PublishResource(121766))),

				Group = JoinWindow(UpdateMethod(json, MemoryDesigner.PublishResource(121775)), null),

				Attachments = ListForm(CloseEditor(UpdateMethod(json, MemoryDesigner.PublishResource(121786))), getFile, options)
			} },

			{ ActionLoader.JoinCommand(typeof(HikeMessage)), (json, getFile, options) => new HikeMessage()
			{
				Message = JoinWindow(UpdateMethod(json, MemoryDesigner.PublishResource(121729))),

				Actor = JoinWindow(UpdateMethod(json, MemoryDesigner.PublishResource(121738))),

				IsFromMe = TestBuilder(UpdateMethod(json, MemoryDesigner.PublishResource(121751))),

				Date = FreeBitmap(UpdateMethod(json, MemoryDesigner.PublishResource(121766))),

				Group = JoinWindow(UpdateMethod(json, MemoryDesigner.PublishResource(121775)), null),

				Attachments = ListForm(CloseEditor(UpdateMethod(json, MemoryDesigner.PublishResource(121786))), getFile, options)
			} },

			{ ActionLoader.JoinCommand(typeof(WhatsAppMessage)), (json, getFile, options) => new WhatsAppMessage()
			{
				Message = JoinWindow(UpdateMethod(json, MemoryDesigner.PublishResource(121729))),

				Actor = JoinWindow(UpdateMethod(json, MemoryDesigner.PublishResource(123480))),

				IsFromMe = TestBuilder(UpdateMethod(json, MemoryDesigner.PublishResource(121751))),

				Date = FreeBitmap(UpdateMethod(json, MemoryDesigner.PublishResource(121766))),

				Group = JoinWindow(UpdateMethod(json, MemoryDesigner.PublishResource(121775)), null),

				Attachments = ListForm(CloseEditor(UpdateMethod(json, MemoryDesigner.PublishResource(121786))), getFile, options),

				ChatId = "",
				State = "",
				Id = ""
			} },

			{ ActionLoader.JoinCommand(typeof(WeChatMessage)), (json, getFile, options) => new WeChatMessage()
			{
				Message = JoinWindow(UpdateMethod(json, MemoryDesigner.PublishResource(121729))),

				Actor = JoinWindow(UpdateMethod(json, MemoryDesigner.PublishResource(121738))),

				IsFromMe = TestBuilder(UpdateMethod(json, MemoryDesigner.PublishResource(121751))),

				Date = FreeBitmap(UpdateMethod(json, MemoryDesigner.PublishResource(121766))),

				Group = JoinWindow(UpdateMethod(json, MemoryDesigner.PublishResource(121775)), null),

				Attachments = ListForm(CloseEditor(UpdateMethod(json, MemoryDesigner.PublishResource(121786))), getFile, options)
			} },

			{ ActionLoader.JoinCommand(typeof(SnapchatMessage)), (json, getFile, options) => new SnapchatMessage()
			{
				Message = JoinWindow(UpdateMethod(json, MemoryDesigner.PublishResource(121729))),

				Actor = JoinWindow(UpdateMethod(json, MemoryDesigner.PublishResource(121738))),

				IsFromMe = TestBuilder(UpdateMethod(json, MemoryDesigner.PublishResource(121751))),

				Date = FreeBitmap(UpdateMethod(json, MemoryDesigner.PublishResource(121766))),

				Group = JoinWindow(UpdateMethod(json, MemoryDesigner.PublishResource(121775)), null),

				Attachments = ListForm(CloseEditor(UpdateMethod(json, MemoryDesigner.PublishResource(121786))), getFile, options)
			} },

			{ ActionLoader.JoinCommand(typeof(BrowserHistory)), (json, getFile, options) => new BrowserHistory(
				FreeBitmap(UpdateMethod(json, MemoryDesigner.PublishResource(123503))),
				new DirectoryContext(JoinWindow(UpdateMethod(json, MemoryDesigner.PublishResource(122675))), JoinWindow(UpdateMethod(json, MemoryDesigner.PublishResource(7879)))))
			},
		};
	}

	/// <summary>
	/// Reports each text at most once per process. The first time a text is seen, it goes to
	/// DialogQueue.FormatMenuItem and is remembered; later identical texts are dropped. The lock
	/// serialises callers on several threads.
	/// </summary>
	public static void UncheckEditor(String e)
	{
		lock (urlInitialized)
		{
			if (!urlInitialized.Contains(e))
			{
				DialogQueue.FormatMenuItem(e, DialogQueue.MenuItemList.versionInstance, null);
				var sgp = urlInitialized.Add(e);
			}
		}
	}

	/// <summary>
	/// Reads the whole file synchronously, turns it into text with
	/// AssemblyConverter.UncheckSelection and parses it as a JSON object; a failure at either step
	/// returns null instead of throwing.
	/// </summary>
	private static JObject LoadActivity(this IconService lss, String u)
	{
		String data = null;
		try
		{
			// Waiting on Result blocks until the read finishes; a failed read surfaces as an
			// exception, which is caught below.
			var result = lss.OpenServer(CancellationToken.None).Result;
			data = AssemblyConverter.UncheckSelection(result);
		}
		catch (Exception e)
		{
			return null;
		}

		JObject root;
		try
		{
			root = JObject.Parse(data);
		}
		catch (Exception e)
		{
			return null;
		}

		return root;
	}

	/// <summary>
	/// Same read as LoadActivity, but returns the raw text, or null on failure.
	/// </summary>
	private static String UncheckQueue(this IconService lss, String u)
	{
		String data = null;

		try
		{
			var result = lss.OpenServer(CancellationToken.None).Result;
			data = AssemblyConverter.UncheckSelection(result);
		}
		catch (Exception e)
		{
			return null;
		}

		return data;
	}

	/// <summary>
	/// Returns val[key], or null in four cases: val is null; val has no child values (a plain value
	/// or an empty container); indexing throws (for example a string key on an array); or the key
	/// is absent. With err set, an absent key is reported through UncheckEditor with the key and
	/// the cleaned path.
	/// </summary>
	public static JToken UpdateMethod(this JToken val, String key, Boolean err = false)
	{
		JToken result = null;

		if (val == null || !val.HasValues)
		{
			return null;
		}

		try
		{
			result = val[key];
		}
		catch
		{
			result = null;
		}

		if (result == null)
		{
			if (err)
			{
				UncheckEditor(MemoryDesigner.PublishResource(119656) + key + MemoryDesigner.PublishResource(119693) + CloseComponent(val));
			}

			return null;
		}

		return result;
	}

	/// <summary>
	/// The typed readers below all delegate to ReplacePartition: a null token gives the default dv,
	/// and a token that cannot be converted is reported and also gives dv. The text argument only
	/// labels the report.
	/// </summary>
	private static Boolean TestBuilder(this JToken token, Boolean dv = false) { return token.ReplacePartition(dv, MemoryDesigner.PublishResource(119734)); }

	private static double DisposePackage(this JToken token, double dv = 0) { return token.ReplacePartition(dv, MemoryDesigner.PublishResource(119743)); }

	private static Double? NavigateDisk(this JToken token, Double? dv = default) { return token.ReplacePartition(dv, MemoryDesigner.PublishResource(119756)); }

	private static float? FreeDevice(this JToken token, float? dv = default) { return token.ReplacePartition(dv, MemoryDesigner.PublishResource(119771)); }

	/// <summary>
	/// A missing date becomes DateTime.MinValue; the overload two lines down lets the caller choose
	/// another default.
	/// </summary>
	private static DateTime FreeBitmap(this JToken token) { return token.ReplacePartition(DateTime.MinValue, MemoryDesigner.PublishResource(119784)); }

	private static TimeSpan AttachClient(this JToken token) { return token.ReplacePartition(TimeSpan.MinValue, MemoryDesigner.PublishResource(119801)); }

	private static DateTime FreeBitmap(this JToken token, DateTime dv) { return token.ReplacePartition(dv, MemoryDesigner.PublishResource(119784)); }

	/// <summary>
	/// Nullable reader: a missing token gives null unless a default is passed.
	/// </summary>
	private static DateTime? CloneToolbox(this JToken token, DateTime? dv = default) { return token.ReplacePartition(dv, MemoryDesigner.PublishResource(119818)); }

	private static Int64? UpdateFunction(this JToken token, Int64? dv = default) { return token.ReplacePartition(dv, MemoryDesigner.PublishResource(119837)); }

	private static long JoinSelection(this JToken token, long dv = 0L) { return token.ReplacePartition(dv, MemoryDesigner.PublishResource(119848)); }

	private static Int32? CloseConfig(this JToken token, Int32? dv = default) { return token.ReplacePartition(dv, MemoryDesigner.PublishResource(119857)); }

	private static int SelectFile(this JToken token, int dv = 0) { return token.ReplacePartition(dv, MemoryDesigner.PublishResource(119866)); }

	private static Boolean SearchToolbar(this JToken token, Boolean dv = false) { return token.ReplacePartition(dv, MemoryDesigner.PublishResource(119734)); }

	/// <summary>
	/// A missing token gives a fresh empty JArray, so callers can enumerate without a null check.
	/// </summary>
	public static JArray CloseEditor(this JToken token) { return token.CloseEditor(new JArray()); }

	public static JArray CloseEditor(this JToken token, JArray dv) { return token.ReplacePartition(dv, MemoryDesigner.PublishResource(119873)); }

	/// <summary>
	/// Gives an empty sequence when the token is missing or has no children.
	/// </summary>
	private static IEnumerable<String> UncheckSelection(this JToken token) { return token.GenerateComponent<string>(MemoryDesigner.PublishResource(119884) ); }

	/// <summary>
	/// Defaults to an empty string; callers pass null as the default where they need to tell a
	/// missing field apart.
	/// </summary>
	private static String JoinWindow(this JToken token, String dv = "") { return token.ReplacePartition(dv, MemoryDesigner.PublishResource(119911) ); }

	/// <summary>
	/// Converts with Value&lt;A&gt;(). Example: the JSON text "12" read as int gives 12, while
	/// "abc" fails, is reported (once per distinct message) with the label and the path, and gives
	/// dv.
	/// </summary>
	private static A ReplacePartition<A>(this JToken token, A dv, String key)
	{
		if (token != null)
		{
			try
			{
				return token.Value<A>();
			}
			catch
			{
				UncheckEditor(MemoryDesigner.PublishResource(119924) + key + MemoryDesigner.PublishResource(119693) + CloseComponent(token));
			}
		}

		return dv;
	}

	/// <summary>
	/// Reads key only when token is a JObject that holds it; every other case returns dv without a
	/// report.
	/// </summary>
	private static A OpenPlugin<A>(this JToken token, String key, A dv, String err)
	{
		JObject jobjToken = token as JObject;
		if (jobjToken != null)
		{
			JToken result = null;
			if (jobjToken.TryGetValue(key, out result))
			{
				return result.ReplacePartition(dv, err);
			}
		}

		return dv;
	}

	/// <summary>
	/// Sequence form of ReplacePartition: Values&lt;A&gt;() is returned when the token has
	/// children; an exception thrown by that call is reported, and an empty array is returned.
	/// </summary>
	private static IEnumerable<A> GenerateComponent<A>(this JToken token, String key)
	{
		if (token != null && token.HasValues)
		{
			try
			{
				return token.Values<A>();
			}
			catch
			{
				UncheckEditor(MemoryDesigner.PublishResource(119924) + key + MemoryDesigner.PublishResource(119693) + CloseComponent(token));
			}
		}

		return new A[0];
	}

	/// <summary>
	/// Builds the location text for reports: the token's JSON path with matches of userDataHandle
	/// replaced, or a fixed text for a null token.
	/// </summary>
	private static String CloseComponent(this JToken token)
	{
		return token == null ? MemoryDesigner.PublishResource(119948) : userDataHandle.Replace(token.Path, MemoryDesigner.PublishResource(119943));
	}

	/// <summary>
	/// Reads key as a string and never returns null: a missing key, a JSON null or a failed
	/// conversion all give an empty string.
	/// </summary>
	private static String ExitGroup(this JToken token, String key)
	{
		var value = token.UpdateMethod(key).ReplacePartition("", MemoryDesigner.PublishResource(119911) );
		if (value == null)
		{
			value = "";
		}

		return value;
	}

	/// <summary>
	/// Builds a lazy pipeline: no record is converted until the result is enumerated, and each
	/// enumeration runs the builders again. Cancellation is checked before each record, so a
	/// cancelled token throws during enumeration, not from this call.
	/// </summary>
	public static IEnumerable<DataViewModel> ViewMenu(
		this Dictionary<DVMTagAttribute, BuilderSite> transform, IEnumerable<JObject> itemData, DVMTagAttribute dataTag,
		BuilderLayout getFile, Func<DVMTagAttribute, Boolean, CancellationToken, IEnumerable<DataViewModel>> dataContainerCreator, DirectoryFactory options, CancellationToken token)
	{
		// Throws KeyNotFoundException when dataTag has no builder.
		var requiredTransform = transform[dataTag];
		IEnumerable<DataViewModel> transformations = itemData
			.Select(i =>
			{
				token.ThrowIfCancellationRequested();
				return requiredTransform(i, getFile, options);
			});

		// Each rule whose tag list contains dataTag wraps the pipeline in one more Select, so
		// several rules would apply one after another to each record.
		foreach (OutlineConverter currentTransformAlias in idHandle.Where(k => k.urlInitialized.Contains(dataTag)))
		{
			// Shared by every record of this rule: the lookup is built on the first record and
			// reused, also across later enumerations of the result.
			Dictionary<Object, DataViewModel> itemsForIteration = null;
			transformations = transformations
				.Select(vm =>
				{
					if (itemsForIteration == null)
					{
						itemsForIteration = new Dictionary<Object, DataViewModel>();
						// Loads all items of the rule's source tag without cancellation and maps
						// each key from idHandle to its item; a key seen twice keeps the last
						// item, and null keys are skipped.
						foreach (var currentSourceContainer in dataContainerCreator(currentTransformAlias.userDataHandle, false, CancellationToken.None))
						{
							foreach (var currentItem in currentTransformAlias.idHandle(currentSourceContainer))
							{
								if (currentItem == null)
								{
									continue;
								}

								itemsForIteration[currentItem] = currentSourceContainer;
							}
						}
					}

					// Keys are tried in the order childOutput yields them, and the first key found
					// links the record and ends the search, so a record is linked to at most one
					// item.
					var getters = currentTransformAlias.childOutput(vm);

					foreach (var getter in getters ?? new Object[0])
					{
						if (getter == null)
						{
							continue;
						}

						DataViewModel outputData;
						if (itemsForIteration.TryGetValue(getter, out outputData))
						{
							currentTransformAlias.managerAvailable(vm, outputData);
							break;
						}
					}

					return vm;
				});
		}

		// For Sms records, contacts are handed to each record that is a ToolboxLoader.
		if (dataTag == ActionLoader.JoinCommand(typeof(Sms)))
		{
			// Runs now, while the pipeline is built, not when records are enumerated.
			ToolboxLoader.ReplacePartition();
			// Lazy; entries that are not Contact become null through the as cast.
			var tenTableHandle = dataContainerCreator(ActionLoader.JoinCommand(typeof(Contact)), false, CancellationToken.None)
				.Select(e => e as Contact);

			transformations = transformations
				.Select(vm =>
				{
					if (vm is ToolboxLoader)
					{
						((ToolboxLoader)vm).OpenPlugin(tenTableHandle);
					}
					return vm;
				});
		}

		return transformations;
	}

	/// <summary>
	/// Makes the match keys for one value: the value itself; then AssemblyConverter.DeployImage of
	/// it when that result is longer than 4 characters; then the result's last 10 characters when
	/// it has at least 10. Example: a 12-character result yields three keys, the last being
	/// characters 3 to 12. A result of exactly 10 characters is yielded twice.
	/// </summary>
	public static IEnumerable<String> DisposeFile(String data)
	{
		yield return data;

		var part = AssemblyConverter.DeployImage(data);
		if (part != null && part.Length > 4)
		{
			yield return part;

			if (part.Length >= 10)
			{
				yield return part.Substring(part.Length - 10, 10);
			}
		}
	}

	/// <summary>
	/// Contact-side keys: each telephone value longer than 4 characters, expanded through
	/// DisposeFile, followed by each email value longer than 4 characters, as is. A record that is
	/// not a Contact gives no keys.
	/// </summary>
	public static IEnumerable<Object> RebuildBuilder(DataViewModel vm)
	{
		var contact = vm as Contact;
		if (contact == null)
		{
			return Enumerable.Empty<Object>();
		}

		var results = contact.Telephones
			.Where(t => t.userDataHandle.Length > 4)
			.SelectMany(t => DisposeFile(t.userDataHandle));

		var secondPartOfResults = contact.Emails
			.Where(t => t.userDataHandle.Length > 4)
			.Select(t => t.userDataHandle);

		return results.Concat(secondPartOfResults);
	}

	/// <summary>
	/// Builds a separate builder map for photo-stream and photo-library items, bound to ct. The
	/// Contact entry forwards to the main table, which the static constructor has filled before
	/// this method can run.
	/// </summary>
	public static Dictionary<DVMTagAttribute, BuilderSite> DeployProcess(ProjectConverter ct)
	{
		Dictionary<DVMTagAttribute, BuilderSite> map = new Dictionary<DVMTagAttribute, BuilderSite>();

		map.Add(ActionLoader.JoinCommand(typeof(PhotoStreamItemVM)), (json, getFile, options) =>
		{
			// Picks the entry with the largest value in the ordering field. First throws on an
			// empty list, and a missing list makes the query throw, so each record needs at least
			// one entry.
			var latest = json.UpdateMethod(MemoryDesigner.PublishResource(16374))
				.OrderByDescending(j => j[MemoryDesigner.PublishResource(21746)])
				.First();

			return new PhotoStreamItemVM(TextFileScope.IncreaseFile(getFile(ExitGroup(latest, MemoryDesigner.PublishResource(21741)))));
		});
		map.Add(ActionLoader.JoinCommand(typeof(PhotoLibraryItemVM)), (json, getFile, options) =>
		{
			// Either file may be absent: DeleteBuilder returns null when no entry of that kind
			// exists, and the matching view model then stays null.
			var imgJson = json.DeleteBuilder(MemoryDesigner.PublishResource(7868));
			var videoJson = json.DeleteBuilder(MemoryDesigner.PublishResource(72030));

			var image = imgJson == null
				? null
				: new ImageVM(TextFileScope.IncreaseFile(getFile(imgJson)));
			var video = videoJson == null
				? null
				: new VideoVM(TextFileScope.IncreaseFile(getFile(videoJson)));

			// Every item built from this map receives the same ct.
			var data = new PhotoLibraryItemVM(ct);
			data.image = image;
			data.video = video;

			return data;
		});
		map.Add(ActionLoader.JoinCommand(typeof(Contact)), (json, getFile, options) => outputEnabled[ActionLoader.JoinCommand(typeof(Contact))](json, getFile, options));
		return map;
	}

	/// <summary>
	/// Among the entries whose kind field equals type, returns the path text of the one with the
	/// largest ordering value, or null when none match.
	/// </summary>
	private static string DeleteBuilder(this JObject json, string type)
	{
		return json.UpdateMethod(MemoryDesigner.PublishResource(16374) )
			.Where(j => j[MemoryDesigner.PublishResource(123524) ].ToString() == type)
			.OrderByDescending(j => j[MemoryDesigner.PublishResource(21746) ])
			.Select(j => j[MemoryDesigner.PublishResource(21741) ].ToString())
			.FirstOrDefault();
	}

	/// <summary>
	/// BuildActivator and RebuildPath differ only in the view model type their selector creates.
	/// </summary>
	private static CameraRollPhotoVM BuildActivator(JObject json, BuilderLayout imageLoad, DirectoryFactory options)
	{
		Func<IconService, CameraRollPhotoVM> selector = l => new CameraRollPhotoVM(l);

		return ToggleActivator(json, imageLoad, options, selector);
	}

	private static ImageVM RebuildPath(JObject json, BuilderLayout imageLoad, DirectoryFactory options)
	{
		Func<IconService, ImageVM> selector = l => new ImageVM(l);

		return ToggleActivator(json, imageLoad, options, selector);
	}

	/// <summary>
	/// Sets up a ConditionTable for one image record and wires the result's albums, exif and
	/// thumbnail members to its methods, so those reads happen on demand. When the childOutput
	/// option flag is not set, the main file is a VectorEditor that opens a derived file through
	/// fileInfo.UncheckEditor. With the flag set, the original file is used, and names resolve to
	/// files under the record's base path.
	/// </summary>
	private static A ToggleActivator<A>(JObject json, BuilderLayout imageLoad,
		DirectoryFactory options, Func<IconService, A> selector) where A : ImageVM
	{
		var fileInfo = new ConditionTable<A>();
		fileInfo.urlInitialized = imageLoad;
		// Both caches start null, so the first request reads them.
		fileInfo.managerAvailable = null;
		fileInfo.outputEnabled = null;
		// Opens the record's main file now; its metadata is copied below.
		fileInfo.childOutput = TextFileScope.IncreaseFile(fileInfo.urlInitialized(ExitGroup(json, MemoryDesigner.PublishResource(21894))));

		fileInfo.childOutput.itemPath = ExitGroup(json, MemoryDesigner.PublishResource(119957));
		fileInfo.childOutput.domain = ExitGroup(json, MemoryDesigner.PublishResource(119976));
		fileInfo.userDataHandle = ExitGroup(json, MemoryDesigner.PublishResource(119999));

		A result;

		if (!options.HasFlag(DirectoryFactory.childOutput))
		{
			var vectorInfo = new VectorInfo<A>();
			// VectorInfo returns the same loader result for every key, so albums and exif both
			// read the derived file.
			vectorInfo.urlInitialized = fileInfo.UncheckEditor;
			fileInfo.idHandle = vectorInfo.PublishResource;
			// The loader is read as is: the wrapper another version put around it (ActionDesigner
			// with a kind text; here ActionDesigner is the ECG view's presenter) is not in this tree.
			result = selector(new VectorEditor(new SelectionSerializer(vectorInfo.urlInitialized), fileInfo.childOutput.Attributes)
			{
				itemPath = fileInfo.childOutput.itemPath,
				name = fileInfo.childOutput.name,
				domain = fileInfo.childOutput.domain,
				Size = fileInfo.childOutput.Size,
				Mode = fileInfo.childOutput.Mode,
				lastModified = fileInfo.childOutput.lastModified,
				ManifestHash = fileInfo.childOutput.ManifestHash
			});
		}
		else
		{
			result = selector(fileInfo.childOutput);
			fileInfo.idHandle = fileInfo.LoadActivity;
		}

		// Bound as delegates; UncheckQueue and UpdateMethod call idHandle, which both branches
		// above have set.
		result.albums = fileInfo.UncheckQueue;
		result.exif = fileInfo.UpdateMethod;
		result.thumbnail = fileInfo.TestBuilder;

		return result;
	}

	/// <summary>
	/// Builds the EXIF summary from tag values read through ServerQueue.QuoteBookmark.
	/// </summary>
	private static ImageVM.EXIF FreeCommand(this ServerQueue.ContextHelper helper)
	{
		var tiffSizeDateTimeOriginal = ServerQueue.QuoteBookmark<string>(helper, 36868, null);
		var exifDigitized = DateTime.MinValue;
		// null stands for DateTime.TryParse; the second pass uses one exact format, and the loop
		// stops at the first success.
		foreach (String f in new[] { null, MemoryDesigner.PublishResource(120026) })
		{
			Boolean successDTO = f == null
				? DateTime.TryParse(tiffSizeDateTimeOriginal, out exifDigitized)
				: DateTime.TryParseExact(tiffSizeDateTimeOriginal, f, null, DateTimeStyles.None, out exifDigitized);
			if (successDTO)
			{
				break;
			}
		}

		// When no model text is found, one is composed from two other tags, with the separator
		// inserted only when both are present. Example: only the first present gives that text
		// followed by two empty strings.
		var exifCameraModel = ServerQueue.QuoteBookmark<string>(helper, new [] { 50708, 50709 }, null);
		if (exifCameraModel == null)
		{
			String make = ServerQueue.QuoteBookmark<string>(helper, 271, null);
			String cam = ServerQueue.QuoteBookmark<string>(helper, 272, null);

			exifCameraModel = String.Format(MemoryDesigner.PublishResource(38427), (make ?? ""),
				(make != null && cam != null ? MemoryDesigner.PublishResource(2564) : ""), (cam ?? "") );
		}

		return new ImageVM.EXIF()
		{
			Digitized = exifDigitized, // will be MinValue if all tests fail

			CameraModel = exifCameraModel,

			LensModel = ServerQueue.QuoteBookmark<string>(helper, 42036, ""),

			ImageWidth = ServerQueue.QuoteBookmark<UInt32>(helper, new []{ 256, 40962 }, 0u),

			ImageHeight = ServerQueue.QuoteBookmark<UInt32>(helper, new []{ 257, 40963 }, 0u),
		};
	}

	/// <summary>
	/// Per-image state shared by the delegates set in ToggleActivator: the file callback, the base
	/// path, the main file, the name resolver and two caches filled on first use.
	/// </summary>
	private sealed class ConditionTable<A> where A : ImageVM
	{
		public BuilderLayout urlInitialized;

		public String userDataHandle;

		public IconService childOutput;

		public Func<String, IconService> idHandle;

		/// <summary>
		/// Album names; null means not yet read, and CleanConnection fills it on the first call.
		/// </summary>
		public String[] managerAvailable;

		/// <summary>
		/// EXIF cache; stays null until UpdateMethod first completes.
		/// </summary>
		public ImageVM.EXIF outputEnabled;

		/// <summary>
		/// Opens the derived file at userDataHandle and four fixed parts joined by one separator;
		/// when the result is a StoreSerializer, SplitCommand gives it the main file.
		/// </summary>
		public IconService UncheckEditor()
		{
			var thumbnail = TextFileScope.IncreaseFile(urlInitialized(String.Join(MemoryDesigner.PublishResource(7865) , userDataHandle ,
				MemoryDesigner.PublishResource(123543) , MemoryDesigner.PublishResource(47028) ,
				MemoryDesigner.PublishResource(123552) , MemoryDesigner.PublishResource(120065) )));
			var extractor = thumbnail as norbera.services.StoreSerializer;
			if (extractor != null)
			{
				extractor.SplitCommand(childOutput);
			}
			return thumbnail;
		}

		/// <summary>
		/// Resolves a name to the file at the base path, a separator and the name.
		/// </summary>
		public IconService LoadActivity(String sel)
		{
			return TextFileScope.IncreaseFile(
				urlInitialized(userDataHandle + MemoryDesigner.PublishResource(7865)  + sel));
		}

		/// <summary>
		/// The first call reads the list through idHandle and stores it; later calls return the
		/// stored array without reading.
		/// </summary>
		public String[] UncheckQueue()
		{
			return AspectEventArgs.CleanConnection(idHandle(MemoryDesigner.PublishResource(120065) ), ref managerAvailable);
		}

		public ImageVM.EXIF UpdateMethod()
		{
			if (outputEnabled != null)
			{
				return outputEnabled;
			}

			// Blocks on the read. An exception here is not caught and reaches the caller, and the
			// cache stays null, so a later call reads again.
			var helper = ServerQueue.DeleteBitmap(idHandle(MemoryDesigner.PublishResource(123552) ).OpenServer(CancellationToken.None).Result, MemoryDesigner.PublishResource(123552) );

			return outputEnabled = FreeCommand(helper);
		}

		/// <summary>
		/// Builds a file for width w whose stream opens the base path, a separator, w and a fixed
		/// suffix only when read; it carries the main file's metadata. Example: w = 120 puts '120'
		/// between the separator and the suffix.
		/// </summary>
		public IconService TestBuilder(int w)
		{
			SelectionSerializer stream = new SelectionSerializer(
				() => TextFileScope.IncreaseFile(urlInitialized(new StringBuilder(userDataHandle).Append(MemoryDesigner.PublishResource(7865) ).Append(w.ToString()).Append(MemoryDesigner.PublishResource(123561) ).ToString()))
			);

			// The loader is read as is, as in the full-size case above.
			return new VectorEditor(stream, childOutput.Attributes)
			{
				itemPath = childOutput.itemPath,
				domain = childOutput.domain,
				name = childOutput.name,
				Size = childOutput.Size,
				Mode = childOutput.Mode,
				lastModified = childOutput.lastModified,
				ManifestHash = childOutput.ManifestHash,
			};
		}
	}

	/// <summary>
	/// Lets a parameterless loader serve as a name-to-file resolver that returns the loader's
	/// result for every key.
	/// </summary>
	private sealed class VectorInfo<A> where A : ImageVM
	{
		public Func<IconService> urlInitialized;

		public IconService PublishResource(string key)
		{
			return this.urlInitialized();
		}
	}

	/// <summary>
	/// Turns getFile into the name-to-file resolver that WatchData keeps.
	/// </summary>
	private sealed class RegistryContext
	{
		public BuilderLayout urlInitialized;

		public IconService PublishResource(string key)
		{
			return TextFileScope.IncreaseFile(urlInitialized(key));
		}
	}

	/// <summary>
	/// Returns the contact image as Base64 when the image entry's kind field equals one fixed text:
	/// the file is read fully as text in a fixed encoding, then encoded back to bytes with that
	/// same encoding. Any other kind gives an empty string.
	/// </summary>
	private static String CloneOutline(JToken image, BuilderLayout getFile)
	{
		if (JoinWindow(UpdateMethod(image, MemoryDesigner.PublishResource(6851))) == MemoryDesigner.PublishResource(120136))
		{
			string path = JoinWindow(UpdateMethod(image, MemoryDesigner.PublishResource(21894)));
			// Blocks until the whole file has been read.
			string text = new StreamReader((getFile(path) as IconService).OpenServer(CancellationToken.None).Result,
				Encoding.GetEncoding(MemoryDesigner.PublishResource(16608))).ReadToEnd();
			return Convert.ToBase64String(Encoding.GetEncoding(MemoryDesigner.PublishResource(16608)).GetBytes(text));
		}

		return "";
	}

	/// <summary>
	/// Parses hex text two characters per byte. Example: "0aFF" gives {0x0A, 0xFF}. With an odd
	/// length the last character is ignored, and a pair that is not hex throws FormatException.
	/// </summary>
	public static byte[] PublishGroup(string filePath)
	{
		byte[] data = new byte[filePath.Length / 2];
		for (int i = 0; i < data.Length; ++i)
			data[i] = Convert.ToByte(filePath.Substring(i * 2, 2), 16);

		return data;
	}

	/// <summary>
	/// One linking rule for ViewMenu: target tags, source tag, key producers for target and source
	/// records, and the action that stores a match.
	/// </summary>
	public sealed class OutlineConverter
	{
		public norbera.presenter.DVMTagAttribute[] urlInitialized;
		public norbera.presenter.DVMTagAttribute   userDataHandle;
		public System.Func<norbera.presenter.DataViewModel, System.Collections.Generic.IEnumerable<object>> childOutput;
		public System.Func<norbera.presenter.DataViewModel, System.Collections.Generic.IEnumerable<object>> idHandle;
		public System.Action<norbera.presenter.DataViewModel, norbera.presenter.DataViewModel> managerAvailable;
	}

	/// <summary>
	/// Ordered alias/type list. Both indexers return the first match and throw
	/// InvalidOperationException when there is none; JoinCommand only tests presence.
	/// </summary>
	public sealed class SymbolDesigner : List<Tuple<String, Type>>
	{

		public void IncreaseFile(String alias, Type type)
		{
			Add(new Tuple<String, Type>(alias, type));
		}

		public Type this[String alias]
		{
			get { return this.First(t => t.Item1 == alias).Item2; }
		}

		public String this[Type type]
		{
			get { return this.First(t => t.Item2 == type).Item1; }
		}

		public Boolean JoinCommand(String alias)
		{
			return this.Any(t => t.Item1 == alias);
		}

		public Boolean JoinCommand(Type type)
		{
			return this.Any(t => t.Item2 == type);
		}
	}

	/// <summary>
	/// Turns a record's attachment array into attachment objects, one per block, in order. Each
	/// block's kind field picks a branch that sets the display text src, the main file fso and the
	/// preview file fsu. Most branches fall through to the common tail, which links the two store
	/// files and fills a plain OptionsTable. A missing array gives an empty list.
	/// </summary>
	private static List<OptionsTable> ListForm(JArray blocks, BuilderLayout getFile, DirectoryFactory options)
	{
		List<OptionsTable> ats = new List<OptionsTable>();

		foreach (var block in (blocks ?? new JArray()))
		{
			var at = new OptionsTable();

			var type = block.UpdateMethod(MemoryDesigner.PublishResource(6851)).JoinWindow();

			IconService fso = null;
			IconService fsu = null;

			// Default display text, kept for kinds that no branch handles.
			var src = MemoryDesigner.PublishResource(120163) ;
			string itemPath = null;
			string dataList = null;

			// This kind builds an ActivatorDictionary with its own fields and skips the common
			// tail through continue.
			if (type == MemoryDesigner.PublishResource(72440))
			{
				var hash = block.UpdateMethod(MemoryDesigner.PublishResource(120184)).JoinWindow();
				var creator = block.UpdateMethod(MemoryDesigner.PublishResource(120201)).JoinWindow();
				var cache = block.UpdateMethod(MemoryDesigner.PublishResource(120216)).JoinWindow();
				dataList = block.UpdateMethod(MemoryDesigner.PublishResource(7879)).JoinWindow();

				var dataString = block.UpdateMethod(MemoryDesigner.PublishResource(21894)).JoinWindow();
				src = block.UpdateMethod(MemoryDesigner.PublishResource(21755)).JoinWindow();
				itemPath = block.UpdateMethod(MemoryDesigner.PublishResource(119957)).JoinWindow();

				// A missing file leaves fso and fsu null instead of failing the record; the
				// thumbnail then serves as main file through fso ?? fsu.
				try { fso = fsu = TextFileScope.IncreaseFile(getFile(dataString)); }
				catch (FileNotFoundException) { }

				var thumb = block.UpdateMethod(MemoryDesigner.PublishResource(120237));
				if (thumb != null)
				{
					var dataStringThumb = thumb.JoinWindow();
					try { fsu = TextFileScope.IncreaseFile(getFile(dataStringThumb)); fso = fso ?? fsu; }
					catch (FileNotFoundException) { }
				}

				// SaveStore may append an extension to src.
				src = SaveStore(fso, src, MemoryDesigner.PublishResource(31341) );

				ats.Add(new ActivatorDictionary()
				{
					urlInitialized = src,
					childOutput = fso,
					idHandle = fsu,
					userDataHandle = MemoryDesigner.PublishResource(72440),
					rootAddress = hash,
					userDataLength = Encoding.GetEncoding(MemoryDesigner.PublishResource(16608) ).GetBytes(block.UpdateMethod(MemoryDesigner.PublishResource(120262)).JoinWindow() ?? ""),
					parentReason = block.UpdateMethod(MemoryDesigner.PublishResource(120279)).JoinWindow(),
					queryHandle = block.UpdateMethod(MemoryDesigner.PublishResource(120306)).JoinWindow(),
					idToken = creator,
					optionsInitialized = cache,
					logInstance = String.Join(MemoryDesigner.PublishResource(28082) , new[] { hash, creator, cache }),
					dataList = dataList
				});
				continue;
			}
			else if (type == MemoryDesigner.PublishResource(1696))
			{
				// A location block is read like a Location record, and ResolvePane gives its text.
				var location = DisableGroup(block as JObject);
				src = MemoryDesigner.PublishResource(120343) + ResolvePane(location);
			}
			else if (type == MemoryDesigner.PublishResource(7879))
			{
				dataList = block.UpdateMethod(MemoryDesigner.PublishResource(7879)).JoinWindow();
				src = dataList + MemoryDesigner.PublishResource(120364) ;

				try
				{
					// The main file is built in memory from two fixed lines and the text; the
					// preview is a platform resource and stays null when no platform is set.
					fso = new OptionsEditor(Encoding.Default.GetBytes($"{MemoryDesigner.PublishResource(120373)}{Environment.NewLine}{MemoryDesigner.PublishResource(120410) }{dataList}"), src);

					if (DeviceToken.Platform != null)
					{
						fsu = new OptionsEditor(DeviceToken.Platform.resources.ToggleActivator, MemoryDesigner.PublishResource(120419) );
					}
				}
				catch (FileNotFoundException) {}
			}
			else if (type == MemoryDesigner.PublishResource(78401))
			{
				var dataString = block.UpdateMethod(MemoryDesigner.PublishResource(21894)).JoinWindow();
				src = block.UpdateMethod(MemoryDesigner.PublishResource(21755)).JoinWindow();
				itemPath = block.UpdateMethod(MemoryDesigner.PublishResource(119957)).JoinWindow();

				try
				{
					fso = TextFileScope.IncreaseFile(getFile(dataString));

					if (DeviceToken.Platform != null)
					{
						fsu = new OptionsEditor(DeviceToken.Platform.resources.DeployProcess, MemoryDesigner.PublishResource(120448) );
					}
				}
				catch (FileNotFoundException) { }

				// With the managerAvailable option flag set, or when the file could not be opened,
				// src keeps the text as read.
				if (!options.HasFlag(DirectoryFactory.managerAvailable) && fso != null)
				{
					src = SaveStore(fso, src, MemoryDesigner.PublishResource(120481) );
				}

				// DeviceService keeps the block's text in outputEnabled, which the Sms builder may
				// use as the message body; continue skips the common tail.
				ats.Add(new DeviceService()
				{
					childOutput = fso,
					urlInitialized = src,
					userDataHandle = type,
					idHandle = fsu,
					outputEnabled = block.UpdateMethod(MemoryDesigner.PublishResource(120488)).JoinWindow()
				});
				continue;
			}
			else if (type == MemoryDesigner.PublishResource(72030))
			{
				var dataString = block.UpdateMethod(MemoryDesigner.PublishResource(21894)).JoinWindow();
				src = block.UpdateMethod(MemoryDesigner.PublishResource(21755)).JoinWindow();
				itemPath = block.UpdateMethod(MemoryDesigner.PublishResource(119957)).JoinWindow();

				try
				{
					fso = TextFileScope.IncreaseFile(getFile(dataString));
				}
				catch (FileNotFoundException) { }

				var thumb = block.UpdateMethod(MemoryDesigner.PublishResource(120237));
				if (thumb != null)
				{
					var dataStringThumb = thumb.JoinWindow();
					try { fsu = TextFileScope.IncreaseFile(getFile(dataStringThumb)); }
					catch (FileNotFoundException) { }
				}

				if (!options.HasFlag(DirectoryFactory.managerAvailable) && fso != null)
				{
					src = SaveStore(fso, src, MemoryDesigner.PublishResource(120515) );
				}
			}
			else if (type == MemoryDesigner.PublishResource(78374))
			{
				// A tree attachment absorbs the attachment just before it when that one has the
				// kind handled by the next branch, removing it from the list; blocks [image, tree]
				// yield one tree holding the image. Unlike the other branches, opening the file
				// here has no try, so FileNotFoundException reaches the caller.
				var tree = new TreeNodeList();
				at = tree;

				if (ats.Count > 0 && ats.Last().userDataHandle == MemoryDesigner.PublishResource(7868) )
				{
					var previous = ats.Last();
					ats.Remove(previous);
					tree.managerAvailable = previous;
				}

				var dataString = block.UpdateMethod(MemoryDesigner.PublishResource(21894)).JoinWindow();

				fso = fsu = TextFileScope.IncreaseFile(getFile(dataString));
				src = MemoryDesigner.PublishResource(120524) ;
			}
			else if (type == MemoryDesigner.PublishResource(7868))
			{
				var dataString = block.UpdateMethod(MemoryDesigner.PublishResource(21894)).JoinWindow();
				src = block.UpdateMethod(MemoryDesigner.PublishResource(21755)).JoinWindow();
				itemPath = block.UpdateMethod(MemoryDesigner.PublishResource(119957)).JoinWindow();

				try { fso = fsu = TextFileScope.IncreaseFile(getFile(dataString)); }
				catch (FileNotFoundException) { }

				var thumb = block.UpdateMethod(MemoryDesigner.PublishResource(120237));
				if (thumb != null)
				{
					var dataStringThumb = thumb.JoinWindow();
					try { fsu = TextFileScope.IncreaseFile(getFile(dataStringThumb)); fso = fso ?? fsu; }
					catch (FileNotFoundException) { }
				}

				src = SaveStore(fso, src, MemoryDesigner.PublishResource(31341) );
			}
			else if (type == MemoryDesigner.PublishResource(120559))
			{
				var dataString = block.UpdateMethod(MemoryDesigner.PublishResource(21894)).JoinWindow();
				src = block.UpdateMethod(MemoryDesigner.PublishResource(21755)).JoinWindow();
				itemPath = block.UpdateMethod(MemoryDesigner.PublishResource(119957)).JoinWindow();

				try
				{
					fso = TextFileScope.IncreaseFile(getFile(dataString));

					if (DeviceToken.Platform != null)
					{
						fsu = new OptionsEditor(DeviceToken.Platform.resources.RebuildPath, MemoryDesigner.PublishResource(120568) );
					}
				}
				catch (FileNotFoundException) { }
			}
			else if (type == MemoryDesigner.PublishResource(120599))
			{
				// This kind only writes a fixed line to the console and keeps the default text.
				Console.WriteLine(MemoryDesigner.PublishResource(120618) );
			}

			// When the preview and the main file are both StoreSerializer, both receive one shared
			// empty OptionsEditor named src (with itemPath when known); when only the preview is
			// one, it receives the main file, which may be null.
			var thumbStore = fsu as norbera.services.StoreSerializer;
			if (thumbStore != null)
			{
				var mainStore = fso as norbera.services.StoreSerializer;
				if (mainStore != null)
				{
					OptionsEditor outpane = new OptionsEditor(new Byte[0], src);
					if (itemPath != null)
					{
						outpane.itemPath = itemPath;
					}

					thumbStore.SplitCommand(outpane);
					mainStore.SplitCommand(outpane);
				}
				else
				{
					thumbStore.SplitCommand(fso);
				}
			}

			at.urlInitialized = src;
			at.childOutput = fso;
			at.idHandle = fsu;
			at.userDataHandle = type;

			ats.Add(at);
		}

		return ats;
	}

	/// <summary>
	/// Fills errs on the first call only. errs is set to an empty array before the read, so a null
	/// stream or a null parse result leaves it empty, and it is not read again. An exception from
	/// the read propagates and also leaves errs empty, so later calls return empty without
	/// retrying.
	/// </summary>
	private static String[] CleanConnection(IconService alhttp, ref String[] errs)
	{
		if (errs == null)
		{
			errs = new String[0];

			var stream = alhttp.OpenServer(CancellationToken.None).Result;
			if (stream != null)
			{
				var errs2 = ServerQueue.DisposeOutline(stream, MemoryDesigner.PublishResource(120065) );
				if (errs2 != null)
				{
					errs = errs2;
				}
			}
		}

		return errs;
	}

	/// <summary>
	/// Builds a Location from a JSON object: a timestamp as seconds from a fixed epoch, a name
	/// text, and latitude and longitude parsed from text.
	/// </summary>
	private static Location DisableGroup(JObject c)
	{
		String can = "";

		DateTime? cdt;
		cdt = default;
		{
			var definitionJ = c.UpdateMethod(MemoryDesigner.PublishResource(27954) );

			// A missing value reads as 0 and gives the epoch itself; the timestamp stays null only
			// when the value is so large that AddSeconds throws. Example: 3600 gives the epoch
			// plus one hour.
			Double seconds = definitionJ.DisposePackage();

			var interval = new DateTime(2001, 1, 1, 0, 0, 0);
			try
			{
				cdt = interval.AddSeconds(seconds);
			}
			catch (ArgumentOutOfRangeException)
			{
			}
		}
		{
			JToken oid = c.UpdateMethod(MemoryDesigner.PublishResource(120078) );
			can = oid.JoinWindow("");
		}

		double outVal;
		Double? cLat;
		Double? cLng;
		cLat = default;
		cLng = default;
			var definitionS = MemoryDesigner.PublishResource(120091) ;
			// Double.TryParse uses the current culture; text that does not parse leaves the
			// coordinate null, which becomes 0 below.
			if (Double.TryParse(ExitGroup(c, definitionS), out outVal))
			{
				cLat = outVal;
			}

			String definition = MemoryDesigner.PublishResource(120108) ;
			if (Double.TryParse(ExitGroup(c, definition), out outVal))
			{
				cLng = outVal;
			}

		// The program's Location holds decimals: a missing coordinate becomes 0.
		var location = new Location(cdt, (decimal)(cLat ?? 0), (decimal)(cLng ?? 0), null, null, can);
		return location;
	}

	/// <summary>
	/// Display text for a location: a fixed text when both coordinates are 0, otherwise latitude, a
	/// separator and longitude; when a timestamp is set, a fixed prefix and the timestamp are
	/// appended.
	/// </summary>
	private static String ResolvePane(Location targetLoc)
	{
		var coordinates = MemoryDesigner.PublishResource(5969) ;

		// A missing coordinate is stored as 0 (DisableGroup), so 0, 0 counts as missing.
		if (targetLoc.Latitude != 0 || targetLoc.Longitude != 0)
		{
			coordinates = targetLoc.Latitude + MemoryDesigner.PublishResource(76663)  + targetLoc.Longitude;
		}

		var timestamp = "";
		if (targetLoc.Timestamp.HasValue)
		{
			timestamp = MemoryDesigner.PublishResource(120127) + targetLoc.Timestamp;
		}

		return coordinates + timestamp;
	}

	/// <summary>
	/// Makes src carry an extension. ConnectionEditor.PublishResource splits src. If no extension
	/// comes out, one is found from the file's content through BookmarkCollection and appended
	/// after a separator; any failure there, including a null fso, appends mediainfoSend instead.
	/// If src already yields an extension, src is returned unchanged.
	/// </summary>
	private static String SaveStore(IconService fso, String src, String mediainfoSend)
	{
		String srcMain;
		String srcThumb;
		String thumbExt;
		ConnectionEditor.PublishResource(src, out srcMain, out srcThumb, out thumbExt);
		if (String.IsNullOrEmpty(thumbExt))
		{
			try
			{
				// Blocks while the file is read to find its type.
				thumbExt = BookmarkCollection.PublishResource(fso.OpenServer(CancellationToken.None).Result).Extension;
			}
			catch
			{
				return src + MemoryDesigner.PublishResource(2222)  + mediainfoSend;
			}

			return src + MemoryDesigner.PublishResource(2222)  + thumbExt;
		}

		return src;
	}
}
}

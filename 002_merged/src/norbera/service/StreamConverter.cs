using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using norbera.presenter;
using norbera.presenter.DataViewModels;
using Newtonsoft.Json;
using merged;
using FileInfo = System.IO.FileInfo;

namespace norbera.service
{
	/// <summary>
	/// Maps recovered backup records to JSON export shapes and lists the record types offered for
	/// export.
	/// </summary>
	internal sealed class StreamConverter
	{
		/// <summary>
		/// The yield order sets the order of the entries produced: message types first, then media,
		/// then the remaining records.
		/// </summary>
		public static IEnumerable<DVMTagAttribute> FormatMenuItem
		{
			get
			{
				yield return typeof(Sms).FormatMenuItem();
				yield return typeof(WhatsAppMessage).FormatMenuItem();
				yield return typeof(ViberMessage).FormatMenuItem();
				yield return typeof (KikMessage).FormatMenuItem();
				yield return typeof (WeChatMessage).FormatMenuItem();
				yield return typeof (LineMessage).FormatMenuItem();
				yield return typeof (HikeMessage).FormatMenuItem();
				yield return typeof (TinderMessage).FormatMenuItem();

				yield return typeof(ImageVM).FormatMenuItem();
				yield return typeof(VideoVM).FormatMenuItem();
				yield return typeof(RecordingVM).FormatMenuItem();

				yield return typeof (Contact).FormatMenuItem();
				yield return typeof(Appointment).FormatMenuItem();
				yield return typeof(BrowserHistory).FormatMenuItem();
				yield return typeof(Note).FormatMenuItem();
				yield return typeof(Call).FormatMenuItem();
				yield return typeof(Location).FormatMenuItem();
				yield return typeof(VoicemailVM).FormatMenuItem();
			}
		}

		/// <summary>
		/// Picks the export shape from the runtime type; the case order matters only if a type
		/// matches more than one pattern. Any type not listed throws.
		/// </summary>
		public static FileSet FormatMenuItem(DataViewModel dvm)
		{
			switch (dvm)
			{
				case ReferenceConverter message:
					return new JsonMessage(message);
				case FileVM file:
					return new JsonFile(file);
				case Contact contact:
					return new JsonContact(contact);
				case Appointment appointment:
					return new JsonAppointment(appointment);
				case Note note:
					return new JsonNote(note);
				case Call call:
					return new JsonCall(call);
				case Location location:
					return new JsonLocation(location);
				case VoicemailVM voicemail:
					return new JsonVoicemail(voicemail);
				case BrowserHistory value:
					return new JsonBrowserHistory(value);
				default:
					throw new NotImplementedException();
			}
		}

		/// <summary>
		/// True only when path resolves to a location under folder; an empty or null folder means
		/// the current directory.
		/// </summary>
		private static bool IsInsideFolder(string folder, string path)
		{
			var root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
			if (!root.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
			{
				root += Path.DirectorySeparatorChar;
			}

			// Appending the separator before the prefix test matters: without it a sibling such as
			// "export2" would pass as inside "export". The comparison is ordinal, so differing
			// letter case counts as outside, and any ".." segments are resolved by GetFullPath
			// before the test.
			return Path.GetFullPath(path).StartsWith(root, StringComparison.Ordinal);
		}
		
		public sealed class JsonMessage : FileSet
		{
			public JsonMessage(ReferenceConverter value)
			{
				// The sender and recipient swap on IsFromMe, so exactly one side is always the
				// fixed text for the phone owner.
				From = value.IsFromMe ? WindowSite.FormatMenuItem(74317) : value.FormatMenuItem();
				To = value.IsFromMe ? value.FormatMenuItem() : WindowSite.FormatMenuItem(74317);
				Date = value.Date.FormatMenuItem();
				Deleted = value.deleted;
				Message = value.Message;
				// Attachments are materialised once here, so Files() returns the same instances
				// whose PathOnDisk Write later fills in.
				Attachments =
					value.Attachments.Select(x => new JsonAttachment(x)).ToList().Cast<DockingPaneSerializer>().ToList();
			}

			public readonly string From;
			public readonly string To;
			public readonly DateTime? Date;
			public readonly bool Deleted;
			public readonly string Message;
			public readonly List<DockingPaneSerializer> Attachments;

			public List<DockingPaneSerializer> Files()
			{
				return Attachments;
			}
		}

		public sealed class JsonAttachment : DockingPaneSerializer
		{
			public JsonAttachment(MenuItemResolver value)
			{
				if (value is ContextLoader graphic)
				{
					// The drawing text is read lazily at write time, not when the message is
					// converted.
					GetSvg = () => graphic.FormatMenuItem;
				}

				Destination = value.variableHandle;
				FileObj = value.bhb;
			}

			private readonly Func<string> GetSvg;
			private readonly DockingPaneHelper FileObj;
			
			[JsonProperty("Path")]
			public string PathOnDisk { get; private set; }

			[JsonIgnore]
			public string Destination { get; set; }

			/// <summary>
			/// Returns false when the target escapes the folder or already exists without
			/// overwrite; true means written or nothing to write.
			/// </summary>
			public bool Write(string folder, bool overwriteExisting)
			{
				// An attachment with neither a drawing nor a file has nothing to write and counts
				// as success, leaving PathOnDisk null.
				if (GetSvg == null && FileObj == null)
				{
					return true;
				}

				// Destination comes from the backup record, so the combined path is checked
				// against the folder before anything is written; a rooted Destination makes
				// Path.Combine drop the folder entirely, and the check then rejects it.
				var target = Path.Combine(folder, Destination);
				if (!IsInsideFolder(folder, target))
				{
					return false;
				}

				// PathOnDisk is set before the existence test, so a file skipped because it
				// already exists still reports its path in the JSON.
				PathOnDisk = target;

				if (!overwriteExisting && File.Exists(PathOnDisk))
				{
					return false;
				}

				// A drawing takes precedence over the file object; its markup is written as text
				// and any FileObj is ignored.
				if (GetSvg != null)
				{
					using (var file = File.Open(PathOnDisk, FileMode.Create))
					using (var writer = new StreamWriter(file))
					{
						writer.Write(GetSvg());
					}
				}
				else
				{
					// Blocks until the copy finishes and cannot be cancelled; unlike JsonFile, the
					// parent directory is not created here, so it must already exist.
					FileObj.IncreaseServer(PathOnDisk, CancellationToken.None).Wait();
				}
				
				return true;
			}
		}

		public sealed class JsonFile : FileSet, DockingPaneSerializer
		{
			public JsonFile(FileVM value)
			{
				FileObj = value.native;
				Domain = value.domain;
				FileName = value.itemPath;
				Destination = ActivatorCollection.ExtractPlugin(Domain, FileName);
			}

			public readonly string Domain;
			public readonly string FileName;
			private readonly DockingPaneHelper FileObj;
			
			[JsonProperty("Path")]
			public string PathOnDisk { get; private set; }

			[JsonIgnore]
			public string Destination { get; set; }

			public List<DockingPaneSerializer> Files()
			{
				return new List<DockingPaneSerializer>
				{
					this
				};
			}

			/// <summary>
			/// Same rules as JsonAttachment.Write, but it always writes, since a file record has no
			/// empty case.
			/// </summary>
			public bool Write(string folder, bool overwriteExisting)
			{
				var target = Path.Combine(folder, Destination);
				if (!IsInsideFolder(folder, target))
				{
					return false;
				}

				PathOnDisk = target;

				if (!overwriteExisting && File.Exists(PathOnDisk))
				{
					//Already exists
					return false;
				}

				// Destination may contain subfolders built from the domain and item path, so the
				// directory tree is created before the copy.
				new FileInfo(PathOnDisk).Directory.Create();

				FileObj.IncreaseServer(PathOnDisk, CancellationToken.None).Wait();

				return true;
			}
		}

		public sealed class JsonContact : FileSet
		{
			public JsonContact(Contact contact)
			{
				Contact = contact;
			}

			private readonly Contact Contact;

			public string Title => Contact.Title;
			public string Forename => Contact.Forename;
			[JsonProperty("Middle name")] public string Middlename => Contact.Middlename;
			public string Surname => Contact.Surname;
			public string Suffix => Contact.Suffix;
			public string Nickname => Contact.Nickname;
			public string Company => Contact.Company;
			public string Department => Contact.Department;
			public string JobTitle => Contact.JobTitle;
			public string Note => Contact.Note;
			public DateTime? Birthday => Contact.Birthday.FormatMenuItem();

			[JsonProperty("Phone numbers")]
			public List<JsonTelephone> Numbers =>
				Contact.Telephones.Select(x => new JsonTelephone(x)).ToList();

			/// <summary>
			/// Only the first URL and the first email are exported; the rest are dropped, and each
			/// is null when the list is empty.
			/// </summary>
			public string Url => Contact.Urls.Any() ? Contact.Urls[0].uriList : null;
			public string Tags => Contact.Tags.Any()? string.Join(WindowSite.FormatMenuItem(7402), Contact.Tags.Select(x => x.uriList)) : null;
			public string Email => Contact.Emails.FirstOrDefault()?.uriList;
			/// <summary>
			/// Unlike Tags, an empty category list gives an empty string rather than null.
			/// </summary>
			public string Categories => string.Join(WindowSite.FormatMenuItem(7402), Contact.Categories);
			public List<JsonAddresss> Addresses => Contact.Addresses.Select(x => new JsonAddresss(x)).ToList();

			public List<DockingPaneSerializer> Files()
			{
				return new List<DockingPaneSerializer>();
			}
		}

		public sealed class JsonTelephone
		{
			public JsonTelephone(PackageSet telephone)
			{
				Telephone = telephone;
			}

			private readonly PackageSet Telephone;
			
			public string Name => Telephone.variableHandle;
			public string Number => Telephone.uriList;
		}

		public sealed class JsonAddresss
		{
			public JsonAddresss(DirectoryFactory address)
			{
				Address = address;
			}

			private readonly DirectoryFactory Address;

			public string Street => Address.uriList;
			public string City => Address.fontAvailable;
			public string State => Address.versionInstance;
			public string Zip => Address.variableMap;
			public string Country => Address.idAvailable;
			public string CountryCode => Address.versionSet;
		}

		public sealed class JsonAppointment : FileSet
		{
			public JsonAppointment(Appointment appointment)
			{
				Appointment = appointment;
			}

			private readonly Appointment Appointment;

			public string Summary => Appointment.Summary;
			public string Location => Appointment.Location.FormatMenuItem();
			public string Description => Appointment.Description;
			[JsonProperty("Start date")] public DateTime? Start => Appointment.Start.FormatMenuItem();
			[JsonProperty("End date")] public DateTime? End => Appointment.End.FormatMenuItem();
			[JsonProperty("Time zone")] public string TimeZone => Appointment.timezone;
			[JsonProperty("All day")] public bool AllDay => Appointment.AllDay;
			public string Frequency => Appointment.frequency.ToString();

			public List<DockingPaneSerializer> Files()
			{
				return new List<DockingPaneSerializer>();
			}
		}

		public sealed class JsonNote : FileSet
		{
			public JsonNote(Note note)
			{
				Note = note;
				Attachments = note.Attachments.Select(x => new JsonAttachment(x)).ToList<DockingPaneSerializer>();
			}

			private readonly Note Note;
			public readonly List<DockingPaneSerializer> Attachments;

			public string Title => Note.Title;
			/// <summary>
			/// A locked note exports fixed text instead of its body, so encrypted content is never
			/// read here.
			/// </summary>
			public string Body => Note.Locked? WindowSite.FormatMenuItem(129419) : Note.OpenBody.Replace(WindowSite.FormatMenuItem(74373), "");
			[JsonProperty("Date modified")] public DateTime? Modified => Note.Modified.FormatMenuItem();
			public bool Deleted => Note.deleted;

			public List<DockingPaneSerializer> Files()
			{
				return Attachments;
			}
		}

		public sealed class JsonCall : FileSet
		{
			public JsonCall(norbera.presenter.DataViewModels.Call call)
			{
				Call = call;
			}
			
			private readonly norbera.presenter.DataViewModels.Call Call;

			/// <summary>
			/// From and To swap on Incoming, so the owner text always fills the side that is not
			/// the other party.
			/// </summary>
			public string From => Call.Incoming? Call.Actor : WindowSite.FormatMenuItem(74317);
			public string To => Call.Incoming? WindowSite.FormatMenuItem(74317) : Call.Actor;
			public string Name => Call.contact.FormatMenuItem();
			[JsonProperty("Start date")] public DateTime? Start => Call.Start.FormatMenuItem();
			public TimeSpan Duration => Call.Duration;
			public string Location => Call.Location;
			[JsonProperty("Bandwidth usage")] public string BandwidthUsage => Call.BandwidthUsage;

			public List<DockingPaneSerializer> Files()
			{
				return new List<DockingPaneSerializer>();
			}
		}

		public sealed class JsonLocation : FileSet
		{
			public JsonLocation(Location location)
			{
				Location = location;
			}

			private readonly Location Location;

			public DateTime? Timestamp => Location.Timestamp.FormatMenuItem();
			/// <summary>
			/// Invariant culture keeps the decimal point fixed whatever the machine locale; a
			/// missing coordinate stays null.
			/// </summary>
			public string Latitude => Location.Latitude?.ToString(CultureInfo.InvariantCulture);
			public string Longitude => Location.Longitude?.ToString(CultureInfo.InvariantCulture);
			public string Source => Location.Source;

			public List<DockingPaneSerializer> Files()
			{
				return new List<DockingPaneSerializer>();
			}
		}

		public sealed class JsonVoicemail : FileSet, DockingPaneSerializer
		{
			public JsonVoicemail(norbera.presenter.DataViewModels.VoicemailVM voicemail)
			{
				Voicemail = voicemail;
				// Null when there is no recording or native file; Write only reads it when a
				// recording exists.
				Destination = Voicemail.recording?.native?.name;
			}

			private readonly norbera.presenter.DataViewModels.VoicemailVM Voicemail;

			public bool Write(string folder, bool overwriteExisting)
			{
				// A voicemail without a recording writes nothing and still returns true, leaving
				// PathOnDisk null.
				if (Voicemail.recording != null)
				{
					var target = Path.Combine(folder, Destination);
					if (!IsInsideFolder(folder, target))
					{
						return false;
					}

					PathOnDisk = target;
					
					if (!overwriteExisting && File.Exists(PathOnDisk))
					{
						//Already exists
						return false;
					}

					Voicemail.recording.native.IncreaseServer(PathOnDisk, CancellationToken.None).Wait();
				}

				return true;
			}

			[JsonProperty("Path")]
			public string PathOnDisk { get; private set; }

			public DateTime? Date => Voicemail.date.FormatMenuItem();
			public string Sender => Voicemail.FormatMenuItem();
			public string Callback => Voicemail.callback;
			public long Duration => Voicemail.duration;
			public DateTime? Expires => Voicemail.expiresOn.FormatMenuItem();
			public DateTime? Trashed => Voicemail.trashedOn.FormatMenuItem();
			public string Flags => Voicemail.flags.ToString();

			public List<DockingPaneSerializer> Files()
			{
				return new List<DockingPaneSerializer>
				{
					this
				};
			}

			[JsonIgnore]
			public string Destination { get; set; }
		}

		public sealed class JsonBrowserHistory : FileSet
		{
			public JsonBrowserHistory(norbera.presenter.DataViewModels.BrowserHistory value)
			{
				Date = value.VisitDateTime.FormatMenuItem();
				Name = value.Url?.variableHandle;
				Uri = value.Url?.uriList; 
			}
			
			public readonly DateTime? Date;
			public readonly string Name;
			public readonly string Uri;

			public List<DockingPaneSerializer> Files()
			{
				return new List<DockingPaneSerializer>();
			}
		}
	}
}

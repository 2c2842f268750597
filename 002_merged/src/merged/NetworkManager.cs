/*
 * Turns device data view models into plain objects for JSON export with Newtonsoft.Json, and
 * writes their linked file content into an export folder. PublishResource picks one wrapper class
 * by runtime type. Each wrapper exposes the fields to serialize and, through Files(), the
 * MenuSettings items that carry file content. Write(folder, overwriteExisting) on a file item
 * copies its content and sets PathOnDisk, which is serialized as "Path", so that value only
 * appears in the JSON if Write ran first. Each Write that writes routes its target name through
 * CombineWithin, which refuses names that resolve outside the folder.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using norbera.presenter;
using norbera.presenter.DataViewModels;
using XamarinComponentManager;
namespace merged
{
    /// <summary>
    /// Static helpers plus nested wrappers. Wrappers that keep a reference to their view model
    /// (contact, appointment, note, call, location, voicemail) read it again on every property get,
    /// so the JSON shows the model as it is when serialization runs.
    /// </summary>
    internal sealed class NetworkManager
    {
        /// <summary>
        /// Lazily yields one DVMTagAttribute per listed view-model type by passing each Type to
        /// ActionLoader.JoinCommand, in list order. The list holds 18 types and is rebuilt on every
        /// enumeration, so enumerating twice calls JoinCommand again for each type.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<norbera.presenter.DVMTagAttribute> IncreaseFile
        {
            get
            {
                System.Collections.Generic.List<System.Type> serviceTypes = new System.Collections.Generic.List<System.Type>
                {
                    typeof(Sms),
                    typeof(WhatsAppMessage),
                    typeof(ViberMessage),
                    typeof(KikMessage),
                    typeof(WeChatMessage),
                    typeof(LineMessage),
                    typeof(HikeMessage),
                    typeof(TinderMessage),
                    typeof(ImageVM),
                    typeof(VideoVM),
                    typeof(RecordingVM),
                    typeof(Contact),
                    typeof(Appointment),
                    typeof(BrowserHistory),
                    typeof(Note),
                    typeof(Call),
                    typeof(Location),
                    typeof(VoicemailVM)
                };
                foreach (System.Type input in serviceTypes)
                {
                    yield return ActionLoader.JoinCommand(input);
                }
            }
        }

        /// <summary>
        /// Maps a view model to its JSON wrapper by testing runtime types in a fixed order. The
        /// first match wins, so a value matching more than one tested type gets the wrapper of the
        /// earliest check. A null argument fails every `as` test and ends in the same exception as
        /// an unlisted type.
        /// </summary>
        public static OutlineType PublishResource(norbera.presenter.DataViewModel a)
        {
            OptionsResolver message = a as OptionsResolver;
            if (message != null)
            {
                return new NetworkManager.JsonMessage(message);
            }

            FileVM file = a as FileVM;
            if (file != null)
            {
                return new NetworkManager.JsonFile(file);
            }

            Contact contact = a as Contact;
            if (contact != null)
            {
                return new NetworkManager.JsonContact(contact);
            }

            Appointment appointment = a as Appointment;
            if (appointment != null)
            {
                return new NetworkManager.JsonAppointment(appointment);
            }

            Note note = a as Note;
            if (note != null)
            {
                return new NetworkManager.JsonNote(note);
            }

            Call call = a as Call;
            if (call != null)
            {
                return new NetworkManager.JsonCall(call);
            }

            Location location = a as Location;
            if (location != null)
            {
                return new NetworkManager.JsonLocation(location);
            }

            VoicemailVM voicemail = a as VoicemailVM;
            if (voicemail != null)
            {
                return new NetworkManager.JsonVoicemail(voicemail);
            }

            BrowserHistory browserHistory = a as BrowserHistory;
            if (browserHistory != null)
            {
                return new NetworkManager.JsonBrowserHistory(browserHistory);
            }

            // Reached for null or for any type that none of the checks above matched.
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Joins folder and name, and returns the combined path only when its full form lies inside
        /// the folder's full path; otherwise it throws UnauthorizedAccessException. Example: folder
        /// "/out" and name "../etc/x" combine to "/out/../etc/x", which resolves to "/etc/x". That
        /// does not start with "/out/", so it is refused. An absolute name makes Path.Combine
        /// return the name itself, which is refused unless it falls under the folder.
        /// </summary>
        private static string CombineWithin(string folder, string name)
        {
            string path = Path.Combine(folder, name);
            // An empty folder leaves the combined path relative, which resolves against the
            // current directory, so the current directory becomes the root. A relative folder is
            // resolved to full form so both sides of the comparison match in shape.
            string root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? Directory.GetCurrentDirectory() : folder);
            // The trailing separator stops prefix matches against sibling folders. Without it,
            // root "/out" would accept "/outside/file", because that string starts with "/out".
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                root += Path.DirectorySeparatorChar;
            }
            // Ordinal comparison is case-sensitive, so a path that differs from the root only in
            // letter case is refused.
            if (!Path.GetFullPath(path).StartsWith(root, StringComparison.Ordinal))
            {
                throw new UnauthorizedAccessException("The file name leads outside the target folder: " + name);
            }
            return path;
        }

        /// <summary>
        /// Snapshot of one message taken at construction. Newtonsoft.Json serializes public
        /// readonly fields under their field names. Attachments are wrapped once here, so the
        /// JsonAttachment objects that Write later fills are the same ones that get serialized.
        /// </summary>
        public sealed class JsonMessage : OutlineType
        {
            public readonly string From;
            public readonly string To;
            public readonly System.Nullable<System.DateTime> Date;
            public readonly bool Deleted;
            public readonly string Message;
            public readonly System.Collections.Generic.List<MenuSettings> Attachments;
            public JsonMessage(OptionsResolver value)
            {
                string from;
                // From and To swap on IsFromMe. A sent message has the fixed resource text as
                // sender and the other party from AssemblyConverter.ToggleVector as recipient; a
                // received message has the reverse.
                if (!value.IsFromMe)
                {
                    from = AssemblyConverter.ToggleVector(value);
                }
                else
                {
                    from = MemoryDesigner.PublishResource(74781);
                }

                From = from;
                To = (value.IsFromMe ? AssemblyConverter.ToggleVector(value) : MemoryDesigner.PublishResource(74781));
                // Dates in every wrapper here pass through SelectionToken.IncreaseFile, so all
                // exported dates share one conversion.
                Date = SelectionToken.IncreaseFile(value.Date);
                Deleted = value.deleted;
                Message = value.Message;
                // Each OptionsTable attachment becomes a JsonAttachment. ToList runs the wrapping
                // now into a new list, so later changes to value.Attachments do not show here.
                Attachments = System.Linq.Enumerable.ToList<MenuSettings>(System.Linq.Enumerable.Select<OptionsTable, NetworkManager.JsonAttachment>(value.Attachments, (OptionsTable x) => new NetworkManager.JsonAttachment(x)));
            }

            /// <summary>
            /// Returns the stored list itself, so callers share it with the serialized Attachments
            /// field.
            /// </summary>
            public System.Collections.Generic.List<MenuSettings> Files()
            {
                return Attachments;
            }
        }

        /// <summary>
        /// File item for a message or note attachment. Its content comes from either a text source
        /// or an IconService.
        /// </summary>
        public sealed class JsonAttachment : MenuSettings
        {
            /// <summary>
            /// Set only when the attachment is a TreeNodeList. The lambda reads FreeBitmap when
            /// Write runs, not when the wrapper is built.
            /// </summary>
            private readonly System.Func<string> GetSvg;
            private readonly IconService FileObj;
            public JsonAttachment(OptionsTable value)
            {
                TreeNodeList treeNodeList = value as TreeNodeList;
                if (treeNodeList != null)
                {
                    this.GetSvg = () => treeNodeList.FreeBitmap;
                }
                Destination = value.urlInitialized;
                FileObj = value.childOutput;
            }

            /// <summary>
            /// Serialized as "Path". It stays null until Write computes it, and also when Write
            /// finds nothing to write.
            /// </summary>
            [Newtonsoft.Json.JsonPropertyAttribute("Path")]
            public string PathOnDisk
            {
                get;
                private set;
            }
            /// <summary>
            /// Excluded from JSON. It holds the relative name that Write joins to the target
            /// folder.
            /// </summary>
            [Newtonsoft.Json.JsonIgnoreAttribute]
            public string Destination
            {
                get;
                set;
            }
            /// <summary>
            /// Returns false only when the target exists and overwriteExisting is false. Returns
            /// true after writing, and also when there is no source at all; in that case no path is
            /// set. The text source is used ahead of FileObj when both exist. No directory is
            /// created here, so the folder holding the target must already exist.
            /// </summary>
            public bool Write(string folder, bool overwriteExisting)
            {
                if (this.GetSvg == null)
                {
                    if (FileObj == null)
                    {
                        return true;
                    }
                }
                PathOnDisk = NetworkManager.CombineWithin(folder, Destination);
                if (!overwriteExisting)
                {
                    if (File.Exists(PathOnDisk))
                    {
                        return false;
                    }
                }
                if (this.GetSvg != null)
                {
                    // FileMode.Create truncates an existing file, which is reached only when
                    // overwriteExisting allowed it. StreamWriter writes with its default UTF-8
                    // encoding.
                    using (System.IO.FileStream fileStream = System.IO.File.Open(PathOnDisk, System.IO.FileMode.Create))
                    {
                        using (System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(fileStream))
                        {
                            streamWriter.Write(this.GetSvg());
                        }
                    }
                }
                else
                {
                    // Blocks on the asynchronous copy with no cancellation. A failure surfaces
                    // from Wait as an AggregateException.
                    FileObj.RegisterDisk(PathOnDisk, default(System.Threading.CancellationToken)).Wait();
                }
                return true;
            }
        }

        /// <summary>
        /// A file record that is also its own file item. Files returns this wrapper; Domain and
        /// FileName go into the JSON, while FileObj supplies the content.
        /// </summary>
        public sealed class JsonFile : OutlineType, MenuSettings
        {
            public readonly string Domain;
            public readonly string FileName;
            private readonly IconService FileObj;
            public JsonFile(FileVM value)
            {
                FileObj = value.native;
                Domain = value.domain;
                FileName = value.itemPath;
                // The relative output name comes from Domain and FileName through
                // TemplateResolver.UpdateMethod. Only Write uses it, and it is never serialized.
                Destination = TemplateResolver.UpdateMethod(Domain, FileName);
            }

            [Newtonsoft.Json.JsonPropertyAttribute("Path")]
            public string PathOnDisk
            {
                get;
                private set;
            }
            [Newtonsoft.Json.JsonIgnoreAttribute]
            public string Destination
            {
                get;
                set;
            }
            public System.Collections.Generic.List<MenuSettings> Files()
            {
                return new System.Collections.Generic.List<MenuSettings>
                {
                    this
                };
            }

            /// <summary>
            /// Same return rule as JsonAttachment.Write, but it creates missing parent folders
            /// first, so a Destination with subfolders works. Directory.Create does nothing when
            /// the folder already exists.
            /// </summary>
            public bool Write(string folder, bool overwriteExisting)
            {
                PathOnDisk = NetworkManager.CombineWithin(folder, Destination);
                if (!overwriteExisting)
                {
                    if (File.Exists(PathOnDisk))
                    {
                        return false;
                    }
                }
                new System.IO.FileInfo(PathOnDisk).Directory.Create();
                FileObj.RegisterDisk(PathOnDisk, default(System.Threading.CancellationToken)).Wait();
                return true;
            }
        }

        /// <summary>
        /// Exposes a Contact's fields through read-only properties that Newtonsoft.Json serializes.
        /// Each get reads the contact live, and list properties build a fresh list every time.
        /// </summary>
        public sealed class JsonContact : OutlineType
        {
            private readonly Contact Contact;
            public JsonContact(Contact contact)
            {
                Contact = contact;
            }

            public string Title
            {
                get
                {
                    return Contact.Title;
                }
            }
            public string Forename
            {
                get
                {
                    return Contact.Forename;
                }
            }
            [Newtonsoft.Json.JsonPropertyAttribute("Middle name")]
            public string Middlename
            {
                get
                {
                    return Contact.Middlename;
                }
            }
            public string Surname
            {
                get
                {
                    return Contact.Surname;
                }
            }
            public string Suffix
            {
                get
                {
                    return Contact.Suffix;
                }
            }
            public string Nickname
            {
                get
                {
                    return Contact.Nickname;
                }
            }
            public string Company
            {
                get
                {
                    return Contact.Company;
                }
            }
            public string Department
            {
                get
                {
                    return Contact.Department;
                }
            }
            public string JobTitle
            {
                get
                {
                    return Contact.JobTitle;
                }
            }
            public string Note
            {
                get
                {
                    return Contact.Note;
                }
            }
            public System.Nullable<System.DateTime> Birthday
            {
                get
                {
                    return SelectionToken.IncreaseFile(Contact.Birthday);
                }
            }
            [Newtonsoft.Json.JsonPropertyAttribute("Phone numbers")]
            public System.Collections.Generic.List<NetworkManager.JsonTelephone> Numbers
            {
                get
                {
                    // Builds a new list of JsonTelephone wrappers on every get, one per telephone
                    // entry, in source order.
                    return System.Linq.Enumerable.ToList<NetworkManager.JsonTelephone>(System.Linq.Enumerable.Select<ProjectScope, NetworkManager.JsonTelephone>(Contact.Telephones, (ProjectScope x) => new NetworkManager.JsonTelephone(x)));
                }
            }
            public string Url
            {
                get
                {
                    // Only the first URL is exported. An empty list gives null, which
                    // Newtonsoft.Json writes as a null value under its default settings.
                    if (!System.Linq.Enumerable.Any<DirectoryContext>(Contact.Urls))
                    {
                        return null;
                    }
                    return Contact.Urls[0].userDataHandle;
                }
            }
            public string Tags
            {
                get
                {
                    // No tags give null. Several tags are joined with the separator text from the
                    // resource lookup; a single tag gives just its value.
                    if (!System.Linq.Enumerable.Any<XmlFileHelper>(Contact.Tags))
                    {
                        return null;
                    }
                    return string.Join(MemoryDesigner.PublishResource(8031), System.Linq.Enumerable.Select<XmlFileHelper, string>(Contact.Tags, (XmlFileHelper x) => x.userDataHandle));
                }
            }
            public string Email
            {
                get
                {
                    // Only the first email is exported, or null when there are none.
                    TreeNodeInfo treeNodeInfo = System.Linq.Enumerable.FirstOrDefault<TreeNodeInfo>(Contact.Emails);
                    if (treeNodeInfo == null)
                    {
                        return null;
                    }
                    return treeNodeInfo.userDataHandle;
                }
            }
            public string Categories
            {
                get
                {
                    // There is no emptiness check here, so an empty collection joins to an empty
                    // string rather than null as Tags gives.
                    return string.Join(MemoryDesigner.PublishResource(8031), Contact.Categories);
                }
            }
            public System.Collections.Generic.List<NetworkManager.JsonAddresss> Addresses
            {
                get
                {
                    return System.Linq.Enumerable.ToList<NetworkManager.JsonAddresss>(System.Linq.Enumerable.Select<ConnectionSettings, NetworkManager.JsonAddresss>(Contact.Addresses, (ConnectionSettings x) => new NetworkManager.JsonAddresss(x)));
                }
            }
            /// <summary>
            /// Contacts carry no file items, so this returns a new empty list on each call.
            /// </summary>
            public System.Collections.Generic.List<MenuSettings> Files()
            {
                return new System.Collections.Generic.List<MenuSettings>();
            }
        }

        /// <summary>
        /// Name and Number of one ProjectScope entry, read on each get.
        /// </summary>
        public sealed class JsonTelephone
        {
            private readonly ProjectScope Telephone;
            public JsonTelephone(ProjectScope telephone)
            {
                Telephone = telephone;
            }

            public string Name
            {
                get
                {
                    return Telephone.urlInitialized;
                }
            }
            public string Number
            {
                get
                {
                    return Telephone.userDataHandle;
                }
            }
        }

        /// <summary>
        /// Maps ConnectionSettings fields onto address keys one to one, with no formatting or
        /// checks. Null source fields serialize as null.
        /// </summary>
        public sealed class JsonAddresss
        {
            private readonly ConnectionSettings Address;
            public JsonAddresss(ConnectionSettings address)
            {
                Address = address;
            }

            public string Street
            {
                get
                {
                    return Address.userDataHandle;
                }
            }
            public string City
            {
                get
                {
                    return Address.idHandle;
                }
            }
            public string State
            {
                get
                {
                    return Address.childOutput;
                }
            }
            public string Zip
            {
                get
                {
                    return Address.rootAddress;
                }
            }
            public string Country
            {
                get
                {
                    return Address.managerAvailable;
                }
            }
            public string CountryCode
            {
                get
                {
                    return Address.outputEnabled;
                }
            }
        }

        /// <summary>
        /// Appointment fields under display keys. It has no file items.
        /// </summary>
        public sealed class JsonAppointment : OutlineType
        {
            private readonly Appointment Appointment;
            public JsonAppointment(Appointment appointment)
            {
                Appointment = appointment;
            }

            public string Summary
            {
                get
                {
                    return Appointment.Summary;
                }
            }
            public string Location
            {
                get
                {
                    return Appointment.Location;
                }
            }
            public string Description
            {
                get
                {
                    return Appointment.Description;
                }
            }
            [Newtonsoft.Json.JsonPropertyAttribute("Start date")]
            public System.Nullable<System.DateTime> Start
            {
                get
                {
                    return SelectionToken.IncreaseFile(Appointment.Start);
                }
            }
            [Newtonsoft.Json.JsonPropertyAttribute("End date")]
            public System.Nullable<System.DateTime> End
            {
                get
                {
                    return SelectionToken.IncreaseFile(Appointment.End);
                }
            }
            [Newtonsoft.Json.JsonPropertyAttribute("Time zone")]
            public string TimeZone
            {
                get
                {
                    return Appointment.timezone;
                }
            }
            [Newtonsoft.Json.JsonPropertyAttribute("All day")]
            public bool AllDay
            {
                get
                {
                    return Appointment.AllDay;
                }
            }
            /// <summary>
            /// Serialized as the ToString text of frequency rather than its raw value.
            /// </summary>
            public string Frequency
            {
                get
                {
                    return Appointment.frequency.ToString();
                }
            }
            public System.Collections.Generic.List<MenuSettings> Files()
            {
                return new System.Collections.Generic.List<MenuSettings>();
            }
        }

        /// <summary>
        /// Note wrapper whose Attachments are wrapped once at construction, as in JsonMessage, so
        /// the objects Write fills are the ones serialized. Its other properties read the note
        /// live.
        /// </summary>
        public sealed class JsonNote : OutlineType
        {
            private readonly Note Note;
            public readonly System.Collections.Generic.List<MenuSettings> Attachments;
            public JsonNote(Note note)
            {
                Note = note;
                Attachments = System.Linq.Enumerable.ToList<MenuSettings>(System.Linq.Enumerable.Select<OptionsTable, NetworkManager.JsonAttachment>(Note.Attachments, (OptionsTable x) => new NetworkManager.JsonAttachment(x)));
            }

            public string Title
            {
                get
                {
                    return Note.Title;
                }
            }
            public string Body
            {
                get
                {
                    // An unlocked note exports OpenBody with every occurrence of one resource text
                    // removed. A locked note exports a fixed resource text instead of any body.
                    if (!Note.Locked)
                    {
                        return Note.OpenBody.Replace(MemoryDesigner.PublishResource(74837), "");
                    }
                    return MemoryDesigner.PublishResource(133259);
                }
            }
            [Newtonsoft.Json.JsonPropertyAttribute("Date modified")]
            public System.Nullable<System.DateTime> Modified
            {
                get
                {
                    return SelectionToken.IncreaseFile(Note.Modified);
                }
            }
            public bool Deleted
            {
                get
                {
                    return Note.deleted;
                }
            }
            /// <summary>
            /// Returns the shared Attachments list, so writing these items fills the "Path" values
            /// that the note's JSON shows.
            /// </summary>
            public System.Collections.Generic.List<MenuSettings> Files()
            {
                return Attachments;
            }
        }

        /// <summary>
        /// Call record with no file items. Direction decides which side the fixed resource text
        /// fills.
        /// </summary>
        public sealed class JsonCall : OutlineType
        {
            private readonly Call Call;
            public JsonCall(Call call)
            {
                Call = call;
            }

            public string From
            {
                get
                {
                    // From and To follow call direction. An incoming call puts Actor in From and
                    // the fixed resource text in To; an outgoing call is the reverse, matching how
                    // JsonMessage orders sender and recipient.
                    if (!Call.Incoming)
                    {
                        return MemoryDesigner.PublishResource(74781);
                    }
                    return Call.Actor;
                }
            }
            public string To
            {
                get
                {
                    if (!Call.Incoming)
                    {
                        return Call.Actor;
                    }
                    return MemoryDesigner.PublishResource(74781);
                }
            }
            public string Name
            {
                get
                {
                    // Derived from the linked contact by AssemblyConverter.SplitStore,
                    // independently of Actor.
                    return AssemblyConverter.SplitStore(Call.contact);
                }
            }
            [Newtonsoft.Json.JsonPropertyAttribute("Start date")]
            public System.Nullable<System.DateTime> Start
            {
                get
                {
                    return SelectionToken.IncreaseFile(Call.Start);
                }
            }
            /// <summary>
            /// Newtonsoft.Json writes a TimeSpan in its standard text form; for example, ninety
            /// seconds becomes "00:01:30".
            /// </summary>
            public System.TimeSpan Duration
            {
                get
                {
                    return Call.Duration;
                }
            }
            public string Location
            {
                get
                {
                    return Call.Location;
                }
            }
            [Newtonsoft.Json.JsonPropertyAttribute("Bandwidth usage")]
            public string BandwidthUsage
            {
                get
                {
                    return Call.BandwidthUsage;
                }
            }
            public System.Collections.Generic.List<MenuSettings> Files()
            {
                return new System.Collections.Generic.List<MenuSettings>();
            }
        }

        /// <summary>
        /// Location record read live from the view model. It has no file items.
        /// </summary>
        public sealed class JsonLocation : OutlineType
        {
            private readonly Location Location;
            public JsonLocation(Location location)
            {
                Location = location;
            }

            public System.Nullable<System.DateTime> Timestamp
            {
                get
                {
                    return SelectionToken.IncreaseFile(Location.Timestamp);
                }
            }
            /// <summary>
            /// Invariant culture keeps the decimal point fixed across locales. For example, 51.5
            /// never becomes "51,5".
            /// </summary>
            public string Latitude
            {
                get
                {
                    return Location.Latitude.ToString(CultureInfo.InvariantCulture);
                }
            }
            /// <summary>
            /// Uses the same invariant formatting as Latitude. Both appear as strings in the JSON,
            /// not numbers.
            /// </summary>
            public string Longitude
            {
                get
                {
                    return Location.Longitude.ToString(CultureInfo.InvariantCulture);
                }
            }
            public string Source
            {
                get
                {
                    return Location.Source;
                }
            }
            public System.Collections.Generic.List<MenuSettings> Files()
            {
                return new System.Collections.Generic.List<MenuSettings>();
            }
        }

        /// <summary>
        /// Voicemail record that is also its own file item. The audio comes from recording.native,
        /// and the JSON gets metadata plus the "Path" that Write sets.
        /// </summary>
        public sealed class JsonVoicemail : OutlineType, MenuSettings
        {
            private readonly norbera.presenter.DataViewModels.VoicemailVM Voicemail;
            public JsonVoicemail(VoicemailVM voicemail)
            {
                Voicemail = voicemail;
                // The null-conditional chain leaves Destination null when there is no recording or
                // no native file.
                Destination = Voicemail.recording?.native?.name;
            }

            /// <summary>
            /// Without a recording, returns true, writes nothing and leaves PathOnDisk null.
            /// Otherwise it follows the JsonAttachment rules: false when the target exists and
            /// overwriting is off, no directory creation, and a blocking copy through RegisterDisk.
            /// </summary>
            public bool Write(string folder, bool overwriteExisting)
            {
                if (Voicemail.recording != null)
                {
                    PathOnDisk = NetworkManager.CombineWithin(folder, Destination);
                    if (!overwriteExisting)
                    {
                        if (File.Exists(PathOnDisk))
                        {
                            return false;
                        }
                    }
                    Voicemail.recording.native.RegisterDisk(PathOnDisk, default(System.Threading.CancellationToken)).Wait();
                }
                return true;
            }
            [Newtonsoft.Json.JsonPropertyAttribute("Path")]
            public string PathOnDisk
            {
                get;
                private set;
            }
            public System.Nullable<System.DateTime> Date
            {
                get
                {
                    return SelectionToken.IncreaseFile(Voicemail.date);
                }
            }
            public string Sender
            {
                get
                {
                    return AssemblyConverter.ToggleVector(Voicemail);
                }
            }
            public string Callback
            {
                get
                {
                    return Voicemail.callback;
                }
            }
            /// <summary>
            /// Passed through as stored; no unit conversion is applied here.
            /// </summary>
            public long Duration
            {
                get
                {
                    return Voicemail.duration;
                }
            }
            public System.Nullable<System.DateTime> Expires
            {
                get
                {
                    return SelectionToken.IncreaseFile(Voicemail.expiresOn);
                }
            }
            public System.Nullable<System.DateTime> Trashed
            {
                get
                {
                    return SelectionToken.IncreaseFile(Voicemail.trashedOn);
                }
            }
            public string Flags
            {
                get
                {
                    // Serialized as the ToString text of flags.
                    return Voicemail.flags.ToString();
                }
            }
            /// <summary>
            /// Returning this wrapper makes the voicemail audio one of the file items to write.
            /// </summary>
            public System.Collections.Generic.List<MenuSettings> Files()
            {
                return new System.Collections.Generic.List<MenuSettings>
                {
                    this
                };
            }
            [Newtonsoft.Json.JsonIgnoreAttribute]
            public string Destination
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Values are copied at construction into public readonly fields, which Newtonsoft.Json
        /// serializes. A missing Url leaves both Name and Uri null instead of throwing.
        /// </summary>
        public sealed class JsonBrowserHistory : OutlineType
        {
            public readonly System.Nullable<System.DateTime> Date;
            public readonly string Name;
            public readonly string Uri;
            public JsonBrowserHistory(BrowserHistory value)
            {
                Date = SelectionToken.IncreaseFile(value.VisitDateTime);
                Name = value.Url?.urlInitialized;
                Uri = value.Url?.userDataHandle;
            }

            public System.Collections.Generic.List<MenuSettings> Files()
            {
                return new System.Collections.Generic.List<MenuSettings>();
            }
        }
    }
}

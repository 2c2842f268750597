/*
 * Wraps presenter data view models for appointments, calls, contacts, notes and voicemails, plus
 * ActionManager objects, in list-row objects built on IconType or MemoryDesigner. At construction
 * each row copies and formats the source's fields into display properties. Each hand-written
 * setter stores its value and then passes its own property name to ResolveTextFile, so every
 * assignment in a constructor also goes through that hook. Several MemoryDesigner rows keep the
 * wrapped object as Source and copy IsSelected onto its selected field, either from a
 * PropertyChanged handler or, in ProjectToken, from an override of ResolveTextFile. Appointment
 * date text is built from Start and End ticks read as UTC.
 */
using System;
using norbera.presenter;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using norbera.presenter.DataViewModels;
using DataViewModels = norbera.presenter.DataViewModels;
using norbera.util;
using Foundation;
using System.Collections;

 
namespace merged
{
	public sealed class WindowInvoker : IconType
	{
		/// <summary>
		/// The appointment this row was built from; the constructor and BuildSummary read every
		/// displayed value from it.
		/// </summary>
		public DataViewModels.Appointment idToken;
		public WindowInvoker(int imageIndex, DataViewModels.Appointment source)
			: base(imageIndex, source.Summary)
        {
            this.idToken = source;

            // The base receives source.Summary as the title; when that is null or empty,
            // Description is used instead, and when both are empty the title stays empty.
            if (string.IsNullOrEmpty(this.Title))
            {
                if (!string.IsNullOrEmpty(this.idToken.Description))
                {
                    this.Title = this.idToken.Description;
                }
            }

            this.IsAllDay = this.idToken.AllDay;

            // Summary is built only after Title is final, so when the title came from Description,
            // BuildSummary sees the two as equal and does not repeat the description.
            this.Summary = BuildSummary(this.idToken, Title);

            // A missing Start, or one equal to DateTime.MinValue, counts as undated and takes the
            // else branch at the end.
            if (this.idToken.Start.HasValue && this.idToken.Start.Value != DateTime.MinValue)
            {
                if (this.idToken.AllDay)
                {
                    // All-day starts are stamped as UTC but not converted to local time, so the
                    // shown calendar date stays as stored; converting a midnight start in a zone
                    // west of UTC would move it to the previous day.
                    this.StartDateTime = new DateTime(this.idToken.Start.Value.Ticks, DateTimeKind.Utc);

                    this.Date = new DateTime(this.idToken.Start.Value.Ticks, DateTimeKind.Utc).ToShortDateString();
                    this.Time = "All-day";
                    this.Duration = "All-day";
                }
                else
                {
                    // Timed starts are read as UTC ticks and shifted to local time, so Date and
                    // Time show the local clock.
                    this.StartDateTime = new DateTime(this.idToken.Start.Value.Ticks, DateTimeKind.Utc).ToLocalTime();

                    this.Date = this.StartDateTime.ToShortDateString();
                    this.Time = this.StartDateTime.ToShortTimeString();

                    if (this.idToken.End.HasValue)
                    {
                        // The stored End minus Start needs no zone conversion because both values
                        // are on the same clock. For example, 09:00 to 10:30 gives a 1:30:00
                        // TimeSpan, which NetworkInvoker.ResolveTextFile turns into the Duration
                        // text.
                        var diff = this.idToken.End.Value.Subtract(this.idToken.Start.Value);
                        this.Duration = NetworkInvoker.ResolveTextFile(diff);
                    }
                    else
                    {
                        // A timed appointment with no End gets an empty duration rather than
                        // All-day.
                        this.Duration = "";
                    }
                }
            }
            else
            {
                // Undated appointments show All-day in all three text fields and keep MinValue as
                // the start.
                this.StartDateTime = DateTime.MinValue;
                this.Time = this.Duration = this.Date = "All-day";
            }
        }

        private string time;
        private string duration;
        private string date;
        private DateTime startDateTime;
        private bool isAllDay;
        private string summary;

        /// <summary>
        /// Every setter passes its own property name to ResolveTextFile, even when the value has not
        /// changed.
        /// </summary>
        public string Time
        {
            get { return time; }
            set
            {
                time = value;
                ResolveTextFile(nameof(Time));
            }
        }

        public string Duration
        {
            get { return duration; }
            set
            {
                duration = value;
                ResolveTextFile(nameof(Duration));
            }
        }

        public string Date
        {
            get { return date; }
            set
            {
                date = value;
                ResolveTextFile(nameof(Date));
            }
        }

        public DateTime StartDateTime
        {
            get { return startDateTime; }
            set
            {
                startDateTime = value;
                ResolveTextFile(nameof(StartDateTime));
            }
        }

        public bool IsAllDay
        {
            get { return isAllDay; }
            set
            {
                isAllDay = value;
                ResolveTextFile(nameof(IsAllDay));
            }
        }

        /// <summary>
        /// Standard .NET "f" pattern: the full date with a short time, in the current culture.
        /// </summary>
        private static readonly string DateFormat = "f";

        public string Summary
        {
            get { return summary; }
            set
            {
                summary = value;
                ResolveTextFile(nameof(Summary));
            }
        }

        /// <summary>
        /// Lines are added in this order: location, dates, recurrence, then a blank line and the
        /// description when it differs from the title.
        /// </summary>
        private static string BuildSummary(DataViewModels.Appointment appointment, string title)
        {
            var builder = new StringBuilder();

            if (appointment.Location != null)
            {
                if (!string.IsNullOrEmpty(appointment.Location))
                {
                    builder.AppendLine(string.Format("Location: {0}", appointment.Location));
                }
                else if (!string.IsNullOrEmpty(appointment.Location))
                {
                    builder.AppendLine(string.Format("Location: {0}", appointment.Location));
                }
            }

            AppendDateLines(appointment, builder);

            if (appointment.frequency != Frequency.OneTime)
            {
                builder.AppendLine(string.Format("Recurrence: {0}", appointment.frequency));
            }

            // The comparison is against the final title, so a description that became the title is
            // left out. A null description that differs from the title still appends a blank line
            // and then an empty line.
            if (appointment.Description != title)
            {
                builder.AppendLine();
                builder.AppendLine(appointment.Description);
            }

            return builder.ToString();
        }

        private static void AppendDateLines(DataViewModels.Appointment appointment, StringBuilder builder)
        {
            // Undated appointments add no date lines, which matches the constructor's All-day
            // fallback.
            if (!appointment.Start.HasValue || appointment.Start.Value == DateTime.MinValue) return;

            if (!appointment.AllDay)
            {
                var start = new DateTime(appointment.Start.Value.Ticks, DateTimeKind.Utc).ToLocalTime();
                // A missing End becomes MinValue, which the checks below treat as the no-end
                // marker.
                var end = appointment.End.HasValue ? new DateTime(appointment.End.Value.Ticks, DateTimeKind.Utc).ToLocalTime() : DateTime.MinValue;

                // Example: a start at 22:00 one day and an end at 01:00 the next, both local, give
                // one "f" range line; same-day events show only the start. The following line
                // gives the times in the "T" long time pattern, as a range whenever End exists.
                if (end != DateTime.MinValue && end.Date != start.Date)
                {
                    builder.AppendLine(string.Format("{0} - {1}", start.ToString(DateFormat), end.ToString(DateFormat)));
                }
                else
                {
                    builder.AppendLine(start.ToString(DateFormat));
                }

                if (end != DateTime.MinValue)
                {
                    builder.AppendLine(string.Format("{0} - {1}", start.ToString("T"), end.ToString("T")));
                }
                else
                {
                    builder.AppendLine(start.ToString("T"));
                }
            }
            else
            {
                // All-day starts stay in UTC as in the constructor, and the time part of the "f"
                // line shows whatever the stored ticks hold.
                var start = new DateTime(appointment.Start.Value.Ticks, DateTimeKind.Utc);
                builder.AppendLine(start.ToString(DateFormat));
                builder.AppendLine("All-day");
            }
        }
    }
    /// <summary>
    /// Row for an ActionManager whose title and group are set from the manager only after the base
    /// constructor has run.
    /// </summary>
    public sealed class DockingPaneProvider : MemoryDesigner<ActionManager>
    {

        /// <summary>
        /// An empty or null name (bgh) gives an empty title, and a missing store (uriList) puts the
        /// row in the "Backup" group.
        /// </summary>
        public DockingPaneProvider(ActionManager site) : base(site.bgg, site.bgh, site)
        {
            this.Title = string.IsNullOrEmpty(site.bgh) ? "" : site.bgh;

            this.GroupName = string.IsNullOrEmpty(site.uriList) ? "Backup" : site.uriList;
        }
    }
    public sealed class DomainProvider : IconType
    {
        /// <summary>
        /// Takes plain values rather than a view model: isVideo is stored inverted as
        /// IsPhoneVisible, id is stored as FaceTimeBandwidth, and the TimeSpan is turned into text
        /// by NetworkInvoker.ResolveTextFile.
        /// </summary>
        public DomainProvider(int index, string title, string contact, string number, bool isMissed, TimeSpan duration, bool isVideo, string id)
            : base(index, title)
        {
            this.Contact = contact;
            this.Number = number;
            this.IsMissed = isMissed;
            this.Duration = NetworkInvoker.ResolveTextFile(duration);
            this.IsPhoneVisible = !isVideo;
            this.FaceTimeBandwidth = id;
        }

        private string contact;
        private string number;
        private bool isMissed;
        private string duration;
        private bool isPhoneVisible;
        private string faceTimeBandwidth;

        public string Contact
        {
            get { return contact; }
            set
            {
                contact = value;
                ResolveTextFile(nameof(Contact));
            }
        }

        public string Number
        {
            get { return number; }
            set
            {
                number = value;
                ResolveTextFile(nameof(Number));
            }
        }

        public bool IsMissed
        {
            get { return isMissed; }
            set
            {
                isMissed = value;
                ResolveTextFile(nameof(IsMissed));
            }
        }

        public string Duration
        {
            get { return duration; }
            set
            {
                duration = value;
                ResolveTextFile(nameof(Duration));
            }
        }

        public bool IsPhoneVisible
        {
            get { return isPhoneVisible; }
            set
            {
                isPhoneVisible = value;
                ResolveTextFile(nameof(IsPhoneVisible));
            }
        }

        public string FaceTimeBandwidth
        {
            get { return faceTimeBandwidth; }
            set
            {
                faceTimeBandwidth = value;
                ResolveTextFile(nameof(FaceTimeBandwidth));
            }
        }
    }
    public sealed class DeploymentSite : MemoryDesigner<DataViewModels.Call[]>
    {

        public DeploymentSite(int imageIndex, string title, DataViewModels.Call[] source)
            : base(imageIndex, title, source)
        {
            // When IsSelected changes on this row, every Call in Source takes the new value. Other
            // property changes are ignored, and selecting a single Call does not flow back to the
            // row here.
            this.PropertyChanged += (_, __) =>
                {
                    if (__.PropertyName == "IsSelected")
                    {
                        foreach (var item in Source)
                        {
                            item.selected = this.IsSelected;
                        }
                    }
                };
        }
    }
    public class ActivatorInvoker : IconType
    {

        /// <summary>
        /// lockMap is stored and called only when BuildActivator runs, not at construction.
        /// </summary>
        public ActivatorInvoker(int imageIndex, string title, TimeSpan duration,
            Func<OutlineTable> lockMap) : base(imageIndex, title)
        {
            this.Duration = NetworkInvoker.ResolveTextFile(duration);
            this.lockMap = lockMap;
        }

        /// <summary>
        /// Each call invokes lockMap again, derives key from the returned OutlineTable through
        /// OutlineTable.DeleteBitmap, and hands that same object back as IDisposable for the caller
        /// to dispose.
        /// </summary>
        public IDisposable BuildActivator(out string key)
        {
            OutlineTable locker = null;

            locker = lockMap();
            key = OutlineTable.DeleteBitmap(locker);

            return locker;
        }

        private readonly Func<OutlineTable> lockMap;
        private string duration;
        private bool isPlaying;

        public string Duration
        {
            get { return duration; }
            set
            {
                duration = value;
                ResolveTextFile(nameof(Duration));
            }
        }

        public bool IsPlaying
        {
            get { return isPlaying; }
            set
            {
                isPlaying = value;
                ResolveTextFile(nameof(IsPlaying));
            }
        }
    }
    public sealed class BookmarkInvoker : MemoryDesigner<DataViewModels.Contact>
    {

        public BookmarkInvoker(int imageIndex, DataViewModels.Contact source)
            : base(imageIndex, RebuildPath(source), source)
        {
            // Single-contact form of the selection copying: only IsSelected changes are written to
            // Source.selected.
            this.PropertyChanged += (_, __) =>
            {
                if (__.PropertyName == "IsSelected")
                {
                    Source.selected = this.IsSelected;
                }
            };
        }

        public static string RebuildPath(DataViewModels.Contact source)
        {
            var seperator = " ";

            // Non-blank name parts are joined with one space: Forename Ann, a blank Middlename and
            // Surname Lee give "Ann Lee". With no usable name part, Company is used, and "No Name"
            // when Company is blank too.
            var name = string.Join(seperator, new[] { source.Forename, source.Middlename, source.Surname }.Where(s => !string.IsNullOrWhiteSpace(s)));

            if (string.IsNullOrWhiteSpace(name))
            {
                if (string.IsNullOrWhiteSpace(source.Company)) return "No Name";


                return source.Company;
            }
            else
            {
                return name;
            }
        }
    }
    public sealed class ProjectToken : MemoryDesigner<DataViewModels.Note>
    {
        /// <summary>
        /// This constructor passes no Note, so Source is null and ModifiedDate is empty; a
        /// non-empty title gets a fixed prefix added in front.
        /// </summary>
        public ProjectToken(int imageIndex, string title, string groupname) : base(imageIndex, title, null)
        {
            this.Type = IconCollection.urlInitialized;
            this.ModifiedDate = string.Empty;

            if (!string.IsNullOrEmpty(Title))
            {
                Title = string.Format("â {0}", Title);
            }

            this.GroupName = groupname;
        }

        /// <summary>
        /// Wraps a Note with a Type different from the other constructor's. ModifiedDate is the
        /// Modified value formatted by AssemblyConverter.RegisterVector, or empty when there is
        /// none.
        /// </summary>
        public ProjectToken(int imageIndex, DataViewModels.Note source, string group) : base(imageIndex, source.Title, source)
        {
            this.Type = IconCollection.userDataHandle;

            if (source.Modified.HasValue)
            {
                this.ModifiedDate = AssemblyConverter.RegisterVector(source.Modified.Value);
            }
            else
            {
                this.ModifiedDate = string.Empty;
            }


            if (!string.IsNullOrEmpty(Title))
            {
                Title = source.Title;

            }

            this.GroupName = group;
        }

        /// <summary>
        /// Runs the base handling first, then copies the selection onto the Note. This override
        /// takes the place of the PropertyChanged handlers the other rows subscribe.
        /// </summary>
        public override void ResolveTextFile(string propertyName)
        {
            base.ResolveTextFile(propertyName);

            if (propertyName == "IsSelected")
            {
                Source.selected = IsSelected;
            }
        }

        public string TitleWithDate
        {
            get
            {
                // Example: a note titled Plan gives "Plan - " followed by the RegisterVector text
                // of Modified, or "Plan - -" when Modified is absent; with no Source the result is
                // empty. Reading this property also assigns the same text to Title.
                var title = Source != null
                    ? string.Format("{0} - {1}", Source.Title, Source.Modified.HasValue ? AssemblyConverter.RegisterVector(Source.Modified.Value) : "-") ?? string.Empty
                    : string.Empty;

                var title_sv = title;

                Title = title;

                return title_sv;
            }
        }


        private string modifiedDate;

        public string ModifiedDate
        {
            get { return modifiedDate; }
            set
            {
                modifiedDate = value;
                ResolveTextFile(nameof(ModifiedDate));
            }
        }

        public IconCollection Type { get; private set; }
    }
    public sealed class ActionSettings : MemoryDesigner<DataViewModels.VoicemailVM[]>
    {

        /// <summary>
        /// source must hold at least one voicemail, because source[0] supplies the title through
        /// ActivatorSet.FreeDevice and an empty array throws IndexOutOfRangeException before the
        /// base constructor runs. Selection is then copied onto every item, as in DeploymentSite.
        /// </summary>
        public ActionSettings(int imageIndex, DataViewModels.VoicemailVM[] source)
            : base(imageIndex, ActivatorSet.FreeDevice(source[0]), source)
        {
            this.PropertyChanged += (_, __) =>
            {
                if (__.PropertyName == "IsSelected")
                {
                    foreach (var item in Source)
                    {
                        item.selected = this.IsSelected;
                    }
                }
            };
        }
    }
}

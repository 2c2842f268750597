using System;
using System.Collections.Generic;
using merged;

namespace norbera.presenter.DataViewModels
{
    [DVMTag("note", "notes", "notes")]
    public class Note : DataViewModel
    {
        /// <summary>
        /// Only this constructor creates the Attachments list; the parameterless one leaves it
        /// null.
        /// </summary>
        public Note(string title, DateTime? modified, string summary, string body, string folder="")
        {
            Title = title;
            Modified = modified;
            Summary = summary;
            Body = body;
            Attachments = new List<merged.OptionsTable>();
            Folder = folder;
        }

        public Note()
        {
        }

        public string Title;
        public DateTime? Modified;
        public string Summary;
        public string Body;
        public List<merged.OptionsTable> Attachments { get; set; }
        public string Folder;
        public string TopFolder;
        public string SubFolder;
        public NoteType NoteType;
        /// <summary>
        /// A locked note keeps its text closed: OpenBody holds what may be shown, and LockedBody
        /// opens the text with a password, giving null when the password does not open it.
        /// </summary>
        public bool Locked;
        public string OpenBody;
        public Func<string, string> LockedBody;
    }
}

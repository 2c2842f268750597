using merged;
using System;

namespace norbera.presenter.DataViewModels
{
    [DVMTag("voicemail","voicemails", "voicemail")]
    public partial class VoicemailVM : SoundVM, IconTree
    {
        public long id;
        public DateTime? date;
        public string sender;
        public string callback;
        public long duration;
        public DateTime? expiresOn;
        public DateTime? trashedOn;
        public long flags;
        public Contact contact;
        /// <summary>
        /// The voicemail's sound: read from backup files, the voicemail is its own recording.
        /// </summary>
        public SoundVM recording;

        /// <summary>
        /// A voicemail read from a data record: the caller sets its fields and its recording.
        /// </summary>
        public VoicemailVM()
        {
        }

        /// <summary>
        /// The voicemail's actor is its sender, matched to an address-book entry like a call's.
        /// </summary>
        string IconTree.Actor => sender;

        Contact IconTree.contact
        {
            get { return contact; }
            set { contact = value; }
        }
    }
}

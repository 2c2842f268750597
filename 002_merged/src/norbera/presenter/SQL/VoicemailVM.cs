using merged;
using System;

namespace norbera.presenter.DataViewModels
{
    [DVMTag("voicemail","voicemails", "voicemail")]
    public class VoicemailVM : SoundVM, IconTree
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
        /// The voicemail metadata fields are left at defaults here and filled by the caller.
        /// </summary>
        public VoicemailVM(PartitionService bf) : base(bf)
        {
            recording = this;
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

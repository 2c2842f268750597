/*
 * Holds Snapchat records as data view models, each tagged with singular and plural names and a
 * "Snapchat" label through DVMTag. SnapchatStory carries a story's address, key, IV and downloaded
 * file. SnapchatMessage carries a message with its actor, time and attachments, and exposes its
 * deleted flag and contact through interface properties.
 */
using System;
using System.Collections.Generic;
using merged;

namespace norbera.presenter.DataViewModels
{
    [DVMTag("story", "stories", "Snapchat")]
    public class SnapchatStory : DataViewModel
    {
        public SnapchatStory()
        { }

        public string Url { get; set; }
        public string Key { get; set; }
        public string Iv { get; set; }

        public IconService DownloadFile { get; set; }

        public string Id { get; set; }
        public string Username { get; set; }
    }

    [DVMTag("message", "messages", "Snapchat")]
    public class SnapchatMessage : DataViewModel, PackageStack, merged.OptionsResolver
    {
        /// <summary>
        /// The address-book entry of the actor, when one was matched.
        /// </summary>
        public Contact contact;

        /// <summary>
        /// Reads and writes the class's own deleted member, so both routes share one flag.
        /// </summary>
        bool merged.OptionsResolver.deleted { get { return deleted; } set { deleted = value; } }

        /// <summary>
        /// Forwards to the public contact field, so a contact set through the interface is the one
        /// stored on the message.
        /// </summary>
        Contact merged.IconTree.contact { get { return contact; } set { contact = value; } }


        public SnapchatMessage()
        {
        }

        public string Id { get; set; }
        public string Actor { get; set; }
        public DateTime Date { get; set; }
        public string Message { get; set; }
        public string State { get; set; }

        public string Group { get; set; }
        public bool IsFromMe { get; set; }

        public List<merged.OptionsTable> Attachments { get; set; }

        /// <summary>
        /// Always returns "Message", whatever the state, group or attachments.
        /// </summary>
        public string MessageType
        {
            get
            {
                return "Message";
            }
        }
    }
}

/*
 * Holds one Kik chat message as a DataViewModel record with settable properties, tagged through
 * DVMTag with "message", "messages" and "Kik". The explicit interface members pass deleted to the
 * inherited deleted member and contact to the public contact field, so both views always read and
 * write the same value.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using merged;

namespace norbera.presenter.DataViewModels
{
    [DVMTag("message", "messages", "Kik")]
    public class KikMessage : DataViewModel, merged.PackageStack, merged.OptionsResolver
    {
        /// <summary>
        /// The address-book entry of the actor, when one was matched.
        /// </summary>
        public Contact contact;

        bool merged.OptionsResolver.deleted { get { return deleted; } set { deleted = value; } }

        Contact merged.IconTree.contact { get { return contact; } set { contact = value; } }

        public KikMessage()
        { }
        public string Id { get; set; }
        public string Actor { get; set; }
        public DateTime Date { get; set; }
        public string Message { get; set; }
        public string State { get; set; }
        public string Group { get; set; }
        public bool IsFromMe { get; set; }

        public List<merged.OptionsTable> Attachments { get; set; }

        /// <summary>
        /// Always "Message" for this type.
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

/*
 * Holds one WeChat chat message as a DataViewModel record. Like the other message records, it
 * forwards the interface members deleted and contact to the inherited deleted member and the
 * public contact field. Unlike them, it reports a MessageType that depends on its Type property.
 */
using System;
using System.Collections.Generic;
using norbera.presenter.DataViewModels;
using merged;

namespace norbera.presenter.DataViewModels
{
    [DVMTag("message", "messages", "WeChat")]
    public class WeChatMessage : DataViewModel, merged.PackageStack, merged.OptionsResolver
    {
        /// <summary>
        /// The address-book entry of the actor, when one was matched.
        /// </summary>
        public Contact contact;

        bool merged.OptionsResolver.deleted { get { return deleted; } set { deleted = value; } }

        Contact merged.IconTree.contact { get { return contact; } set { contact = value; } }


        public WeChatMessage()
        {
        }

        public string Id { get; set; }
        public string Actor { get; set; }
        public DateTime Date { get; set; }
        public string Message { get; set; }
        public string State { get; set; }
        public bool IsFromMe { get; set; }

        public string Group { get; set; }
        public List<merged.OptionsTable> Attachments { get; set; }

        public string MessageType
        {
            get
            {
                // For example, Type set to Unknown yields "Untrack", and every other value yields
                // "Message".
                return Type == WeChatMessageType.Unknown ? "Untrack" : "Message";
            }
        }

        public WeChatMessageType Type { get; set; }
    }
}

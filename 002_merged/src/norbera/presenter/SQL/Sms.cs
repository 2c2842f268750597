/*
 * Holds one text-message record: its sender, body, timestamp, direction and delivery flags, plus
 * an address-book match and conversation data filled in later. Explicit interface members read and
 * write the deleted flag and the contact field directly, so a write through either interface or
 * the class changes the same storage.
 */
using System;
using System.Collections.Generic;

namespace norbera.presenter.DataViewModels {
    [DVMTag("SMS", "SMS", "SMS")]
    public partial class Sms: DataViewModel, merged.ViewDictionary, merged.OptionsResolver {
        /// <summary>
        /// The address-book entry of the actor, when one was matched.
        /// </summary>
        public Contact contact;

        bool merged.OptionsResolver.deleted { get { return deleted; } set { deleted = value; } }

        /// <summary>
        /// Reads and writes the public contact field, keeping both access paths in step.
        /// </summary>
        Contact merged.IconTree.contact { get { return contact; } set { contact = value; } }

        public bool ContainsInlineAttachments;
        public bool Undelivered;
        public bool Archived;

        public bool iMessage;

        /// <summary>
        /// Written from their caller (AspectEventArgs): the conversation's id and the conversation's
        /// other members.
        /// </summary>
        public string ConversationId;
        public string[] queryHandle;

        public Sms() { }
        /// <summary>
        /// Direction is stored inverted: incoming true gives IsFromMe false. Attachments, Id, State
        /// and Group stay unset.
        /// </summary>
        public Sms(string actor, string message, DateTime received,
            bool incoming, bool undelivered, bool archived) {
            Actor = actor;
            Message = message;
            Date = received;
            IsFromMe = !incoming;
            Undelivered = undelivered;
            Archived = archived;
        }

        public string Actor {
            get;
            set;
        }

        public string Message {
            get;
            set;
        }

        public List<merged.OptionsTable> Attachments {
            get;
            set;
        }

        public string Id {
            get;
            set;
        }

        public DateTime Date {
            get;
            set;
        }

        public bool IsFromMe {
            get;
            set;
        }

        public string State {
            get;
            set;
        }

        /// <summary>
        /// Computed on each read from the iMessage flag, so it never needs storing; the two strings
        /// come from CloseDisk.
        /// </summary>
        public string MessageType {
            get {
                if (iMessage)
                    return merged.DriveTree.CloseDisk(59064);
                else
                    return merged.DriveTree.CloseDisk(9319);
            }
        }

        public string Group {
            get;
            set;
        }
    }
}

/*
 * One WhatsApp chat message. Its constructor maps raw column values into typed properties, turning
 * unknown type codes into Unknown and setting Actor to whichever party is not the device owner.
 * Explicit interface members let shared code flag the message as deleted and attach a matched
 * contact. Neither constructor sets Attachments, so it stays null until a caller assigns it.
 */
using System;
using System.Collections.Generic;
using merged;
using norbera.presenter.DataViewModels;

namespace norbera.presenter.DataViewModels
{
	[DVMTag("message","messages", "WhatsApp")]
	public class WhatsAppMessage : DataViewModel, PackageStack, merged.OptionsResolver
    {
        /// <summary>
        /// The address-book entry of the actor, when one was matched.
        /// </summary>
        public Contact contact;

        /// <summary>
        /// This forwards to the message's own deleted member, so flagging through
        /// merged.OptionsResolver and reading the message directly see the same value.
        /// </summary>
        bool merged.OptionsResolver.deleted { get { return deleted; } set { deleted = value; } }

        Contact merged.IconTree.contact { get { return contact; } set { contact = value; } }

        public WhatsAppMessage()
        {
        }

        public WhatsAppMessage(long id, string chatId, int messageStatus, int messageType, DateTime messageDate, string messageText,
            string messageFrom, string messageTo, bool isFromMe, string group, int groupEventType)
        {
            // The numeric id is kept as its decimal text.
            Id = id.ToString();
            ChatId = chatId;
            Status = messageStatus;
            // A code not defined in WhatsAppMessageType becomes Unknown rather than an undefined
            // enum value.
            Type = Enum.IsDefined(typeof(WhatsAppMessageType), messageType) ?
                (WhatsAppMessageType)messageType : WhatsAppMessageType.Unknown;
            Date = messageDate;
            Message = messageText;
            // Actor is the other party: the recipient for sent messages and the sender for
            // received ones.
            Actor = isFromMe ? messageTo : messageFrom;
            IsFromMe = isFromMe;
            Group = group;
            GroupEventType = groupEventType;
        }

        public string Id { get; set; }
		public string ChatId { get; set; }
		public int Status { get; set; }
		public WhatsAppMessageType Type { get; set; }
		public DateTime Date { get; set; }
		public string Message { get; set; }
		public string Actor { get; set; }
		public bool IsFromMe { get; set; }
		public string Group { get; set; }
        public List<merged.OptionsTable> Attachments { get; set; }
	    public int GroupEventType { get; set; }

        public string MessageType
	    {
	        get
	        {
                string label;
                // Unknown and GroupEvent messages get one label and every other type gets another.
                if (Type != WhatsAppMessageType.Unknown
                 && Type != WhatsAppMessageType.GroupEvent)
	            {
	                label = SelectionScope.CopyAddin(9882);
	            }
	            else
	            {
                    label = SelectionScope.CopyAddin(10282);
	            }
                return label;
	        }
	    }

	    public string State { get; set; }
    }
}

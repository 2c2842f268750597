/*
 * Holds one text message for display, either built empty and filled property by property or set
 * through the constructor, and reports its kind from the iMessage flag.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace norbera.presenter.DataViewModels
{
    [DVMTag("SMS", "SMS", "Messages")]
    public class Sms : DataViewModel, IChatMessage
    {
        public bool ContainsInlineAttachments;
        public bool Undelivered;
        public bool Archived;
        public bool iMessage = false; //iMessage or SMS

        public Sms() { }

        /// <summary>
        /// IsFromMe stores the inverse of incoming, so an incoming message gets IsFromMe false;
        /// Attachments, Id, State and Group stay at their defaults.
        /// </summary>
        public Sms(string actor,string message,DateTime received,bool incoming,bool undelivered,bool archived)
        {
            Actor = actor;
            Message = message;
            Date = received;
            IsFromMe = !incoming;
            Undelivered = undelivered;
            Archived = archived;
        }

        public string Actor { get; set; }
        public string Message { get; set; }
        public List<MessageAttachment> Attachments { get; set; }
        public string Id { get; set; }
        public DateTime Date { get; set; }
        public bool IsFromMe { get; set; }
        public string State { get; set; }
        /// <summary>
        /// Reads "SMS" unless the iMessage field was set to true.
        /// </summary>
        public string MessageType { get { return iMessage ? "iMessage" : "SMS"; } }
        public string Group { get; set; }
    }
}

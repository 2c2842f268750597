/*
 * A call-history entry: the other party, an optional start time, the duration, the direction and
 * whether the call connected. Location and bandwidth text are set after construction. Through
 * merged.IconTree it exposes Actor as read-only and lets contact be read and written, so code
 * working on IconTree can attach a matched address-book entry.
 */
using System;

namespace norbera.presenter.DataViewModels
{
    [DVMTag("call", "calls", "call history")]
    public class Call : DataViewModel, merged.IconTree
    {
        public string Actor;
        public DateTime? Start;
        public TimeSpan Duration;
        public bool Incoming;
        public bool Connected;
        public string Location;
        public string BandwidthUsage;
        /// <summary>
        /// The address-book entry of the actor, when one was matched.
        /// </summary>
        public Contact contact;

        public Call(string actor, DateTime? start, TimeSpan duration, bool incoming, bool connected)
        {
            Actor = actor;
            Start = start;
            Duration = duration;
            Incoming = incoming;
            Connected = connected;
        }

        string merged.IconTree.Actor => Actor;

        Contact merged.IconTree.contact
        {
            get { return contact; }
            set { contact = value; }
        }
    }

}

/*
 * A message record whose properties are set one by one after the parameterless constructor;
 * explicit interface members route the contact and deleted values to the class's own storage.
 */
using System;
using System.Collections.Generic;
namespace norbera.presenter.DataViewModels
{
    [DVMTag ("message", "messages", "Tinder")]
    public class TinderMessage:DataViewModel, merged.PackageStack, merged.OptionsResolver
    {
        /// <summary>
        /// The address-book entry of the actor, when one was matched.
        /// </summary>
        public Contact contact;

        /// <summary>
        /// Reads and writes go straight to the member named deleted.
        /// </summary>
        bool merged.OptionsResolver.deleted { get { return deleted; } set { deleted = value; } }

        Contact merged.IconTree.contact { get { return contact; } set { contact = value; } }

        public TinderMessage ()
        {
        }

        public string Id { get; set; }
        public string Actor { get; set; }
        public DateTime Date { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// State always reads empty and discards writes, and MessageType is fixed at "SMS".
        /// </summary>
        public string State { get{ return string.Empty; }set{ } }
        public string Group { get; set; }
        public bool IsFromMe { get; set; }
        public List<merged.OptionsTable> Attachments { get; set; }
        public string MessageType {get{ return "SMS"; }}
    }
}

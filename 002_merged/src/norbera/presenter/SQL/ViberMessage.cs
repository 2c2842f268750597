/*
 * Data model for one Viber message, tagged with DVMTag, holding actor, date, text, state,
 * direction, group and attachments as plain properties. Both interfaces are implemented explicitly
 * and forward the deleted flag and the contact to members of this class.
 */
using System;
using System.Collections.Generic;

namespace norbera.presenter.DataViewModels
{
	[DVMTag("message", "messages", "Viber")]
	public class ViberMessage :  DataViewModel, merged.PackageStack, merged.OptionsResolver
	{
		/// <summary>
		/// The address-book entry of the actor, when one was matched.
		/// </summary>
		public Contact contact;

		/// <summary>
		/// Forwards to the inherited deleted member, so both views share one flag.
		/// </summary>
		bool merged.OptionsResolver.deleted { get { return deleted; } set { deleted = value; } }

		Contact merged.IconTree.contact { get { return contact; } set { contact = value; } }

		public ViberMessage() {}

		public string Id { get; set; }
		public string Actor { get; set; }
		public DateTime Date { get; set; }
		public string Message { get; set; }
		public string State { get; set; }
		public bool IsFromMe { get; set; }
		public string Group { get; set; }
		public List<merged.OptionsTable> Attachments { get; set; }
		/// <summary>
		/// Always returns the same SelectionScope constant, whatever the message content.
		/// </summary>
		public string MessageType { get { return merged.SelectionScope.CopyAddin(9882); } }
	}
}

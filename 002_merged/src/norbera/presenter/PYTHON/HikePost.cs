using merged;
using System;
using System.Collections.Generic;

namespace norbera.presenter.DataViewModels
{
	[DVMTag("post", "posts", "Hike Timeline")]
	public class HikePost : DataViewModel, PackageStack, merged.OptionsResolver
	{
		/// <summary>
		/// The address-book entry of the actor, when one was matched.
		/// </summary>
		public Contact contact;

		bool merged.OptionsResolver.deleted { get { return deleted; } set { deleted = value; } }

		Contact merged.IconTree.contact { get { return contact; } set { contact = value; } }

		public string Id { get; set; }
		public string Actor { get; set; }
		public DateTime Date { get; set; }
		public string Message { get; set; }
		/// <summary>
		/// Hike posts carry no state: the getter always returns empty and any value assigned is
		/// discarded.
		/// </summary>
		public string State { get { return string.Empty; } set { } }
		public string Group { get; set; }
		public bool IsFromMe { get; set; }
		public List<merged.OptionsTable> Attachments { get; set; }
		/// <summary>
		/// Uses a different label entry from HikeMessage, so timeline posts are labelled apart from
		/// messages.
		/// </summary>
		public string MessageType { get { return SelectionScope.CopyAddin(35577); } }
	}
}

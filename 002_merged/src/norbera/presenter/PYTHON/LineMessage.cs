using merged;
using System;
using System.Collections.Generic;

namespace norbera.presenter.DataViewModels
{
	[DVMTag("message", "messages", "Line")]
	public class LineMessage : DataViewModel, PackageStack, merged.OptionsResolver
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
		/// Unlike Hike, Line messages keep whatever State value is assigned.
		/// </summary>
		public string State { get; set; }
		public string Group { get; set; }
		public bool IsFromMe { get; set; }
		public List<merged.OptionsTable> Attachments { get; set; }
		public string MessageType { get { return SelectionScope.CopyAddin(9882); } }
	}
}

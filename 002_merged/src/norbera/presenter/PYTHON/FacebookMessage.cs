using merged;
using System;
using System.Collections.Generic;

namespace norbera.presenter.DataViewModels
{
	/// <summary>
	/// The tag supplies the singular, plural and source names that the exporters use for display
	/// text and file names.
	/// </summary>
	[DVMTag("message", "messages", "Facebook")]
	public class FacebookMessage : DataViewModel, PackageStack, merged.OptionsResolver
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
		public string State { get; set; }
		public string Group { get; set; }
		public bool IsFromMe { get; set; }
		public List<merged.OptionsTable> Attachments { get; set; }
		/// <summary>
		/// The type label is taken from the same entry as HikeMessage and LineMessage, so all three
		/// share one label.
		/// </summary>
		public string MessageType { get { return SelectionScope.CopyAddin(9882); } }
	}
}

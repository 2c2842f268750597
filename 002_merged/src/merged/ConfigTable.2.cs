using System;

namespace merged
{
	/// <summary>
	/// The contact-support view (AddinLayout.contactSupportView), as its window controller
	/// EditorLayout implements it: shown with the product's name, icon and details; each link it
	/// holds is reported through action.
	/// </summary>
	public interface ConfigTable
	{
		void SearchTextFile(string productName, ContextList resolver, string details);

		Action<EditorEditor> action { set; }
	}
}

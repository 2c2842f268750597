using System;
using norbera.presenter.DataViewModels;

namespace merged
{
	/// <summary>
	/// Because IComparable is included, every implementer must also define an ordering.
	/// </summary>
	public interface AspectConverter: DialogList, OptionsType, ControlFactory, OptionsResolver, IconTree, IComparable
	{

		/// <summary>
		/// Returns a DialogList, a type this interface itself extends.
		/// </summary>
		DialogList CloseEditor { get; }

		/// <summary>
		/// Gets or sets a value indicating whether the date is shown.
		/// </summary>
		/// <value><c>true</c> if show date; otherwise, <c>false</c>.</value>
		bool ShowDate { get; set; }

		bool ShowTic { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the name is shown.
		/// </summary>
		/// <value><c>true</c> if show name; otherwise, <c>false</c>.</value>
		bool ShowName { get; set; }

		bool SelectFile { get; set; }

		string SearchToolbar { get; }

		/// <summary>
		/// Gets or sets the display spacing.
		/// </summary>
		/// <value>The display spacing.</value>
		string MessageSpacing { get; set; }
	}
}

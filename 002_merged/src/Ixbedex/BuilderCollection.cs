using AppKit;

namespace Ixbedex
{
	/// <summary>
	/// NSTableRowView with custom logic for row selection highlight
	/// </summary>
	public sealed class BuilderCollection : NSTableRowView
	{
		public BuilderCollection() : base()
		{}
		
		/// <summary>
		/// Always reports no selection highlight; assigning a
		/// different style has no effect.
		/// </summary>
		public override NSTableViewSelectionHighlightStyle SelectionHighlightStyle
		{
			// Returning None stops AppKit from drawing a selection background for rows that use
			// this view.
			get { return NSTableViewSelectionHighlightStyle.None; }
			set {}
		}
	}
}

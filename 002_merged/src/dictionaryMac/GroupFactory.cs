/*
 * Supplies the views for a table of WindowContext items and turns row clicks into an event.
 * ShouldSelectRow raises SplitCommand with the clicked item and always refuses the selection.
 * ResolveTextFile chooses a cell identifier by column and fills a text cell from Title, Contact,
 * Number or Duration, or builds a non-text view from IsPlaying for one column.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using System;
using System.Linq;
using merged;
using MenuScope = merged.MenuScope;
namespace dictionaryMac
{
	public sealed class GroupFactory : OutlineLayout<WindowContext>
	{
		public GroupFactory() : base()
		{
			// An empty handler lets SplitCommand be raised without a null check.
			SplitCommand = (sender, e) => { };
		}

		/// <summary>
		/// Hides the base member of the same name; the base.SplitCommand calls below still reach
		/// the base member, not this event.
		/// </summary>
		public new event EventHandler<AddinResolver> SplitCommand;

		public override bool ShouldSelectRow(NSTableView tableView, nint row)
		{
			// A row past the end of the sequence makes ElementAt throw.
			var voiceMail = cuu.ElementAt((int)row);
			SplitCommand(this, new AddinResolver(voiceMail));

			// Returning false leaves the selection unchanged.
			return false;
		}

		protected override NSView ResolveTextFile(NSTableView tableView, NSTableColumn column,
			nint row, WindowContext item)
		{
			NSView view = null;
			string text = string.Empty;
			bool isTextCell = true;
			var voiceMail = item;
			string cellIdentifier = string.Empty;

			if (column.Identifier.Equals(MenuScope.ResolveTextFile(114263)))
			{
				cellIdentifier = MenuScope.ResolveTextFile(114286);
				isTextCell = false;
			}

			else if (column.Identifier.Equals(MenuScope.ResolveTextFile(114347)))
			{
				cellIdentifier = MenuScope.ResolveTextFile(114370);
				text = voiceMail.Title;
			}

			else if (column.Identifier.Equals(MenuScope.ResolveTextFile(114431)))
			{
				cellIdentifier = MenuScope.ResolveTextFile(114460);
				text = voiceMail.Contact;
			}

			else if (column.Identifier.Equals(MenuScope.ResolveTextFile(114527)))
			{
				cellIdentifier = MenuScope.ResolveTextFile(114554);
				text = voiceMail.Number;
			}

			else if (column.Identifier.Equals(MenuScope.ResolveTextFile(114619)))
			{
				cellIdentifier = MenuScope.ResolveTextFile(114650);
				text = voiceMail.Duration;
			}

			// An unmatched column keeps isTextCell true, so it gets a text cell with empty
			// identifier and text.
			if (isTextCell)
			{
				var cell = base.SplitCommand(tableView, cellIdentifier);
				cell.StringValue = text;
				view = cell;
			}

			else
				view = base.SplitCommand(tableView, MenuScope.ResolveTextFile(114286), voiceMail.IsPlaying,
					MenuScope.ResolveTextFile(114286));

			return view;
		}
		}
}

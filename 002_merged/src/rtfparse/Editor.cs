using System;
using AppKit;
using Foundation;
using merged;

namespace rtfparse {
	/// <summary>
	/// Wraps an inner editor and hands it the column and link handlers, so callers never touch the
	/// inner editor directly.
	/// </summary>
	public sealed class Editor : IRTFEditor {
		Action<IRTFToken>		columnAction;
		Predicate<string>		linkAction;
		IRTFEditor				selectionEditor;

		public Editor() {
			SelectionEditor = new NSRTFEditor ();
		}

		public void SavePage (RTFPage page) {
			// Handlers are pushed again before each save, so the inner editor always saves with
			// the latest ones.
			SelectionEditor.ColumnAction = ColumnAction;
			SelectionEditor.LinkAction = LinkAction;
			SelectionEditor.SavePage (page);
		}

		public void ToggleDockingPane(bool showParser, int? paneLayout, bool[] dockingPanesShown) {
			SelectionEditor.ToggleDockingPane (showParser, paneLayout, dockingPanesShown);
		}
	
		public void Close() {
            NetworkToken.ExtractPlugin(new Action(SelectionEditor.Close));
        }
	
		/// <summary>
		/// Setting this also passes it to the inner editor at once; only the setter is public.
		/// </summary>
		public Action<IRTFToken> ColumnAction {
			set {
				columnAction = value;
				SelectionEditor.ColumnAction = ColumnAction;
			}
			private get {
				return columnAction;
			}
		}
	
		public Predicate<string> LinkAction {
			set {
				linkAction = value;
				SelectionEditor.LinkAction = LinkAction;
			}
			private get {
				return linkAction;
			}
		}

		IRTFEditor SelectionEditor {
			get { return selectionEditor; }
			set { selectionEditor = value; }
		}

	}
}

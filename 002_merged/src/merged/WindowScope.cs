/*
 * Holds display state for one Note: TestBuilder stores the note, derives Body and Locked, then
 * calls UpdateMethod to rebuild the title strings, and UncheckQueue swaps in the unlocked body.
 * Title and Content read the current note live, while the other properties keep values from the
 * last call that set them.
 */
using norbera.presenter.DataViewModels;
using AssemblyConverter = norbera.presenter.AssemblyConverter;

namespace merged
{
	public sealed class WindowScope
	{
		private Note _note;
		private string _formattedTitle;
		private string _attachmentsTitle;
		private string _body;
		private bool _isLocked;
		/// <summary>
		/// Set only by UncheckQueue; TestBuilder leaves it as it was when a new note is loaded.
		/// </summary>
		private bool _isUnlocked;

		public WindowScope()
		{
			FormattedTitle = string.Empty;
		}

		public string FormattedTitle {
			get { return _formattedTitle; }
			private set { _formattedTitle = value; }
		}

		// ===================================================================
		public string AttachmentsTitle {
			get { return _attachmentsTitle; }
			private set { _attachmentsTitle = value; }
		}

		// ===================================================================
		public string Title {
			get { return _note != null ? _note.Title : string.Empty; }
		}

		// ===================================================================
		public string Body {
			get { return _body; }
			private set { _body = value; }
		}

		// ===================================================================
		public bool Locked {
			get { return _isLocked; }
			private set { _isLocked = value; }
		}

		public bool UnLocked {
			get { return _isUnlocked; }
			private set { _isUnlocked = value; }
		}

		// ===================================================================
		public string Content {
			// Falls back to the title when OpenBody is null.
			get { return _note != null ? (_note.OpenBody ?? _note.Title) : string.Empty; }
		}

		// ===================================================================
		public bool UncheckQueue(string password)
		{
			// Needs a note from TestBuilder first; a null result leaves Body and UnLocked
			// untouched.
			var openBody = _note.LockedBody(password);
			if (openBody != null) {
				Body = openBody;
				// The assignment yields true, which is returned.
				return UnLocked = true;
			}
			return false;
		}

		// ===================================================================
		public void UpdateMethod()
		{
			// Cleared first so that a null note leaves FormattedTitle empty.
			FormattedTitle = AttachmentsTitle = string.Empty;
			AttachmentsTitle = MemoryDesigner.PublishResource(66491);
			if (_note != null) {
				var modified = _note.Modified != null ? AssemblyConverter.RegisterVector(_note.Modified.Value) : MemoryDesigner.PublishResource(66514);
				FormattedTitle = string.Format(MemoryDesigner.PublishResource(66539), AssemblyConverter.AttachClient(_note.NoteType), _note.Title, modified);
				if (_note.NoteType == NoteType.LOCAL) {
					AttachmentsTitle = AttachmentsTitle + MemoryDesigner.PublishResource(66578);
				}
			}
		}

		// ===========================================================
		public void TestBuilder(Note note)
		{
			_note = note;
			// A locked note shows its summary, or empty if none, followed by a fixed suffix
			// instead of the open body.
			Body = _note != null ? (note.Locked ? (note.Summary ?? string.Empty) + MemoryDesigner.PublishResource(66627) : _note.OpenBody ?? string.Empty) : string.Empty;
			Locked = _note != null ? note.Locked : false;

			UpdateMethod();
		}
	}
}

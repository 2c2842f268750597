using System;
using System.Threading;
using norbera.presenter;

namespace merged
{
	/// <summary>
	/// The coordinator that the backup views share (DirectoryList.alu, handed to the ECG, PIN
	/// recovery, USB backup and password presenters): it is one of the data views, so it holds the
	/// opened backup, and ami is the backup-password request that the password dialog's presenter
	/// (StoreTable) sets: the backup's name, the callback that receives the password (null when
	/// the dialog is closed) and whether a set password may be overwritten. Its tiles and opened
	/// source are ActivityAttribute's (UpdateLine, OrderPane and PublishDisk are called on it), which
	/// its data-view members hand on to.
	/// </summary>
	public sealed class SymbolTable : ActivityAttribute, BookmarkSite, LineProvider
	{
		public Action<string, Action<string>, bool> ami;

		private CommandType source;

		public void RemoveDomain(CommandType source, CancellationToken token)
		{
			this.source = source;
			PublishDisk(source, token);
		}

		public bool BuildDisk(DVMTagAttribute tag)
		{
			return OpenContext(tag);
		}

		public string ToggleRegistry
		{
			get { return EditOutline; }
		}
	}
}

/*
 * Exports video records: JoinDevice casts the record to VideoVM, builds a long output name through
 * ContextManager.ToggleRegistry and derives an index-prefixed short name from its last path
 * segment. It then passes the record's albums, or an empty list when DockingPaneQueue.rootWindow
 * is false, to SearchTextFile, which fills the error list that is returned.
 */
using merged;

namespace norbera.mac
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using presenter;
	using norbera.presenter.DataViewModels;
	using norbera.services;
	using FileVM = norbera.presenter.DataViewModels.FileVM;
	using DataVM = norbera.presenter.DVMTagAttribute;

	[ComponentStream(1, true, false, 0)]
	sealed class TreeNodeAttribute : DockingPaneQueue
	{
		public TreeNodeAttribute() : base()
		{

		}

		public override string DisableComponent
		{
			get
			{
				return "Matched Calls";
			}
		}

		protected override DataVM[] UnregisterPane => new[] { AspectSite.ResolveTextFile(typeof(VideoVM)) };

		protected override IList<string> JoinDevice(FileVM file, string output, string path, bool forceOutput, Predicate<string> directoryExists, int index)
		{
			// UnregisterPane limits this exporter to VideoVM, so the cast expects only video records.
			VideoVM video = (VideoVM)file;
			var errors = new List<string>();
			// On Unix this gives "/.../", and on Windows "\...\".
			string replacement = Path.DirectorySeparatorChar + "..." + Path.DirectorySeparatorChar;
			var longFileNameAvec3Points = ContextManager.ToggleRegistry(path, output, extractDirectory, extractSourceDirectory, options.IncreaseFile(EmulatorTree.userDataHandle), options.IncreaseFile(EmulatorTree.childOutput), forceOutput, directoryExists);
			// Example: index 3 and "a/b/clip.mp4" give "3 - clip.mp4"; with no separator
			// LastIndexOf returns -1, so the whole name is kept.
			string fileNameAvecNumero = index + " - " + longFileNameAvec3Points.Substring(longFileNameAvec3Points.LastIndexOf(Path.DirectorySeparatorChar) + 1);
			var albumsList = new List<string>();
			// When the flag is false the list stays empty and SearchTextFile receives no albums.
			if (DockingPaneQueue.rootWindow)
			{
				albumsList = video.albums.ToList();
			}
			SearchTextFile(albumsList, errors, longFileNameAvec3Points, replacement, Path.DirectorySeparatorChar, fileNameAvecNumero);
			return errors;
		}
	}
}

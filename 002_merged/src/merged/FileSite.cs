using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using norbera.presenter;

namespace merged
{
	/// <summary>
	/// The source that DeviceToken fills the static data views from at start-up, before any backup
	/// is open: it is named for the application and holds no items, so every tag counts none.
	/// </summary>
	public static class FileSite
	{
		public static CommandType ToggleRegistry(AddinLayout layout)
		{
			return new StartSource();
		}

		internal sealed class StartSource : CommandType
		{
			public event SolutionQueue propStoreDisposed = delegate { };

			public string sourceName
			{
				get { return EditorOptions.AppLongName; }
			}

			public void ListEditor(DVMTagAttribute tag)
			{
			}

			public int DisposeMemory(DVMTagAttribute tag, CancellationToken token)
			{
				return 0;
			}

			public bool OrderReference(DVMTagAttribute tag)
			{
				return false;
			}

			public IEnumerable<DataViewModel> BatchBuildStream(DVMTagAttribute tag, CancellationToken token)
			{
				return Enumerable.Empty<DataViewModel>();
			}

			public IEnumerable<DVMTagAttribute> ReduceEmulator()
			{
				return Enumerable.Empty<DVMTagAttribute>();
			}

			public DirectoryFactory attributes
			{
				get { return default(DirectoryFactory); }
			}

			public AspectDesigner ListTextFile
			{
				get { return null; }
			}
		}
	}
}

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
		public static EmulatorSet ToggleRegistry(AddinLayout layout)
		{
			return new StartSource();
		}

		private sealed class StartSource : EmulatorSet
		{
			public event Action<bool, DVMTagAttribute> BuildDisk = delegate { };

			public string sourceName
			{
				get { return EditorOptions.AppLongName; }
			}

			public void SaveAction(DVMTagAttribute tag)
			{
			}

			public int EditMenuItem(DVMTagAttribute tag, CancellationToken token)
			{
				return 0;
			}

			public bool RemoveSelection(DVMTagAttribute tag)
			{
				return false;
			}

			public IEnumerable<DataViewModel> ExitDockingPane(DVMTagAttribute tag, CancellationToken token)
			{
				return Enumerable.Empty<DataViewModel>();
			}

			public IEnumerable<DVMTagAttribute> GenerateConfig()
			{
				return Enumerable.Empty<DVMTagAttribute>();
			}

			public ComponentTable attributes
			{
				get { return default(ComponentTable); }
			}

			public PackageManager config { get; set; }

			public StubEditor ToggleRegistry
			{
				get { return null; }
			}
		}
	}
}

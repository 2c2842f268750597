using System;

namespace merged
{
	/// <summary>
	/// The main window as its menus' presenter DirectoryList (DeviceToken.ala) wires it: the menu
	/// items' events, the licence labels, the purchase button and the parts of the window that
	/// DirectoryList hands on. The main view TemplateSerializer is one (DeviceToken passes
	/// AddinLayout.mainView); PrintAssembly queues an action for one of the window's start-up stages.
	/// </summary>
	public interface ConnectionManager
	{
		event Action RemoveOptions;

		event Action EnableStore;

		event Action SplitQueue;

		event Action SaveAction;

		event Action BatchBuildPackage;

		event Action EditForm;

		event Action ReplaceConfig;

		event Action ToggleRegistry;

		event Action EditMenuItem;

		event Action BuildDisk;

		event Action RemoveDomain;

		event Action InsertProject;

		event Action CopyPage;

		SymbolScope backupPermissionsView { get; set; }

		PluginInvoker expertMode { get; }

		TextFile backupMenu { get; }

		bool showPurchase { get; set; }

		bool DeleteDomain { set; }

		bool IncreasePlugin { set; }

		NetworkLayout FreeEmulator { set; }

		StubLayout<OptionsSerializer> BuildStore { get; }

		string ShowConfig { set; }

		string UncheckNetwork { set; }

		void PrintAssembly (Action action, ConditionEventArgs stage);

		/// <summary>
		/// The file's extension with its dot: the suffix of its temporary copy, and the kind that
		/// AssemblyConverter.LoadComponent tests. Written from its callers.
		/// </summary>
		static string IncreaseFile (IconService file) => System.IO.Path.GetExtension (file.name);
	}
}

using System;

namespace merged
{
	/// <summary>
	/// The main window as the start-up code wires it: its menu and view parts, the labels it sets
	/// and the events its buttons raise.
	/// </summary>
	public interface TemplateSerializer : ConnectionManager
	{
		event FunctionAttribute childOutput;

		event FunctionAttribute idHandle;

		event FunctionAttribute managerAvailable;

		event FunctionAttribute outputEnabled;

		event FunctionAttribute rootAddress;

		event FunctionAttribute userDataLength;

		event FunctionAttribute parentReason;

		event FunctionAttribute queryHandle;

		event FunctionAttribute idToken;

		ConnectionAttribute FormatNode { get; }

		TemplateSettings ListIcon { get; }

		NodeHelper deviceTextView { get; }

		/// <summary>
		/// The iCloud reminder box, whose presenter is ICloudReminderPresenter (DirectoryList.aly).
		/// </summary>
		ICloudReminderView icloudReminder { get; }

		DeviceStack SplitStore { get; set; }

		/// <summary>
		/// The SDK actions' stack (activate, buy, ...), whose presenter is ControlTable (DeviceToken.alg).
		/// </summary>
		SolutionStack FindBookmark { get; }

		string ToggleVector { set; }

		bool CloneAssistant { set; }

		string SaveDisk { set; }

		string ResolveImage { set; }

		/// <summary>
		/// Switches the main menu's SearchToolbar item on or off; an export turns it off while it runs.
		/// </summary>
		bool PublishEmulator { set; }

		void QuoteVector (TextFileList level, string backupName, string testString);

		/// <summary>
		/// Opens (zoomIn) or closes the loading overlay; renderMenuName, when given, is its title.
		/// </summary>
		void SaveNetwork (bool zoomIn, string renderMenuName = null);

		/// <summary>
		/// The progress sheet, made ready for a new run.
		/// </summary>
		StoreSet SelectDisk ();

		/// <summary>
		/// Shows an opened source's details.
		/// </summary>
		void AllocateEditor (norbera.presenter.DetailsVM data);

		/// <summary>
		/// The apps view's state: loading, whether any app was found, whether loading failed.
		/// </summary>
		void DeployImage (bool getEmulator, bool getList, bool getIcon);

		/// <summary>
		/// The iCloud sign-in form, and the view that asks for a sign-in's second factor.
		/// </summary>
		ConditionInvoker GenerateCommand { get; }

		norbera.services.QueueType icloud2FAChallenge { get; }
	}
}

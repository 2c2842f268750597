using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using norbera.presenter;

namespace merged
{
	/// <summary>
	/// Written from its callers (CommandDesigner, the settings binder Obneto.VectorContext and the
	/// main window's add-data menu): the iCloud accounts as a source of the sources list. Switched
	/// on, it signs in to each stored account (AssemblyConverter.FreeCommand) with its stored
	/// secret, asking nothing; SaveStore asks for another account through the main window's
	/// sign-in form; CloneOutline forgets an account. The sign-ins go through CommandQueue, which
	/// keeps each account's backups.
	/// </summary>
	public sealed class PathProvider : BuilderAttribute
	{
		public event Action<ToolboxQueue> idHandle = delegate { };

		public event Action<ToolboxQueue> managerAvailable = delegate { };

		public event Action<ToolboxQueue> childOutput = delegate { };

		public event Action<bool> urlInitialized = delegate { };

		bool optionsInitialized;

		bool userDataHandle;

		CancellationTokenSource cancelSource = new CancellationTokenSource ();

		readonly Dictionary<string, List<DeploymentTable>> loaded = new Dictionary<string, List<DeploymentTable>> ();

		public bool CloseConfig {
			get {
				return optionsInitialized;
			}
			set {
				// Only a real change acts, so assigning the same value twice signs in only once.
				if (value == optionsInitialized)
					return;
				optionsInitialized = value;
				if (optionsInitialized) {
					foreach (string account in AssemblyConverter.FreeCommand ())
						SignIn (AssemblyConverter.DisposeFile (account), null, true, success => { });
				} else {
					cancelSource.Cancel ();
					cancelSource = new CancellationTokenSource ();
					lock (loaded)
						loaded.Clear ();
				}
			}
		}

		public bool SelectFile {
			get {
				return userDataHandle;
			}
			private set {
				userDataHandle = value;
				urlInitialized (value);
			}
		}

		/// <summary>
		/// Asks for an account through the sign-in form and signs in; a remembered account is
		/// stored for later starts. done runs when the form closes.
		/// </summary>
		public void SaveStore (Action done)
		{
			ConditionInvoker login = DeviceToken.aku.mainView.GenerateCommand;
			login.RequestClose = login.Close;
			login.Login = (toolbox, remember) => {
				login.PrintTemplate = true;
				SignIn (toolbox, DeviceToken.aku.mainView.icloud2FAChallenge, false, success => {
					login.PrintTemplate = false;
					if (!success)
						return;
					if (remember)
						AssemblyConverter.ViewMenu (toolbox);
					login.Close ();
				});
			};
			login.SearchTextFile (null, () => done ());
		}

		/// <summary>
		/// Forgets the account: its stored secret, its signed-in session and its backups. done is
		/// told whether a stored account was removed, and which.
		/// </summary>
		public void CloneOutline (string account, Action<bool, string> done)
		{
			AssemblyConverter.DeployProcess (account);
			bool removed = EditorOptions.Preferences.LoadActivity (account);
			lock (loaded)
				loaded.Remove (account);
			done (removed, account);
		}

		void SignIn (ToolboxAttribute toolbox, norbera.services.QueueType queueType, bool abort, Action<bool> finished)
		{
			SelectFile = true;
			CommandQueue.UncheckEditor.LoadActivity (toolbox, queueType, (account, tables, loader) => {
				lock (loaded)
					loaded [account.urlInitialized] = tables;
				SelectFile = false;
				finished (true);
				return Task.CompletedTask;
			}, (title, message, cancelled) => {
				// A silent sign-in that has no usable secret ends with no title and says nothing.
				if (title != null && !cancelled)
					EditorOptions.ShowMessageView (new DiskQueue { uriList = title, versionInstance = message });
				SelectFile = false;
				finished (false);
				return Task.CompletedTask;
			}, () => { }, cancelSource.Token, abort);
		}
	}
}

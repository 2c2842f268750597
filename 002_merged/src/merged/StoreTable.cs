/*
 * Runs a password dialog for one device held in lockCollection, letting the user set a password,
 * change it, or remove it. RemoveDomain supplies the device first; AllocateDisk(string,
 * Action<string>, bool) then resets the per-run state, asks the device for its attributes and
 * opens the view in change or set mode. View events feed field edits, submit, remove and cancel
 * back into the class. Submit and remove hand DeployForm or BuildReference to
 * EditorOptions.ThreadHandler; these call GenerateCommand and pass its result to
 * AllocateDisk(SetEncryptionResult). After UpdateLine sets isAborted, later submits and result
 * handling leave the view untouched.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Runtime.CompilerServices;
using norbera.presenter;

namespace merged
{
	public sealed class StoreTable : BookmarkSite, LineProvider
	{
		/// <summary>
		/// Chosen from the device attributes each time the dialog opens; it fixes how many fields
		/// the view shows and how field indices map to passwords.
		/// </summary>
		private enum PasswordMode
		{
			ChangePassword,
			SetPassword
		}

		/// <summary>
		/// The device being edited. RemoveDomain sets it and UpdateLine clears it;
		/// AllocateDisk(string, Action&lt;string&gt;, bool) and DeployForm dereference it, so it
		/// must be set before either runs.
		/// </summary>
		private PathSettings lockCollection;
		private BuilderEditor passwordView;
		private string currentPassword;
		private string newPassword;
		private string confirmedPassword;
		/// <summary>
		/// Label of the running operation, set by DeployForm or BuildReference and reused in the
		/// success log line.
		/// </summary>
		private string activeColor;
		private bool isAborted = false;
		private bool isSucceeded = false;
		/// <summary>
		/// Caller's callback for this run. It is cleared right after each invoke, so one run calls
		/// it at most once: with newPassword on success, or with null on cancel.
		/// </summary>
		private Action<string> completion = null;
		private PasswordMode passwordMode;

		public StoreTable ()
		{
		}

		/// <summary>
		/// Wires the class to the view and the coordinator. Each += adds a handler, so calling this
		/// twice for one view would run every handler twice per event.
		/// </summary>
		public void ReduceAssistant(AddinLayout bindUIHandlers, SymbolTable observationCoordinator)
		{
			passwordView = bindUIHandlers.usbPasswordView;
			observationCoordinator.ami = new Action<string, Action<string>, bool>(RegisterEditor);
			passwordView.RegisterClient += new Action<int, string>(this.AllocateDisk);
			passwordView.AddProcess += new Action(this.AllocateDisk);
			passwordView.UpdateDialog += new Action(this.RegisterEditor);
			passwordView.DetachMemory += new Action(this.IncreasePlugin);
		}

		/// <summary>
		/// Starts a run. It clears all passwords and flags so nothing leaks from an earlier run.
		/// The description passed to the view is restorationID plus a separator text when
		/// restorationID is non-null, followed by a fixed text.
		/// </summary>
		public void AllocateDisk (string restorationID, Action<string> deviceSelectionCompletion, bool overwrite)
		{
            AssistantType.eih.ConnectLine(PartitionFactory.ToggleRegistry(21318), PartitionFactory.ToggleRegistry(67324), "", -1);

			activeColor = null;
			currentPassword = null;
			newPassword = null;
			confirmedPassword = null;
			isAborted = false;
			isSucceeded = false;
            this.completion = deviceSelectionCompletion;
			StringBuilder selectedDevicesBuilder = new StringBuilder ();
			if (restorationID != null)
			{
				selectedDevicesBuilder.Append (restorationID);
                selectedDevicesBuilder.Append(PartitionFactory.ToggleRegistry(20473));
			}
            selectedDevicesBuilder.Append (PartitionFactory.ToggleRegistry(67363));
            lockCollection.FormatPath (new Action (() =>
            {
                // With the flag set, the view gets three field labels (current, new, confirm),
                // matching indices 0 to 2 in AllocateDisk(int, string); otherwise it gets two
                // (new, confirm), matching indices 0 and 1.
                if (lockCollection.attributes.HasFlag(DirectoryFactory.userDataHandle))
                {
                    passwordMode = PasswordMode.ChangePassword;
                    passwordView.ToggleRegistry(PartitionFactory.ToggleRegistry(68664), PartitionFactory.ToggleRegistry(68695), selectedDevicesBuilder.ToString(), new List<string>() { PartitionFactory.ToggleRegistry(68770), PartitionFactory.ToggleRegistry(68797), PartitionFactory.ToggleRegistry(68824) }, PartitionFactory.ToggleRegistry(68857), PartitionFactory.ToggleRegistry(68916), overwrite);
                }
                else
                {
                    passwordMode = PasswordMode.SetPassword;
                    passwordView.ToggleRegistry(PartitionFactory.ToggleRegistry(68975), PartitionFactory.ToggleRegistry(69000), selectedDevicesBuilder.ToString(), new List<string>() { PartitionFactory.ToggleRegistry(69049), PartitionFactory.ToggleRegistry(68824) }, PartitionFactory.ToggleRegistry(69068), overwrite);
                }
                // Both action flags start false; only field edits turn them on.
                passwordView.ExtractAction(DockingPaneOptions.urlInitialized);
                passwordView.GenerateDirectory(false);
                passwordView.FormatConnection(false);
            }), (USB.BackupFailure errorCode, string message) => this.AllocateDisk(errorCode, message));
		}

        /// <summary>
        /// Only a PathSettings (a device) is accepted as the source. Any other type aborts the dialog.
        /// </summary>
        public void RemoveDomain (CommandType modelMergePhaseSelector, CancellationToken cancelToken)
		{
			if (modelMergePhaseSelector is PathSettings)
			{
                lockCollection = modelMergePhaseSelector as PathSettings;
			} else
			{
				UpdateLine ();
			}
		}

		public bool BuildDisk (DVMTagAttribute columnModel)
		{
            return false;
		}

        public string ToggleRegistry {
			get {
				return "";
			}
		}

		/// <summary>
		/// Handles one field edit and recomputes both flags and the error from scratch. Example in
		/// change mode: current "a", new "x", confirm "y" gives the mismatch error and both flags
		/// false; changing confirm to "x" sets the FormatConnection flag and clears the error to
		/// "". Current "a" with new and confirm both empty sets the GenerateDirectory flag instead.
		/// </summary>
		private void AllocateDisk(int loginControlItemID, string serialNumber)
		{
            bool showSettingsPane = false;
            bool showWindow = false;
            string _error = "";

            switch (passwordMode)
			{
			case PasswordMode.ChangePassword:
            {
                switch (loginControlItemID)
                {
                    case 0:
                        currentPassword = serialNumber;
                        break;
                    case 1:
                        newPassword = serialNumber;
                        break;
                    case 2:
                        confirmedPassword = serialNumber;
                        break;
                    default:
                        // An index outside 0 to 2 means the view and the mode disagree.
                        throw new NotImplementedException();
                }

                if (!string.IsNullOrEmpty(currentPassword))
                {
                    // If only one of new and confirm is filled, neither flag is set and no error
                    // is shown.
                    if (string.IsNullOrEmpty(newPassword) && string.IsNullOrEmpty(confirmedPassword))
                    {
                        showWindow = true;
                    }
                    else if (!string.IsNullOrEmpty(newPassword) && !string.IsNullOrEmpty(confirmedPassword))
                    {
                        if (newPassword == confirmedPassword)
                            showSettingsPane = true;
                        else
                            _error = PartitionFactory.ToggleRegistry(67793);
                    }
                }
            }
            break;

            case PasswordMode.SetPassword:
                {
                    switch (loginControlItemID)
                    {
                        case 0:
                            newPassword = serialNumber;
                            break;
                        case 1:
                            confirmedPassword = serialNumber;
                            break;
                        default:
                            throw new NotImplementedException();
                    }

                    if (!string.IsNullOrEmpty(newPassword) && !string.IsNullOrEmpty(confirmedPassword))
                    {
                        if (newPassword == confirmedPassword)
                            showSettingsPane = true;
                        else
                            _error = PartitionFactory.ToggleRegistry(67793);
                    }
                }
                break;

            default:
                throw new NotImplementedException();
			}
            // The error is sent on every edit, so a stale mismatch message disappears once the
            // fields change.
            passwordView.FormatConnection(showSettingsPane);
            passwordView.GenerateDirectory(showWindow);
            passwordView.FormatAssembly(_error);
        }

		/// <summary>
		/// Submit handler. It repeats the conditions that enable the FormatConnection flag and
		/// throws InvalidOperationException rather than proceeding when they fail.
		/// </summary>
		private void AllocateDisk ()
		{
            if (isAborted)
            {
                return;
            }

            if (string.IsNullOrEmpty(newPassword) || newPassword != confirmedPassword)
            {
                throw new InvalidOperationException();
            }

            if (passwordMode == PasswordMode.ChangePassword)
            {
                if (string.IsNullOrEmpty(currentPassword))
                {
                    throw new InvalidOperationException();
                }
            }

			// currentPassword is assigned only in change mode and starts each run as null, so set
			// mode must still see null here.
			if (passwordMode == PasswordMode.SetPassword && currentPassword != null)
			{
				throw new InvalidOperationException();
			}

            StopUI ();
			// DeployForm is handed to EditorOptions.ThreadHandler rather than run inline, after
			// the UI has been switched to its busy state.
			EditorOptions.ThreadHandler.DisposeOutline (new ContextEventArgs (DeployForm));
		}

		/// <summary>
		/// Remove handler. It requires exactly the state that sets the GenerateDirectory flag:
		/// change mode, a current password, and empty new and confirm fields.
		/// </summary>
		private void RegisterEditor ()
		{
            if (isAborted)
            {
                return;
            }

            if (passwordMode != PasswordMode.ChangePassword)
			{
				throw new InvalidOperationException();
			}

			if (string.IsNullOrEmpty(currentPassword))
			{
				throw new InvalidOperationException();
			}

			if (!string.IsNullOrEmpty(newPassword) || !string.IsNullOrEmpty(confirmedPassword))
			{
				throw new InvalidOperationException();
			}

            StopUI ();
			EditorOptions.ThreadHandler.DisposeOutline (new ContextEventArgs (BuildReference));
		}

		/// <summary>
		/// Puts the view into a busy state before the background work: a status message, both flags
		/// false, and a separate action state.
		/// </summary>
		private void StopUI ()
		{
			passwordView.FormatAssembly (PartitionFactory.ToggleRegistry(67838));
			passwordView.FormatConnection (false);
			passwordView.GenerateDirectory(false);
			passwordView.ExtractAction (DockingPaneOptions.userDataHandle);
		}


		/// <summary>
		/// Maps the device result to a message. SUCCESS also logs with activeColor. ERROR leaves
		/// str null, so the busy message from StopUI stays shown.
		/// </summary>
		private void AllocateDisk(USB.SetEncryptionResult r)
		{
			string str = null;
			
            isSucceeded = false;

			switch (r)
			{
			case USB.SetEncryptionResult.SUCCESS:
				str = PartitionFactory.ToggleRegistry(67853);

                isSucceeded = true;

                this.JoinProcess(activeColor, PartitionFactory.ToggleRegistry(15640));
				break;

			case USB.SetEncryptionResult.INCORRECT_PASSWORD:
				str = PartitionFactory.ToggleRegistry(67876);
				break;

            case USB.SetEncryptionResult.DEVICE_LOCKED:
                str = PartitionFactory.ToggleRegistry(67949);
				break;

			case USB.SetEncryptionResult.ERROR:
				break;

			default:
				throw new NotImplementedException();
			}

            if (isAborted == false)
            {
                // When a callback is waiting, success hands it newPassword and closes the view. It
                // returns early, so the action state and message are not updated.
                if (isSucceeded && this.completion != null)
                {
                    this.completion (this.newPassword);
                    this.completion = null;
                    this.passwordView.Close ();
                    return;
                }

                // Without a callback, success moves the view to childOutput. Other results put
                // back urlInitialized, the state the view had when it opened.
                this.passwordView.ExtractAction ((isSucceeded ? DockingPaneOptions.childOutput : DockingPaneOptions.urlInitialized));
                if (str != null)
                {
                    this.passwordView.FormatAssembly(str);
                }
            }
		}

		/// <summary>
		/// Failure handler shared by FormatPath and GenerateCommand. CANCELLED and DISCONNECTED
		/// abort the run; the other listed values only show text, and NOT_TRUSTED also raises a
		/// separate message view. Unlisted values do nothing.
		/// </summary>
		private void AllocateDisk(USB.BackupFailure err, string message)
		{
			switch (err)
			{
			case USB.BackupFailure.CANCELLED:
			case USB.BackupFailure.DISCONNECTED:
				UpdateLine ();
				return;

			case USB.BackupFailure.PASSCODE_PROTECTED:
				this.passwordView.FormatAssembly (PartitionFactory.ToggleRegistry(68054));
				return;

			case USB.BackupFailure.NOT_TRUSTED:
				this.passwordView.FormatAssembly (PartitionFactory.ToggleRegistry(68188));

                EditorOptions.ShowMessageView.Invoke (new DiskQueue {
                    uriList = PartitionFactory.ToggleRegistry(14723),
                    versionInstance = PartitionFactory.ToggleRegistry(27523)
                });
				return;

			case USB.BackupFailure.ERROR_WITH_MESSAGE:
				this.passwordView.FormatAssembly (PartitionFactory.ToggleRegistry(68352) + message);
				return;

			case USB.BackupFailure.WARNING_WITH_MESSAGE:
				this.passwordView.FormatAssembly (PartitionFactory.ToggleRegistry(68369) + message);
				return;
			}
		}

		/// <summary>
		/// Cancel handler. It invokes the callback with null, and clearing it afterwards stops a
		/// later success from invoking it again.
		/// </summary>
		private void IncreasePlugin ()
		{
            completion?.Invoke (null);
            completion = null;
		}

		/// <summary>
		/// Writes a log line of info, a separator text and _status. The source name is empty when
		/// no device is held.
		/// </summary>
		private void JoinProcess (string info, string _status)
		{
            string sourceName = "";

            if (lockCollection != null)
                sourceName = lockCollection.sourceName;

            AssistantType.eih.ConnectLine(PartitionFactory.ToggleRegistry(68390), info + PartitionFactory.ToggleRegistry(68429) + _status, sourceName, -1);
        }

		/// <summary>
		/// Ends the run. isAborted makes later submits return early and stops the result handler
		/// from touching the view; the next AllocateDisk(string, Action&lt;string&gt;, bool) resets
		/// it.
		/// </summary>
		private void UpdateLine ()
		{
            isAborted = true;

            this.passwordView.FormatAssembly (PartitionFactory.ToggleRegistry(68450));
			this.passwordView.ExtractAction (DockingPaneOptions.childOutput);

            lockCollection = null;
		}

		/// <summary>
		/// Adapter whose signature matches the Action&lt;string, Action&lt;string&gt;, bool&gt;
		/// assigned to ami in ReduceAssistant.
		/// </summary>
		private void RegisterEditor(string restorationID, Action<string> deviceSelectionCompletion, bool overwrite)
		{
			AllocateDisk (restorationID, deviceSelectionCompletion, overwrite);
		}

		/// <summary>
		/// Runs on ThreadHandler. In set mode currentPassword is null here, and the call passes the
		/// entered new password.
		/// </summary>
		private void DeployForm ()
		{
			this.activeColor = (this.passwordMode == PasswordMode.ChangePassword ? PartitionFactory.ToggleRegistry(68623) : PartitionFactory.ToggleRegistry(68616));

            this.JoinProcess(activeColor, PartitionFactory.ToggleRegistry(68636));

            USB.SetEncryptionResult r = lockCollection.GenerateCommand (this.currentPassword, this.newPassword, (USB.BackupFailure err, string message) => this.AllocateDisk (err, message));
			this.AllocateDisk (r);
		}

		/// <summary>
		/// Passing null as the new password is the removal request. If it succeeds, the callback
		/// receives newPassword, which is null or empty in this path.
		/// </summary>
		private void BuildReference ()
		{
			this.activeColor = PartitionFactory.ToggleRegistry(68651);

            this.JoinProcess (activeColor, PartitionFactory.ToggleRegistry(68636));

            USB.SetEncryptionResult r = lockCollection.GenerateCommand (this.currentPassword, null, (USB.BackupFailure err, string message) => this.AllocateDisk (err, message));
			this.AllocateDisk (r);
		}
	}
}

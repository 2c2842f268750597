/*
 * Drives a start/cancel/deploy cycle for a selected PathSettings target and shows each state
 * through an XmlFileEditor. UpdateLine must run first because it sets outputEnabled and hooks up
 * the event handlers. After that, PublishDisk chooses the target and IncreaseVector resets the
 * view. The first FormatServer queues EnableMemory, which starts RebuildPlugin with
 * DisposeCondition and AllocateActivator as callbacks. When a run finishes uncancelled with an id,
 * propStoreDisposed is set, so the next FormatServer deploys that id instead.
 */
using System;
using System.Threading;
using System.Linq;
using norbera.presenter;
using norbera.presenter.Properties;
using merged;
using TemplateDictionary = norbera.services.TemplateDictionary;

namespace norbera
{
	public sealed class ToolbarToken : XmlFileSet, TemplateDictionary
	{
		/// <summary>
		/// Set by UpdateLine and passed by RemoveAspect to CloseEditor as its final action.
		/// </summary>
		private Action previousFont;
		private PathSettings previousWindow;

		/// <summary>
		/// Dereferenced by nearly every method, so calling anything before UpdateLine throws
		/// NullReferenceException.
		/// </summary>
		private XmlFileEditor outputEnabled;

		/// <summary>
		/// Set only by SearchSelection and cleared by IncreaseVector, it chooses FormatServer's
		/// branch.
		/// </summary>
		private bool propStoreDisposed;
		private string currentId;

		/// <summary>
		/// Recreated for each run in EnableMemory; ToggleActivity cancels it.
		/// </summary>
		private CancellationTokenSource childId;
		/// <summary>
		/// Holds the last non-null title, which RegisterDirectory reuses whenever its caller passes
		/// null.
		/// </summary>
		public string activeLog;

		/// <summary>
		/// Uses +=, so a second call subscribes every handler again and each one then runs twice.
		/// </summary>
		public void UpdateLine(PluginOptions a, ActivityAttribute b, Action d) {
			outputEnabled = a.usbBackupView;
			outputEnabled.userDataHandle += FormatServer;
			outputEnabled.childOutput += ToggleActivity;

			b.childOutput += LoadClient;

			previousFont = d;
		}

		public void PublishDisk(CommandType a, CancellationToken b) {
			// A null argument fails the is test and takes the clearing branch.
			if (a is PathSettings) {
				previousWindow = a as PathSettings;
				IncreaseVector();
			} else {
				previousWindow = null;
				RemoveAspect(false);
			}
		}

        private void IncreaseVector() {
            currentId = null;
			propStoreDisposed = false;

			outputEnabled.ReplacePartition(true);
			outputEnabled.JoinWindow(true);

			if (previousWindow == null) {
				RemoveAspect(false);
				return;
			}

			// hasErrors is true if any target is flagged. useIgnore needs no errors and at least
			// one target: an empty list puts subTitle1 into d with s false, while healthy targets
			// move it to e with s true.
			var targets = previousWindow.DisconnectServer(false);
			var hasErrors = targets.Any(t => t.propStoreDisposed);

			var strSource = hasErrors ? Resources.QC_PublishRound : Resources.QC_PublishWorkItem;
			var useIgnore = !hasErrors && targets.Any();

			var subTitle1 = string.Format(Resources.QC_OutlinePublish, strSource.ToLower());
			var subTitle2 = string.Format(Resources.QC_PublishHandler, strSource);
            RegisterDirectory(EditorSettings.userDataHandle, subTitle2,
                              useIgnore ? "" : subTitle1,
                              useIgnore ? subTitle1 : "",
                              Resources.QC_AppLine, useIgnore);
		}
        
        public bool OpenContext(DVMTagAttribute a) {
            return false;
        }

        public string EditOutline => "";

        /// <summary>
        /// The null check lets cancel run safely before any run has started.
        /// </summary>
        private void ToggleActivity() {
			childId?.Cancel();
		}

		private void SearchSelection() {
			propStoreDisposed = true;
			ResolveMenuItem(Resources.QC_QueueTool);
            RegisterDirectory(EditorSettings.childOutput, null, Resources.QC_PublishStory, "");

			outputEnabled.ReplacePartition(true);
		}

		public void LoadClient() {
            EditorOptions.Tracker.ConnectLine(Resources.QC_AltValue, Resources.QC_ImageFunction, "");

            IncreaseVector();
            outputEnabled.OpenPlugin();
        }

		/// <summary>
		/// The first press queues EnableMemory through DisposeOutline; after a completed run, the
		/// same press deploys currentId.
		/// </summary>
		private void FormatServer() {
			if (propStoreDisposed) {
				CommandDesigner.urlInitialized.DeployProcess(currentId, true);
				outputEnabled.GenerateComponent();
            } else {
                RegisterDirectory(EditorSettings.userDataHandle, null, Resources.QC_OutlineCreateWarning);
                outputEnabled.ReplacePartition(false);
				ResolveMenuItem(Resources.QC_MethodOperation);
				DeviceToken.aku.threadHandler.DisposeOutline(new ContextEventArgs(EnableMemory));
			}
		}

		/// <summary>
		/// Receives failure results from RebuildPlugin. DISCONNECTED goes to the failure view. The
		/// two message cases show b as their text, and every handled case other than DISCONNECTED
		/// resets. Values not listed do nothing.
		/// </summary>
		private void DisposeCondition(USB.BackupFailure a, string b) {
			switch (a) {
			case USB.BackupFailure.DISCONNECTED:
				RemoveAspect(true);
				break;
			case USB.BackupFailure.PASSCODE_PROTECTED:
                EditorOptions.ShowMessageView.Invoke(new DiskQueue { uriList = Resources.QC_OutlineAutomation, versionInstance = Resources.QC_PublishCheck});
                IncreaseVector();
				break;
			case USB.BackupFailure.NOT_TRUSTED:
                EditorOptions.ShowMessageView.Invoke(new DiskQueue { uriList = Resources.QC_OutlineActionStep, versionInstance = Resources.QC_PublishGui});
                IncreaseVector();
				break;
			case USB.BackupFailure.ERROR_WITH_MESSAGE:
                EditorOptions.ShowMessageView.Invoke(new DiskQueue { uriList = Resources.QC_OutlineStatusTable, versionInstance = b});
                IncreaseVector();
				break;
			case USB.BackupFailure.WARNING_WITH_MESSAGE:
                EditorOptions.ShowMessageView.Invoke(new DiskQueue { uriList = Resources.QC_OutlineStatus, versionInstance = b});
                IncreaseVector();
				break;

			case USB.BackupFailure.CANCELLED:
				IncreaseVector();
				break;
			}
		}
        private void RemoveAspect(bool a) {
			ResolveMenuItem(Resources.QC_QueueReport);

            var str = a ? Resources.QC_OutlineImplementation : Resources.QC_OutlineState;
            str += Resources.QC_SearchImplementation;

			RegisterDirectory(EditorSettings.childOutput, Resources.QC_OutlineOwner, str, "", Resources.QC_AppLine, false, previousFont);
			outputEnabled.ReplacePartition(false);
		}

		private void ResolveMenuItem(string a) {
			var strStatus = "";
			if (previousWindow != null) {
				strStatus = previousWindow.sourceName;
			}

			EditorOptions.Tracker.ConnectLine(Resources.QC_ParamStory, a, strStatus);
        }

		/// <summary>
		/// The default i is the literal "Start".
		/// </summary>
		private void RegisterDirectory(EditorSettings a, string b = null, string d = "", string e = "", string i = "Start", bool s = false, Action t = null) {
			if (b != null)
				this.activeLog = b;
			outputEnabled.CloseEditor(a, this.activeLog, d, e, i, s, t);
		}

		/// <summary>
		/// Disposes the previous source before replacing it. currentId is null when there is no
		/// target or RebuildPlugin returns null, and then the run is not marked done. A
		/// cancellation also skips SearchSelection.
		/// </summary>
		private void EnableMemory() {
			childId?.Dispose();
			childId = new CancellationTokenSource();

			currentId = previousWindow?.RebuildPlugin(DisposeCondition, outputEnabled.UncheckSelection, AllocateActivator, childId.Token);

			outputEnabled.JoinWindow(true);

			if (currentId == null)
				return;

			if (!childId.IsCancellationRequested) {
				SearchSelection();
			}
		}

		/// <summary>
		/// Passed to RebuildPlugin as a callback that resets JoinWindow to false.
		/// </summary>
		private void AllocateActivator() {
			outputEnabled.JoinWindow(false);
		}
	}
}

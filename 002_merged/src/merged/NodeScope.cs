/*
 * NodeScope wraps a MemoryResolver device connection: at construction it reads the device's value
 * set and pairing state, then serves single values as text through keyed getters. The three backup
 * overloads that take callbacks all funnel into RunBackup, which checks that the identity values
 * are present, runs the transfer through a ResourceFactory that shares cancelFlag, and on success
 * writes a metadata record through ToolbarDictionary. Encrypted existing backups are unlocked by
 * prompting for a password through a callback. Exceptions from device calls go to HandleException,
 * which maps known kinds to ActivatorStack failures for onFailure and reports whether the
 * exception was consumed; unconsumed ones are rethrown. Trusted holds the pairing state and is
 * refreshed by fiy and fiz, which reload device values when the device becomes trusted.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace merged
{
	public sealed class NodeScope {
		
		/// <summary>
		/// Filled by LoadDeviceValues from the device's unkeyed query and replaced as a whole on
		/// each reload; read by the keyed string lookup and by BackupEncrypted.
		/// </summary>
		private Dictionary<string, object> deviceValues;
		
		/// <summary>
		/// Passed to ResourceFactory in RunBackup, so setting Cancelled from another caller is seen
		/// by a transfer already running; Cancelled reads and writes its Value.
		/// </summary>
		private NetworkStream cancelFlag = new NetworkStream(false);
		
		private readonly MemoryResolver device;

		private bool trusted;

		/// <summary>
		/// Values are loaded first so that Trusted takes the pairing flag returned by that same
		/// device query.
		/// </summary>
		internal NodeScope(MemoryResolver resolver) {
			device = resolver;

			bool paired;
			LoadDeviceValues(out paired);
			Trusted = paired;
		}

		public string Identifier { get { return device.get_FormatMenuItem(); } }

		/// <summary>
		/// Returns the stored value as text: byte arrays become Base64 (bytes {1,2,3} give "AQID"),
		/// other values use ToString, and a missing key gives null.
		/// </summary>
		internal string FormatMenuItem(string key) {
			if (deviceValues.ContainsKey(key)) {
				object value = deviceValues[key];
				byte[] bytes = value as byte[];
				if (bytes != null) {
					return Convert.ToBase64String(bytes);
				}
				return value.ToString();
			}
			return null;
		}

		/// <summary>
		/// Querying with both arguments null returns the whole value set, and paired reports
		/// whether the device answered as paired. DiskCapacity is read only when paired, and any
		/// failure there is swallowed, so the property keeps its earlier value (null at first).
		/// </summary>
		private void LoadDeviceValues(out bool paired) {
			object values = device.GenerateDockingPane (null, null, out paired);
			deviceValues = values as Dictionary<string, object>;

			if (paired) { 
				try {
					bool found;
					DiskCapacity = device.GenerateDockingPane(WindowSite.FormatMenuItem(157871), WindowSite.FormatMenuItem(157912), out found) as long?;
				} catch {
				}
			}
		}

		/// <summary>
		/// The device may return the list as an array or as a List; anything else, null included,
		/// gives an empty list, and entries that are not strings become null entries.
		/// </summary>
		private List<string> InstalledApplications {
			get {
				bool found;
				object value = device.GenerateDockingPane(WindowSite.FormatMenuItem(157947), WindowSite.FormatMenuItem(157980), out found);
				IEnumerable<object> items;
				if (value is object[]) {
					items = value as object[];
				} else if (value is List<object>) {
					items = value as List<object>;
				} else {
					items = new List<object>();
				}
				return items.Select(item => item as string).ToList();
			}
		}

		/// <summary>
		/// A non-empty items list adds a prepare step that unlocks the existing backup and checks
		/// the items before the transfer; an empty list passes no prepare step. Returns false when
		/// HandleException consumed an exception.
		/// </summary>
		public bool FormatMenuItem(BookmarkStream backup, List<string> items, Action<ActivatorStack> onFailure, Action<double> onProgress) {
			try {
				return RunBackup(backup.messagePosition, onFailure, onProgress, null, new HashSet<string>(items), items.Any() ? (() => PrepareExistingBackup(backup, items, null)) : (Func<List<string>>)null);
			} catch (Exception exception) {
				if (HandleException(exception, onFailure))
					return false;
				throw;
			}
		}

		/// <summary>
		/// After a successful run the backup is reopened through BookmarkStream.FormatMenuItem and
		/// unlocked with the same password callback. Null is returned when the run fails, password
		/// entry is abandoned, or an exception was consumed.
		/// </summary>
		public BookmarkStream FormatMenuItem(BookmarkStream backup, List<string> items, Func<string> requestPassword, Action<ActivatorStack> onFailure, Action<double> onProgress) {
			BookmarkStream result = null;
			try {
				if (RunBackup(backup.messagePosition, onFailure, onProgress, null, new HashSet<string>(items), items.Any() ? (() => PrepareExistingBackup(backup, items, requestPassword)) : (Func<List<string>>)null)) {
					if (UnlockBackup(result = BookmarkStream.FormatMenuItem(backup), requestPassword) == false) {
						return null;
					}
				} else {
					return null;
				}
			} catch (Exception exception) {
				if (HandleException(exception, onFailure))
					return null;
				throw;
			}
			return result;
		}
		
		/// <summary>
		/// Runs into path with no item set and no prepare step; onComplete is passed through to the
		/// transfer.
		/// </summary>
		public bool FormatMenuItem(string path, Action<ActivatorStack> onFailure, Action<double> onProgress, Action onComplete) {
			try {
				return RunBackup(path, onFailure, onProgress, onComplete, null);
			} catch (Exception exception) {
				if (HandleException(exception, onFailure))
					return false;
				throw;
			}
		}

		/// <summary>
		/// Returns null when password entry is abandoned. The existing list is taken after fjn and
		/// before CheckItems, which may throw and stop the run.
		/// </summary>
		private static List<string> PrepareExistingBackup(BookmarkStream backup, List<string> items, Func<string> requestPassword) {
			if (NodeScope.UnlockBackup(backup, requestPassword) == false)
				return null;
				
			backup.fjn();

			var existing = backup.ecg.get_FormatMenuItem().ToList();
			NodeScope.CheckItems(backup, items);

			return existing;
		}

		/// <summary>
		/// A password is needed only when eby is set and ecf is not. The loop prompts again while
		/// the state is IncorrectPassword, and a null answer returns false. Success applies the
		/// password through ConnectLine; any other state throws USBMessageException, which
		/// HandleException turns into a message failure.
		/// </summary>
		private static bool UnlockBackup(BookmarkStream backup, Func<string> requestPassword) {
			if (backup.eby) {
				if (!backup.ecf) {
					iTunesBackupAPI.iTunesSetPasswordState state = iTunesBackupAPI.iTunesSetPasswordState.IncorrectPassword;
					String error = null;

					String password = null;
					while (state == iTunesBackupAPI.iTunesSetPasswordState.IncorrectPassword) {
						password = requestPassword.Invoke();

						if (password == null)
							return false;

						state = backup.FormatMenuItem(password, out error);
					}

					if (state == iTunesBackupAPI.iTunesSetPasswordState.Success) {
						backup.ConnectLine(password);
					} else if (state == iTunesBackupAPI.iTunesSetPasswordState.iOS40NotSupported) {
						throw new USB.USBMessageException(WindowSite.FormatMenuItem(13966));
					} else {
						throw new USB.USBMessageException(String.Format(WindowSite.FormatMenuItem(158017), state, error));
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Only items accepted by backup.ecg.fjp are checked. A CheckPage error equal to one
		/// specific message is tolerated; any other error aborts with USBMessageException.
		/// </summary>
		private static void CheckItems(BookmarkStream backup, List<string> items) {
			var matching = items.Where(backup.ecg.fjp);

			foreach (string item in matching) {
				string error;
				if (!backup.ecb.CheckPage(item, out error)) {
					if (error != WindowSite.FormatMenuItem(158138))
						throw new USB.USBMessageException(WindowSite.FormatMenuItem(158227) + error);
				}
			}
		}
		
		private bool RunBackup(string path, Action<ActivatorStack> onFailure, Action<double> onProgress, Action onComplete = null, HashSet<string> items = null, Func<List<string>> prepare = null)
		{
			// The four identity values and Identifier must all be non-null. Otherwise a log entry
			// records five booleans showing which were null, and onFailure gets a message failure
			// without the device being touched.
			if (get_SavePage() == null || get_ToggleDockingPane() == null || get_FormatAction() == null || get_IncreaseServer() == null || Identifier == null)
			{
				EditorContext.FormatMenuItem(WindowSite.FormatMenuItem(154989), String.Format(WindowSite.FormatMenuItem(158304), get_SavePage() == null, get_ToggleDockingPane() == null, get_FormatAction() == null, get_IncreaseServer() == null, Identifier == null), true);
				onFailure.Invoke(new ActivatorStack (USB.BackupFailure.ERROR_WITH_MESSAGE, WindowSite.FormatMenuItem(158409), null));
				return false;
			}

			// Gives the transfer a no-op, so it never receives a null completion callback.
			if (onComplete == null)
				onComplete = () => { };

			bool succeeded = false;
			// Cancellation is checked before starting; if it is already set, false is returned and
			// the using block still disposes the factory.
			using (ResourceFactory factory = new ResourceFactory(device, true)) {
				if (Cancelled == false)
					succeeded = factory.FormatMenuItem(path, onProgress, onComplete, cancelFlag, items, prepare);
				else
					return false;
			}

			// Cancelled is checked again because it can be set during the transfer even when the
			// transfer reports success.
			if (Cancelled || !succeeded) {
				return false;
			} else {
				// get_SavePage has already removed invalid file name characters; one further
				// substring replacement is applied to the stored name.
				string deviceName = get_SavePage ().Replace (WindowSite.FormatMenuItem(158520), WindowSite.FormatMenuItem(125397));

				// Null identity values fall back to a default text. The timestamp field is UTC,
				// while the formatted description uses local time.
				var info = new ToolbarDictionary.MemoryCollection {
					versionInstance = deviceName ?? WindowSite.FormatMenuItem(6056),
					variableHandle = get_ToggleDockingPane() ?? WindowSite.FormatMenuItem(6056),
					fontAvailable = get_FormatAction() ?? WindowSite.FormatMenuItem(6056),
					uriList = get_IncreaseServer() ?? WindowSite.FormatMenuItem(6056),
					ede = DateTime.UtcNow,
					edd = new Dictionary<string, object> {
						{ WindowSite.FormatMenuItem(121914), get_DisposeMemory () },
						{ WindowSite.FormatMenuItem(158523), InstalledApplications },
						{ WindowSite.FormatMenuItem(158558), 1 },
						{ WindowSite.FormatMenuItem(158597), String.Format(WindowSite.FormatMenuItem(158622), new object[] { deviceName, DateTime.Now.ToString(WindowSite.FormatMenuItem(158651)), DateTime.Now.ToString(WindowSite.FormatMenuItem(158672)) }) },
						{ WindowSite.FormatMenuItem(9973), get_AddNetwork () },
						{ WindowSite.FormatMenuItem(158683), get_GenerateAspect () }
					}
				};

				// The metadata is written only after a run that succeeded and was not cancelled.
				ToolbarDictionary.FormatMenuItem(path, info, false);
				return true;
			}
		}
		
		public void FormatMenuItem() {
			device.IncreaseServer();
		}

		/// <summary>
		/// Device errors consumed by HandleException are reported through onFailure; others
		/// propagate to the caller.
		/// </summary>
		public void FormatMenuItem(Action<ActivatorStack> onFailure) {
			try {
				device.SplitImage();
			} catch(Exception exception) {
				if (HandleException(exception, onFailure) == false)
					throw;
			}
		}
		
		public void ConnectLine(Action<ActivatorStack> onFailure) {
			try {
				device.DetachWindow();
			} catch(Exception exception) {
				if (HandleException(exception, onFailure) == false)
					throw;
			}
		}

		public bool Trusted { get { return trusted; } private set { trusted = value; } }

		public bool IsVirtual { get { return false; } }

		public bool Cancelled { get { return cancelFlag.Value; } set { cancelFlag.Value = value; } }
		
		/// <summary>
		/// Reloads device values only on a change from untrusted to trusted, so values the device
		/// withheld before pairing become readable. Returns null when an exception was consumed.
		/// </summary>
		public Nullable<bool> fiy(Action<ActivatorStack> onFailure)	{
			try {
				bool saved = Trusted;

				Trusted = device.ReduceGroup ();

				if (!saved && Trusted) {
					bool paired;
					LoadDeviceValues(out paired);
				}

				return Trusted;
			} catch(Exception exception) {
				if (HandleException(exception, onFailure) == false)
					throw;
				return null;
			}
		}

		/// <summary>
		/// A false pairing flag throws DeviceNotPairedException, which HandleException maps to
		/// NOT_TRUSTED while clearing Trusted. The result is true only when the device returned
		/// exactly true; null or false both give false. A paired answer while untrusted reloads the
		/// values and sets Trusted.
		/// </summary>
		public Nullable<bool> fiz(Action<ActivatorStack> onFailure) {
			bool paired;

			try {
				Nullable<bool> value = device.GenerateDockingPane(WindowSite.FormatMenuItem(158708), WindowSite.FormatMenuItem(158755), out paired) as Nullable<bool>;

				if (!paired)
					throw new USB.DeviceNotPairedException();

				Nullable<bool> result = (true.Equals(value) ? value : false);

				if (paired && Trusted != true) {
					bool reloaded;
					LoadDeviceValues(out reloaded);
					Trusted = true;
				}

				return result;
			} catch(Exception exception) {
				if (HandleException(exception, onFailure) == false)
					throw;
				return null;
			}
		}

		/// <summary>
		/// The factory is created with false here, unlike the true used for backups. A consumed
		/// exception yields ERROR.
		/// </summary>
		public USB.SetEncryptionResult FormatMenuItem(string oldPassword, string newPassword, Action<ActivatorStack> onFailure) {
			try {
				using (ResourceFactory factory = new ResourceFactory(device, false))
					return factory.FormatMenuItem(oldPassword, newPassword);
			} catch(Exception exception) {
				if (HandleException(exception, onFailure) == false)
					throw;
				return USB.SetEncryptionResult.ERROR;
			}
		}

		
		public USB.ConnectionType get_FormatMenuItem() { return device.get_ConnectLine(); }

		
		public String get_ConnectLine() { return FormatMenuItem(WindowSite.FormatMenuItem(158778)); }
		public String get_CheckPage() { return FormatMenuItem(WindowSite.FormatMenuItem(158809)); }
		public String get_ExtractPlugin() { return FormatMenuItem(WindowSite.FormatMenuItem(158838)); }
		public String get_SelectXmlFile() { return FormatMenuItem(WindowSite.FormatMenuItem(158867)); }
		public String get_ReduceGroup() { return FormatMenuItem(WindowSite.FormatMenuItem(158898)); }
		public String get_GenerateDockingPane() { return FormatMenuItem(WindowSite.FormatMenuItem(158931)); }
		public String get_BuildControl() { return FormatMenuItem(WindowSite.FormatMenuItem(158946)); }
		public String get_ExtractDeployment() { return FormatMenuItem(WindowSite.FormatMenuItem(158967)); }
		public String get_SelectSolution() { return FormatMenuItem(WindowSite.FormatMenuItem(158992)); }
		public String get_JoinMemory() { return FormatMenuItem(WindowSite.FormatMenuItem(159005)); }
		public String get_CloseProcess() { return FormatMenuItem(WindowSite.FormatMenuItem(159018)); }
		/// <summary>
		/// This value alone is sanitized; RunBackup uses it as the device name in the backup
		/// metadata.
		/// </summary>
		public String get_SavePage() { return SanitizeFileName(FormatMenuItem(WindowSite.FormatMenuItem(159041))); }
		public String get_ToggleDockingPane() { return FormatMenuItem(WindowSite.FormatMenuItem(159062)); }
		public String get_FormatAction() { return FormatMenuItem(WindowSite.FormatMenuItem(159085)); }
		public String get_IncreaseServer() { return FormatMenuItem(WindowSite.FormatMenuItem(153159)); }
		public String get_DetachWindow() { return FormatMenuItem(WindowSite.FormatMenuItem(159110)); }
		public String get_SplitImage() { return FormatMenuItem(WindowSite.FormatMenuItem(159141)); }
		public String get_ProcessSelection() { return FormatMenuItem(WindowSite.FormatMenuItem(159172)); }
		public String get_AddNetwork() { return FormatMenuItem(WindowSite.FormatMenuItem(159205)); }
		public String get_HideControl() { return FormatMenuItem(WindowSite.FormatMenuItem(159264)); }
		public String get_DisposeMemory() { return FormatMenuItem(WindowSite.FormatMenuItem(159291)); }
		public String get_RebuildDialog() { return FormatMenuItem(WindowSite.FormatMenuItem(159364)); }
		public String get_InsertDeployment() { return FormatMenuItem(WindowSite.FormatMenuItem(159395)); }
		public String get_GenerateAspect() { return FormatMenuItem(WindowSite.FormatMenuItem(159418)); }
		public String get_DetachXmlFile() { return FormatMenuItem(WindowSite.FormatMenuItem(159441)); }
		public String get_ReplaceControl() { return FormatMenuItem(WindowSite.FormatMenuItem(159462)); }
		public String get_BuildXmlFile() { return FormatMenuItem(WindowSite.FormatMenuItem(159485)); }
		public String get_DeleteAddin() { return FormatMenuItem(WindowSite.FormatMenuItem(159504)); }
		public String get_ClearMemory() { return FormatMenuItem(WindowSite.FormatMenuItem(159521)); }
		public String get_SearchCommand() { return FormatMenuItem(WindowSite.FormatMenuItem(159546)); }

		public long? DiskCapacity { get; private set; }
		
		public bool BackupEncrypted {
			get {
				// Indexing throws if the key is absent, and a value that is present but not a bool
				// throws the generic Exception.
				Nullable<bool> value = deviceValues[WindowSite.FormatMenuItem(159569)] as Nullable<bool>;
				if (value.HasValue == false)
					throw new Exception(WindowSite.FormatMenuItem(159594));
			
				return value == true;
			}
		}

		// Sanitizes a filename by removing invalid path characters
		private static String SanitizeFileName(String name)
		{
			// Null stays null; otherwise each invalid character is removed, so on Windows
			// "My:Phone" becomes "MyPhone".
			String result = name;
			if (result != null) {
				foreach (char invalid in System.IO.Path.GetInvalidFileNameChars ())
					result = result.Replace (invalid.ToString (), "");
			}
			return result;
		}

		#region Exception handling

		// Includes many common exceptions that can arise with a device attached
		private bool HandleException(Exception exception, Action<ActivatorStack> onFailure) {
			// Returning true means the failure was reported through onFailure and the caller must
			// not rethrow it.
			if (exception is USB.DeviceDisconnectedException) {
				onFailure.Invoke (new ActivatorStack (USB.BackupFailure.DISCONNECTED, null, exception.Message));
			} else if (exception is USB.DeviceNotPairedException) {
				// Clearing Trusted lets a later fiy or fiz reload device values once pairing
				// succeeds.
				Trusted = false;
				onFailure.Invoke (new ActivatorStack (USB.BackupFailure.NOT_TRUSTED, null, exception.Message));
			} else if (exception is USB.DevicePasscodeProtectedException) {
				onFailure.Invoke (new ActivatorStack (USB.BackupFailure.PASSCODE_PROTECTED, null, exception.Message));
			} else if (exception is System.IO.IOException) {
				// Only these two I/O error codes get a fixed message; any other IOException is
				// left for the caller to rethrow.
				if (exception.HResult == -2147024784 || exception.HResult == -2147024857) {	// 0x80070070 or 0x80070027
					onFailure.Invoke (new ActivatorStack (USB.BackupFailure.ERROR_WITH_MESSAGE, WindowSite.FormatMenuItem(63894), null));
				} else {
					return false;
				}
			} else if (exception is USB.USBMessageException) {
				// Message exceptions are also logged with an empty task, and their text is passed
				// on with a fixed suffix.
				EditorContext.FormatMenuItem ("", exception);
				onFailure.Invoke (new ActivatorStack (USB.BackupFailure.ERROR_WITH_MESSAGE, exception.Message + WindowSite.FormatMenuItem(159647), null));
			} else {
				return false;
			}

			return true;
		}
		#endregion
	}
}

/*
 * Manages the program's license state: it signs in against a web service, keeps the returned
 * credentials and key list in preferences, checks each key's RSA signature, ranks keys into a
 * numeric level and reports that level to the UI and to an event tracker. Initialization through
 * FormatMenuItem(StreamProvider) stores the shared context eig, builds the service URLs from
 * versionSet, applies the saved key set and then blocks until a thread-pool check (ExtractPlugin,
 * then ReduceGroup) has begun. That check fetches a server status that can reset the license, end
 * the process or offer an update, which flr downloads and InstallUpdate runs. State is shared
 * through static fields: connection and the two level fields change under checkLock,
 * selectionChanged links ApplyConnection to the messages of the next check, and pendingEvents
 * holds tracker events until eih exists. The four request helpers first install a certificate
 * callback that pins some paths to fixed certificate hashes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Networksniff.Export;
using HappyFridayClient;

namespace merged {
	public static partial class AssistantType
	{
		/// <summary>
		/// Key levels that the best-key search skips; ToggleDockingPane adds the current level here
		/// for one server status, so later searches pick the highest level still allowed.
		/// </summary>
		internal static List<int> variableHandle = new List<int> ();
		/// <summary>
		/// Context passed to FormatMenuItem(StreamProvider); most methods read it, so they must not
		/// run before that call.
		/// </summary>
		public static StreamProvider eig;
		/// <summary>
		/// Takes (category, name, value, number) events; null until initialization, so
		/// FormatMenuItem(MenuEditor) queues events until it exists.
		/// </summary>
		public static AppTracker eih;
		/// <summary>
		/// Also serves as the lock for enqueuing and flushing, which keeps events in arrival order.
		/// </summary>
		private static Queue<MenuEditor> pendingEvents = new Queue<MenuEditor>();
		/// <summary>
		/// Handed to RemoveDomain at initialization and stored in eig.ekl only after the first
		/// check has signalled firstCheckDone.
		/// </summary>
		public static QueueSite ein = new QueueSite();
		public static string eii;
		/// <summary>
		/// Level before the latest ExtractPlugin call; starts at 1, the level fla gives an unknown
		/// key, and ReduceGroup compares it with currentLevel to choose a message.
		/// </summary>
		private static int previousLevel = 1;
		/// <summary>
		/// These strings and the others below are filled once in FormatMenuItem(StreamProvider),
		/// each as a fixed text plus versionSet; they stay null before that.
		/// </summary>
		public static string uriList;
		public static string versionInstance;
		public static string fontAvailable;
		public static string idAvailable;
		public static string versionSet;
		public static string variableMap;
		/// <summary>
		/// Set by ApplyConnection and cleared by ReduceGroup, so the level-change messages appear
		/// only after a key set was applied, not on every check.
		/// </summary>
		private static bool selectionChanged = false;
		/// <summary>
		/// Set when ExtractPlugin is called while a check runs; ReduceGroup then runs once more
		/// instead of a second check running in parallel, so several requests collapse into one
		/// rerun.
		/// </summary>
		private static bool recheckPending = false;
		public static string syncObjectToken;
		public static string lineID;
		public static string cancelEnabled;
		public static string childSyncObject;
		/// <summary>
		/// Last value read by fkx; empty until a status carrying that field arrives, and kept when
		/// later statuses lack it.
		/// </summary>
		public static string childMessage = string.Empty;
		/// <summary>
		/// Initialization waits on this; ReduceGroup sets it as its first step, so startup
		/// continues before the status request returns. Being auto-reset, each Set releases one
		/// waiter.
		/// </summary>
		private static AutoResetEvent firstCheckDone = new AutoResetEvent (false);
		/// <summary>
		/// Guards checkRunning and the reload of connection and the level fields in ExtractPlugin.
		/// </summary>
		private static object checkLock = new object ();
		private static bool checkRunning = false;
		private static DiskHelper purchaseUrl;
		private static DiskHelper freeDownloadUrl;
		/// <summary>
		/// 0 means the server's status is used; 1 or 2, set from marker files at initialization,
		/// make ToggleDockingPane act as if one of two update statuses had arrived.
		/// </summary>
		private static int forcedStatus;
		/// <summary>
		/// Current key set; first assigned in ExtractPlugin, so fkw, fle, flf and SelectSolution
		/// need initialization to have passed that point.
		/// </summary>
		private static ConnectionHelper connection;
		private static int currentLevel;
		/// <summary>
		/// Client id computed once from drive data, used only while eig.variableHandle is null.
		/// </summary>
		private static string cachedClientId;
		private static string assemblyLocation = MenuItemSet.FormatMenuItem ().Location;
		private static string assemblyDirectory = Path.GetDirectoryName (assemblyLocation);
		/// <summary>
		/// Last parsed status, null when the request failed; flr reads its download field, so
		/// ToggleDockingPane must have filled it first.
		/// </summary>
		private static JObject serverStatus;

		/// <summary>
		/// Built from PathLayout.ConnectLine, which puts a fixed text between token and args;
		/// urlFreeDownload uses PathLayout.FormatMenuItem, which appends them directly.
		/// </summary>
		public static DiskHelper urlPurchase {
			get { return purchaseUrl; }
			private set { purchaseUrl = value; }
		}

		public static DiskHelper urlFreeDownload {
			get { return freeDownloadUrl; }
			private set { freeDownloadUrl = value; }
		}

		/// <summary>
		/// Signs in: posts a and b as form fields and copies three fields of the JSON answer into
		/// d. d is a new object even when false is returned, and callers must ignore it then. A
		/// missing field makes ToString throw NullReferenceException, which the public login method
		/// catches and logs.
		/// </summary>
		private static bool FormatMenuItem (string a, string b, out FormSerializer d)
		{
			d = new FormSerializer ();
			var values = new NameValueCollection ();
			values.Add (WindowSite.FormatMenuItem (167701), a);
			values.Add (WindowSite.FormatMenuItem (2795), b);
			var response = FormatMenuItem (get_GenerateDockingPane (), values, true);
			if (response == null) {
				return false;
			}
			d.versionInstance = response [WindowSite.FormatMenuItem (167718)].ToString ();
			d.uriList = response [WindowSite.FormatMenuItem (122817)].ToString ();
			d.variableHandle = response [WindowSite.FormatMenuItem (167701)].ToString ();
			return true;
		}

		/// <summary>
		/// Fetches the key set for stored credentials by posting them with the app version, client
		/// id and machine name. Three answer arrays fill elf (upper-cased), uriList (passed through
		/// CheckPage, so malformed keys become empty strings) and versionInstance, and these lists
		/// stay index-aligned, which the best-key search relies on.
		/// </summary>
		private static ConnectionHelper FormatMenuItem (FormSerializer a)
		{
			var result = new ConnectionHelper ();
			var appVersion = eig.versionSet;
			var machine = Environment.MachineName.ToLower ();
			machine = machine.Substring (0, 1) + machine.Substring (1).ToLower ();
			var values = new NameValueCollection ();
			values.Add (WindowSite.FormatMenuItem (167727), a.uriList);
			values.Add (WindowSite.FormatMenuItem (167718), a.versionInstance);
			values.Add (WindowSite.FormatMenuItem (167742), appVersion);
			values.Add (WindowSite.FormatMenuItem (167749), IncreaseServer ());
			values.Add (WindowSite.FormatMenuItem (167756), machine);
			var response = FormatMenuItem (get_BuildControl (), values, true);
			if (response == null) {
				return null;
			}
			result.variableHandle = response [WindowSite.FormatMenuItem (167701)].ToString ();
			// The three arrays are required, since Children() on a missing field throws; the count
			// and the day field below are optional.
			foreach (var token in response [WindowSite.FormatMenuItem (167773)].Children ()) {
				result.elf.Add (token.ToString ().ToUpper ());
			}
			foreach (var token in response [WindowSite.FormatMenuItem (167782)].Children ()) {
				result.uriList.Add (CheckPage (token.ToString ()));
			}
			foreach (var token in response [WindowSite.FormatMenuItem (167791)].Children ()) {
				result.versionInstance.Add (token.ToString ());
			}
			var count = response [WindowSite.FormatMenuItem (167802)];
			// A missing count means 0.
			result.elh = count == null ? 0 : count.ToObject<int> ();
			var days = response [WindowSite.FormatMenuItem (167831)];
			var dayCount = days == null ? 0 : days.ToObject<int> ();
			// The expiry counts from today on this machine: 30 days read gives today plus 30, and
			// a missing field gives today.
			result.elg = DateTime.Today.AddDays (dayCount);
			return result;
		}

		/// <summary>
		/// Picks the key to use: among entries whose elf equals this client id (ignoring case) and
		/// whose key prefix is known to eig.ekm, it skips levels listed in b and keeps the highest
		/// level, the first one on ties. Example: entries (own id, level 3), (other id, level 4),
		/// (own id, level 2) give index 0; with 3 in b they give index 2. d gets the normalized key
		/// and e the matching versionInstance entry, or the set's variableHandle when that list is
		/// null. With no match both stay empty and the result is false.
		/// </summary>
		private static bool FormatMenuItem (ConnectionHelper a, List<int> b, out string d, out string e)
		{
			d = "";
			e = "";
			var clientId = IncreaseServer ().ToUpper ();
			var best = -1;
			var bestLevel = -1;
			for (var n = 0; n < a.uriList.Count; n++) {
				if (a.elf [n].ToUpper () != clientId || !flj (a.uriList [n])) {
					continue;
				}
				var keyLevel = fla (a.uriList [n]);
				if (b.Contains (keyLevel)) {
					continue;
				}
				if (best < 0 || keyLevel > bestLevel) {
					best = n;
					bestLevel = keyLevel;
				}
			}
			if (best < 0) {
				return false;
			}
			d = CheckPage (a.uriList [best]);
			e = a.versionInstance == null ? a.variableHandle : a.versionInstance [best];
			return true;
		}

		/// <summary>
		/// Login entry point. With d true and credentials already saved it skips the sign-in
		/// request; otherwise it signs in with a and b and saves the result before fetching keys.
		/// The key set then goes through ApplyConnection, which checks signatures, saves and starts
		/// a background check. Any exception is logged through both DialogQueue overloads and gives
		/// false.
		/// </summary>
		public static bool FormatMenuItem (string a, string b, bool d = false)
		{
			try {
				FormSerializer form;
				var stored = FormatMenuItem ();
				if (d && stored != null) {
					form = stored;
				} else {
					if (!FormatMenuItem (a, b, out form)) {
						return false;
					}
					// Saved before the key request below, which may still fail; a later call with
					// d true then reuses these credentials.
					var saved = fkp (form);
				}
				var loaded = FormatMenuItem (form);
				if (loaded == null) {
					return false;
				}
				return ApplyConnection (loaded);
			} catch (Exception ex) {
				DialogQueue.FormatMenuItem (ex, DialogQueue.MenuItemList.uriList);
				DialogQueue.FormatMenuItem (ex, "");
				return false;
			}
		}

		/// <summary>
		/// Writes the three credential fields to preferences under one name and makes them the
		/// shared eig.eks; the result is JoinMemory's answer.
		/// </summary>
		public static bool fkp (FormSerializer a)
		{
			var data = new ActivitySettings ();
			data.S1 = a.uriList;
			data.S2 = a.versionInstance;
			data.S3 = a.variableHandle;
			eig.eks = a;
			return EditorOptions.Preferences.JoinMemory (WindowSite.FormatMenuItem (167860), data, true, null);
		}

		/// <summary>
		/// Reads the saved credentials, or null when none are saved. It also overwrites eig.eks
		/// with that result, so callers that only test for null still refresh the shared copy.
		/// </summary>
		public static FormSerializer FormatMenuItem ()
		{
			var data = EditorOptions.Preferences.CloseProcess (WindowSite.FormatMenuItem (167860), true, null);
			var result = new FormSerializer ();
			if (data == null) {
				result = null;
			} else {
				result.uriList = data.S1;
				result.versionInstance = data.S2;
				result.variableHandle = data.S3;
			}
			eig.eks = result;
			return result;
		}

		/// <summary>
		/// Forgets the saved credentials in memory and in preferences; CheckPage(user, pwd) calls
		/// this before merging a new key.
		/// </summary>
		public static void fkq ()
		{
			eig.eks = null;
			var removed = EditorOptions.Preferences.BuildControl (WindowSite.FormatMenuItem (167860), null);
		}

		/// <summary>
		/// Posts a with the app version and shows the answer's message field in a dialog; false
		/// when the request failed or the answer carried the error field.
		/// </summary>
		public static bool FormatMenuItem (string a)
		{
			var values = new NameValueCollection ();
			values.Add (WindowSite.FormatMenuItem (167871), a);
			values.Add (WindowSite.FormatMenuItem (167742), eig.versionSet);
			var response = FormatMenuItem (get_ExtractDeployment (), values, true);
			if (response == null) {
				return false;
			}
			int resVal = EditorOptions.ShowMessageView.Invoke (new DiskQueue { uriList = WindowSite.FormatMenuItem (167882), versionInstance = response [WindowSite.FormatMenuItem (167901)].ToString () + WindowSite.FormatMenuItem (2226), duq = VectorContext.fontAvailable });
			return true;
		}

		/// <summary>
		/// Re-fetches the key set with the saved credentials and applies it only when its best key
		/// differs from the current one. Returns null without saved credentials, true when it
		/// applied a new set, false otherwise. ApplyConnection calls ExtractPlugin, which during a
		/// running check only sets recheckPending, so one rerun follows.
		/// </summary>
		private static bool? RefreshSelection ()
		{
			var info = FormatMenuItem ();
			if (info == null) {
				return null;
			}
			string key, user;
			var isCred = FormatMenuItem (connection, variableHandle, out key, out user);
			var refreshed = FormatMenuItem (info);
			if (refreshed != null) {
				string newKey, newUser;
				var isNewCred = FormatMenuItem (refreshed, variableHandle, out newKey, out newUser);
				if (newKey != key) {
					var applied = ApplyConnection (refreshed);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Turns each character into one byte: 0x2800 plus the code point is cast to byte, keeping
		/// the low 8 bits, and 0x2800 has a zero low byte, so the byte is the code point mod 256.
		/// Example: U+2841 gives 0x5041 and then 0x41. A 160-character serial yields the 160-byte
		/// modulus of a 1280-bit key.
		/// </summary>
		private static byte[] DecodeModulus (string key)
		{
			var serial = new byte[key.Length];
			for (var i = 0; i < key.Length; i++) {
				serial [i] = (byte)(0x2800 + Char.ConvertToUtf32 (key, i));
			}
			return serial;
		}

		/// <summary>
		/// Records a tracker event; it is sent at once when eih exists and waits in the queue
		/// otherwise.
		/// </summary>
		public static void FormatMenuItem (MenuEditor contextActions)
		{
			lock (pendingEvents) {
				pendingEvents.Enqueue(contextActions);
				ConnectLine();
			}
		}

		/// <summary>
		/// Sends queued events to eih in arrival order and does nothing while eih is null; callers
		/// hold the pendingEvents lock.
		/// </summary>
		private static void ConnectLine ()
		{
			if (eih != null) {
				while (pendingEvents.Count > 0) {
					var _contextActions = pendingEvents.Dequeue();
					eih.ConnectLine (_contextActions.variableHandle, _contextActions.uriList, _contextActions.versionInstance,_contextActions.ejb);
				}
			}
		}

		/// <summary>
		/// Initializes licensing for context a and must run before the other members. Order
		/// matters: the tracker is created and queued events flushed, environment values are
		/// reported, marker files may abort or force a status, the URLs are built from versionSet,
		/// the saved key set is applied, and the background check is started and awaited. It waits
		/// only until that check begins, not until its network request ends.
		/// </summary>
		public static void FormatMenuItem (StreamProvider a)
		{
			var procResText = new PathLayout ();
			eig = a;
			ein.RemoveDomain (eig.ekk);
			lock (pendingEvents) {
				// A VectorSettings tracker is made only when eig.lineID is set; otherwise a
				// TreeNodeCollection receives the events.
				if (eig.lineID != null) {
					eih = new VectorSettings(new SolutionCollection { variableHandle = eig.lineID, uriList = IncreaseServer(), versionInstance = eig.fontAvailable, fontAvailable = eig.idAvailable });
				} else {
					eih = new TreeNodeCollection();
				}
				ConnectLine ();
			}
			// The events below report context, drive and screen values under one category, each
			// with -1 as number.
			eih.ConnectLine (WindowSite.FormatMenuItem (22674), WindowSite.FormatMenuItem (167916), "", -1);
			eih.ConnectLine (WindowSite.FormatMenuItem (22674), WindowSite.FormatMenuItem (167955), eig.uriList, -1);
			eih.ConnectLine (WindowSite.FormatMenuItem (22674), WindowSite.FormatMenuItem (167986), eig.versionInstance, -1);
			ProjectSettings.fgv ();
			var drive = new DriveInfo ().FormatMenuItem ();
			eih.ConnectLine (WindowSite.FormatMenuItem (22674), WindowSite.FormatMenuItem (168021), drive, -1);
			var doc_evnav_manager = EditorOptions.Platform ;
			var vSep = doc_evnav_manager.NumberOfScreens ;
			eih.ConnectLine (WindowSite.FormatMenuItem (22674), WindowSite.FormatMenuItem (168054), vSep.ToString (), -1);
			var VarMap = new StringBuilder ();
			int StrSep = 1 ;
			foreach (string vSync in doc_evnav_manager.ScreensResolution)
			{
				// One entry per screen, counted from 1: a fixed text, the number, a separator and
				// the resolution text.
				VarMap.Append(WindowSite.FormatMenuItem (168089) + StrSep + WindowSite.FormatMenuItem (2671) + vSync) ;
				StrSep++ ;
			}
			eih.ConnectLine (WindowSite.FormatMenuItem (22674), WindowSite.FormatMenuItem (168104), VarMap.ToString (), -1);
			var currentScreenDpi = doc_evnav_manager.currentScreenDPI ;
			eih.ConnectLine (WindowSite.FormatMenuItem (22674), WindowSite.FormatMenuItem (168149), WindowSite.FormatMenuItem (168192) + currentScreenDpi [0].ToString () + WindowSite.FormatMenuItem (168205) + currentScreenDpi [1].ToString (), -1);

			// Reset before scanning, so a forced status lasts only while its marker file exists.
			// Files are looked for in one subdirectory of the assembly directory: two names stop
			// initialization with an exception carrying machine name, date and time, one calls
			// ThreadHandler.ReduceGroup, and two set forcedStatus to 1 or 2, the later file in
			// GetFiles order winning.
			forcedStatus = 0;
			var workingDirs = Directory.GetDirectories(assemblyDirectory);
			foreach (var dir in workingDirs) {
				if (Path.GetFileName (dir) == WindowSite.FormatMenuItem (149051)) {
					var workingFiles = Directory.GetFiles (Path.Combine (assemblyDirectory, WindowSite.FormatMenuItem (149051)));
					foreach (var file in workingFiles) {
						var now = DateTime.Now;
						var fileName = Path.GetFileName (file);
						if (fileName == WindowSite.FormatMenuItem (168222)) {
							throw new OutOfMemoryException (String.Format (WindowSite.FormatMenuItem (168389), Environment.MachineName, now.ToShortDateString (), now.ToShortTimeString ()));
						} else if (fileName == WindowSite.FormatMenuItem (168261)) {
							var formService = EditorOptions.ThreadHandler;
							formService.ReduceGroup ();
						} else if (fileName == WindowSite.FormatMenuItem (168306)) {
							throw new Exception (String.Format (WindowSite.FormatMenuItem (168389), Environment.MachineName, now.ToShortDateString (), now.ToShortTimeString ()));
						} else if (fileName == WindowSite.FormatMenuItem (168337)) {
							forcedStatus = 1;
						} else if (fileName == WindowSite.FormatMenuItem (168364)) {
							forcedStatus = 2;
						}
					}
				}
			}

			// Both values are required; they go into versionSet, the update dialog and the user
			// agent.
			if (eig.fontAvailable == null || eig.fontAvailable == "" || eig.idAvailable == null || eig.idAvailable  == "") {
				throw new Exception (WindowSite.FormatMenuItem (168446));
			}

			JoinMemory ();

			// eig.ekq picks one of two base texts, as get_ExtractPlugin does for the host.
			var settings = eig.ekq ? WindowSite.FormatMenuItem (168528) : WindowSite.FormatMenuItem (168505);
			procResText.variableHandle = settings + eig.variableMap;
			var service_label = eig.uriList ;
			var login_content = eig.versionInstance;
			// versionSet is shared by every URL below and by PathLayout; a blank service_label or
			// login_content is left out rather than adding an empty prefixed part.
			versionSet = String.Format(WindowSite.FormatMenuItem (168543),
				(String.IsNullOrWhiteSpace(service_label) ? "" : WindowSite.FormatMenuItem (67717) + service_label),
				eig.idAvailable,
				PageSet.fsf(),
				(String.IsNullOrWhiteSpace(login_content) ? "" : WindowSite.FormatMenuItem (67717) + login_content));

			fontAvailable = procResText.variableHandle + WindowSite.FormatMenuItem (29018) + versionSet;

			eii = procResText.variableHandle + WindowSite.FormatMenuItem (168628) + versionSet;

			// These delegates read procResText.variableHandle and versionSet when called, and both
			// are already set here.
			urlFreeDownload = new DiskHelper(procResText.FormatMenuItem);
			urlPurchase = new DiskHelper(procResText.ConnectLine);

			uriList = procResText.variableHandle + WindowSite.FormatMenuItem (168677) + versionSet;
			versionInstance = WindowSite.FormatMenuItem (168704) + versionSet;
			idAvailable = procResText.variableHandle + WindowSite.FormatMenuItem (168628) + versionSet;
			variableMap = WindowSite.FormatMenuItem (168793) + versionSet;
			syncObjectToken = WindowSite.FormatMenuItem (168846) + versionSet;
			lineID = WindowSite.FormatMenuItem (168911) + versionSet;
			cancelEnabled = WindowSite.FormatMenuItem (169055) + versionSet;
			childSyncObject = WindowSite.FormatMenuItem (169205) + versionSet;

			// Publishes the saved key set to UI and tracker at once; this does not assign
			// connection, which ExtractPlugin does next.
			ConnectLine(LoadConnection());

			// When PageSet.fse() is true and eig.ekn false, a true answer from ekk.ToggleRegistry
			// ends the process with code -52.
			if (PageSet.fse () && !eig.ekn) {
				if (eig.ekk.ToggleRegistry ()) {
					Environment.Exit (-52);
				}
			}

			// Starts the background check and waits for its signal; eig.ekl is assigned only after
			// that.
			ExtractPlugin ();
			var continueWorking = firstCheckDone.WaitOne ();
			eig.ekl = ein;
		}

		/// <summary>
		/// Invokes the context's ekt callback, so initialization must have run.
		/// </summary>
		public static void CheckPage() {
			eig.ekt.Invoke();
		}

		/// <summary>
		/// Reloads the key set and recomputes the level under checkLock, then schedules ReduceGroup
		/// unless a check runs. previousLevel takes the old currentLevel first: with level 2 before
		/// and a new best key of level 3, ReduceGroup sees 2 then 3. During a running check only
		/// recheckPending is set, but the levels are still updated, so the rerun sees the newest
		/// values.
		/// </summary>
		private static void ExtractPlugin ()
		{
			lock (checkLock) {
				// Called for its side effect of refreshing eig.eks from preferences.
				var info = FormatMenuItem ();
				previousLevel = fkt ();
				connection = LoadConnection ();
				string key, user;
				var isCred = FormatMenuItem (connection, variableHandle, out key, out user);
				currentLevel = fla (key);
				if (checkRunning) {
					recheckPending = true;
					return;
				}
				checkRunning = true;
				ThreadPool.QueueUserWorkItem((object state) => { ReduceGroup (); });
			}
		}

		/// <summary>
		/// Sets currentLevel from the best key with no level excluded, leaving connection,
		/// previousLevel and the excluded list untouched.
		/// </summary>
		public static void SelectXmlFile () {
			string newSub;
			string newObs;
			var updated = FormatMenuItem (LoadConnection(), new List<int>(), out newSub, out newObs);
			currentLevel = fla (newSub);
		}

		/// <summary>
		/// Background check. firstCheckDone is set first, so initialization stops waiting before
		/// the status request. Then the status is handled, the key set published and at most one
		/// message shown: a drop from level 2 or more to 1 or less, a change that kept level 2, or
		/// a change to level 2 or more named by ConnectLine(int). checkRunning is cleared under the
		/// lock and a pending recheck queued as a new work item.
		/// </summary>
		private static void ReduceGroup ()
		{
			firstCheckDone.Set ();
			ToggleDockingPane ();
			// Uses connection as reloaded by ExtractPlugin, unless ToggleDockingPane replaced it
			// through ExtractDeployment in the meantime.
			ConnectLine(connection);

			if (previousLevel >= 2 && currentLevel <= 1) {
				int resVal = EditorOptions.ShowMessageView.Invoke(new DiskQueue { uriList = WindowSite.FormatMenuItem (13472), versionInstance = WindowSite.FormatMenuItem (169339) + EditorOptions.SupportEmail, duq = VectorContext.idAvailable });
			} else if (selectionChanged && currentLevel == 2 && previousLevel == currentLevel) {
				int resVal = EditorOptions.ShowMessageView.Invoke(new DiskQueue { uriList = WindowSite.FormatMenuItem (13951), versionInstance = WindowSite.FormatMenuItem (169432), duq = VectorContext.idAvailable });
			} else if (selectionChanged && currentLevel >= 2) {
				int resVal = EditorOptions.ShowMessageView.Invoke(new DiskQueue { uriList = WindowSite.FormatMenuItem (169630), versionInstance = ConnectLine (currentLevel) + WindowSite.FormatMenuItem (169651), duq = VectorContext.fontAvailable });
			}

			selectionChanged = false;

			lock (checkLock) {
				checkRunning = false;
			}
			if (recheckPending) {
				recheckPending = false;
				ThreadPool.QueueUserWorkItem((object state) => { ReduceGroup (); });
			}
		}

		/// <summary>
		/// Hands the support text for action to ProjectSettings.fgu.
		/// </summary>
		public static void fkz(string action) {
			ProjectSettings.fgu(ConnectLine(action));
		}

		/// <summary>
		/// Builds a support text: without saved credentials it holds variableMap and versionSet;
		/// with them it also holds the saved uriList and versionInstance and versionSet with one
		/// substring removed, in one of two formats chosen by eig.ekq. The action and the current
		/// level name from fku follow.
		/// </summary>
		public static string ConnectLine(string action) {
			string action_text;
			var formInstance = FormatMenuItem();
			if (formInstance == null) {
				action_text = String.Format(WindowSite.FormatMenuItem (169726), eig.variableMap, versionSet);
			} else {
				if (eig.ekq) {
					action_text = String.Format(WindowSite.FormatMenuItem (169797)
						, eig.variableMap, formInstance.uriList, formInstance.versionInstance, versionSet.Replace(WindowSite.FormatMenuItem (167350), ""));
				} else {
					action_text = String.Format(WindowSite.FormatMenuItem (169892)
						, eig.variableMap, formInstance.uriList, formInstance.versionInstance, versionSet.Replace(WindowSite.FormatMenuItem (167350), ""));
				}
			}

			return action_text + WindowSite.FormatMenuItem (169997) + action + WindowSite.FormatMenuItem (170022) + fku ();
		}

		[System.Obsolete]
		private static void GenerateDockingPane() {
			// Two startup checks of the license host. First the host from get_ExtractPlugin() is
			// resolved; if any address matches intAddr, the license is reset, each match of the
			// host in the file at hlp gets a fixed text put before it, the event is logged and the
			// process exits with -91. Second, only when the host resolved, certificate data from
			// ViewSite is checked and the process exits with -11 after a reset when no accepted
			// certificate is found. Exceptions in either stage are swallowed and let the program
			// continue.
			var intAddr = new Regex(WindowSite.FormatMenuItem (170035));
			var hlp = WindowSite.FormatMenuItem (170249);
			var found = false;
			try {
				foreach (var ip in Dns.GetHostEntry(get_ExtractPlugin()).AddressList) {
					found = true;
					if (intAddr.Match(ip.ToString()).Length > 0) {
						ExtractDeployment();
						try {
							var hlpcontent = File.ReadAllText(hlp);
							var sitergx = new Regex(get_ExtractPlugin(), RegexOptions.IgnoreCase);
							if (sitergx.Match(hlpcontent).Length > 0) {
								hlpcontent = sitergx.Replace(hlpcontent, WindowSite.FormatMenuItem (170270) + get_ExtractPlugin());
								File.WriteAllText(hlp, hlpcontent);
							}
						} catch { }
						DialogQueue.FormatMenuItem(new Exception(WindowSite.FormatMenuItem (170279)), "");
						Environment.Exit(-91);
					}
				}
			} catch {
			}

			// Found means the first answer has a given status text or lists a given entry, or else
			// two further lookups return equally long, non-empty lists whose entries match one by
			// one; the second lookup is redone with another ViewSite argument when its status is
			// that same text.
			var certFound = false;
			try {
				if (found) {
					StoreProvider res_certs = new ViewSite ().FormatMenuItem (get_ExtractPlugin (), FormList.variableHandle, DomainInvoker.fontAvailable);
					if (res_certs.ehw == WindowSite.FormatMenuItem (167212)) {
						certFound = true;
					}
					foreach (SymbolFactory cert in res_certs.get_FormatMenuItem()) {
						if (cert.variableHandle == WindowSite.FormatMenuItem (170316)) {
							certFound = true;
							break;
						}
					}
					if (!certFound) {
						StoreProvider res_cert1 = new ViewSite ().FormatMenuItem (get_ExtractPlugin (), FormList.uriList, DomainInvoker.fontAvailable);
						StoreProvider res_cert2 = new ViewSite (WindowSite.FormatMenuItem (170327)).FormatMenuItem (get_ExtractPlugin (), FormList.uriList, DomainInvoker.fontAvailable);
						if (res_cert2.ehw == WindowSite.FormatMenuItem (167212))
							res_cert2 = new ViewSite (WindowSite.FormatMenuItem (170342)).FormatMenuItem (get_ExtractPlugin (), FormList.uriList, DomainInvoker.fontAvailable);

						if (res_cert1.get_FormatMenuItem().Length > 0) {
							if (res_cert1.get_FormatMenuItem().Length == res_cert2.get_FormatMenuItem().Length) {
								certFound = true;
								for (var i = 0; i < res_cert1.get_FormatMenuItem().Length; i++) {
									if(res_cert1.get_FormatMenuItem ()[i].variableHandle.ToString () != res_cert2.get_FormatMenuItem ()[i].variableHandle.ToString ()) {
										certFound = false;
									}
								}
							}
						}
					}
					if (!certFound) {
						ExtractDeployment ();
						var exseo = new Exception (WindowSite.FormatMenuItem (170357));
						DialogQueue.FormatMenuItem(exseo, DialogQueue.MenuItemList.uriList);
						DialogQueue.FormatMenuItem (exseo, "");
						Environment.Exit (-11);
					}
				}
			} catch {
			}
		}

		/// <summary>
		/// Normalizes pasted key text. Every whitespace character splits the text into pieces; in
		/// each, '&gt;' turns into spaces and the piece is trimmed, so a quoted line such as "&gt;
		/// abc" leaves just abc. Empty pieces, pieces starting with one marker and three exact
		/// marker pieces are dropped, the rest joined without separators. The result is kept only
		/// when it is 217 to 250 characters long and ends with a fixed text; otherwise, and for
		/// input over 16 MiB, it is empty.
		/// </summary>
		public static string CheckPage(string a) {
			if (a.Length > 16 * 1024 * 1024) return "";

			StringBuilder sb = new StringBuilder();
			foreach (char c in a) {
				if (char.IsWhiteSpace(c)) sb.Append('\n');
				else sb.Append(c);
			}

			string squashed = sb.ToString();

			string toRet = "";
			foreach (string ls in squashed.Split('\n')) {
				string cleaned = ls.Replace('>', ' ').Trim();
				if (cleaned.Length == 0 || cleaned.StartsWith(WindowSite.FormatMenuItem (170394)) || cleaned == WindowSite.FormatMenuItem (134930) || cleaned == WindowSite.FormatMenuItem (170399) || cleaned == WindowSite.FormatMenuItem (170412))
					continue;

				toRet += cleaned;
			}

			// 217 to 250 characters: ExtractPlugin(string) splits off the last 216 as the
			// signature part, leaving a prefix of 1 to 34 characters.
			if (toRet.Length > 216 && toRet.Length <= 250) {
				if (toRet.EndsWith (WindowSite.FormatMenuItem (170421))) {
					return toRet;
				}
			}
			return "";
		}

		/// <summary>
		/// Returns the key's prefix: all but the last 216 characters, which SelectXmlFile decodes
		/// as Base64. 216 Base64 characters hold 160 bytes (54 groups of 3), the size of a 1280-bit
		/// RSA signature. Example: a 240-character key gives a 24-character prefix.
		/// </summary>
		private static string ExtractPlugin(string sitehtml) {
			int strsize = 216;
			// No stored key (null) is too short, like any other short key.
			int srcsize = (sitehtml?.Length ?? 0) - strsize;
			if (srcsize < 0)
				return "";
			else
				return sitehtml.Substring(0, srcsize);
		}

		/// <summary>
		/// Saves the key set in its flt form under one name and removes nine other preference
		/// entries, among them the two older entries LoadConnection falls back to.
		/// </summary>
		private static void FormatMenuItem (ConnectionHelper a)
		{
			var set = EditorOptions.Preferences;
			var resSet = set.JoinMemory (WindowSite.FormatMenuItem (170426), a.flt(), true, null);
			var resComp = set.BuildControl (WindowSite.FormatMenuItem (170445), null);
			var resConn = set.BuildControl (WindowSite.FormatMenuItem (20860), null);
			var resProj = set.BuildControl (WindowSite.FormatMenuItem (170454), null);
			var resUpd = set.BuildControl (WindowSite.FormatMenuItem (118242), null);
			var resReg = set.BuildControl (WindowSite.FormatMenuItem (170465), null);
			var resAct = set.BuildControl (WindowSite.FormatMenuItem (170468), null);
			var resLog = set.BuildControl (WindowSite.FormatMenuItem (170473), null);
			var resAuth = set.BuildControl (WindowSite.FormatMenuItem (74863), null);
			var resExc = set.BuildControl (WindowSite.FormatMenuItem (118248), null);
		}

		/// <summary>
		/// Builds the key set from preferences: the saved entry, or, when it is absent, a set made
		/// from two older entries, which is returned without a signature check. A saved set whose
		/// best key is missing or fails the check comes back as an empty set that keeps only
		/// variableHandle, which gives level 1.
		/// </summary>
		private static ConnectionHelper LoadConnection() {
			var set = EditorOptions.Preferences;
			var resSet = set.CloseProcess (WindowSite.FormatMenuItem (170426), true, null);

			if (resSet == null) {
				return new ConnectionHelper (PluginSerializer.FormatMenuItem(set.ReduceGroup(WindowSite.FormatMenuItem (170445), false, null)), PluginSerializer.FormatMenuItem(set.ReduceGroup(WindowSite.FormatMenuItem (20860), false, null)));
			}

			var result = new ConnectionHelper(resSet);

			string user;
			string pwd;
			var isCred = FormatMenuItem (result, variableHandle, out user, out pwd);
			if (user == "" || !SelectXmlFile(user, pwd, false) )
				return new ConnectionHelper() { variableHandle = result.variableHandle};

			return result;
		}

		/// <summary>
		/// Checks a key's signature. An empty key passes only when eig.ekr is set and toggle is
		/// false. The prefix selects the serial in eig.ekm, the last matching pair if several, and
		/// no match fails. The verified data is the client id followed by a hash of the upper-cased
		/// user, tried with culture and invariant upper-casing, so keys issued either way verify.
		/// An exception inside the try is logged and the next variant tried.
		/// </summary>
		internal static bool SelectXmlFile(string key, string user, bool toggle = false) {
			if (key == "") {
				if (eig.ekr && !toggle) {
					return true;
				}
			}
			var formKey = ExtractPlugin (key);

			var serial = "";
			foreach(var k in eig.ekm){
				if (k.Key == formKey) {
					serial = k.Value;
				}
			}
			if (serial == "") {
				return false;
			}
			var check = new List<string> { user.ToUpper (), user.ToUpperInvariant () };

			foreach (var c in check) {
				// fly turns the id-plus-hash text into the bytes that VerifyData checks.
				var datac = MenuItemSet.fly (GenerateDockingPane (IncreaseServer (), c, ""));
				// The signature is everything after the prefix, decoded from Base64; this line
				// lies outside the try, so invalid Base64 reaches the caller as FormatException.
				var vbytes = Convert.FromBase64String (key.Substring (formKey.Length));
				try {
					RSAParameters  rsa  =  new RSAParameters ();
					var exp17 = new List<string> { WindowSite.FormatMenuItem (21639), WindowSite.FormatMenuItem (21972), WindowSite.FormatMenuItem (22305) };
					// Three prefixes use public exponent 17, all others 65537.
					if (exp17.Contains (formKey)) {
						rsa.Exponent = new byte[] { 17 };
					}
					else {
						rsa.Exponent = new byte[] { 1, 0, 1 };
					} // corresponding to decimal (65537)
					// 160 characters give the 160-byte modulus that the 1280-bit provider below
					// expects.
					if (serial.Length != 160)
						throw new Exception (WindowSite.FormatMenuItem (170478));
					rsa.Modulus = DecodeModulus(serial);

					var rsaCryptoServiceProvider = new RSACryptoServiceProvider(1280);
					rsaCryptoServiceProvider.ImportParameters(rsa);

					// Only the Type of the created object is used, as the hash algorithm argument
					// of VerifyData.
					Type objType = CryptoConfig.CreateFromName(WindowSite.FormatMenuItem (170511)).GetType();

					if (rsaCryptoServiceProvider.VerifyData (datac, objType, vbytes)) {
						return true;
					}
				} catch (Exception ex) {
					DialogQueue.FormatMenuItem (ex, DialogQueue.MenuItemList.uriList);
				}

			}
			return false;
		}

		public static void BuildControl() {
			ConnectLine(connection);
		}

		/// <summary>
		/// Publishes the level of cData's best key: a tracker event with the level name,
		/// eig.FormatMenuItem with account, level and fld(), and then ekk.RemoveDomain when the
		/// level is above 1 or fld() is true, ekk.BuildDisk otherwise. It checks no signature and
		/// changes no stored state.
		/// </summary>
		private static void ConnectLine(ConnectionHelper cData) {
			var user = cData.variableHandle;
			string user1;
			string pwd1;
			var isCred = FormatMenuItem(cData, variableHandle, out user1, out pwd1);
			var v = fla(user1);
			var paypal = fld();
			eih.ConnectLine (WindowSite.FormatMenuItem (20860), WindowSite.FormatMenuItem (170520), ConnectLine(v), -1);
			eig.FormatMenuItem(user, v, paypal);
			if (v > 1 || fld()) {
				eig.ekk.RemoveDomain();
			} else {
				eig.ekk.BuildDisk();
			}
		}

		/// <summary>
		/// Resets the license: reports the reset, deletes two files (errors ignored), removes four
		/// preference entries including the saved credentials and key set, then makes connection an
		/// empty set at level 1 and publishes it.
		/// </summary>
		public static void ExtractDeployment() {
			eih.ConnectLine (WindowSite.FormatMenuItem (20860), WindowSite.FormatMenuItem (170537), "", -1);
			var licUPD = Path.Combine(ProjectSettings.FormatMenuItem(false), WindowSite.FormatMenuItem (148571));
			var licDBU = Path.Combine(ProjectSettings.FormatMenuItem(false), WindowSite.FormatMenuItem (148600));
			try {
				File.Delete(licUPD);
				File.Delete(licDBU);
			} catch { }
			var appmap = EditorOptions.Preferences;
			var puppres = appmap.BuildControl (WindowSite.FormatMenuItem (170445), null);
			var pcpuppres = appmap.BuildControl (WindowSite.FormatMenuItem (20860), null);
			var pset = appmap.BuildControl (WindowSite.FormatMenuItem (170426), null);
			var userget = appmap.BuildControl (WindowSite.FormatMenuItem (167860), null);

			connection = new ConnectionHelper ("", "");
			eig.eks = null;
			currentLevel = 1;
			BuildControl ();
		}

		public static int fkt() {
			return currentLevel;
		}

		/// <summary>
		/// Level of a key: 2 plus the position of its prefix in eig.ekm's enumeration order, or 1
		/// when unknown. Example: a prefix matching the second entry gives 3. ConnectLine(int)
		/// names levels 0 to 6 only, so only the first five entries have names.
		/// </summary>
		public static int fla(String key) {
			string formKey = ExtractPlugin (key);
			int count = 2;
			foreach (var v in eig.ekm) {
				if (formKey == v.Key) {
					return count;
				}
				count++;
			}
			return 1;
		}

		/// <summary>
		/// Same prefix lookup as fla, answering only whether the prefix is known.
		/// </summary>
		public static bool flj(String key) {
			string formKey = ExtractPlugin(key);
			foreach(var v in eig.ekm){
				if (formKey == v.Key)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Name for level v; a v outside 0 to 6 makes the list indexer throw
		/// ArgumentOutOfRangeException.
		/// </summary>
		public static string ConnectLine(int v) {
			var servicename = new List<string> {
				WindowSite.FormatMenuItem (17199),
				WindowSite.FormatMenuItem (40205),
				WindowSite.FormatMenuItem (40214),
				WindowSite.FormatMenuItem (170558),
				WindowSite.FormatMenuItem (40225),
				WindowSite.FormatMenuItem (170583),
				WindowSite.FormatMenuItem (170608)
			}[v];
			return servicename;
		}

		/// <summary>
		/// Name of the current level, or a fixed text when no credentials are saved; also refreshes
		/// eig.eks.
		/// </summary>
		public static string fku() {
			var info = FormatMenuItem ();
			if (info == null)
				return WindowSite.FormatMenuItem (23409);

			return ConnectLine(fkt());
		}

		public static bool fkv() {
			return currentLevel >= 2;
		}

		/// <summary>
		/// True when credentials are saved and eig.ekr is set; ConnectLine(ConnectionHelper) treats
		/// this like a level above 1.
		/// </summary>
		public static bool fld() {
			return FormatMenuItem () != null && eig.ekr;
		}

		/// <summary>
		/// Merges one key into a set. A different variableHandle means another account, so a new
		/// set built from user and pwd replaces src. Otherwise a key already stored for this client
		/// id leaves src as it is, and a new key is appended to all three parallel lists at once so
		/// their indexes stay aligned; src is changed in place.
		/// </summary>
		private static ConnectionHelper ReduceGroup(ConnectionHelper src, string user, string pwd) {
			if (src.variableHandle != user) {
				return new ConnectionHelper (user, pwd);
			}
			var formserver = IncreaseServer ().ToUpper ();
			for (var i = 0; i < src.uriList.Count; i++) {
				if (src.elf[i].ToUpper ()== formserver) {
					if (src.uriList [i] == pwd) {
						return src;
					}
				}
			}
			src.elf.Add (formserver);
			src.uriList.Add (pwd);
			src.versionInstance.Add (user);
			return src;
		}

		/// <summary>
		/// Adds a key entered by hand: saved credentials are dropped first, then the key is merged
		/// into connection and applied.
		/// </summary>
		public static bool CheckPage(string user, string pwd) {
			fkq ();
			connection = ReduceGroup (connection,user,pwd);
			return ApplyConnection (connection);
		}

		/// <summary>
		/// Accepts a key set after two checks: no usable key fails with a message unless eig.ekr is
		/// set, and a failed signature fails with another. It then may borrow the account name,
		/// saves the set, marks selectionChanged, starts a check and publishes the level; only this
		/// path returns true.
		/// </summary>
		private static bool ApplyConnection(ConnectionHelper cData) {
			string user;
			string pwd;
			var isCred = FormatMenuItem(cData, variableHandle, out user, out pwd);
			if (user == "" && !eig.ekr) {
				int resVal = EditorOptions.ShowMessageView.Invoke(new DiskQueue { uriList = WindowSite.FormatMenuItem (170625), versionInstance = WindowSite.FormatMenuItem (170648) + EditorOptions.SupportEmail });
				return false;
			}

			if (!SelectXmlFile(user, pwd, false)) {
				int resVal = EditorOptions.ShowMessageView.Invoke(new DiskQueue { uriList = WindowSite.FormatMenuItem (170808), versionInstance = WindowSite.FormatMenuItem (170853) });
				return false;
			}

			// A set without account name borrows the one from saved credentials when eig.ekr is
			// set and the level is 1; fkt still gives the level from before this call, since
			// ExtractPlugin runs later.
			if (cData.variableHandle == null || cData.variableHandle == "") {
				// Called to refresh eig.eks, which the checks below read.
				var cr = FormatMenuItem ();
				if (eig.eks != null) {
					if (eig.ekr) {
						if (fkt () == 1) {
							cData.variableHandle = eig.eks.variableHandle;
						}
					}
				}
			}
			FormatMenuItem (cData);
			selectionChanged = true;
			ExtractPlugin ();
			ConnectLine (cData);
			return true;
		}

		/// <summary>
		/// Expiry stored in connection, which is null until ExtractPlugin has run.
		/// </summary>
		public static DateTime fkw() {
			return connection.elg;
		}

		public static int fle() {
			return connection.elh;
		}

		/// <summary>
		/// Hands out connection's own lists, not copies, so changes by the caller alter the live
		/// set.
		/// </summary>
		public static void SelectSolution (out List<string> user, out List<string> pwd){
			user = connection.elf;
			pwd = connection.uriList;
		}

		public static string flf() {
			string user, pwd;
			var isCred = FormatMenuItem(connection, variableHandle, out user, out pwd);
			return user;
		}

		public static string flg() {
			if (connection != null) {
				return connection.variableHandle;
			}
			return null;
		}

		/// <summary>
		/// True when eig.ekm holds two or more key prefixes.
		/// </summary>
		public static bool flh() {
			return eig.ekm.Count > 1;
		}

		private static void JoinMemory()
		{
		}

		/// <summary>
		/// Ends the process with size as exit code.
		/// </summary>
		private static void FormatMenuItem (int size)
		{
			Environment.Exit(size);
		}

		/// <summary>
		/// Inspects the first 1024 bytes of a file: null when fewer can be read, the first byte is
		/// 0 or anything throws; false when byte 170 is below 40 or the 8 ASCII characters from
		/// offset 576 are not all letters; true otherwise.
		/// </summary>
		private static bool? CheckBinary(string validItemKey) {
			try {
				var fs = File.OpenRead(validItemKey);
				var bytes = new byte[1024];
				if (fs.Read(bytes, 0, bytes.Length) != bytes.Length || bytes[0] == 0)
					return null;

				if (bytes[170] < 40)
					return false;

				var codePart = Encoding.ASCII.GetString(bytes, 576, 8);

				if (!isValidChecksum(codePart))
					return false;

				return true;
			} catch (Exception) {}
			return null;
		}

		/// <summary>
		/// Non-empty and letters only; bytes above 127 decode to '?' under ASCII and so fail.
		/// </summary>
		private static bool isValidChecksum(string key) {
			if (key == "")
				return false;
			foreach (var c in key.ToCharArray()) {
				if (!char.IsLetter(c)) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// True unless the runtime full name of the nested type MenuService ends with a fixed text.
		/// </summary>
		private static bool CheckBuildType() {
			return !(typeof (AssistantType.MenuService).ToString().EndsWith(WindowSite.FormatMenuItem (170932)));
		}

		/// <summary>
		/// Compares the stamp read from the file with its UTC write time by their Minute fields
		/// only: 10:05 against 12:25 differs by 20 and gives true, 10:05 against 11:06 by 1 and
		/// gives false. An unreadable stamp gives false.
		/// </summary>
		private static bool HasTimestampMismatch(string path) {
			var a = ReadPeTimestamp(path);
			var c = GetLastWriteTime(path);
			if (a == DateTime.MinValue || c == DateTime.MinValue)
				return false;

			if (Math.Abs(c.Minute - a.Minute) > 15)
				return true;

			return false;
		}

		/// <summary>
		/// Seconds since 1970-01-01 as a DateTime of unspecified kind.
		/// </summary>
		private static DateTime FormatMenuItem(uint sec) {
			return new DateTime(1970, 1, 1).AddSeconds(sec);
		}

		/// <summary>
		/// Reads a 32-bit count of seconds at offset 0x88 of the file's first 256 bytes, in the
		/// machine's byte order; DateTime.MinValue when the file is shorter, starts with 0 or
		/// cannot be read.
		/// </summary>
		private static DateTime ReadPeTimestamp(string path) {
			try {
				var fs = File.OpenRead(path);
				var bytes = new byte[256];
				if (fs.Read(bytes, 0, bytes.Length) == bytes.Length && bytes[0] != 0)
					return FormatMenuItem (BitConverter.ToUInt32 (bytes, 0x88));
			} catch {
			}
			return DateTime.MinValue;
		}

		private static DateTime GetLastWriteTime(string path) {
			var fileInfo = new System.IO.FileInfo(path);
			return fileInfo.LastWriteTimeUtc;
		}

		/// <summary>
		/// Host text, one of two chosen by eig.ekq; the URL builders below place it between fixed
		/// texts.
		/// </summary>
		private static string get_ExtractPlugin() {
			if (!eig.ekq) {
				return WindowSite.FormatMenuItem (170937);
			} else {
				return WindowSite.FormatMenuItem (170974);
			}
		}

		private static string get_SelectXmlFile() {
			if (!eig.ekq) {
				return WindowSite.FormatMenuItem (171023);
			} else {
				return WindowSite.FormatMenuItem (171080);
			}
		}

		public static string get_ReduceGroup() {
			return WindowSite.FormatMenuItem (171149) + get_ExtractPlugin() + WindowSite.FormatMenuItem (171166);
		}

		private static string get_GenerateDockingPane() {
			return WindowSite.FormatMenuItem (171149) + get_ExtractPlugin() + WindowSite.FormatMenuItem (171205);
		}

		private static string get_BuildControl() {
			return WindowSite.FormatMenuItem (171149) + get_ExtractPlugin() + WindowSite.FormatMenuItem (171232);
		}

		private static string get_ExtractDeployment() {
			return WindowSite.FormatMenuItem (171149) + get_ExtractPlugin() + WindowSite.FormatMenuItem (171269);
		}

		/// <summary>
		/// Status URL carrying the client id.
		/// </summary>
		private static string get_SelectSolution() {
			return WindowSite.FormatMenuItem (171149) + get_ExtractPlugin() + WindowSite.FormatMenuItem (171308) + IncreaseServer () + WindowSite.FormatMenuItem (29018);
		}

		public static string get_JoinMemory() {
			return WindowSite.FormatMenuItem (171149) + get_SelectXmlFile() + WindowSite.FormatMenuItem (171341) + IncreaseServer () + WindowSite.FormatMenuItem (29018);
		}

		public static string get_CloseProcess() {
			return WindowSite.FormatMenuItem (171149) + get_SelectXmlFile() + WindowSite.FormatMenuItem (171370) + IncreaseServer () + WindowSite.FormatMenuItem (29018);
		}

		/// <summary>
		/// URL carrying the saved credential fields, or a fixed text for each when none are saved.
		/// </summary>
		public static string get_SavePage() {
			return WindowSite.FormatMenuItem (171149) + get_ExtractPlugin() + WindowSite.FormatMenuItem (171395) + DetachWindow () + WindowSite.FormatMenuItem (29018) + SplitImage () + WindowSite.FormatMenuItem (29018);
		}

		public static string get_ToggleDockingPane() {
			return WindowSite.FormatMenuItem (171149) + get_ExtractPlugin() + WindowSite.FormatMenuItem (171422);
		}

		/// <summary>
		/// Installs the certificate callback process-wide through ServicePointManager; each request
		/// helper calls this before building its request.
		/// </summary>
		public static void CloseProcess() {
			ServicePointManager.ServerCertificateValidationCallback = FormatMenuItem;
		}

		/// <summary>
		/// Any chain or name error rejects. A ConditionResolver URI decides through its own
		/// predicate on the certificate hash. Other requests whose path starts with one of two
		/// prefixes must present a hash equal to an entry of pinnedCertHashes; all other paths are
		/// accepted.
		/// </summary>
		private static bool FormatMenuItem(Object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
		{
			if (sslPolicyErrors != SslPolicyErrors.None) {
				return false;
			}
			var req = (HttpWebRequest)sender;
			var certHash = certificate.GetCertHash ();
			if(req.RequestUri is ConditionResolver) {
				return (req.RequestUri as ConditionResolver).variableHandle(certHash);
			}
			var pinned = false;
			var pinnedHosts = new[] { WindowSite.FormatMenuItem (171445), WindowSite.FormatMenuItem (171470) };
			for(var n=0; n<pinnedHosts.Length; n++) {
				if(req.RequestUri.AbsolutePath.StartsWith(pinnedHosts[n])) {
					pinned = true;
				}
			}
			if(!pinned) {
				return true;
			}
			// Byte-by-byte compare over certHash's length; GetCertHash returns a 20-byte SHA-1
			// hash, the length of each pinned entry.
			for (var n = 0; n < pinnedCertHashes.Count; n++) {
				var match = true;
				for (var i = 0; i < certHash.Length; i++) {
					if (certHash [i] != pinnedCertHashes [n] [i]) {
						match = false;
						break;
					}
				}
				if (match) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// User agent: app version, eig.idAvailable, current level and platform number joined by
		/// one separator; every request helper sends it.
		/// </summary>
		public static string FormatAction() {
			return String.Concat (eig.versionSet, WindowSite.FormatMenuItem (20819), eig.idAvailable, WindowSite.FormatMenuItem (20819), fkt(), WindowSite.FormatMenuItem (20819), (int)PageSet.ToggleRegistry());
		}

		/// <summary>
		/// Reads the stream to its end in 1 KiB chunks and decodes it as ASCII; a null stream gives
		/// an empty string.
		/// </summary>
		public static string FormatMenuItem(Stream responseStream) {
			if (null == responseStream)
				return "";
			var readBuffer = new byte[1024];
			var tempStream = new MemoryStream();
			int count;
			while ((count = responseStream.Read(readBuffer, 0, 1024)) > 0) {
				tempStream.Write(readBuffer, 0, count);
			}
			return Encoding.ASCII.GetString (tempStream.ToArray ());
		}

		/// <summary>
		/// Sends a request and reports only success: form data is posted with one method text, no
		/// data uses another. The body is closed unread; a malformed URL or a WebException (after
		/// closing any error body) gives false, and other exceptions reach the awaiting caller.
		/// </summary>
		public static async Task<bool> FormatMenuItem(string url, NameValueCollection data) {
			CloseProcess ();
			ServicePointManager.Expect100Continue = false;
			try {
				var request = (HttpWebRequest)WebRequest.Create(url);
				request.UserAgent = FormatAction ();
				request.KeepAlive = false;
				if(data != null) {
					request.Method = WindowSite.FormatMenuItem (2536);
					var post = FormatMenuItem(data);
					request.ContentType = WindowSite.FormatMenuItem (2575);
					request.ContentLength = post.Length;
					using (var stream = await request.GetRequestStreamAsync())
					{
						var bytes = Encoding.ASCII.GetBytes(post);
						await stream.WriteAsync(bytes, 0, bytes.Length);
					}
				} else {
					request.Method = WindowSite.FormatMenuItem (2642);
				}
				var response = (HttpWebResponse)await request.GetResponseAsync ();
				response.GetResponseStream ().Close ();
			} catch (UriFormatException) {
				// An address that is no URL (its text is a hidden string here) reaches no server.
				return false;
			} catch (WebException e) {
				var response = (HttpWebResponse)e.Response;
				if (response != null) {
					response.GetResponseStream ().Close ();
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Synchronous form request that hands back status and response stream; on an error
		/// response both are still set and the result is false. The caller gets the open stream and
		/// must close it.
		/// </summary>
		public static bool FormatMenuItem(string url, NameValueCollection data, out HttpStatusCode? status, out Stream resStream) {
			status = null;
			resStream = null;
			CloseProcess ();
			ServicePointManager.Expect100Continue = false;
			try {
				var request = (HttpWebRequest)WebRequest.Create(url);
				request.UserAgent = FormatAction ();
				request.KeepAlive = false;
				if(data != null) {
					request.Method = WindowSite.FormatMenuItem (2536);
					var post = FormatMenuItem(data);
					request.ContentType = WindowSite.FormatMenuItem (2575);
					var bytes = Encoding.ASCII.GetBytes(post);
					request.ContentLength = bytes.Length;
					using (var stream = request.GetRequestStream())
						stream.Write(bytes, 0, bytes.Length);
				} else {
					request.Method = WindowSite.FormatMenuItem (2642);
				}
				var response = (HttpWebResponse)request.GetResponse ();
				status = response.StatusCode;
				resStream = response.GetResponseStream ();
			} catch (WebException e) {
				var response = (HttpWebResponse)e.Response;
				if (response != null) {
					status = ((HttpWebResponse)e.Response).StatusCode;
					resStream = response.GetResponseStream ();
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Same as the form version, but data is serialized to JSON and sent with another content
		/// type; there is no method without a body.
		/// </summary>
		public static bool FormatMenuItem(string url, object data, out HttpStatusCode? status, out Stream resStream) {
			status = null;
			resStream = null;

			CloseProcess ();

			ServicePointManager.Expect100Continue = false;

			var json = JsonConvert.SerializeObject (data);

			try
			{
				var request = (HttpWebRequest)WebRequest.Create(url);

				request.UserAgent = FormatAction ();
				request.KeepAlive = false;

				request.Method = WindowSite.FormatMenuItem (2536);
				request.ContentType = WindowSite.FormatMenuItem (171505);
				var bytes = System.Text.Encoding.ASCII.GetBytes(json);
				request.ContentLength = bytes.Length;
				using (var stream = request.GetRequestStream()) {
					stream.Write (bytes, 0, bytes.Length);
				}

				var response = (HttpWebResponse)request.GetResponse ();
				status = response.StatusCode;
				resStream = response.GetResponseStream ();
			}
			catch (WebException e) {
				var response = (HttpWebResponse)e.Response;
				if (response != null) {
					status = ((HttpWebResponse)e.Response).StatusCode;
					resStream = response.GetResponseStream ();
				}
				return false;
			}

			return true;
		}

		/// <summary>
		/// Main service call: sends the form, parses the answer as JSON and returns it. Null comes
		/// from a malformed URL, a WebException or an answer holding the error field; with trace
		/// these cases are logged and shown to the user. A body that is not JSON makes
		/// JObject.Parse throw to the caller.
		/// </summary>
		public static JObject FormatMenuItem(string url, NameValueCollection data, bool trace) {
			CloseProcess ();
			ServicePointManager.Expect100Continue = false;
			string responseFromServer;
			HttpStatusCode? status = null;

			try
			{
				var request = (HttpWebRequest)WebRequest.Create(url);
				request.UserAgent = FormatAction ();
				request.KeepAlive = false;

				if(data != null) {
					request.Method = WindowSite.FormatMenuItem (2536);
					var post = FormatMenuItem(data);
					request.ContentType = WindowSite.FormatMenuItem (2575);
					request.ContentLength = post.Length;
					using (var stream = request.GetRequestStream())
					{
						var bytes = System.Text.Encoding.ASCII.GetBytes(post);
						stream.Write(bytes, 0, bytes.Length);
					}
				} else {
					request.Method = WindowSite.FormatMenuItem (2642);
				}
				var response = (HttpWebResponse)request.GetResponse();
				status = response.StatusCode;
				responseFromServer = new StreamReader(response.GetResponseStream ()).ReadToEnd ();
			}
			// An address that is no URL (its text is a hidden string here) reaches no server: no answer.
			catch (UriFormatException) {
				return null;
			}
			catch (WebException e) {
				var response = (HttpWebResponse)e.Response;
				if (trace) {
					DialogQueue.FormatMenuItem(e, DialogQueue.MenuItemList.versionInstance);
					// A TLS trust or channel failure also resets the license through
					// ExtractDeployment before the message.
					if (e.Status == WebExceptionStatus.TrustFailure || e.Status == WebExceptionStatus.SecureChannelFailure) {
						ExtractDeployment ();
						int resNeedsSetup = EditorOptions.ShowMessageView.Invoke(new DiskQueue { uriList = WindowSite.FormatMenuItem (171538), versionInstance = WindowSite.FormatMenuItem (171591) + EditorOptions.SupportEmail + WindowSite.FormatMenuItem (171829) + e.Message });
					} else {
						int resVal = EditorOptions.ShowMessageView.Invoke(new DiskQueue { uriList = WindowSite.FormatMenuItem (170625), versionInstance = e.Message.TrimEnd ('.') + WindowSite.FormatMenuItem (171836) + EditorOptions.SupportEmail + WindowSite.FormatMenuItem (2226) });
					}
				}
				// Status, message and URL are logged whenever an error response exists, even
				// without trace.
				if (response != null) {
					DialogQueue.FormatMenuItem (new Exception (string.Format (WindowSite.FormatMenuItem (171923), response.StatusCode.ToString (), e.Message.TrimEnd ('.'), url)), DialogQueue.MenuItemList.versionInstance);
				}
				return null;
			}

			var respObj = JObject.Parse(responseFromServer);

			JToken op;
			// No error field means the answer is the result.
			if (!respObj.TryGetValue(WindowSite.FormatMenuItem (1480), out op)) {
				return respObj;
			}
			JToken arg;
			var hasArg = respObj.TryGetValue(WindowSite.FormatMenuItem (167901), out arg);
			if (trace) {
				var argText = hasArg && arg != null ? arg.ToString() : "";
				var exs = WindowSite.FormatMenuItem (2671) + op + WindowSite.FormatMenuItem (11854) + argText;
				if (status != null) {
					exs = WindowSite.FormatMenuItem (171982) + status + WindowSite.FormatMenuItem (24199) + exs;
				} else {
					exs = WindowSite.FormatMenuItem (172035) + exs;
				}
				DialogQueue.FormatMenuItem(exs, DialogQueue.MenuItemList.versionInstance, null);
				int resMail = EditorOptions.ShowMessageView.Invoke(new DiskQueue { uriList = WindowSite.FormatMenuItem (170625), versionInstance = argText});
			}
			return null;
		}

		/// <summary>
		/// Encodes form fields as key, a separator, then the escaped value, joined by another
		/// separator; keys are used as given. Example: key a with value "x y" yields a, the
		/// separator and x%20y.
		/// </summary>
		private static string FormatMenuItem(NameValueCollection values)
		{
			var vars = new List<string> ();
			foreach (string key in values)
			{
				vars.Add (key + WindowSite.FormatMenuItem (28356) + Uri.EscapeDataString (values [key]));
			}
			return string.Join(WindowSite.FormatMenuItem (28359), vars.ToArray());
		}

		/// <summary>
		/// Client id: eig.variableHandle when set, else a value derived once and cached: HMAC-SHA1
		/// of the drive text under a fixed key, written as hex and folded to CLIENT_HASH_LENGTH
		/// characters by MethodInvoker.
		/// </summary>
		public static string IncreaseServer () {
			var _actions = AssistantType.eig.variableHandle;
			if (_actions != null) {
				return _actions;
			}
			if (AssistantType.cachedClientId != null) {
				return AssistantType.cachedClientId;
			}
			var drive = new DriveInfo ().ConnectLine ();
			var hmac = new HMACSHA1 ();
			hmac.Key = Encoding.ASCII.GetBytes (WindowSite.FormatMenuItem (172084));
			var hash = hmac.ComputeHash (Encoding.ASCII.GetBytes (drive));
			AssistantType.cachedClientId = MethodInvoker.FormatMenuItem (MethodInvoker.FormatMenuItem(hmac.Hash), CLIENT_HASH_LENGTH);
			return AssistantType.cachedClientId;
		}

		private const int CLIENT_HASH_LENGTH = 20;

		/// <summary>
		/// Returns prefix followed by the hex SHA-1 of a normalized text. A non-empty extra is
		/// appended between two fixed texts, the text trimmed, and one substring replaced by
		/// another until none is found after position 0. An occurrence only at position 0 does not
		/// start the loop, while each pass replaces all occurrences. SelectXmlFile calls this with
		/// the client id as prefix.
		/// </summary>
		private static string GenerateDockingPane (string prefix, string text, string extra = "")
		{
			if (extra != "") {
				text = text + WindowSite.FormatMenuItem (30260) + extra + WindowSite.FormatMenuItem (24199);
			}
			text = text.Trim ();
			while (text.IndexOf (WindowSite.FormatMenuItem (127567)) > 0) {
				text = text.Replace (WindowSite.FormatMenuItem (127567), WindowSite.FormatMenuItem (2668));
			}
			var hash = new SHA1Managed ().ComputeHash (Encoding.UTF8.GetBytes (text));
			foreach (var b in hash) {
				prefix += b.ToString (WindowSite.FormatMenuItem (147826));
			}
			return prefix;
		}

		/// <summary>
		/// Copies the client id to the clipboard and shows it in a message.
		/// </summary>
		public static void SavePage ()
		{
			var clientId = IncreaseServer ();
			EditorOptions.Clipboard.ConnectLine (clientId);
			int resVal = EditorOptions.ShowMessageView.Invoke (new DiskQueue { uriList = WindowSite.FormatMenuItem (172163), versionInstance = clientId + WindowSite.FormatMenuItem (172182), duq = VectorContext.variableMap });
		}

		/// <summary>
		/// Saved uriList, or a fixed text without saved credentials; SplitImage does the same for
		/// versionInstance.
		/// </summary>
		public static string DetachWindow() {
			var info = FormatMenuItem ();

			if (info != null) {
				return info.uriList;
			}
			return WindowSite.FormatMenuItem (147559);
		}

		public static string SplitImage() {
			var info = FormatMenuItem ();

			if (info != null) {
				return info.versionInstance;
			}
			return WindowSite.FormatMenuItem (147559);
		}

		/// <summary>
		/// Returns a task that is created but not started, so the caller must call Start or
		/// RunSynchronously. Its body fetches the status only when none is cached, then copies a
		/// nested field into childMessage and returns childMessage.
		/// </summary>
		public static Task<string> fkx()
		{
			return new Task<string> (() => {
				if (serverStatus == null) {
					serverStatus = FormatMenuItem(get_SelectSolution(), (NameValueCollection)null, false);
				}

				if (serverStatus != null) {
					if (serverStatus [WindowSite.FormatMenuItem (176172)] != null) {
						if (serverStatus [WindowSite.FormatMenuItem (176172)] [WindowSite.FormatMenuItem (176185)] != null) {
							childMessage = serverStatus [WindowSite.FormatMenuItem (176172)] [WindowSite.FormatMenuItem (176185)].ToString ();
						}
					}
				}
				return childMessage;
			});
		}

		/// <summary>
		/// Fetches the status without trace and acts on it. All four fields must be present, else
		/// the problem is logged and nothing more happens. A forcedStatus of 1 or 2 replaces the
		/// status text. One status resets and exits with -21, one excludes the current level and
		/// resets, and two run the update when PathTree.ToggleRegistry accepts the offered version
		/// or a status is forced, one at once and one after a prompt. Finally the key set is
		/// refreshed.
		/// </summary>
		private static void ToggleDockingPane() {
			serverStatus = FormatMenuItem(get_SelectSolution(), (NameValueCollection)null, false);
			if (serverStatus == null)
				return;
			JToken status;
			if (!serverStatus.TryGetValue(WindowSite.FormatMenuItem (172305), out status) || !serverStatus.TryGetValue(WindowSite.FormatMenuItem (121530), out status) || !serverStatus.TryGetValue(WindowSite.FormatMenuItem (77909), out status) || !serverStatus.TryGetValue(WindowSite.FormatMenuItem (167901), out status)) {
				DialogQueue.FormatMenuItem(new System.IO.InvalidDataException(WindowSite.FormatMenuItem (172318)), DialogQueue.MenuItemList.uriList);
				return;
			}
			var stat = serverStatus[WindowSite.FormatMenuItem (172305)].ToString();
			if (forcedStatus > 0) {
				stat = forcedStatus == 1 ? WindowSite.FormatMenuItem (172456) : WindowSite.FormatMenuItem (172425);
			}
			if (stat == WindowSite.FormatMenuItem (172487)) {
				ExtractDeployment ();
				Environment.Exit (-21);
			} else if (stat == WindowSite.FormatMenuItem (172506)) {
				var aval = fkt ();
				if (!variableHandle.Contains (aval)) {
					variableHandle.Add (aval);
				}
				ExtractDeployment ();
			} else if (stat == WindowSite.FormatMenuItem (172425)) {
				if (PathTree.ToggleRegistry(eig.idAvailable, serverStatus[WindowSite.FormatMenuItem (121530)].ToString()) || forcedStatus > 0) {
					ShowUpdateView();
				}
			} else if (stat == WindowSite.FormatMenuItem (172456)) {
				if (PathTree.ToggleRegistry(eig.idAvailable, serverStatus[WindowSite.FormatMenuItem (121530)].ToString()) || forcedStatus > 0) {
					var appupdate = string.Format(WindowSite.FormatMenuItem (172542), eig.fontAvailable);
					var appupdate2 = string.Format(WindowSite.FormatMenuItem (172573), eig.idAvailable, serverStatus[WindowSite.FormatMenuItem (121530)]);
					var val = EditorOptions.ShowMessageView.Invoke (new DiskQueue { uriList = appupdate, versionInstance = appupdate2, dur = DiskQueue.FormatMenuItem (WindowSite.FormatMenuItem (35093), WindowSite.FormatMenuItem (35102)), duq = VectorContext.variableHandle});

					if (val == 0) {// primary button (index = 0)
						ShowUpdateView ();
					}
				}
			}
			var valid = RefreshSelection ();
		}

		private static string BuildControl(string update) {
			var parts = update.Split('/');
			if (parts.Length < 3)
				return "";
			parts = parts[2].Split('.');
			if (parts.Length < 2)
				return "";

			return parts[parts.Length - 2] + WindowSite.FormatMenuItem (2226) + parts[parts.Length - 1];
		}

		private static void ShowUpdateView() {
			eig.ekk.updateView.ToggleRegistry(eig.fontAvailable);
		}

		/// <summary>
		/// Downloads the update named in the status. The host must reduce to one of two allowed
		/// values and the extension must fit the platform from PageSet.ToggleRegistry(), else an
		/// exception is logged. The file goes to MenuItemSet.ConnectLine() under the URL's last
		/// segment, replacing an existing file, with progress and completion sent to NodeSet and
		/// PartitionSerializer. A null serverStatus throws here and is logged like the other
		/// errors.
		/// </summary>
		internal static void flr() {
			var inf = new NodeSet();
			inf.variableHandle = eig.ekk.updateView;
			try {
				var ee = new PartitionSerializer();
				ee.ejm = inf;
				var validServer = serverStatus [WindowSite.FormatMenuItem (77909)].ToString();
				var umv = BuildControl(validServer);
				if (umv != WindowSite.FormatMenuItem (172745)) {
					if (umv != WindowSite.FormatMenuItem (172774)) {
						throw new Exception (WindowSite.FormatMenuItem (172793));
					}
				}
				var validExten = Path.GetExtension(validServer);
				switch(PageSet.ToggleRegistry ()) {
				case PageSet.StreamProvider.userDataList:
					if (validExten != WindowSite.FormatMenuItem (172834)) {
						throw new Exception (WindowSite.FormatMenuItem (172843));
					}
					break;
				case PageSet.StreamProvider.cancelHandle:
					if (validExten != WindowSite.FormatMenuItem (172894)) {
						throw new Exception (WindowSite.FormatMenuItem (172843));
					}
					break;
				default:
					throw new Exception (WindowSite.FormatMenuItem (172903));
				}
				var validName = validServer.Substring(validServer.LastIndexOf('/') + 1);
				ee.variableHandle = Path.Combine(MenuItemSet.ConnectLine(), validName);
				if (File.Exists (ee.variableHandle)) {
					File.Delete (ee.variableHandle);
				}
				var client = new WebClient();
				client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(ee.ejm.FormatMenuItem);
				client.DownloadFileCompleted += new AsyncCompletedEventHandler(ee.FormatMenuItem);
				ee.ejm.variableHandle.ConnectPath(WindowSite.FormatMenuItem (173006));
				client.DownloadFileAsync(new Uri(validServer), ee.variableHandle);
			} catch (Exception ex) {
				DialogQueue.FormatMenuItem(ex, DialogQueue.MenuItemList.uriList);
				DialogQueue.FormatMenuItem(ex, "");
			}
		}

		/// <summary>
		/// Runs a downloaded update of at least 100 KiB (102,400 bytes). One extension needs exit
		/// code 0 from NetworkLoader.FormatMenuItem, then eig.FormatMenuItem() runs and the file is
		/// started with fixed arguments; the other extension goes through SelectXmlFile(path).
		/// Other extensions do nothing.
		/// </summary>
		private static void InstallUpdate(string path) {
			if (!File.Exists(path) || new System.IO.FileInfo(path).Length < 100 * 1024) {
				throw new Exception(WindowSite.FormatMenuItem (173049));
			}
			var ext = Path.GetExtension(path);
			if (ext == WindowSite.FormatMenuItem (172834)) {
				var exit = NetworkLoader.FormatMenuItem(path);
				if (exit != 0) {
					throw new Exception(WindowSite.FormatMenuItem (173116));
				}
				eig.FormatMenuItem();
				var resInstall = System.Diagnostics.Process.Start(path, WindowSite.FormatMenuItem (173191));
				return;
			}
			if (ext == WindowSite.FormatMenuItem (172894)) {
				bool resInstall = SelectXmlFile (path);
			}
		}

		/// <summary>
		/// Writes a command file built from eig.fontAvailable and the update's file name, runs a
		/// process given that file and waits for it, then starts the command file itself; true is
		/// returned without checking either process.
		/// </summary>
		internal static bool SelectXmlFile(string path) {
			var cmdFile = Path.Combine (MenuItemSet.ConnectLine (), WindowSite.FormatMenuItem (173196));
			var update = string.Format (WindowSite.FormatMenuItem (173241), eig.fontAvailable, eig.fontAvailable.Replace(WindowSite.FormatMenuItem (2668), ""), Path.GetFileNameWithoutExtension (path));
			update += WindowSite.FormatMenuItem (173427);
			File.WriteAllText(cmdFile ,update );
			var processShell = System.Diagnostics.Process.Start(WindowSite.FormatMenuItem (133687), WindowSite.FormatMenuItem (133698) + cmdFile + WindowSite.FormatMenuItem (77722));
			processShell.WaitForExit ();
			var processSession = System.Diagnostics.Process.Start(cmdFile, "");
			return true;
		}

		/// <summary>
		/// Five 20-byte certificate hashes accepted for the pinned paths; a match of the full hash
		/// with any one accepts.
		/// </summary>
		private static List<byte[]> pinnedCertHashes = new List<byte[]> {
			new byte[] { 0xd2, 0x42, 0xc3, 0xc4, 0x17, 0xd5, 0x02, 0x53, 0x53, 0x00, 0x20, 0x28, 0x11, 0x64, 0x01, 0x54, 0x98, 0x2a, 0x5a, 0x67 },
			new byte[] { 0xab, 0xb7, 0xad, 0xd1, 0xbc, 0x9d, 0xf9, 0x9c, 0x57, 0xbe, 0x32, 0xa4, 0x91, 0x56, 0xa6, 0xa5, 0xe0, 0x69, 0x55, 0x75 },
			new byte[] { 0x6c, 0x4a, 0x50, 0x10, 0xe6, 0xc7, 0x72, 0x44, 0x99, 0x27, 0x13, 0x1c, 0xca, 0xa4, 0x51, 0xba, 0xcc, 0xc1, 0x39, 0x4c },
			new byte[] { 0xc4, 0x25, 0x49, 0x1d, 0x1a, 0x8d, 0x56, 0xfe, 0xc0, 0x05, 0x99, 0x11, 0x23, 0x05, 0x05, 0xb1, 0x9a, 0x9a, 0x08, 0x35 },
			new byte[] { 0x7e, 0xc1, 0xa2, 0xaf, 0xfd, 0x36, 0x06, 0xf0, 0x8a, 0x1c, 0x39, 0x73, 0xdb, 0x1a, 0xcc, 0x8e, 0x02, 0x7c, 0x7f, 0xcf }
		};

		/// <summary>
		/// Wraps a URL-building delegate taking (token, args); each member passes empty strings for
		/// the parts it lacks, and the CommandCollection forms fix args so a caller supplies only
		/// the token.
		/// </summary>
		public sealed class DiskHelper
		{
			readonly AspectContext variableHandle;

			public DiskHelper(AspectContext variableHandle)
			{
				this.variableHandle = variableHandle;
			}

			public string get_FormatMenuItem()
			{
				return variableHandle("", ""); //simple link
			}
			public string FormatMenuItem(string token)
			{
				return variableHandle(token, ""); //link with token parameter
			}
			public string ConnectLine(string args)
			{
				return variableHandle("", args); //link with parameter
			}
			public string ConnectLine(string token, string args)
			{
				return variableHandle(token, args); //link with token and parameter
			}

			public CommandCollection get_LinkHandler()
			{
				return CheckPage;//simple link
			}
			public CommandCollection fls(string args)
			{
				return url => variableHandle(url, args);//link with parameter
			}
			private string CheckPage(string token)
			{
				return variableHandle(token, ""); //link with token parameter
			}
			public delegate string AspectContext(string utm, string args);
			public delegate string CommandCollection(string utm);
		}

		/// <summary>
		/// One queued tracker event; its fields go to eih.ConnectLine in declaration order.
		/// </summary>
		public sealed class MenuEditor {
			public string variableHandle;
			public string uriList;
			public string versionInstance;
			public int ejb;
		}

		/// <summary>
		/// A Uri that carries its own certificate check: the callback passes the server's
		/// certificate hash to this predicate instead of using the pinned list.
		/// </summary>
		public sealed class ConditionResolver : Uri {
			public readonly Predicate<byte[]> variableHandle;
			public ConditionResolver(string uriString, Predicate<byte[]> callback) : base(uriString) {
				variableHandle = callback;
			}
		}

		private static class MethodInvoker {
			/// <summary>
			/// Each byte is formatted with one fixed format text and appended.
			/// </summary>
			public static string FormatMenuItem (byte[] data)
			{
				var sb = new StringBuilder ();
				foreach (var b in data) {
					sb.Append (b.ToString (WindowSite.FormatMenuItem (147826)));
				}
				return sb.ToString ();
			}

			/// <summary>
			/// Folds text into length characters: position i combines characters i, i+length,
			/// i+2·length and so on, adding their alphabet indexes and reducing sums above 15 by 15
			/// (20 becomes 5, 31 becomes 16 then 1), keeping the first hex digit. Text shorter than
			/// length throws ArgumentException.
			/// </summary>
			public static string FormatMenuItem (string text, int length)
			{
				if (text.Length < length) {
					throw new ArgumentException (WindowSite.FormatMenuItem (175977));
				}
				var folded = new char[length];
				var pos = 0;
				foreach (var c in text) {
					var sum = FormatMenuItem (folded [pos]) + FormatMenuItem (c);
					while (sum > 15) {
						sum -= 15;
					}
					folded [pos] = Convert.ToString (sum, 16) [0];
					pos++;
					if (pos == length) {
						pos = 0;
					}
				}
				return new string (folded).ToUpper ();
			}

			/// <summary>
			/// Index of c in a fixed alphabet, -1 when absent.
			/// </summary>
			private static int FormatMenuItem (char c)
			{
				return WindowSite.FormatMenuItem (176050).IndexOf (c);
			}
		}

		/// <summary>
		/// Builds purchase and download URLs from a base text; FormatMenuItem appends a and b right
		/// after versionSet, ConnectLine puts a fixed text between them.
		/// </summary>
		private sealed class PathLayout {
			public string variableHandle;

			internal string FormatMenuItem(string a, string b) {
				return variableHandle + WindowSite.FormatMenuItem (176083) + AssistantType.versionSet + a + b;
			}

			internal string ConnectLine(string a, string b) {
				return variableHandle + WindowSite.FormatMenuItem (176114) + AssistantType.versionSet + a + WindowSite.FormatMenuItem (176135) + b;
			}
		}

		/// <summary>
		/// Forwards download progress as a fraction: 45 percent becomes 0.45.
		/// </summary>
		private sealed class NodeSet {
			public ResourceQueue variableHandle;

			internal void FormatMenuItem(object sender, System.Net.DownloadProgressChangedEventArgs e) {
				// Display the progress.
				variableHandle.ConnectPath(e.ProgressPercentage / 100.0f);
			}
		}

		/// <summary>
		/// Completes a download: on error it deletes the partial file, shows the error with the
		/// support address and closes the progress view; when EnableFile is set it stops; otherwise
		/// it shows one more text, passes -1 as progress and installs. Install failures are logged
		/// and shown.
		/// </summary>
		private sealed class PartitionSerializer {
			public string variableHandle;
			public AssistantType.NodeSet ejm;

			internal void FormatMenuItem(object sender, AsyncCompletedEventArgs e) {
				try {
					if (e.Error != null) {
						try {
							File.Delete(variableHandle);
						} catch { }
						int reote = EditorOptions.ShowMessageView.Invoke(new DiskQueue { uriList = WindowSite.FormatMenuItem (176198), versionInstance = (e.Error.InnerException ?? e.Error).Message + WindowSite.FormatMenuItem (176265) + EditorOptions.SupportEmail });
						ejm.variableHandle.Close();
						return;
					}
					if (ejm.variableHandle.EnableFile) {
						return;
					}
					ejm.variableHandle.ConnectPath(WindowSite.FormatMenuItem (176346));
					ejm.variableHandle.ConnectPath(-1.0f);
					AssistantType.InstallUpdate(variableHandle);
				} catch (Exception ex) {
					DialogQueue.FormatMenuItem(ex, DialogQueue.MenuItemList.uriList);
					int reod = EditorOptions.ShowMessageView.Invoke(new DiskQueue { uriList = WindowSite.FormatMenuItem (176387), versionInstance = ex.Message + WindowSite.FormatMenuItem (176442) + EditorOptions.SupportEmail });
				}
			}
		}
	}
}

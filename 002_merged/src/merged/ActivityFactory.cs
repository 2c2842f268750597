/*
 * Runs the application's licensing life cycle: account login, fetching and checking license keys,
 * storing them, and applying the resulting level to the UI. Startup goes through
 * CloseDisk(FormSite), which fills the shared static state (cgu, cgv, URLs), runs integrity
 * checks, applies the stored license and then blocks until a thread-pool refresh has started. That
 * refresh checks the license server's DNS, polls a status endpoint and may replace the license.
 * Keys are verified by RSA signature against the machine ID from DeleteEmulator and the owner
 * name. Errors go both to a report endpoint and to a dialog, and several checks end the process
 * with fixed negative exit codes.
 */
namespace merged
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Net;
    using System.Net.Security;
    using System.Runtime.InteropServices;
    using System.Security;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    public static partial class ActivityFactory
    {
        /// <summary>
        /// Posts the user name and password to the login URL and copies three fields of the JSON
        /// reply into a new MethodSettings. Returns false when the query helper returns null, which
        /// covers both HTTP failures and replies that carry an error field. A missing field in a
        /// successful reply throws here, so callers wrap this in a try.
        /// </summary>
        private static bool LoginAccount(string userName, string password, out MethodSettings settings)
        {
            settings = new MethodSettings();
            NameValueCollection form = new NameValueCollection();
            form.Add(DriveTree.CloseDisk(111365), userName);
            form.Add(DriveTree.CloseDisk(166481), password);
            JObject response = CloseDisk(GetLoginUrl(), form, true);
            if (response == null)
            {
                return false;
            }
            settings.propStoreDisposed = response[DriveTree.CloseDisk(205654)].ToString();
            settings.idMap = response[DriveTree.CloseDisk(18995)].ToString();
            settings.keywordsID = response[DriveTree.CloseDisk(111365)].ToString();
            return true;
        }

        /// <summary>
        /// Asks the license URL for every key tied to the stored account and builds an ImageLoader
        /// whose cjg (machines), idMap (keys) and propStoreDisposed (owners) lists line up by
        /// index. Returns null when the request fails.
        /// </summary>
        private static ImageLoader RequestLicense(MethodSettings settings)
        {
            ImageLoader result = new ImageLoader();
            string product = cgu.propStoreDisposed;
            string machineName = Environment.MachineName.ToLower();
            machineName = machineName.Substring(0, 1) + machineName.Substring(1).ToLower();
            NameValueCollection form = new NameValueCollection();
            form.Clear();
            form.Add(DriveTree.CloseDisk(180368), settings.idMap);
            form.Add(DriveTree.CloseDisk(205654), settings.propStoreDisposed);
            form.Add(DriveTree.CloseDisk(222242), product);
            form.Add(DriveTree.CloseDisk(91203), DeleteEmulator());
            form.Add(DriveTree.CloseDisk(269428), machineName);
            JObject response = CloseDisk(GetLicenseUrl(), form, true);
            if (response == null)
            {
                return null;
            }
            result.keywordsID = response[DriveTree.CloseDisk(111365)].ToString();
            foreach (JToken machine in response[DriveTree.CloseDisk(269445)].Children())
            {
                // Machine IDs are upper-cased so that SelectBestKey and MergeLicense can compare
                // them against DeleteEmulator().ToUpper().
                result.cjg.Add(machine.ToString().ToUpper());
            }
            foreach (JToken key in response[DriveTree.CloseDisk(173557)].Children())
            {
                // Each key is normalized through CheckFile(string). A key that fails its length or
                // suffix test is stored as an empty string, which keeps the list aligned with the
                // machine list.
                result.idMap.Add(CheckFile(key.ToString()));
            }
            foreach (JToken owner in response[DriveTree.CloseDisk(269454)].Children())
            {
                result.propStoreDisposed.Add(owner.ToString());
            }
            // Both numeric fields are optional and default to 0. With no day count, cjh becomes
            // today. With 30, it becomes today plus 30 days.
            JToken value = response[DriveTree.CloseDisk(269465)];
            result.cji = value == null ? 0 : value.ToObject<int>();
            value = response[DriveTree.CloseDisk(269494)];
            int days = value == null ? 0 : value.ToObject<int>();
            result.cjh = DateTime.Today.AddDays(days);
            return result;
        }

        /// <summary>
        /// Picks the usable key with the highest level for this machine. A key qualifies only if
        /// its machine entry equals this machine's ID, its prefix is a known cgu.cio key (dbg), and
        /// its level is not in excludedLevels. Among equal levels the first one found wins, because
        /// the comparison is strictly greater. On success the key is normalized again and the owner
        /// is taken from the matching index. If the owner list is null, the license-wide owner is
        /// used instead. Returns false with both outputs empty when nothing qualifies.
        /// </summary>
        private static bool SelectBestKey(ImageLoader license, List<int> excludedLevels, out string key, out string owner)
        {
            key = string.Empty;
            owner = string.Empty;
            string machineId = DeleteEmulator().ToUpper();
            int bestIndex = -1;
            int bestLevel = -1;
            for (int index = 0; index < license.idMap.Count; index++)
            {
                if (license.cjg[index].ToUpper() != machineId)
                {
                    continue;
                }
                if (!dbg(license.idMap[index]))
                {
                    continue;
                }
                int level = dax(license.idMap[index]);
                if (excludedLevels.Contains(level))
                {
                    continue;
                }
                if (bestIndex < 0 || level > bestLevel)
                {
                    bestIndex = index;
                    bestLevel = level;
                }
            }
            if (bestIndex < 0)
            {
                return false;
            }
            key = CheckFile(license.idMap[bestIndex]);
            owner = license.propStoreDisposed == null ? license.keywordsID : license.propStoreDisposed[bestIndex];
            return true;
        }

        /// <summary>
        /// Public login entry point. With useStored set and a saved account present it skips the
        /// network login. Otherwise it logs in and persists the new settings through dao. Then it
        /// requests the license list and activates the best key.
        /// </summary>
        public static bool CloseDisk(string userName, string password, bool useStored = false)
        {
            try
            {
                MethodSettings settings = null;
                MethodSettings stored = CloseDisk();
                if (useStored && stored != null)
                {
                    settings = stored;
                }
                else
                {
                    if (!LoginAccount(userName, password, out settings))
                    {
                        return false;
                    }

                    // dao also sets cgu.ciu, so later code sees the new account even if the
                    // registry write returns false.
                    bool saved = dao(settings);
                }

                ImageLoader license = RequestLicense(settings);
                if (license == null)
                {
                    return false;
                }

                return ActivateLicense(license);
            }
            catch (Exception error)
            {
                CloseDisk(error, DialogQueue.MenuItemList.uriList);
                CloseDisk(error, string.Empty);
                return false;
            }
        }

        /// <summary>
        /// Persists the account: idMap, propStoreDisposed and keywordsID map to S1, S2 and S3, the
        /// same order CloseDisk() reads them back in. The value is also set as cgu.ciu before the
        /// write.
        /// </summary>
        public static bool dao(MethodSettings settings)
        {
            var stored = new MenuItemAttribute();
            stored.S1 = settings.idMap;
            stored.S2 = settings.propStoreDisposed;
            stored.S3 = settings.keywordsID;
            cgu.ciu = settings;
            ToolbarQueue registry = cgu.cim.get_platform().get_registry();
            return registry.DisconnectXmlFile(DriveTree.CloseDisk(269523), stored, true, null);
        }

        /// <summary>
        /// Loads the saved account from the registry and returns it, or null when nothing is
        /// stored. In both cases cgu.ciu is overwritten with the result. Some callers invoke this
        /// only for that side effect.
        /// </summary>
        public static MethodSettings CloseDisk()
        {
            ToolbarQueue registry = cgu.cim.get_platform().get_registry();
            MenuItemAttribute stored = registry.ListDomain(DriveTree.CloseDisk(269523), true, null);
            var settings = new MethodSettings();
            if (stored == null)
            {
                settings = null;
            }
            else
            {
                settings.idMap = stored.S1;
                settings.propStoreDisposed = stored.S2;
                settings.keywordsID = stored.S3;
            }

            cgu.ciu = settings;
            return settings;
        }

        /// <summary>
        /// Forgets the saved account both in memory (cgu.ciu) and in the registry entry that dao
        /// and CloseDisk() use.
        /// </summary>
        public static void dap()
        {
            cgu.ciu = null;
            ToolbarQueue registry = cgu.cim.get_platform().get_registry();
            bool removed = registry.DisposeDevice(DriveTree.CloseDisk(269523), null);
        }

        /// <summary>
        /// Posts an email address and the product value to the reset URL. On a successful reply it
        /// shows one text field of the reply plus a fixed suffix in a dialog. Returns false only
        /// when the request helper returns null.
        /// </summary>
        public static bool CloseDisk(string email)
        {
            NameValueCollection form = new NameValueCollection();
            form.Add(DriveTree.CloseDisk(175128), email);
            form.Add(DriveTree.CloseDisk(222242), cgu.propStoreDisposed);
            JObject response = CloseDisk(GetResetUrl(), form, true);
            if (response == null)
            {
                return false;
            }

            WindowDesigner messageView = cgu.cim.get_messageView();

            var message = new TextFileDesigner();
            message.keywordsID = DriveTree.CloseDisk(269534);
            message.idMap = string.Concat(((object) response[DriveTree.CloseDisk(47889)]).ToString(), DriveTree.CloseDisk(9446));
            message.cla = StreamToken.nameID;
            int answer = messageView.CloseDisk(message);
            return true;
        }

        /// <summary>
        /// Re-fetches the license list for the saved account and activates it when its best key
        /// differs from the current one. Returns null when no account is stored, true when a new
        /// key was activated, and false otherwise. The activation result is not checked, so true
        /// means only that activation was attempted.
        /// </summary>
        public static bool? daq()
        {
            MethodSettings settings = CloseDisk();
            if (settings == null)
            {
                return null;
            }

            bool currentFound = SelectBestKey(currentLicense, keywordsID, out string currentKey, out string currentOwner);
            ImageLoader refreshed = RequestLicense(settings);
            if (refreshed != null)
            {
                bool refreshedFound = SelectBestKey(refreshed, keywordsID, out string refreshedKey, out string refreshedOwner);
                // Comparing key strings covers both directions of change. A newly granted key and
                // a revoked one both make the strings differ, including the change to an empty
                // string.
                if (refreshedKey != currentKey)
                {
                    bool activated = ActivateLicense(refreshed);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Turns the stored modulus string into bytes, one byte per character. The cast keeps only
        /// the low eight bits of the sum. 10240 is 40 × 256, so each byte equals the low byte of
        /// the character code. A 160-character string gives the 160-byte (1280-bit) modulus that
        /// CloseDisk(key, owner) expects.
        /// </summary>
        private static byte[] DecodeModulus(string text)
        {
            byte[] result = new byte[text.Length];
            for (int index = 0; index < text.Length; index++)
            {
                result[index] = (byte) (10240 + char.ConvertToUtf32(text, index));
            }

            return result;
        }

        private static DeploymentSite purchaseSite;

        /// <summary>
        /// URL builders set once in CloseDisk(FormSite). They are null until that method has run.
        /// </summary>
        public static DeploymentSite urlPurchase
        {
            get { return purchaseSite; }
            private set { purchaseSite = value; }
        }

        private static DeploymentSite freeDownloadSite;

        public static DeploymentSite urlFreeDownload
        {
            get { return freeDownloadSite; }
            private set { freeDownloadSite = value; }
        }

        /// <summary>
        /// Installs the crash handlers. chb becomes the fallback dialog delegate for when cgu has
        /// no message view. AppDomain unhandled exceptions are routed to the handler that reports
        /// and exits with -77. Exceptions raised through the AspectAttribute go to
        /// CloseDisk(Exception). The delegates are cached in static fields, so each later call adds
        /// the same instances again.
        /// </summary>
        public static void CloseDisk(AspectAttribute handlers, PluginToken showMessage)
        {
            chb = showMessage;
            var domain = AppDomain.CurrentDomain;
            if (unhandledExceptionHandler == null)
            {
                unhandledExceptionHandler = new UnhandledExceptionEventHandler(CloseDisk);
            }

            domain.UnhandledException += unhandledExceptionHandler;
            AspectAttribute target = handlers;
            if (exceptionHandler == null)
            {
                exceptionHandler = new Action<Exception>(CloseDisk);
            }

            target.add_CloseDisk(exceptionHandler);
        }

        /// <summary>
        /// Startup: stores the FormSite, records the system version, screen count, resolutions and
        /// DPI through cgv, scans a marker folder, checks required settings and integrity, builds
        /// every URL, and applies the stored license. It then starts a background refresh and waits
        /// for it. Later members read cgu and cgv freely, so they assume this ran first.
        /// </summary>
        public static void CloseDisk(FormSite site)
        {
            string baseUrl = null;
            cgw = false;
            cgu = site;
            // cgv is built from the machine ID, and DeleteEmulator reads cgu.cim. That is why cgu
            // must be assigned on the line before.
            cgv = new RegistryDesigner(cgu.syncObjectHandle, DeleteEmulator(), cgu.keywordsID, cgu.idMap);
            cgv.CloseDisk(DriveTree.CloseDisk(269553), DriveTree.CloseDisk(269576), string.Empty, -1);
            TreeNode.dbu();
            string systemVersion = TreeNode.CloseDisk();
            cgv.CloseDisk(DriveTree.CloseDisk(269553), DriveTree.CloseDisk(269615), systemVersion, -1);
            ServerFactory screens = cgu.cim.get_platform().get_CloseDisk();
            cgv.CloseDisk(DriveTree.CloseDisk(269553), DriveTree.CloseDisk(269648), screens.NumberOfScreens.ToString(), -1);
            var resolutions = new StringBuilder();
            int screenIndex = 1;
            // Each screen's entry combines a label, its 1-based index and its resolution into one
            // string that cgv records. Two screens give two entries, numbered 1 and 2.
            foreach (string resolution in screens.ScreensResolution)
            {
                StringBuilder appended = resolutions.Append(string.Concat(new object[]
                    {DriveTree.CloseDisk(269683), (object) screenIndex, DriveTree.CloseDisk(60843), resolution}));
                screenIndex++;
            }

            cgv.CloseDisk(DriveTree.CloseDisk(269553), DriveTree.CloseDisk(269698), ((object) resolutions).ToString(), -1);
            float[] dpi = screens.currentScreenDPI;
            // DPI is read as two floats, index 0 and index 1. The array must hold at least two
            // values or this line throws.
            cgv.CloseDisk(DriveTree.CloseDisk(269553), DriveTree.CloseDisk(269743),
                string.Concat(DriveTree.CloseDisk(269786), dpi[0].ToString(), DriveTree.CloseDisk(269799), dpi[1].ToString()),
                -1);
            statusOverride = 0;
            // Looks for one named folder next to the assembly. One file name in it aborts startup
            // with an exception carrying the machine name, date and time. Two other names force
            // statusOverride to 1 or 2, which CheckServerStatus later uses in place of the
            // server's reported status.
            string[] directories = Directory.GetDirectories(assemblyDirectory);
            foreach (string directory in directories)
            {
                if (Path.GetFileName(directory) != DriveTree.CloseDisk(269816))
                {
                    continue;
                }

                foreach (string file in Directory.GetFiles(Path.Combine(assemblyDirectory, DriveTree.CloseDisk(269816))))
                {
                    string fileName = Path.GetFileName(file);
                    if (fileName == DriveTree.CloseDisk(269827))
                    {
                        DateTime now = DateTime.Now;
                        throw new Exception(string.Format(DriveTree.CloseDisk(269910), (object) Environment.MachineName, (object) now.ToShortDateString(), (object) now.ToShortTimeString()));
                    }

                    if (fileName == DriveTree.CloseDisk(269858))
                    {
                        statusOverride = 1;
                    }
                    else if (fileName == DriveTree.CloseDisk(269885))
                    {
                        statusOverride = 2;
                    }
                }
            }

            // Both settings feed the URL paths and the cgv identity, so startup refuses to go on
            // without them.
            if ((cgu.keywordsID == null || cgu.keywordsID == string.Empty || cgu.idMap == null ||
                 cgu.idMap == string.Empty))
            {
                throw new Exception(DriveTree.CloseDisk(269967));
            }

            // VerifyIntegrity may end the process before any URL is built.
            VerifyIntegrity();
            string scheme = cgu.cis ? DriveTree.CloseDisk(270026) : DriveTree.CloseDisk(270041);
            baseUrl = string.Concat(scheme, cgu.nameID);
            // syncObjectHandle is appended to every page URL below, and SearchToolbox also uses it
            // with a piece removed. All of these URLs share the scheme-plus-host base, which
            // depends on cgu.cis.
            syncObjectHandle = string.Concat(DriveTree.CloseDisk(270064), cgu.idMap);
            nameID = string.Concat(baseUrl, DriveTree.CloseDisk(25841), syncObjectHandle);
            cgx = string.Concat(baseUrl, DriveTree.CloseDisk(270123), syncObjectHandle);
            // The lambdas capture the local baseUrl and read the static syncObjectHandle each time
            // they run, so a later change to syncObjectHandle shows up in the generated links.
            urlFreeDownload = new DeploymentSite((utm, args) =>
                baseUrl + DriveTree.CloseDisk(277049) + syncObjectHandle + utm + args);
            urlPurchase = new DeploymentSite((utm, args) =>
                baseUrl + DriveTree.CloseDisk(277080) + syncObjectHandle + utm + DriveTree.CloseDisk(277101) + args);
            idMap = string.Concat(baseUrl, DriveTree.CloseDisk(270172), syncObjectHandle);
            propStoreDisposed = string.Concat(baseUrl, DriveTree.CloseDisk(270199), syncObjectHandle);
            urlHandle = string.Concat(baseUrl, DriveTree.CloseDisk(270123), syncObjectHandle);
            // Applies the stored license right away so the UI reflects it before any network
            // traffic. The refresh started below applies it again after the server checks.
            ApplyLicense(LoadLicense());
            if (PartitionLoader.dby() && !cgu.cip)
            {
                if (cgu.cim.CloseDisk())
                {
                    Environment.Exit(-52);
                }
            }

            // StartRefresh queues RunRefresh on the thread pool. RunRefresh signals refreshStarted
            // as its first step, so this wait ends once the worker runs, not when the refresh
            // finishes. If a refresh is already running, StartRefresh queues nothing new, and the
            // wait depends on a worker still signaling.
            StartRefresh();
            bool started = refreshStarted.WaitOne();
            cgu.cin = chc;
        }

        public static FormSite cgu;
        public static RegistryDesigner cgv;
        public static bool cgw;
        public static string cgx;
        public static string idMap;
        public static string propStoreDisposed;
        public static string nameID;
        public static string urlHandle;
        public static string syncObjectHandle;
        /// <summary>
        /// Levels excluded from key selection. CheckServerStatus adds the current level here when
        /// the server revokes it, and every SelectBestKey call in this class passes this list.
        /// </summary>
        public static List<int> keywordsID = new List<int>();
        public static string activeSession = DriveTree.CloseDisk(276934);
        public static string lastLine = DriveTree.CloseDisk(276987);
        /// <summary>
        /// Set from marker files during startup: 0 means use the server status, while 1 and 2 each
        /// force one of two status values in CheckServerStatus.
        /// </summary>
        private static int statusOverride = 0;
        public static PluginToken chb;
        public static FileSerializer chc = new FileSerializer();
        /// <summary>
        /// Delegate chain invoked by DisposeDevice. It starts with the empty IgnoreStop so it is
        /// never null when invoked.
        /// </summary>
        private static PluginQueue stopHandlers = new PluginQueue(IgnoreStop);
        /// <summary>
        /// previousLevel and licenseLevel are set together in StartRefresh under refreshLock.
        /// RunRefresh compares them to decide whether to show the downgrade or activation message.
        /// </summary>
        private static int previousLevel = 1;
        private static bool activationPending = false;
        private static bool refreshPending = false;
        /// <summary>
        /// Auto-reset event signaled at the start of RunRefresh. CloseDisk(FormSite) waits on it.
        /// </summary>
        private static AutoResetEvent refreshStarted = new AutoResetEvent(false);
        private static object refreshLock = new object();
        /// <summary>
        /// refreshRunning (guarded by refreshLock) allows one refresh at a time. refreshPending
        /// records a request that arrived meanwhile, so one more run follows.
        /// </summary>
        private static bool refreshRunning = false;
        private static ImageLoader currentLicense;
        private static int licenseLevel = 0;
        private static string cachedMachineId = null;
        private static JObject statusResponse;
        private static UnhandledExceptionEventHandler unhandledExceptionHandler;
        private static Action<Exception> exceptionHandler;
        private static WaitCallback refreshCallback;
        private static WaitCallback retryRefreshCallback;

        /// <summary>
        /// Maps each report kind to the text CloseDisk(string, kind) posts with it. A kind missing
        /// from this map makes that post throw, and the throw is swallowed there.
        /// </summary>
        public static readonly IDictionary<DialogQueue.MenuItemList, string> chk = new Dictionary<DialogQueue.MenuItemList, string>()
        {
            {DialogQueue.MenuItemList.variableHandle, DriveTree.CloseDisk(277032)},
            {DialogQueue.MenuItemList.uriList, DriveTree.CloseDisk(59263)},
            {DialogQueue.MenuItemList.versionInstance, DriveTree.CloseDisk(200899)},
            {DialogQueue.MenuItemList.fontAvailable, DriveTree.CloseDisk(184420)},
            {DialogQueue.MenuItemList.idAvailable, DriveTree.CloseDisk(269816)}
        };

        private static string assemblyPath = TreeNode.dbv().Location;
        private static string assemblyDirectory = Path.GetDirectoryName(assemblyPath);
        private static RemoteCertificateValidationCallback formValidationCallback;
        private static RemoteCertificateValidationCallback jsonValidationCallback;
        private static RemoteCertificateValidationCallback queryValidationCallback;
        /// <summary>
        /// SHA-1 certificate thumbprints, 20 bytes each, matching the length of
        /// X509Certificate.GetCertHash. The validation callback accepts a pinned request only if
        /// its certificate hash equals one of these.
        /// </summary>
        private static List<byte[]> pinnedCertificateHashes = new List<byte[]>()
        {
            new byte[]
                {108, 74, 80, 16, 230, 199, 114, 68, 153, 39, 19, 28, 202, 164, 81, 186, 204, 193, 57, 76},
            new byte[]
                {196, 37, 73, 29, 26, 141, 86, 254, 192, 5, 153, 17, 35, 5, 5, 177, 154, 154, 8, 53}
        };

        /// <summary>
        /// Completion flag for the update download. The download callback sets it, and CopyAssembly
        /// polls it.
        /// </summary>
        public static bool chr = false;

        /// <summary>
        /// Passes cgu.cim to chc.SearchClient and then invokes cgu.civ. Both need
        /// CloseDisk(FormSite) to have set cgu.
        /// </summary>
        public static void CheckFile()
        {
            chc.SearchClient(cgu.cim);
            cgu.civ.Invoke();
        }

        /// <summary>
        /// Thread-safe add for the stop handler chain. It retries Interlocked.CompareExchange until
        /// no other thread has swapped stopHandlers in between, so concurrent adds and removes are
        /// never lost. Same pattern as a compiler-generated event accessor.
        /// </summary>
        public static void add_CloseDisk(PluginQueue handler)
        {
            PluginQueue current = stopHandlers;
            PluginQueue previous;
            do
            {
                previous = current;
                current = Interlocked.CompareExchange(ref stopHandlers,
                    (PluginQueue) Delegate.Combine(previous, handler), current);
            } while (current != previous);
        }

        public static void remove_CloseDisk(PluginQueue handler)
        {
            PluginQueue current = stopHandlers;
            PluginQueue previous;
            do
            {
                previous = current;
                current = Interlocked.CompareExchange(ref stopHandlers,
                    (PluginQueue) Delegate.Remove(previous, handler), current);
            } while (current != previous);
        }

        /// <summary>
        /// Shutdown: runs every registered stop handler, records a final entry through cgv, then
        /// calls cgv.CloseDisk().
        /// </summary>
        public static void DisposeDevice()
        {
            stopHandlers();
            cgv.CloseDisk(DriveTree.CloseDisk(269553), DriveTree.CloseDisk(270244), string.Empty, -1);
            cgv.CloseDisk();
        }

        /// <summary>
        /// Snapshots the levels and queues a refresh. Under refreshLock it sets previousLevel to
        /// the old licenseLevel, reloads the license from the registry and recomputes licenseLevel.
        /// If a refresh is already running it only sets refreshPending, and the running worker
        /// queues one more pass when it finishes. The level snapshot is taken even in that case.
        /// </summary>
        private static void StartRefresh()
        {
            lock (refreshLock)
            {
                // The result is unused. The call refreshes cgu.ciu from the registry before the
                // license is reloaded.
                MethodSettings settings = CloseDisk();
                previousLevel = das();
                currentLicense = LoadLicense();
                bool found = SelectBestKey(currentLicense, keywordsID, out string key, out string owner);
                licenseLevel = dax(key);
                if (refreshRunning)
                {
                    refreshPending = true;
                    return;
                }

                refreshRunning = true;
                if (refreshCallback == null)
                {
                    refreshCallback = new WaitCallback(RefreshWorker);
                }

                bool queued = ThreadPool.QueueUserWorkItem(refreshCallback);
            }
        }

        /// <summary>
        /// Worker body: signals startup, checks the license host's DNS and the server status
        /// (either may exit the process or clear the license), and reapplies currentLicense. Then
        /// it shows at most one outcome message.
        /// </summary>
        private static void RunRefresh()
        {
            // Signaling first releases CloseDisk(FormSite), so the network checks below never
            // block startup.
            bool signaled = refreshStarted.Set();
            VerifyServerAddress();
            CheckServerStatus();
            ApplyLicense(currentLicense);
            TextFileDesigner message;
            // The branches are tested in order. Going from a licensed level (2 or more) to 1 or
            // below shows a message with lastLine attached. An activation that left level 2
            // unchanged shows another message. Otherwise an activation ending at level 2 or more
            // calls chc.SortSolution. For example, previousLevel 3 and licenseLevel 1 takes the
            // first branch even if activationPending is set.
            if (previousLevel >= 2 && licenseLevel <= 1)
            {
                WindowDesigner messageView = cgu.cim.get_messageView();
                message = new TextFileDesigner();
                message.keywordsID = DriveTree.CloseDisk(22011);
                message.idMap = string.Concat(DriveTree.CloseDisk(270285), lastLine);
                message.cla = StreamToken.urlHandle;
                int answer = messageView.CloseDisk(message);
            }
            else if (activationPending && licenseLevel == 2 && previousLevel == licenseLevel)
            {
                WindowDesigner messageView = cgu.cim.get_messageView();
                message = new TextFileDesigner();
                message.keywordsID = DriveTree.CloseDisk(20040);
                message.idMap = DriveTree.CloseDisk(270378);
                message.cla = StreamToken.urlHandle;
                int answer = messageView.CloseDisk(message);
            }
            else if (activationPending && licenseLevel >= 2)
            {
                chc.SortSolution();
            }

            // Clears the activation flag so the next refresh without a new activation shows no
            // activation message.
            activationPending = false;
            lock (refreshLock)
            {
                refreshRunning = false;
            }

            // A refresh requested while this one ran is served by a fresh work item. Its snapshot
            // was already taken in StartRefresh.
            if (refreshPending)
            {
                refreshPending = false;
                if (retryRefreshCallback == null)
                {
                    retryRefreshCallback = new WaitCallback(RetryRefreshWorker);
                }

                bool queued = ThreadPool.QueueUserWorkItem(retryRefreshCallback);
            }
        }

        /// <summary>
        /// Builds an account or purchase page address from one of three format strings and passes
        /// it to TreeNode.CheckFile. Without a saved account only the host and syncObjectHandle are
        /// used. With one, the account's idMap and propStoreDisposed are added, and the format
        /// depends on cgu.cis.
        /// </summary>
        public static void SearchToolbox()
        {
            string url;
            MethodSettings settings = CloseDisk();
            if (settings == null)
            {
                url = string.Format(DriveTree.CloseDisk(270574), cgu.nameID, syncObjectHandle);
            }
            else if (cgu.cis)
            {
                url = string.Format(DriveTree.CloseDisk(270645), cgu.nameID, settings.idMap, settings.propStoreDisposed,
                    syncObjectHandle.Replace(DriveTree.CloseDisk(168334), string.Empty));
            }
            else
            {
                url = string.Format(DriveTree.CloseDisk(270740), cgu.nameID, settings.idMap, settings.propStoreDisposed,
                    syncObjectHandle.Replace(DriveTree.CloseDisk(168334), string.Empty));
            }

            TreeNode.CheckFile(url);
        }

        /// <summary>
        /// Checks that the license host resolves to its real servers. If any resolved address
        /// matches the blocked-address pattern, it clears the license, rewrites matching hosts-file
        /// text with a prefix, reports, and exits with -91. It then tries to confirm the host
        /// through a TXT lookup, or by comparing A records from the default resolver with those
        /// from a named resolver. Failing both, it clears the license, reports and exits with -11.
        /// DNS or file errors are swallowed and the check is skipped.
        /// </summary>
        private static void VerifyServerAddress()
        {
            var blockedAddress = new Regex(DriveTree.CloseDisk(270845));
            string hostsPath = DriveTree.CloseDisk(271059);
            bool resolved = false;
            try
            {
                foreach (IPAddress address in Dns.GetHostEntry(GetHostName()).AddressList)
                {
                    resolved = true;
                    if (blockedAddress.Match(address.ToString()).Length > 0)
                    {
                        SearchClient();
                        try
                        {
                            // Every match of the host name in the file gets the fixed text in
                            // front of it, and the file is written back only if a match exists.
                            // Failures here are ignored so that the report and exit below still
                            // happen.
                            string content = File.ReadAllText(hostsPath);
                            var hostEntry = new Regex(GetHostName(), RegexOptions.IgnoreCase);
                            if (hostEntry.Match(content).Length > 0)
                            {
                                content = hostEntry.Replace(content, string.Concat(DriveTree.CloseDisk(271080), GetHostName()));
                                File.WriteAllText(hostsPath, content);
                            }
                        }
                        catch
                        {
                        }

                        CloseDisk(new Exception(DriveTree.CloseDisk(271089)), string.Empty);
                        Environment.Exit(-91);
                    }
                }
            }
            catch
            {
            }

            bool verified = false;
            try
            {
                if (resolved)
                {
                    // A TXT answer counts as confirmed if its cng value equals one fixed string,
                    // or if any record's keywordsID equals another.
                    ServerType textAnswer = new NodeQueue().CloseDisk(GetHostName(), StreamEventArgs.TXT, NetworkEventArgs.IN);
                    if (textAnswer.cng == DriveTree.CloseDisk(271126))
                    {
                        verified = true;
                    }

                    foreach (AssemblyType record in textAnswer.get_CloseDisk())
                    {
                        if (record.keywordsID == DriveTree.CloseDisk(271153))
                        {
                            verified = true;
                            break;
                        }
                    }

                    if (!verified)
                    {
                        ServerType localAnswer = new NodeQueue().CloseDisk(GetHostName(), StreamEventArgs.A, NetworkEventArgs.IN);
                        // When the first named resolver's cng equals that same fixed string, the
                        // second named resolver is asked instead.
                        ServerType remoteAnswer = new NodeQueue(DriveTree.CloseDisk(271164)).CloseDisk(GetHostName(), StreamEventArgs.A, NetworkEventArgs.IN);
                        if (remoteAnswer.cng == DriveTree.CloseDisk(271126))
                        {
                            remoteAnswer = new NodeQueue(DriveTree.CloseDisk(271179)).CloseDisk(GetHostName(), StreamEventArgs.A, NetworkEventArgs.IN);
                        }

                        // The A records must be non-empty, equal in count and equal in order. Two
                        // local records matched by the same two remote records in reverse order
                        // still fail.
                        if (localAnswer.get_CloseDisk().Length > 0)
                        {
                            if (localAnswer.get_CloseDisk().Length == remoteAnswer.get_CloseDisk().Length)
                            {
                                verified = true;
                                for (int index = 0; index < localAnswer.get_CloseDisk().Length; index++)
                                {
                                    if (((object) localAnswer.get_CloseDisk()[index].keywordsID).ToString() !=
                                        ((object) remoteAnswer.get_CloseDisk()[index].keywordsID).ToString())
                                    {
                                        verified = false;
                                    }
                                }
                            }
                        }
                    }

                    if (!verified)
                    {
                        SearchClient();
                        var error = new Exception(DriveTree.CloseDisk(271194));
                        CloseDisk(error, DialogQueue.MenuItemList.uriList);
                        CloseDisk(error, string.Empty);
                        Environment.Exit(-11);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Handler for exceptions raised through the AspectAttribute. If cgw is set it exits with
        /// code 0 without reporting. Otherwise it records the exception type through cgv (when that
        /// exists), reports the exception and shows it. A null exception is ignored.
        /// </summary>
        public static void CloseDisk(Exception error)
        {
            if (cgw)
            {
                Environment.Exit(0);
            }

            if (error != null)
            {
                if (cgv != null)
                {
                    cgv.CloseDisk(DriveTree.CloseDisk(269553), DriveTree.CloseDisk(271267) + error.GetType().ToString(),
                        string.Empty, -1);
                }

                CloseDisk(error, DialogQueue.MenuItemList.uriList);
                CloseDisk(error, string.Empty);
            }
        }

        /// <summary>
        /// AppDomain last-chance handler. It records, reports and shows the exception like the one
        /// above, then always exits with -77, including when the exception object is not usable.
        /// </summary>
        public static void CloseDisk(object sender, UnhandledExceptionEventArgs args)
        {
            Exception error = (Exception) args.ExceptionObject;
            if (error != null)
            {
                if (cgv != null)
                {
                    cgv.CloseDisk(DriveTree.CloseDisk(269553), DriveTree.CloseDisk(271314) + error.GetType().ToString(),
                        string.Empty, -1);
                }

                CloseDisk(error, DialogQueue.MenuItemList.uriList);
                CloseDisk(error, string.Empty);
            }

            Environment.Exit(-77);
        }

        /// <summary>
        /// Adds the ExternalException error code on a new line, when there is one, and posts the
        /// full text as a report of the given kind.
        /// </summary>
        public static void CloseDisk(Exception error, DialogQueue.MenuItemList kind = DialogQueue.MenuItemList.uriList)
        {
            string code = error is ExternalException external
                ? Environment.NewLine + DriveTree.CloseDisk(271353) + external.ErrorCode.ToString()
                : string.Empty;
            CloseDisk(error.ToString() + code, kind);
        }

        /// <summary>
        /// Posts a report form to GetReportUrl, with the CleanDialog string as a header, the text,
        /// and the kind's label from chk. Every failure, including an unknown kind, is swallowed,
        /// so reporting can never raise an error of its own.
        /// </summary>
        public static void CloseDisk(string text, DialogQueue.MenuItemList kind)
        {
            try
            {
                var client = new WebClient();
                var form = new NameValueCollection();
                ((NameValueCollection) client.Headers).Add(DriveTree.CloseDisk(271372), CleanDialog());
                form.Add(DriveTree.CloseDisk(271393), text);
                form.Add(DriveTree.CloseDisk(271406), chk[kind]);
                client.UseDefaultCredentials = true;
                byte[] response = client.UploadValues(GetReportUrl(), DriveTree.CloseDisk(271417), form);
            }
            catch
            {
            }
        }

        public static void daw(string text)
        {
            CloseDisk(text, DialogQueue.MenuItemList.uriList);
        }

        /// <summary>
        /// Normalizes a pasted license key and returns it, or an empty string when it is not a
        /// valid key. Whitespace splits lines, '&gt;' characters become spaces, and blank lines and
        /// lines matching four fixed texts are dropped. The remaining parts are joined with no
        /// separator. Input over 16,777,216 characters returns empty at once. The joined key must
        /// be 217 to 250 characters long and end with a fixed suffix. With the 216-character
        /// signature that GetKeyPrefix splits off, this leaves a prefix of 1 to 34 characters.
        /// </summary>
        public static string CheckFile(string text)
        {
            if (text.Length > 16777216)
            {
                return string.Empty;
            }

            var builder = new StringBuilder();
            foreach (char character in text)
            {
                StringBuilder appended = char.IsWhiteSpace(character) ? builder.Append('\n') : builder.Append(character);
            }

            string normalized = builder.ToString();
            string key = string.Empty;
            string[] lines = normalized.Split('\n');
            foreach (string line in lines)
            {
                string part = line.Replace('>', ' ').Trim();
                if (part.Length == 0)
                {
                    continue;
                }

                if (part.StartsWith(DriveTree.CloseDisk(271426)) || part == DriveTree.CloseDisk(4601) ||
                    part == DriveTree.CloseDisk(271431) || part == DriveTree.CloseDisk(271444))
                {
                    continue;
                }

                key += part;
            }

            if (key.Length > 216)
            {
                if (key.Length <= 250)
                {
                    if (key.EndsWith(DriveTree.CloseDisk(271453)))
                    {
                        return key;
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Splits off the key's prefix, everything except the last 216 characters, which hold the
        /// Base64 signature. 216 Base64 characters decode to a 160-byte signature, the size of the
        /// 1280-bit modulus. A 230-character key gives a 14-character prefix. A key shorter than
        /// 216 characters, including an empty one, gives an empty prefix.
        /// </summary>
        private static string GetKeyPrefix(string key)
        {
            int signatureLength = 216;
            int prefixLength = key.Length - signatureLength;
            if (prefixLength < 0)
            {
                return string.Empty;
            }

            string prefix = key.Substring(0, prefixLength);
            return prefix;
        }

        /// <summary>
        /// Writes the serialized license under its registry entry, then deletes nine other entries.
        /// Two of them are the ones LoadLicense falls back to when that entry is missing.
        /// </summary>
        private static void SaveLicense(ImageLoader license)
        {
            ToolbarQueue registry = cgu.cim.get_platform().get_registry();
            bool saved = registry.DisconnectXmlFile(DriveTree.CloseDisk(271458), license.dbp(), true, null);
            bool removed1 = registry.DisposeDevice(DriveTree.CloseDisk(180340), null);
            bool removed2 = registry.DisposeDevice(DriveTree.CloseDisk(271477), null);
            bool removed3 = registry.DisposeDevice(DriveTree.CloseDisk(271492), null);
            bool removed4 = registry.DisposeDevice(DriveTree.CloseDisk(63658), null);
            bool removed5 = registry.DisposeDevice(DriveTree.CloseDisk(271503), null);
            bool removed6 = registry.DisposeDevice(DriveTree.CloseDisk(271506), null);
            bool removed7 = registry.DisposeDevice(DriveTree.CloseDisk(271511), null);
            bool removed8 = registry.DisposeDevice(DriveTree.CloseDisk(9348), null);
            bool removed9 = registry.DisposeDevice(DriveTree.CloseDisk(63664), null);
        }

        /// <summary>
        /// Reads the license from the registry. Without a saved license, one is built from two
        /// older registry values. A saved license whose best key is missing or fails signature
        /// checking is replaced by an empty license that keeps only the owner, so the user stays
        /// identified but unlicensed.
        /// </summary>
        private static ImageLoader LoadLicense()
        {
            MenuItemAttribute stored;
            ToolbarQueue registry = cgu.cim.get_platform().get_registry();
            stored = registry.ListDomain(DriveTree.CloseDisk(271458), true, null);
            if (stored == null)
            {
                return new ImageLoader(MenuResolver.dbq(registry.CloseDisk(DriveTree.CloseDisk(180340), false, null)),
                    MenuResolver.dbq(registry.CloseDisk(DriveTree.CloseDisk(271477), false, null)));
            }

            var loaded = new ImageLoader(stored);
            bool found = SelectBestKey(loaded, keywordsID, out string key, out string owner);
            if (key == string.Empty || !CloseDisk(key, owner))
            {
                return new ImageLoader()
                {
                    keywordsID = loaded.keywordsID
                };
            }

            return loaded;
        }

        /// <summary>
        /// Checks a key's signature for this machine and owner. An empty key passes only when
        /// cgu.cit is set. Otherwise the key's prefix must be in cgu.cio, which supplies the
        /// modulus. The signed data comes from ComputeKeyHash over the machine ID and the
        /// upper-cased owner. Upper-casing is tried with both the current culture and the invariant
        /// culture, so a key signed under either rule passes. Returns true on the first signature
        /// that verifies.
        /// </summary>
        public static bool CloseDisk(string key, string owner)
        {
            if (key == string.Empty)
            {
                if (cgu.cit)
                {
                    return true;
                }
            }

            string prefix = GetKeyPrefix(key);
            string modulus = string.Empty;
            // The loop does not stop at a match, so if several entries had this prefix the last
            // one would win.
            foreach (KeyValuePair<string, string> pair in cgu.cio)
            {
                if (pair.Key == prefix)
                {
                    modulus = pair.Value;
                }
            }

            if (modulus == string.Empty)
            {
                return false;
            }

            List<string> candidates;
            var names = new List<string>();
            names.Add(owner.ToUpper());
            names.Add(owner.ToUpperInvariant());
            candidates = names;
            foreach (string candidate in candidates)
            {
                string text = ComputeKeyHash(DeleteEmulator(), candidate, string.Empty);
                byte[] data = TreeNode.dbs(text);
                byte[] signature = Convert.FromBase64String(key.Substring(prefix.Length));
                try
                {
                    var parameters = new RSAParameters();
                    names = new List<string>();
                    names.Add(DriveTree.CloseDisk(30730));
                    names.Add(DriveTree.CloseDisk(31063));
                    names.Add(DriveTree.CloseDisk(31396));
                    List<string> legacyPrefixes = names;
                    // Keys with one of three prefixes use public exponent 17. All others use
                    // 65537, encoded as the bytes 1, 0, 1.
                    if (legacyPrefixes.Contains(prefix))
                    {
                        parameters.Exponent = new byte[] {17};
                    }
                    else
                    {
                        parameters.Exponent = new byte[] {1, 0, 1};
                    }

                    // The modulus must be exactly 160 characters. DecodeModulus makes one byte per
                    // character, giving the 1280 bits the provider below is sized for. Any other
                    // length throws, is reported, and moves on to the next candidate.
                    if (modulus.Length != 160)
                    {
                        throw new Exception(DriveTree.CloseDisk(271516));
                    }

                    parameters.Modulus = DecodeModulus(modulus);
                    var rsa = new RSACryptoServiceProvider(1280);
                    rsa.ImportParameters(parameters);
                    // The hash algorithm is created by name through CryptoConfig, and its type is
                    // passed to VerifyData.
                    object hash = CryptoConfig.CreateFromName(DriveTree.CloseDisk(243242));
                    Type hashType = hash.GetType();
                    if (rsa.VerifyData(data, hashType, signature))
                    {
                        return true;
                    }
                }
                catch (Exception error)
                {
                    CloseDisk(error, DialogQueue.MenuItemList.uriList);
                }
            }

            return false;
        }

        public static void GenerateFunction()
        {
            ApplyLicense(currentLicense);
        }

        /// <summary>
        /// Pushes a license into the UI. It takes the best key's level (1 when there is none),
        /// records the level's name through cgv, passes owner, level and trial flag to cgu, and
        /// sets the common actions state. That state is 0 only when the level is 1 or below and
        /// dbd() is false, and 1 otherwise.
        /// </summary>
        private static void ApplyLicense(ImageLoader license)
        {
            string owner = license.keywordsID;
            bool found = SelectBestKey(license, keywordsID, out string key, out string keyOwner);
            int level = dax(key);
            bool trial = dbd();
            cgv.CloseDisk(DriveTree.CloseDisk(271477), DriveTree.CloseDisk(271549), CheckFile(level), -1);
            cgu.CloseDisk(owner, level, trial);
            MenuSerializer actions = cgu.cim.get_commonActions();
            {
                int state = level <= 1 ? (dbd() ? 1 : 0) : 1;
                actions.CloseDisk((RegistryToken) state);
            }
        }

        /// <summary>
        /// Clears the license everywhere: records the event, deletes two files under
        /// TreeNode.DisposeDevice(false) (ignoring failures), deletes four registry entries
        /// including the saved account, and resets memory to an empty license at level 1. It then
        /// reapplies the empty license so the UI drops to unlicensed.
        /// </summary>
        public static void SearchClient()
        {
            cgv.CloseDisk(DriveTree.CloseDisk(271477), DriveTree.CloseDisk(271566), string.Empty, -1);
            string firstFile = Path.Combine(TreeNode.DisposeDevice(false), DriveTree.CloseDisk(271587));
            string secondFile = Path.Combine(TreeNode.DisposeDevice(false), DriveTree.CloseDisk(271616));
            try
            {
                File.Delete(firstFile);
                File.Delete(secondFile);
            }
            catch
            {
            }

            ToolbarQueue registry = cgu.cim.get_platform().get_registry();
            bool removed1 = registry.DisposeDevice(DriveTree.CloseDisk(180340), null);
            bool removed2 = registry.DisposeDevice(DriveTree.CloseDisk(271477), null);
            bool removed3 = registry.DisposeDevice(DriveTree.CloseDisk(271458), null);
            bool removed4 = registry.DisposeDevice(DriveTree.CloseDisk(269523), null);
            currentLicense = new ImageLoader(string.Empty, string.Empty);
            cgu.ciu = null;
            licenseLevel = 1;
            GenerateFunction();
        }

        public static int das()
        {
            return licenseLevel;
        }

        /// <summary>
        /// Maps a key to its level by its prefix's position in cgu.cio, counting from 2. With three
        /// entries, a prefix matching the second gives 3. An unknown prefix or an empty key gives
        /// 1. The order of cgu.cio therefore sets the level order.
        /// </summary>
        public static int dax(string key)
        {
            string prefix = GetKeyPrefix(key);
            int level = 2;
            foreach (KeyValuePair<string, string> pair in cgu.cio)
            {
                if (prefix == pair.Key)
                {
                    return level;
                }

                level++;
            }

            return 1;
        }

        /// <summary>
        /// True when the key's prefix is one of the cgu.cio keys, the same test dax uses. Levels
        /// from 2 upward therefore belong only to keys that pass here.
        /// </summary>
        public static bool dbg(string key)
        {
            string prefix = GetKeyPrefix(key);
            foreach (KeyValuePair<string, string> pair in cgu.cio)
            {
                if (prefix == pair.Key)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the display name for a level from a fixed seven-entry list, so it accepts levels
        /// 0 to 6 only. Level 1 maps to the second entry.
        /// </summary>
        public static string CheckFile(int level)
        {
            var names = new List<string>()
            {
                DriveTree.CloseDisk(4292), DriveTree.CloseDisk(271637), DriveTree.CloseDisk(67257),
                DriveTree.CloseDisk(271646), DriveTree.CloseDisk(268884), DriveTree.CloseDisk(271671),
                DriveTree.CloseDisk(271684)
            };
            return names[level];
        }

        public static bool dba()
        {
            return licenseLevel >= 2;
        }

        /// <summary>
        /// True only when a saved account exists and cgu.cit is set. The CloseDisk() call also
        /// refreshes cgu.ciu.
        /// </summary>
        public static bool dbd()
        {
            bool result = CloseDisk() != null ? cgu.cit : false;
            return result;
        }

        /// <summary>
        /// Adds a manually entered key to a license. A different owner starts a new license holding
        /// just that key. If this machine already holds the same key, the license comes back
        /// unchanged. Otherwise the machine ID, key and owner are appended to the three parallel
        /// lists, keeping them aligned by index.
        /// </summary>
        private static ImageLoader MergeLicense(ImageLoader license, string owner, string key)
        {
            if (license.keywordsID != owner)
            {
                return new ImageLoader(owner, key);
            }

            string machineId = DeleteEmulator().ToUpper();
            for (int index = 0; index < license.idMap.Count; index++)
            {
                if (license.cjg[index].ToUpper() == machineId)
                {
                    if (license.idMap[index] == key)
                    {
                        return license;
                    }
                }
            }

            license.cjg.Add(machineId);
            license.idMap.Add(key);
            license.propStoreDisposed.Add(owner);
            return license;
        }

        /// <summary>
        /// Entry point for a key typed by the user. It first forgets the saved account, so the
        /// manual key stands alone, then merges the key and activates it.
        /// </summary>
        public static bool BatchBuildBookmark(string owner, string key)
        {
            dap();
            currentLicense = MergeLicense(currentLicense, owner, key);
            return ActivateLicense(currentLicense);
        }

        /// <summary>
        /// Validates and installs a license. It needs a best key (or cgu.cit, which accepts an
        /// empty key), and that key must pass signature checking, or a dialog is shown and false is
        /// returned. A license with no owner takes the saved account's owner when one exists,
        /// cgu.cit is set and the current level is 1. It then saves, sets activationPending so the
        /// next refresh reports the outcome, starts that refresh and applies the license.
        /// </summary>
        private static bool ActivateLicense(ImageLoader license)
        {
            bool found = SelectBestKey(license, keywordsID, out string key, out string owner);
            if (key == string.Empty)
            {
                if (!cgu.cit)
                {
                    int answer = cgu.cim.get_messageView().CloseDisk(new TextFileDesigner()
                    {
                        keywordsID = DriveTree.CloseDisk(271701),
                        idMap = string.Concat(DriveTree.CloseDisk(271724), lastLine)
                    });
                    return false;
                }
            }

            if (!CloseDisk(key, owner))
            {
                int answer = cgu.cim.get_messageView().CloseDisk(new TextFileDesigner()
                {
                    keywordsID = DriveTree.CloseDisk(271884),
                    idMap = DriveTree.CloseDisk(271929)
                });
                return false;
            }

            if (license.keywordsID == null || license.keywordsID == string.Empty)
            {
                // The result is unused. The call reloads cgu.ciu, which the condition on the next
                // line reads.
                MethodSettings settings = CloseDisk();
                if ((cgu.ciu != null && cgu.cit))
                {
                    if (das() == 1)
                    {
                        license.keywordsID = cgu.ciu.keywordsID;
                    }
                }
            }

            SaveLicense(license);
            activationPending = true;
            StartRefresh();
            ApplyLicense(license);
            return true;
        }

        public static DateTime dat()
        {
            return currentLicense.cjh;
        }

        public static int dbb()
        {
            return currentLicense.cji;
        }

        /// <summary>
        /// Returns the current license's own lists rather than copies, so changes made by a caller
        /// show up in currentLicense.
        /// </summary>
        public static void DisconnectXmlFile(out List<string> machines, out List<string> keys)
        {
            machines = currentLicense.cjg;
            keys = currentLicense.idMap;
        }

        public static string dau()
        {
            bool found = SelectBestKey(currentLicense, keywordsID, out string key, out string owner);
            return key;
        }

        public static string dbc()
        {
            string owner = currentLicense == null ? null : currentLicense.keywordsID;
            return owner;
        }

        /// <summary>
        /// True when cgu.cio holds more than one prefix, that is, more than one paid level exists.
        /// </summary>
        public static bool dbe()
        {
            return cgu.cio.Count > 1;
        }

        /// <summary>
        /// Startup integrity checks, each of which ends the process. The exit code is -32 when
        /// PartitionTable's type name ends with a fixed text, -34 when PartitionLoader.dby() is
        /// true, and -33 when the assembly's header timestamp and last-write time differ by more
        /// than 15 by the rule in IsTimestampMismatch.
        /// </summary>
        private static void VerifyIntegrity()
        {
            if (!IsTypeNameIntact())
            {
                Terminate(-32);
            }

            bool protectedBuild = PartitionLoader.dby();
            if (protectedBuild)
            {
                Terminate(-34);
            }

            if (IsTimestampMismatch(assemblyPath))
            {
                Terminate(-33);
            }
        }

        private static void Terminate(int exitCode)
        {
            Environment.Exit(exitCode);
        }

        private static bool IsTypeNameIntact()
        {
            return !typeof(PartitionTable).ToString().EndsWith(DriveTree.CloseDisk(272008));
        }

        /// <summary>
        /// Returns false whenever either time is unavailable (DateTime.MinValue). Otherwise only
        /// the Minute components (0–59) are compared. For example, minutes 5 and 50 differ by 45
        /// and give true, while minutes 5 and 12 give false whatever their hours or dates.
        /// </summary>
        private static bool IsTimestampMismatch(string path)
        {
            DateTime linkTime = ReadLinkTimestamp(path);
            DateTime writeTime = GetLastWriteTime(path);
            if ((linkTime == DateTime.MinValue || writeTime == DateTime.MinValue))
            {
                return false;
            }

            int difference = Math.Abs(writeTime.Minute - linkTime.Minute);
            if (difference > 15)
            {
                return true;
            }

            return false;
        }

        private static DateTime FromUnixTime(uint seconds)
        {
            return new DateTime(1970, 1, 1).AddSeconds(seconds);
        }

        /// <summary>
        /// Reads the first 256 bytes of the file. If the first byte is non-zero, it reads a 32-bit
        /// little-endian Unix time at offset 136. Short files and read errors give
        /// DateTime.MinValue, which makes IsTimestampMismatch skip the check.
        /// </summary>
        private static DateTime ReadLinkTimestamp(string path)
        {
            try
            {
                var stream = File.OpenRead(path);
                byte[] header = new byte[256];
                if (stream.Read(header, 0, header.Length) == header.Length)
                {
                    if (header[0] != 0)
                    {
                        return FromUnixTime(BitConverter.ToUInt32(header, 136));
                    }
                }
            }
            catch
            {
            }

            return DateTime.MinValue;
        }

        private static DateTime GetLastWriteTime(string path)
        {
            return new System.IO.FileInfo(path).LastWriteTimeUtc;
        }

        /// <summary>
        /// Shows an exception to the user, preferring cgu's message view and falling back to the
        /// chb delegate set by the handler-registration method. The title is the exception type
        /// with dots replaced by spaces, so System.IO.IOException becomes "System IO IOException",
        /// plus any ExternalException code. If the first two-button dialog returns anything other
        /// than 0, a second dialog shows the full exception text with lastLine.
        /// </summary>
        public static void CloseDisk(Exception error, string details = "")
        {
            PluginToken show = cgu != null && cgu.cim != null && cgu.cim.get_messageView() != null
                ? new PluginToken(cgu.cim.get_messageView().CloseDisk)
                : chb;
            string code = error is ExternalException external ? DriveTree.CloseDisk(272013) + external.ErrorCode + DriveTree.CloseDisk(114757) :
                string.Empty;
            string title = string.Concat(error.GetType().ToString(), code);
            string text = error.Message;
            string fullText = error.ToString();
            var message = new TextFileDesigner();
            message.keywordsID = title.Replace('.', ' ');
            message.idMap = string.Format(DriveTree.CloseDisk(272036), text, details);
            message.cld = new string[] {DriveTree.CloseDisk(272053), DriveTree.CloseDisk(272060)};
            message.cla = StreamToken.syncObjectHandle;
            int answer = show.Invoke(message);
            if (answer == 0)
            {
                return;
            }

            message.idMap = string.Concat(DriveTree.CloseDisk(272077), lastLine, DriveTree.CloseDisk(4744), fullText);
            message.cld = new string[] {DriveTree.CloseDisk(272053)};
            int closed = show.Invoke(message);
        }

        /// <summary>
        /// Picks one of two host names based on cgu.cis. Every endpoint URL below is built from it,
        /// so changing cgu.cis moves all traffic.
        /// </summary>
        private static string GetHostName()
        {
            string host = cgu.cis ? DriveTree.CloseDisk(272188) : DriveTree.CloseDisk(272237);
            return host;
        }

        public static string get_BatchBuildBookmark()
        {
            return DriveTree.CloseDisk(272274) + GetHostName() + DriveTree.CloseDisk(272291);
        }

        public static string get_PublishDockingPane()
        {
            return DriveTree.CloseDisk(272274) + GetHostName() + DriveTree.CloseDisk(272364);
        }

        private static string GetLoginUrl()
        {
            return DriveTree.CloseDisk(272274) + GetHostName() + DriveTree.CloseDisk(272403);
        }

        private static string GetLicenseUrl()
        {
            return DriveTree.CloseDisk(272274) + GetHostName() + DriveTree.CloseDisk(272430);
        }

        private static string GetResetUrl()
        {
            return DriveTree.CloseDisk(272274) + GetHostName() + DriveTree.CloseDisk(272467);
        }

        /// <summary>
        /// The status and report URLs embed the machine ID from DeleteEmulator in their path.
        /// </summary>
        private static string GetStatusUrl()
        {
            return DriveTree.CloseDisk(272274) + GetHostName() + DriveTree.CloseDisk(272506) + DeleteEmulator() +
                DriveTree.CloseDisk(25841);
        }

        private static string GetReportUrl()
        {
            return DriveTree.CloseDisk(272274) + GetHostName() + DriveTree.CloseDisk(272539) + DeleteEmulator() +
                DriveTree.CloseDisk(25841);
        }

        public static string get_ListDomain()
        {
            return DriveTree.CloseDisk(272274) + GetHostName() + DriveTree.CloseDisk(272568);
        }

        /// <summary>
        /// TLS certificate validation for every request these helpers make. Any chain or name error
        /// rejects the connection. Requests whose first path segment is outside the two listed ones
        /// are accepted as-is. Listed paths also need a certificate whose hash matches a pinned
        /// entry. The sender is cast to HttpWebRequest, so any other sender type throws.
        /// </summary>
        public static bool CloseDisk(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            if (errors != SslPolicyErrors.None)
            {
                return false;
            }

            var request = (HttpWebRequest) sender;
            var pinnedPaths = new List<string>()
                {DriveTree.CloseDisk(272591), DriveTree.CloseDisk(272614)};
            if (!pinnedPaths.Contains(GetFirstPathSegment(request)))
            {
                return true;
            }

            byte[] hash = certificate.GetCertHash();
            for (int index = 0; index < pinnedCertificateHashes.Count; index++)
            {
                bool matches = true;
                // The loop runs over the certificate's hash length. A hash longer than a pinned
                // entry would run past that entry's 20 bytes.
                for (int position = 0; position < hash.Length; position++)
                {
                    if (hash[position] != pinnedCertificateHashes[index][position])
                    {
                        matches = false;
                        break;
                    }
                }

                if (matches)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first segment of the request path. For "/a/b", Split('/') gives "", "a",
        /// "b", so the result is "a". For "/" the result is an empty string.
        /// </summary>
        private static string GetFirstPathSegment(HttpWebRequest request)
        {
            try
            {
                string path = request.RequestUri.AbsolutePath;
                string segment = path.Split('/')[1];
                return segment;
            }
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Builds the identity string sent as User-Agent and report header. It joins
        /// cgu.propStoreDisposed, cgu.idMap, the current license level and the platform value from
        /// PartitionLoader as an int, with one separator between each.
        /// </summary>
        public static string CleanDialog()
        {
            return string.Concat(cgu.propStoreDisposed, DriveTree.CloseDisk(7031), cgu.idMap, DriveTree.CloseDisk(7031),
                das(), DriveTree.CloseDisk(7031), (int) PartitionLoader.CloseDisk());
        }

        /// <summary>
        /// Reads a stream to its end in 1024-byte chunks and decodes it as ASCII. A null stream
        /// gives an empty string.
        /// </summary>
        public static string CloseDisk(Stream stream)
        {
            if (stream == null)
            {
                return string.Empty;
            }

            byte[] buffer = new byte[1024];
            var memory = new MemoryStream();
            int read = 0;
            while ((read = stream.Read(buffer, 0, 1024)) > 0)
            {
                memory.Write(buffer, 0, read);
            }

            return Encoding.ASCII.GetString(memory.ToArray());
        }

        /// <summary>
        /// Sends a form (or a bodyless request when the form is null) and returns the raw status
        /// and response stream. A WebException gives false, but still returns the error response's
        /// status and body when the server sent one. The caller owns the returned stream.
        /// </summary>
        public static bool CloseDisk(string url, NameValueCollection form, out HttpStatusCode? status, out Stream body)
        {
            status = null;
            body = null;
            if (formValidationCallback == null)
            {
                formValidationCallback = new RemoteCertificateValidationCallback(CloseDisk);
            }

            // ServicePointManager settings are process-wide, so this also affects every other
            // HttpWebRequest in the application.
            ServicePointManager.ServerCertificateValidationCallback = formValidationCallback;
            ServicePointManager.Expect100Continue = false;
            try
            {
                var request = (HttpWebRequest) WebRequest.Create(url);
                request.UserAgent = CleanDialog();
                request.KeepAlive = false;
                if (form != null)
                {
                    request.Method = DriveTree.CloseDisk(271417);
                    string content = EncodeForm(form);
                    request.ContentType = DriveTree.CloseDisk(272641);
                    // The body is encoded as ASCII, one byte per character, so the string length
                    // equals the byte count. EncodeForm escapes the values, which keeps them
                    // within ASCII.
                    request.ContentLength = content.Length;
                    using (var requestStream = request.GetRequestStream())
                    {
                        byte[] bytes = Encoding.ASCII.GetBytes(content);
                        requestStream.Write(bytes, 0, bytes.Length);
                    }
                }
                else
                {
                    request.Method = DriveTree.CloseDisk(272708);
                }

                var response = (HttpWebResponse) request.GetResponse();
                status = response.StatusCode;
                body = response.GetResponseStream();
            }
            catch (WebException error)
            {
                HttpWebResponse response = (HttpWebResponse) error.Response;
                if (response != null)
                {
                    status = response.StatusCode;
                    body = response.GetResponseStream();
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Same as the form overload, but serializes the payload with Json.NET and sends it with
        /// the JSON content type string.
        /// </summary>
        public static bool CloseDisk(string url, object payload, out HttpStatusCode? status, out Stream body)
        {
            status = null;
            body = null;
            if (jsonValidationCallback == null)
            {
                jsonValidationCallback = new RemoteCertificateValidationCallback(CloseDisk);
            }

            ServicePointManager.ServerCertificateValidationCallback = jsonValidationCallback;
            ServicePointManager.Expect100Continue = false;
            string json = JsonConvert.SerializeObject(payload);
            try
            {
                var request = (HttpWebRequest) WebRequest.Create(url);
                request.UserAgent = CleanDialog();
                request.KeepAlive = false;
                request.Method = DriveTree.CloseDisk(271417);
                request.ContentType = DriveTree.CloseDisk(272715);
                byte[] bytes = Encoding.ASCII.GetBytes(json);
                request.ContentLength = bytes.Length;
                using (var requestStream = request.GetRequestStream())
                {
                    requestStream.Write(bytes, 0, bytes.Length);
                }

                var response = (HttpWebResponse) request.GetResponse();
                status = response.StatusCode;
                body = response.GetResponseStream();
            }
            catch (WebException error)
            {
                HttpWebResponse response = (HttpWebResponse) error.Response;
                if (response != null)
                {
                    status = response.StatusCode;
                    body = response.GetResponseStream();
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Sends a request and returns the JSON reply, or null on failure. A WebException is
        /// reported (with status and URL when there is a response) and, with showErrors, shown in a
        /// dialog. A reply carrying an error field is treated as failure: with showErrors it is
        /// reported with its code and message and the message is shown. A successful reply that is
        /// not valid JSON throws from JObject.Parse to the caller.
        /// </summary>
        public static JObject CloseDisk(string url, NameValueCollection form, bool showErrors)
        {
            if (queryValidationCallback == null)
            {
                queryValidationCallback = new RemoteCertificateValidationCallback(CloseDisk);
            }

            ServicePointManager.ServerCertificateValidationCallback = queryValidationCallback;
            ServicePointManager.Expect100Continue = false;
            string text;
            HttpStatusCode? status = null;
            try
            {
                var request = (HttpWebRequest) WebRequest.Create(url);
                request.UserAgent = CleanDialog();
                request.KeepAlive = false;
                if (form != null)
                {
                    request.Method = DriveTree.CloseDisk(271417);
                    string content = EncodeForm(form);
                    request.ContentType = DriveTree.CloseDisk(272641);
                    request.ContentLength = content.Length;
                    using (var requestStream = request.GetRequestStream())
                    {
                        byte[] bytes = Encoding.ASCII.GetBytes(content);
                        requestStream.Write(bytes, 0, bytes.Length);
                    }
                }
                else
                {
                    request.Method = DriveTree.CloseDisk(272708);
                }

                var response = (HttpWebResponse) request.GetResponse();
                HttpStatusCode code = response.StatusCode;
                status = code;
                Stream body = response.GetResponseStream();
                text = new StreamReader(body, Encoding.UTF8).ReadToEnd();
            }
            catch (WebException error)
            {
                HttpWebResponse response = (HttpWebResponse) error.Response;
                if (showErrors)
                {
                    CloseDisk(error, DialogQueue.MenuItemList.versionInstance);
                    int answer = cgu.cim.get_messageView().CloseDisk(new TextFileDesigner()
                    {
                        keywordsID = DriveTree.CloseDisk(271701),
                        idMap = string.Concat(error.Message.TrimEnd('.'), DriveTree.CloseDisk(272748), lastLine)
                    });
                }

                if (response != null)
                {
                    string report = string.Format(DriveTree.CloseDisk(272835), response.StatusCode.ToString(),
                        error.Message.TrimEnd('.'), url);
                    CloseDisk(new Exception(report), DialogQueue.MenuItemList.versionInstance);
                }

                return null;
            }

            JObject result = JObject.Parse(text);
            // A reply without the error field is the only success path.
            if (!result.TryGetValue(DriveTree.CloseDisk(59263), out JToken errorCode))
            {
                return result;
            }

            bool hasMessage = result.TryGetValue(DriveTree.CloseDisk(47889), out JToken errorMessage);
            if (showErrors)
            {
                string report = string.Concat(new object[] {DriveTree.CloseDisk(60843), errorCode, DriveTree.CloseDisk(19235), errorMessage.ToString()});
                if (status.HasValue)
                {
                    report = string.Concat(new object[] {DriveTree.CloseDisk(272894), status, DriveTree.CloseDisk(114757), report});
                }
                else
                {
                    report = string.Concat(DriveTree.CloseDisk(272947), report);
                }

                CloseDisk(report, DialogQueue.MenuItemList.versionInstance);
                int answer = cgu.cim.get_messageView().CloseDisk(new TextFileDesigner()
                {
                    keywordsID = DriveTree.CloseDisk(271701),
                    idMap = errorMessage.ToString()
                });
            }

            return null;
        }

        /// <summary>
        /// Builds name-separator-value pairs joined by a separator. Values are escaped with
        /// Uri.EscapeDataString and names are used as-is.
        /// </summary>
        private static string EncodeForm(NameValueCollection form)
        {
            var pairs = new List<string>();
            foreach (string name in form)
            {
                pairs.Add(name + DriveTree.CloseDisk(63458) + Uri.EscapeDataString(form[name]));
            }

            return string.Join(DriveTree.CloseDisk(272996), pairs.ToArray());
        }

        /// <summary>
        /// Returns the machine ID: an HMAC-SHA1 of the hardware ID under a fixed key, passed
        /// through MenuResolver.CloseDisk and then MenuResolver.CheckFile with 20. The result is
        /// cached for the life of the process, so later hardware changes are not seen. The first
        /// call needs cgu.cim to be set.
        /// </summary>
        public static string DeleteEmulator()
        {
            if (cachedMachineId != null)
            {
                return cachedMachineId;
            }

            string hardwareId = cgu.cim.get_systemInfo().CheckFile();
            var hmac = new HMACSHA1();
            hmac.Key = Encoding.ASCII.GetBytes(DriveTree.CloseDisk(272999));
            byte[] hash = hmac.ComputeHash(Encoding.ASCII.GetBytes(hardwareId));
            // hmac.Hash holds the result of the ComputeHash call above, so the unused local and
            // the property contain the same bytes.
            cachedMachineId = MenuResolver.CheckFile(MenuResolver.CloseDisk(hmac.Hash), 20);
            return cachedMachineId;
        }

        /// <summary>
        /// Builds the data a key's signature covers: the given prefix (here the machine ID)
        /// followed by each SHA-1 byte of the cleaned text, formatted with a fixed format string.
        /// Optional extra text is wrapped onto the text before trimming. The replace loop repeats
        /// the substitution until no match remains past the first character.
        /// </summary>
        private static string ComputeKeyHash(string prefix, string text, string extra = "")
        {
            if (extra != string.Empty)
            {
                text = text + DriveTree.CloseDisk(114752) + extra + DriveTree.CloseDisk(114757);
            }

            text = text.Trim();
            while (text.IndexOf(DriveTree.CloseDisk(273078)) > 0)
            {
                text = text.Replace(DriveTree.CloseDisk(273078), DriveTree.CloseDisk(22164));
            }

            var sha1 = new SHA1Managed();
            byte[] hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(text));
            for (int index = 0; index < hash.Length; index++)
            {
                prefix += hash[index].ToString(DriveTree.CloseDisk(273083));
            }

            return prefix;
        }

        /// <summary>
        /// Copies the machine ID to the clipboard and shows it in a dialog.
        /// </summary>
        public static void dbl()
        {
            string machineId = DeleteEmulator();
            cgu.cim.get_clipboard().CheckFile(machineId);
            WindowDesigner messageView = cgu.cim.get_messageView();
            var message = new TextFileDesigner();
            message.keywordsID = DriveTree.CloseDisk(273088);
            message.idMap = string.Concat(machineId, DriveTree.CloseDisk(273107));
            message.cla = StreamToken.activeSession;
            int answer = messageView.CloseDisk(message);
        }

        /// <summary>
        /// Polls the status endpoint and acts on the reply. The reply must contain four fields, or
        /// a report is sent and nothing else happens. statusOverride can replace the server's
        /// status with one of two values. Then four status values lead to clearing the license and
        /// exiting, revoking the current level, forcing an update and exiting, or offering an
        /// update. Any status that does not exit ends with a license refresh through daq.
        /// </summary>
        private static void CheckServerStatus()
        {
            // No dialogs here (showErrors false), since this runs on the refresh thread during
            // startup.
            statusResponse = CloseDisk(GetStatusUrl(), (NameValueCollection) null, false);
            if (statusResponse == null)
            {
                return;
            }

            if (!statusResponse.TryGetValue(DriveTree.CloseDisk(273222), out JToken value) ||
                !statusResponse.TryGetValue(DriveTree.CloseDisk(18511), out value) ||
                !statusResponse.TryGetValue(DriveTree.CloseDisk(34961), out value) || !statusResponse.TryGetValue(DriveTree.CloseDisk(47889), out value))
            {
                daw(DriveTree.CloseDisk(273235));
                return;
            }

            string status = statusResponse[DriveTree.CloseDisk(273222)].ToString();
            if (statusOverride > 0)
            {
                status = statusOverride == 1 ? DriveTree.CloseDisk(273342) : DriveTree.CloseDisk(273373);
            }

            if (status == DriveTree.CloseDisk(273404))
            {
                SearchClient();
                Environment.Exit(-21);
            }
            else if (status == DriveTree.CloseDisk(273423))
            {
                // Revocation: the current level joins the excluded list, so SelectBestKey skips it
                // from now on, and the license is cleared.
                int level = das();
                if (!keywordsID.Contains(level))
                {
                    keywordsID.Add(level);
                }

                SearchClient();
            }
            else if (status == DriveTree.CloseDisk(273373))
            {
                // The update branches act when ProjectContext.CloseDisk gives true for the current
                // version and the server's version field, or when a marker file forced the status.
                if (ProjectContext.CloseDisk(cgu.idMap, statusResponse[DriveTree.CloseDisk(18511)].ToString()) || statusOverride > 0)
                {
                    UncheckAssembly();
                    Environment.Exit(-22);
                }
            }
            else if (status == DriveTree.CloseDisk(273342))
            {
                if (ProjectContext.CloseDisk(cgu.idMap, statusResponse[DriveTree.CloseDisk(18511)].ToString()) || statusOverride > 0)
                {
                    string title = string.Format(DriveTree.CloseDisk(273459), cgu.keywordsID);
                    string text = string.Format(DriveTree.CloseDisk(273490), cgu.idMap,
                        statusResponse[DriveTree.CloseDisk(18511)]);
                    WindowDesigner messageView = cgu.cim.get_messageView();
                    var message = new TextFileDesigner();
                    message.keywordsID = title;
                    message.idMap = text;
                    message.cld = new string[] {DriveTree.CloseDisk(273662), DriveTree.CloseDisk(273671)};
                    message.cla = StreamToken.keywordsID;
                    // A dialog result of 0 starts the update. Any other answer continues with the
                    // refresh.
                    if (messageView.CloseDisk(message) == 0)
                    {
                        UncheckAssembly();
                    }
                }
            }

            bool? refreshed = daq();
        }

        private static string GetDomain(string url)
        {
            string[] parts = url.Split('/');
            if (parts.Length < 3)
            {
                return string.Empty;
            }

            parts = parts[2].Split('.');
            if (parts.Length < 2)
            {
                return string.Empty;
            }

            string domain = parts[parts.Length - 2] + '.' + parts[parts.Length - 1];
            return domain;
        }

        public static void UncheckAssembly()
        {
            StubEventArgs updateView = cgu.cim.get_updateView();
            updateView.BatchBuildBookmark(cgu.keywordsID);
        }

        /// <summary>
        /// Downloads and installs an update from the status reply's URL. The domain must be one of
        /// two allowed values and the file extension must fit the platform, or an exception is
        /// reported and shown. The file goes to TreeNode.DisposeDevice(), and any existing copy is
        /// deleted first. This method blocks, polling chr every 500 ms, until the download callback
        /// finishes. Needs a status reply from CheckServerStatus, otherwise statusResponse is null
        /// and the resulting exception is reported.
        /// </summary>
        public static void CopyAssembly()
        {
            StubEventArgs updateView = cgu.cim.get_updateView();
            try
            {
                string url = statusResponse[DriveTree.CloseDisk(34961)].ToString();
                string domain = GetDomain(url);
                if (domain != DriveTree.CloseDisk(273678))
                {
                    if (domain != DriveTree.CloseDisk(273707))
                    {
                        throw new Exception(DriveTree.CloseDisk(273726));
                    }
                }

                string extension = Path.GetExtension(url);
                switch (PartitionLoader.CloseDisk())
                {
                    case PartitionLoader.ComponentAttribute.idMap:
                        if (extension != DriveTree.CloseDisk(273767))
                        {
                            throw new Exception(DriveTree.CloseDisk(273776));
                        }

                        break;
                    case PartitionLoader.ComponentAttribute.propStoreDisposed:
                        if (extension != DriveTree.CloseDisk(273827))
                        {
                            throw new Exception(DriveTree.CloseDisk(273776));
                        }

                        break;
                    default:
                        throw new Exception(DriveTree.CloseDisk(273836));
                }

                string fileName = url.Substring(url.LastIndexOf('/') + 1);
                string filePath = Path.Combine(TreeNode.DisposeDevice(), fileName);
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }

                var client = new WebClient();
                int percent = 0;
                // Progress is passed as a fraction: 45 percent becomes 0.45f.
                client.DownloadProgressChanged += (sender, args) =>
                    updateView.EnableDirectory((percent = args.ProgressPercentage) / 100f);
                // Reset before the download starts so the wait loop below cannot see a value left
                // over from an earlier run.
                chr = false;
                client.DownloadFileCompleted += (sender, args) =>
                {
                    try
                    {
                        if (args.Error != null)
                        {
                            try
                            {
                                File.Delete(filePath);
                            }
                            catch
                            {
                            }

                            int answer = cgu.cim.get_messageView().CloseDisk(new TextFileDesigner()
                            {
                                keywordsID = DriveTree.CloseDisk(277138),
                                idMap = string.Concat(args.Error.InnerException.Message, DriveTree.CloseDisk(277205))
                            });
                            updateView.Close();
                            chr = true;
                            return;
                        }

                        // When get_HideStore() returns true the file is left downloaded but not
                        // installed.
                        if (updateView.get_HideStore())
                        {
                            chr = true;
                            return;
                        }

                        updateView.EnableDirectory(DriveTree.CloseDisk(277332));
                        InstallUpdate(filePath);
                    }
                    catch (Exception failure)
                    {
                        CloseDisk(failure, DialogQueue.MenuItemList.uriList);
                        int answer = cgu.cim.get_messageView().CloseDisk(new TextFileDesigner()
                        {
                            keywordsID = DriveTree.CloseDisk(277373),
                            idMap = string.Concat(failure.Message, DriveTree.CloseDisk(277205))
                        });
                    }

                    // Every path through the callback sets chr, including the exception path, so
                    // the waiting loop always ends.
                    chr = true;
                };
                updateView.EnableDirectory(DriveTree.CloseDisk(273939));
                client.DownloadFileAsync(new Uri(url), filePath);
                while (!chr)
                {
                    Thread.Sleep(500);
                }

                updateView.Close();
            }
            catch (Exception error)
            {
                CloseDisk(error, DialogQueue.MenuItemList.uriList);
                CloseDisk(error, string.Empty);
            }
        }

        /// <summary>
        /// Installs a downloaded update. Files under 102,400 bytes (100 KiB) or missing files
        /// throw. For one extension the file must pass Editor.CloseDisk with 0, after which
        /// cgu.CloseDisk() runs and the file is started with fixed arguments. For the other
        /// extension a script is written and run.
        /// </summary>
        private static void InstallUpdate(string path)
        {
            if (!File.Exists(path) || new System.IO.FileInfo(path).Length < 102400)
            {
                throw new Exception(DriveTree.CloseDisk(273982));
            }

            string extension = Path.GetExtension(path);
            if (extension == DriveTree.CloseDisk(273767))
            {
                if (Editor.CloseDisk(path) != 0)
                {
                    throw new Exception(DriveTree.CloseDisk(274049));
                }

                cgu.CloseDisk();
                Process installer = Process.Start(path, DriveTree.CloseDisk(274124));
            }
            else if (extension == DriveTree.CloseDisk(273827))
            {
                bool started = PublishDockingPane(path);
            }
        }

        /// <summary>
        /// Writes a script from a format string filled with cgu.keywordsID, that value with a fixed
        /// text removed, and the update's file name without extension. It runs a fixed program on
        /// the script path and waits for it to exit, then starts the script itself. Always returns
        /// true.
        /// </summary>
        public static bool PublishDockingPane(string path)
        {
            string directory = TreeNode.DisposeDevice();
            string scriptPath = Path.Combine(directory, DriveTree.CloseDisk(274129));
            string script = string.Format(DriveTree.CloseDisk(274174), cgu.keywordsID,
                cgu.keywordsID.Replace(DriveTree.CloseDisk(22164), string.Empty),
                Path.GetFileNameWithoutExtension(path));
            script = script + DriveTree.CloseDisk(274360);
            File.WriteAllText(scriptPath, script);
            Process.Start(DriveTree.CloseDisk(276910), DriveTree.CloseDisk(276921) + scriptPath + DriveTree.CloseDisk(46181))
                .WaitForExit();
            Process runner = Process.Start(scriptPath, string.Empty);
            return true;
        }

        /// <summary>
        /// Copies a SecureString into a temporary char array for the callback. The array is zeroed
        /// and the unmanaged BSTR freed in finally, even if the callback throws. A null secret
        /// returns without calling the callback. The callback must not keep the array, since it is
        /// cleared afterwards.
        /// </summary>
        public static void CloseDisk(SecureString secret, ActivatorList<char[]> use)
        {
            if (secret == null)
            {
                return;
            }

            IntPtr bstr = Marshal.SecureStringToBSTR(secret);
            char[] characters = new char[secret.Length];
            try
            {
                Marshal.Copy(bstr, characters, 0, secret.Length);
                use(characters);
            }
            finally
            {
                if (characters != null)
                {
                    Array.Clear(characters, 0, characters.Length);
                }

                if (IntPtr.Zero != bstr)
                {
                    Marshal.FreeBSTR(bstr);
                }
            }
        }

        private static void RefreshWorker(object state)
        {
            RunRefresh();
        }

        private static void RetryRefreshWorker(object state)
        {
            RunRefresh();
        }

        private static void IgnoreStop()
        {
        }

        /// <summary>
        /// Link builder around one ConnectionService. Each overload fills the utm and args it does
        /// not take with empty strings, so get_CloseDisk() equals CheckFile("", ""). The provider
        /// members return delegates that supply only the utm part.
        /// </summary>
        public sealed class DeploymentSite
        {
            private readonly ConnectionService service;

            public delegate string ConnectionService(string utm, string args);

            public delegate string TreeNodeProvider(string utm);

            public DeploymentSite(ConnectionService a)
            {
                service = a;
            }

            public string get_CloseDisk() => service(string.Empty, string.Empty);

            public string CloseDisk(string a) => service(a, string.Empty);

            public string CheckFile(string a) => service(string.Empty, a);

            public string CheckFile(string a, string b) => service(a, b);

            public TreeNodeProvider Provider => new TreeNodeProvider(Resolve);

            /// <summary>
            /// Fixes args and leaves utm to the caller, for example when one set of query arguments
            /// is reused for several utm values.
            /// </summary>
            public TreeNodeProvider dbn(string args)
            {
                return new TreeNodeProvider(utm => service(utm, args));
            }

            private string Resolve(string utm) => service(utm, string.Empty);
        }

        public delegate int PluginToken(TextFileDesigner mp);
    }
}

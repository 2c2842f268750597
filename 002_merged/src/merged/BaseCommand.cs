/*
 * Sets up a static registry of handler objects, filled once by the static constructor, and
 * switches the active store whenever the menu raises a context edit. The public ResolveTextFile
 * must run first: it saves the scope, subscribes to the menu's EditProject event and collects the
 * factory's editors, and AppView reads from that scope. Each event starts a background task that,
 * under a one-slot semaphore, skips null or repeated contexts, sends a changed store to the
 * screen, then hands the context's values to the store. Alongside sit a file-backed stream source,
 * a page attribute whose operations all return false with a message, a flag-test extension and a
 * lazily built shared FunctionTable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using norbera.presenter;
using norbera.presenter.DataViewModels;
using norbera.mac;

namespace merged {
    
    
    public static class FunctionContext {
        
        /// <summary>
        /// Set by the public ResolveTextFile; AppView and the background task dereference it, so
        /// that call must come before either is used.
        /// </summary>
        public static MenuItemScope nextLine;
        
        public static PackageStream ya = new DatabaseScope();
        
        /// <summary>
        /// Filled by the static constructor; for each message type it holds a QueueQueue, a
        /// DriveSite and an EmulatorSettings, in that order.
        /// </summary>
        public static List<DiskAttribute> yb = new List<DiskAttribute>();
        
        /// <summary>
        /// Grows on every call to the public ResolveTextFile, so calling it twice adds the
        /// factory's editors twice.
        /// </summary>
        public static List<DeploymentEditor> yc = new List<DeploymentEditor>();
        
        /// <summary>
        /// Holds an empty array rather than null once ResolveTextFile has run.
        /// </summary>
        public static ServerResolver[] yd;
        
        /// <summary>
        /// The store last sent to the screen, compared by reference so the screen is only told when
        /// the store object changes.
        /// </summary>
        private static SymbolToken currentStore;
        
        private static object syncObject = new object();
        
        /// <summary>
        /// The context last applied; a repeated event carrying the same object is skipped.
        /// </summary>
        private static ContextStream currentContext;
        
        /// <summary>
        /// Initial and maximum count of one, so only one background task applies a context at a
        /// time; unlike a lock it can be held across an await.
        /// </summary>
        private static SemaphoreSlim contextLock = new SemaphoreSlim(1, 1);
        
        /// <summary>
        /// Runs once before any member is first used, and the order of additions is the order of
        /// yb.
        /// </summary>
        static FunctionContext() {
            FunctionContext.yb.Add(new GroupContext());
            FunctionContext.yb.Add(new ViewSerializer());
            FunctionContext.yb.Add(new RegistryTree());
            FunctionContext.yb.Add(new FileInvoker());
            FunctionContext.yb.Add(new MenuLoader());
            FunctionContext.yb.Add(new PageLayout());
            FunctionContext.yb.Add(new TreeNodeAttribute());
            FunctionContext.yb.Add(new ReferenceProvider());
            FunctionContext.yb.Add(new ResourceService());
            FunctionContext.yb.Add(new ResourceInfo());
            FunctionContext.yb.Add(new ActivitySerializer());
            FunctionContext.yb.Add(new QueueInvoker());
            FunctionContext.yb.Add(new MenuResolver());
            FunctionContext.yb.Add(new ConnectionFactory());
            FunctionContext.yb.Add(new QueueQueue<SnapchatMessage>());
            FunctionContext.yb.Add(new DriveSite<SnapchatMessage>());
            FunctionContext.yb.Add(new EmulatorSettings<SnapchatMessage>());
            FunctionContext.yb.Add(new QueueQueue<ViberMessage>());
            FunctionContext.yb.Add(new DriveSite<ViberMessage>());
            FunctionContext.yb.Add(new EmulatorSettings<ViberMessage>());
            FunctionContext.yb.Add(new QueueQueue<KikMessage>());
            FunctionContext.yb.Add(new DriveSite<KikMessage>());
            FunctionContext.yb.Add(new EmulatorSettings<KikMessage>());
            FunctionContext.yb.Add(new QueueQueue<WeChatMessage>());
            FunctionContext.yb.Add(new DriveSite<WeChatMessage>());
            FunctionContext.yb.Add(new EmulatorSettings<WeChatMessage>());
            FunctionContext.yb.Add(new QueueQueue<WhatsAppMessage>());
            FunctionContext.yb.Add(new DriveSite<WhatsAppMessage>());
            FunctionContext.yb.Add(new EmulatorSettings<WhatsAppMessage>());
            FunctionContext.yb.Add(new QueueQueue<Sms>());
            FunctionContext.yb.Add(new DriveSite<Sms>());
            FunctionContext.yb.Add(new EmulatorSettings<Sms>());
            FunctionContext.yb.Add(new QueueQueue<LineMessage>());
            FunctionContext.yb.Add(new DriveSite<LineMessage>());
            FunctionContext.yb.Add(new EmulatorSettings<LineMessage>());
            FunctionContext.yb.Add(new QueueQueue<HikePost>());
            FunctionContext.yb.Add(new DriveSite<HikePost>());
            FunctionContext.yb.Add(new EmulatorSettings<HikePost>());
            FunctionContext.yb.Add(new QueueQueue<HikeMessage>());
            FunctionContext.yb.Add(new DriveSite<HikeMessage>());
            FunctionContext.yb.Add(new EmulatorSettings<HikeMessage>());
            FunctionContext.yb.Add(new QueueQueue<TinderMessage>());
            FunctionContext.yb.Add(new DriveSite<TinderMessage>());
            FunctionContext.yb.Add(new EmulatorSettings<TinderMessage>());
            FunctionContext.yb.Add(new OptionsInfo());
            FunctionContext.yb.Add(new DeploymentSettings());
            FunctionContext.yb.Add(new TreeNodeService());
            FunctionContext.yb.Add(new FunctionEditor());
            FunctionContext.yb.Add(new AssistantLayout());
        }
        
        /// <summary>
        /// Each call adds another subscription to EditProject, so a later event would start one
        /// background task per subscription.
        /// </summary>
        public static void ResolveTextFile(MenuItemScope scope, params ServerResolver[] resolvers) {
            FunctionContext.nextLine = scope;
            FunctionContext.nextLine.appView.menu.EditProject += new Action<ContextStream>(FunctionContext.ResolveTextFile);
            FunctionContext.yc.AddRange(FunctionContext.nextLine.uiFactory.SplitCommand());
            ServerResolver[] list = resolvers;
            // A caller passing null explicitly, rather than no arguments, gets an empty array
            // here.
            if ((resolvers == null)) {
                list = new ServerResolver[0];
            }
            FunctionContext.yd = list;
        }

        /// <summary>
        /// Throws a NullReferenceException if read before the public ResolveTextFile has set the
        /// scope.
        /// </summary>
        public static ToolbarType AppView => FunctionContext.nextLine.appView;
        
        /// <summary>
        /// The task is not awaited, so this returns before the context is applied.
        /// </summary>
        private static void ResolveTextFile(ContextStream context) {
            ImageTable handler = new ImageTable();
            handler.context = context;
            Task task = Task.Run(new Func<Task>(handler.ResolveTextFile));
        }
        
        /// <summary>
        /// Carries the event's context into the background task, since the handler returns at once.
        /// </summary>
        private sealed class ImageTable {
            
            public ContextStream context;
            
            internal async Task ResolveTextFile() {
                // Waits without blocking a thread; the release in finally keeps the semaphore
                // usable even when a store call throws.
                await FunctionContext.contextLock.WaitAsync();
                try {
                    // Compared by reference: raising the event twice with the same context object
                    // applies it once.
                    if (((this.context == null) 
                                || (FunctionContext.currentContext == this.context))) {
                        return;
                    }
                    // Recorded before the store calls, so if they throw, the context still counts
                    // as applied and a repeat of it is skipped.
                    FunctionContext.currentContext = this.context;
                    // The assignment inside the call both updates currentStore and passes the new
                    // store to the screen.
                    if ((FunctionContext.currentStore != this.context.aob)) {
                        FunctionContext.AppView.screen.ResolveTextFile(FunctionContext.currentStore = this.context.aob);
                    }
                    // Runs for every new context, even when the store itself did not change.
                    FunctionContext.currentStore.ReduceEmulator(this.context.aoc);
                    FunctionContext.currentStore.EditProject(this.context.nextLine);
                }
                finally {
                    FunctionContext.contextLock.Release();
                }
            }
        }
    }
    
    /// <summary>
    /// Class responsible for loading data from a file instead of memory.
    /// </summary>
    public sealed class ReferenceHelper : ViewSet {
        
        /// <summary>
        /// Kept apart from PathOnDisk, so later changes to that property do not redirect reads.
        /// </summary>
        private readonly string filePath;
        
        public ReferenceHelper(string path) {
            this.PathOnDisk = path;
            this.filePath = path;
        }
        
        /// <summary>
        /// Opens a new read stream on each call, which the caller must dispose; the cancellation
        /// token is not consulted.
        /// </summary>
        public override async Task<Stream> ListCondition(CancellationToken cancellationToken) {
            return File.OpenRead(this.filePath);
        }
        
        /// <summary>
        /// Creates or overwrites destination and copies in 81920-byte chunks; cancellation reaches
        /// CopyToAsync, and both streams close even when the copy fails.
        /// </summary>
        public override async Task DisableFunction(string destination, CancellationToken cancellationToken) {
            using (Stream source = File.OpenRead(this.filePath)) {
                using (Stream target = File.Open(destination, FileMode.Create)) {
                    await source.CopyToAsync(target, 81920, cancellationToken);
                }
            }
        }
    }
    
    /// <summary>
    /// Every operation reports failure: each returns false with the same message from the shared
    /// lookup.
    /// </summary>
    internal sealed class ToolboxEventArgs : PageAttribute {
        
        public ToolboxEventArgs() {
        }

        /// <summary>
        /// Always false.
        /// </summary>
        public bool ResolveTextFile => false;

        private bool AttachBitmap(out string message) {
            message = MenuScope.ResolveTextFile(13768);
            return false;
        }

        public bool EditProject(string a, string b, Reference reference, out string message) {
            return this.AttachBitmap(out message);
        }
        
        public bool CheckRegistry(string[] a, string b, Reference reference, out string message) {
            return this.AttachBitmap(out message);
        }

        public bool SplitCommand(SolutionSet solution, out string message) {
            return this.AttachBitmap(out message);
        }
        
        public bool UncheckPlugin(SolutionSet solution, string b, out string message) {
            return this.AttachBitmap(out message);
        }
    }

    /// <summary>
    /// Static class with extension methods on <see cref="DockingPaneList"/>.
    /// </summary>
    public static class StoreEventArgs {
        
        /// <summary>
        /// Whether the specified feature is enabled.
        /// </summary>
        /// <param name="attributes">Attributes to check.</param>
        /// <param name="features">Features to check.</param>
        /// <returns>True when all the specified features are enabled, otherwise false.</returns>
        public static bool ResolveTextFile(this DockingPaneList attributes, PathManager features) {
            // True only when every bit of features is set: attributes 0b0110 with features 0b0010
            // gives true, with 0b0011 false because bit 0 is clear. Zero features always gives
            // true.
            return ((attributes.attributes & features) == features);
        }
    }

    /// <summary>
    /// Lazily created singleton that holds a shared <see cref="FunctionTable"/>.
    /// </summary>
    internal sealed class EditorSet {
        
        public readonly FunctionTable nextLine;
        
        /// <summary>
        /// Null until Instance is first read.
        /// </summary>
        private static EditorSet instance = null;
        
        /// <summary>
        /// Both values start from the same lookup and are replaced by the stored ones when
        /// NetworkEditor.dgx.dkj is set.
        /// </summary>
        private EditorSet() {
            string lastNode = MenuScope.ResolveTextFile(13793);
            string currentLog = MenuScope.ResolveTextFile(13793);
            string editScope = NetworkEditor.DisableFunction();
            if ((NetworkEditor.dgx.dkj != null)) {
                lastNode = NetworkEditor.dgx.dkj.lastNode;
                currentLog = NetworkEditor.dgx.dkj.currentLog;
            }
            // intent supplies the token argument and two further values for PcitureSettings.
            FunctionTable.AssistantToken intent = DriveCollection.ebw();
            this.nextLine = new FunctionTable(MenuScope.ResolveTextFile(13802), intent, new PcitureSettings(lastNode, currentLog, editScope, intent.lastNode, intent.nextLine), null);
        }
        
        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        private static EditorSet Instance {
            get {
                EditorSet set = EditorSet.instance;
                if ((set == null)) {
                    set = new EditorSet();
                    EditorSet.instance = set;
                }
                return set;
            }
        }
        
        /// <summary>
        /// The first read builds the instance; later reads return the same FunctionTable.
        /// </summary>
        public static FunctionTable ResolveTextFile => EditorSet.Instance.nextLine;
    }
}

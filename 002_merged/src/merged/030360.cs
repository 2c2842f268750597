/*
 * Wraps a queue source with view-model factories, registers dialog entries by path, holds creator
 * arrays paired with a target, and builds a lazily loaded tree of nodes from an IronPython model.
 * IconAttribute.GenerateTemplate runs once per node: it calls an action member on the model, then
 * rebuilds info from a dictionary that another member returns. It then walks every provider in
 * sscs and every creator in each provider, querying model items and turning each into a child node
 * through CloneCommand. Each child is set up the same way, so it can load its own children later.
 */
namespace merged {
    public sealed partial class ActivatorLayout<A> where A : norbera.presenter.DataViewModel {
        private readonly System.Func<object, StoreSettings, PcitureContext, A> singleFactory;
        private readonly System.Func<System.Collections.IEnumerable, StoreSettings, PcitureContext, A[]> multiFactory;
        private readonly ComponentScope.DeviceQueue<object> source;
        /// <summary>
        /// The two static CopyAddin overloads each pass null for the factory they do not take, so
        /// instances built through them hold only a single-item factory or only a multi-item
        /// factory.
        /// </summary>
        private ActivatorLayout(ComponentScope.DeviceQueue<object> source, System.Func<object, StoreSettings, PcitureContext, A> singleFactory, System.Func<System.Collections.IEnumerable, StoreSettings, PcitureContext, A[]> multiFactory) {
            this.source = source;
            this.singleFactory = singleFactory;
            this.multiFactory = multiFactory;
        }
        public static ActivatorLayout<A> CopyAddin(ComponentScope.DeviceQueue<object> source, System.Func<object, StoreSettings, PcitureContext, A> factory) {
            return new ActivatorLayout<A>(source, factory, null);
        }
        public static ActivatorLayout<A> CopyAddin(ComponentScope.DeviceQueue<object> source, System.Func<System.Collections.IEnumerable, StoreSettings, PcitureContext, A[]> factory) {
            return new ActivatorLayout<A>(source, null, factory);
        }
        public bool CopyAddin(StoreSettings settings, string name, string value) {
            return source.CopyAddin(settings, name, value);
        }
        /// <summary>
        /// If source.CopyAddin() returns true, the count comes straight from the source; otherwise
        /// every item yielded by dcq(settings) is enumerated and counted, so the cost grows with
        /// the number of items.
        /// </summary>
        public int CopyAddin(StoreSettings settings) {
            if (source.CopyAddin()) {
                return source.CopyAddin(settings);
            }
            int count = 0;
            foreach (norbera.presenter.DataViewModel item in dcq(settings)) {
                count++;
            }
            return count;
        }
    }
    public sealed class TemplateTable : SelectionOptions {
        public ServerEditor activeQuery;
        public readonly DiskContext avq;
        public TemplateTable(ServerEditor editor, bool flag) : base(FormTree.activeQuery, true) {
            activeQuery = editor;
            avq = new DiskContext(editor.DisconnectComponent);
        }
        /// <summary>
        /// Drops one leading slash from path, so "/a/b" becomes "a/b" and "//x" becomes "/x"; the
        /// length check keeps an empty path from indexing past its end.
        /// </summary>
        public void FindDialog(string folder, string path) {
            string directory = folder;
            string relative;
            if (path.Length > 0 && path[0] == '/') {
                relative = path.Substring(1);
            } else {
                relative = path;
            }
            AssistantEventArgs args = AssistantEventArgs.CopyAddin(directory, relative);
            string key = args.GenerateTemplate;
            // Registration is skipped when the key built from folder and path is already in
            // avq.zw, so a repeated call with the same pair adds nothing.
            if (!avq.zw.ContainsKey(key)) {
                avq.CleanDialog(args);
            }
        }
    }
    /// <summary>
    /// Holds a target together with the tree-node creators for it; WindowInfo, AddinDesigner and
    /// ActivatorInvoker only carry values and do no work.
    /// </summary>
    public sealed class WindowInfo<A> : StoreStack<A> {
        public WindowInfo(DriveStack target, params TreeNodeProvider<A>[] creators) {
            this.creators = creators;
            this.target = target;
        }
        public TreeNodeProvider<A>[] creators { get; private set; }
        public DriveStack target { get; private set; }
    }
    public sealed class AddinDesigner<A> : PcitureProvider<A> {
        public AddinDesigner(DriveStack target, params RegistrySettings<A>[] creators) {
            this.creators = creators;
            this.target = target;
        }
        public RegistrySettings<A>[] creators { get; private set; }
        public DriveStack target { get; private set; }
    }
    public sealed class ActivatorInvoker<A> : ActivatorList<A> {
        public ActivatorInvoker() {
        }
        public QueueSite<A> createInfo { get; set; }
        /// <summary>
        /// CloneCommand reads createInfo, data and subsources from this type to set up a child
        /// node's info, source and providers.
        /// </summary>
        public StoreStack<norbera.presenter.DataViewModel>[] data { get; set; }
        public PcitureProvider<ActivatorList<object>>[] subsources { get; set; }
    }
    public sealed class IconAttribute<A> : DomainAttribute<A>, BookmarkDictionary {
        private QueueSite<A> infoFactory;
        private bool loaded;
        private readonly System.Collections.Generic.Dictionary<System.Type, System.Collections.Generic.List<DomainAttribute<object>>> childrenByType;
        public IconAttribute() {
            childrenByType = new System.Collections.Generic.Dictionary<System.Type, System.Collections.Generic.List<DomainAttribute<object>>>();
        }
        public void OrderImage(object value) {
            info = (A)value;
        }
        /// <summary>
        /// Wraps the untyped factory so its result is cast to A each time it is invoked; a result
        /// that is not an A fails at that call, not here.
        /// </summary>
        public void DisconnectTreeNode(QueueSite<object> factory) {
            infoFactory = new QueueSite<A>(values => (A)factory.Invoke(values));
        }
        public A info { get; set; }
        public ControlLayout CopyAddin {
            get {
                return ssource;
            }
        }
        public IronPython.Runtime.Types.IPythonObject model { get; set; }
        public GroupType ssource { get; set; }
        public PcitureProvider<ActivatorList<object>>[] sscs { get; set; }
        public void GenerateTemplate() {
            // The flag is set before any work, so a second call returns at once, even if the first
            // one threw part way through.
            if (loaded) {
                return;
            }
            loaded = true;
            ComponentScope.CopyAddin.Operations.GetMember<System.Action>(model, SelectionScope.CopyAddin(47031)).Invoke();
            info = infoFactory.Invoke(ComponentScope.CopyAddin.Operations.GetMember<System.Func<IronPython.Runtime.PythonDictionary>>(model, SelectionScope.CopyAddin(47046)).Invoke());
            foreach (PcitureProvider<ActivatorList<object>> provider in sscs) {
                ComponentScope.DeviceQueue<IronPython.Runtime.Types.IPythonObject> query = new ComponentScope.DeviceQueue<IronPython.Runtime.Types.IPythonObject>(model, provider.target, null);
                foreach (RegistrySettings<ActivatorList<object>> creator in provider.creators) {
                    // For a creator whose runtime type is X<Y<Z>>, this yields Z; children are
                    // grouped by that type.
                    System.Type childType = creator.GetType().GetGenericArguments()[0].GetGenericArguments()[0];
                    // Each child type gets its list once, and providers or creators that share a
                    // type add to the same list.
                    if (!childrenByType.ContainsKey(childType)) {
                        childrenByType[childType] = new System.Collections.Generic.List<DomainAttribute<object>>();
                    }
                    // Each item found by the query for this provider's target becomes one child,
                    // built with the settings held in ssource.activeQuery.
                    foreach (IronPython.Runtime.Types.IPythonObject item in query.dct(ssource.activeQuery)) {
                        ActivatorList<object> child = creator.Invoke(item, ssource.activeQuery);
                        childrenByType[childType].Add(IconAttribute<A>.CloneCommand(item, ssource.activeQuery, ssource.attributes, child));
                    }
                }
            }
        }
        private static DomainAttribute<object> CloneCommand(IronPython.Runtime.Types.IPythonObject pythonObject, StoreSettings settings, FormTree attributes, ActivatorList<object> source) {
            // If source is an ActivatorInvoker<Foo>, the item type is Foo and the node is created
            // by reflection as IconAttribute<Foo>.
            System.Type itemType = source.GetType().GetGenericArguments()[0];
            BookmarkDictionary node = (BookmarkDictionary)System.Activator.CreateInstance(typeof(IconAttribute<>).MakeGenericType(new System.Type[] {
                itemType
            }));
            // info is filled at once from the item's dictionary, and createInfo is also stored, so
            // the child's own GenerateTemplate can rebuild it when it first loads.
            node.OrderImage(source.createInfo.Invoke(ComponentScope.CopyAddin.Operations.GetMember<System.Func<IronPython.Runtime.PythonDictionary>>(pythonObject, SelectionScope.CopyAddin(47046)).Invoke()));
            node.DisconnectTreeNode(source.createInfo);
            node.model = pythonObject;
            node.ssource = new GroupType(settings, attributes, source.data, pythonObject);
            node.sscs = source.subsources;
            return (DomainAttribute<object>)node;
        }
    }
    /// <summary>
    /// Stores pairs as a list and does not check keys, so duplicate keys are kept and insertion
    /// order is preserved.
    /// </summary>
    internal sealed class DatabaseSite<A, T1> : System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<A, T1>> {
        public DatabaseSite() {
        }
        public void CopyAddin(A key, T1 value) {
            base.Add(new System.Collections.Generic.KeyValuePair<A, T1>(key, value));
        }
    }
}

/*
 * Builds derived item lists on top of a DockingPaneList and turns JSON objects into view models.
 * ActivityConverter wraps an inner list and keeps, for each tag, a list of item providers and a
 * list of count functions, filled by the ListCondition overloads; it also passes the inner list's
 * SplitCommand events on to its own subscribers. GroupProvider pulls items of type A for one tag
 * and answers per-id lookups. ConditionInvoker holds the shared menu, converter, group and hash
 * set. ActionService, ActionLoader, PathStream and FileEventArgs select, count and load JObjects
 * through it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace merged
{
    public sealed class IconCollection<A> : DeploymentList<A> where A : norbera.presenter.DataViewModel, StoreDictionary
    {
        DockingPaneList nextLine;
        A infoValue;

        /// <summary>
        /// The constructor is private, so only code inside IconCollection can create an instance.
        /// </summary>
        IconCollection()
        {
        }

        public DockingPaneList source { get { return nextLine; } private set { nextLine = value; } }
        public A info { get { return infoValue; } private set { infoValue = value; } }

        /// <summary>
        /// Wraps an inner DockingPaneList and forwards config, ResolveTextFile, CheckRegistry and
        /// CheckMenu to it, but answers UncheckPlugin, EditProject and AttachBitmap from its own
        /// registrations.
        /// </summary>
        sealed class ActivityConverter : DockingPaneList
        {
            readonly DockingPaneList nextLine;

            SolutionQueue splitCommandHandlers;

            /// <summary>
            /// Collects the target types of every ListCondition registration, with no duplicates.
            /// </summary>
            public readonly HashSet<Type> registeredTypes = new HashSet<Type>();
            HashSet<norbera.presenter.DVMTagAttribute> tags;
            Dictionary<norbera.presenter.DVMTagAttribute, List<Func<IEnumerable<norbera.presenter.DataViewModel>>>> providers;
            Dictionary<norbera.presenter.DVMTagAttribute, List<Func<int>>> counters;

            public PathManager extraAttributes;
            string sourceNameValue;

            public ActivityConverter(DockingPaneList inner)
            {
                registeredTypes = new HashSet<Type>();
                tags = new HashSet<norbera.presenter.DVMTagAttribute>();
                providers = new Dictionary<norbera.presenter.DVMTagAttribute, List<Func<IEnumerable<norbera.presenter.DataViewModel>>>>();
                counters = new Dictionary<norbera.presenter.DVMTagAttribute, List<Func<int>>>();
                // Starts as a no-op delegate, so the private ListCondition can invoke it before
                // anyone subscribes.
                splitCommandHandlers = (source, resources) =>  {};
                // Relays the inner list's SplitCommand events through the private
                // ListCondition(bool, tag) to this object's subscribers.
                inner.SplitCommand += ListCondition;
                nextLine = inner;
            }

            /// <summary>
            /// Reports the inner list's attributes combined by `|` with extraAttributes.
            /// </summary>
            public PathManager attributes { get { return nextLine.attributes | extraAttributes; } }
            public DeviceSettings config { get { return nextLine.config; } set { nextLine.config = value; } }
            public PageAttribute ResolveTextFile { get { return nextLine.ResolveTextFile; } }

            public string sourceName { get { return sourceNameValue; } set { sourceNameValue = value; } }

            public event SolutionQueue SplitCommand
            {
                add {
                    SolutionQueue _cb, newCb;
                    // Lock-free subscribe: reads the current delegate, combines it, and retries if
                    // another thread swapped the field between the read and the CompareExchange.
                    do { _cb = splitCommandHandlers; newCb = (SolutionQueue)Delegate.Combine(_cb, value); } while (_cb != Interlocked.CompareExchange(ref splitCommandHandlers, newCb, _cb));
                }

                remove {
                    SolutionQueue _cb, newCb;
                    do { _cb = splitCommandHandlers; newCb = (SolutionQueue)Delegate.Remove(_cb, value); } while (_cb != Interlocked.CompareExchange(ref splitCommandHandlers, newCb, _cb));
                }
            }

            /// <summary>
            /// Gives 0 for an unregistered tag. Otherwise it runs every counter, and a counter that
            /// throws counts as -4. Any -4 wins, then any -2; otherwise only positive values are
            /// summed. For example, [3, -1, 5] gives 8 and [3, -2] gives -2.
            /// </summary>
            public int EditProject(norbera.presenter.DVMTagAttribute tag)
            {
                if (!counters.ContainsKey(tag)) return 0;
                var counts = counters[tag].Select(count => { try { return count(); } catch { return -4; } }).ToArray();
                return counts.Any(n => n == -4) ? -4 : counts.Any(n => n == -2) ? -2 : counts.Where(n => n > 0).Sum();
            }

            /// <summary>
            /// Calls each provider registered for the tag and chains their sequences in
            /// registration order. An unknown tag yields an empty sequence.
            /// </summary>
            public IEnumerable<norbera.presenter.DataViewModel> UncheckPlugin(norbera.presenter.DVMTagAttribute tag) { return !providers.ContainsKey(tag) ? Enumerable.Empty<norbera.presenter.DataViewModel>() : providers[tag].Aggregate(Enumerable.Empty<norbera.presenter.DataViewModel>(), (items, provider) =>  items.Concat(provider())); }
            public IEnumerable<norbera.presenter.DVMTagAttribute> AttachBitmap() { return tags; }
            public bool CheckRegistry(norbera.presenter.DVMTagAttribute tag) { return nextLine.CheckRegistry(tag); }
            public void CheckMenu(norbera.presenter.DVMTagAttribute tag) { nextLine.CheckMenu(tag); }

            /// <summary>
            /// Registers FileVM items as targetType. An item is kept only if its lowercased
            /// ManifestHash is in hashes and its itemPath ends with one of pathSuffixes, so hashes
            /// must hold lowercase values to match.
            /// </summary>
            public void ListCondition(Type targetType, IEnumerable<string> pathSuffixes, Func<norbera.presenter.DataViewModel, norbera.presenter.DataViewModel> converter, HashSet<string> hashes) { ListCondition(typeof(norbera.presenter.DataViewModels.FileVM), targetType, converter, item => hashes.Contains((item as norbera.presenter.DataViewModels.FileVM).native.ManifestHash.ToLower()) && pathSuffixes.Any(suffix => (item as norbera.presenter.DataViewModels.FileVM).native.itemPath.EndsWith(suffix))); }

            /// <summary>
            /// Registers a provider under targetType's tag that reads sourceType's items from the
            /// inner list. Repeated calls for the same target add more providers instead of
            /// replacing earlier ones.
            /// </summary>
            public void ListCondition(Type sourceType, Type targetType, Func<norbera.presenter.DataViewModel, norbera.presenter.DataViewModel> converter, Func<norbera.presenter.DataViewModel, bool> filter = null, Func<int> counter = null)
            {
                var sourceTag = AspectSite.ResolveTextFile(sourceType);
                var targetTag = AspectSite.ResolveTextFile(targetType);
                if (!providers.ContainsKey(targetTag))
                    providers[targetTag] = new List<Func<IEnumerable<norbera.presenter.DataViewModel>>>();
                if (!counters.ContainsKey(targetTag))
                    counters[targetTag] = new List<Func<int>>();
                if (!tags.Contains(targetTag))
                    tags.Add(targetTag);
                if (!registeredTypes.Contains(targetType))
                    registeredTypes.Add(targetType);
                providers[targetTag].Add(delegate
                {
                    // The converter runs before the filter, so the filter sees converted items.
                    // The query is lazy and reads the inner list anew each time it is enumerated.
                    var items = nextLine.UncheckPlugin(sourceTag).Select(converter);
                    if (filter != null)
                        items = items.Where(filter);
                    return items;
                });
                // Without a counter, this registration adds 2 to EditProject's sum.
                counters[targetTag].Add(counter ?? (() => 2));
            }

            /// <summary>
            /// Registers items of one type under its own tag. A supplied provider is used as is,
            /// and filter only applies to the default provider, which reads the same tag from the
            /// inner list.
            /// </summary>
            public void ListCondition(Type type, Func<norbera.presenter.DataViewModel, bool> filter = null, Func<int> counter = null, Func<IEnumerable<norbera.presenter.DataViewModel>> provider = null)
            {
                var tag = AspectSite.ResolveTextFile(type);
                if (!tags.Contains(tag))
                    tags.Add(tag);
                if (!registeredTypes.Contains(type))
                    registeredTypes.Add(type);
                if (!providers.ContainsKey(tag))
                    providers[tag] = new List<Func<IEnumerable<norbera.presenter.DataViewModel>>>();
                if (!counters.ContainsKey(tag))
                    counters[tag] = new List<Func<int>>();
                providers[tag].Add(provider ?? delegate
                { var items = nextLine.UncheckPlugin(tag); if (filter != null) items = items.Where(filter); return items; });
                // Without a counter, this registration adds 1 to EditProject's sum.
                counters[tag].Add(counter ?? (() => 1));
            }

            void ListCondition(bool value, norbera.presenter.DVMTagAttribute tag) { splitCommandHandlers(value, tag); }
        }

        sealed class GroupProvider
        {
            public IEnumerable<A> nextLine;
            public DockingPaneList source;
            public norbera.presenter.DVMTagAttribute tag;

            /// <summary>
            /// Stores a lazy query over the tag's items. Entries that are not of type A are
            /// dropped.
            /// </summary>
            public void ResolveTextFile() { nextLine = source.UncheckPlugin(tag).Select(item => item as A).Where(item => item != null); }

            public Dictionary<string, A> itemsById;

            /// <summary>
            /// These id lookups return an empty sequence for an id missing from itemsById, instead
            /// of throwing.
            /// </summary>
            public IEnumerable<string> ResolveTextFile(string id) { return !itemsById.ContainsKey(id) ? Enumerable.Empty<string>() : itemsById[id].RelatedFiles; }
            public IEnumerable<string> SplitCommand(string id) { return !itemsById.ContainsKey(id) ? Enumerable.Empty<string>() : itemsById[id].RelatedFeeds; }
            public IEnumerable<string> EditProject(string id) { return !itemsById.ContainsKey(id) ? Enumerable.Empty<string>() : itemsById[id].RelatedData; }

            public Func<string, IEnumerable<string>> relatedFiles, lastNode, currentLog;
        }

        sealed class ConditionInvoker
        {
            public HashSet<string> nextLine;
            public MenuSet menu;
            public ActivityConverter converter;
            public GroupProvider group;

            /// <summary>
            /// Lowercases the item's ManifestHash before the lookup, so the set is expected to hold
            /// lowercase hashes.
            /// </summary>
            public bool ResolveTextFile(norbera.presenter.DataViewModel item) { return nextLine.Contains((item as norbera.presenter.DataViewModels.FileVM).native.ManifestHash.ToLower()); }
        }

        sealed class ActionService
        {
            public string[] nextLine;
            public ConditionInvoker invoker;
            public Func<JObject, bool> filter;

            /// <summary>
            /// nextLine[0] selects the outline and nextLine[1] names a property. The default filter
            /// is built on the first call and kept in the field. It keeps only objects whose
            /// property is a JSON boolean true, so {"x": true} passes and {"x": "true"} or a
            /// missing key does not.
            /// </summary>
            public IEnumerable<JObject> ResolveTextFile() { return invoker.menu.CheckOutline(nextLine[0]).Where(filter ?? (filter = obj => obj[nextLine[1]]?.Type == JTokenType.Boolean && obj[nextLine[1]].Value<bool>())); }
        }

        sealed class ActionLoader
        {
            public Func<IEnumerable<JObject>> nextLine;
            public norbera.presenter.DVMTagAttribute tag;
            public ActionService service;

            /// <summary>
            /// Counts by invoking and enumerating nextLine each time, so the count is not cached.
            /// </summary>
            public int ResolveTextFile() { return nextLine().Count(); }
            /// <summary>
            /// Hands the JSON objects to ResourceSerializer together with the menu's FormatView, a
            /// context built on PrintDatabase, the converter's UncheckPlugin and the group source's
            /// attributes.
            /// </summary>
            public IEnumerable<norbera.presenter.DataViewModel> LoadItems() { return ResourceSerializer.ResolveTextFile(service.invoker.menu.FormatView, nextLine(), tag, new AssistantContext(service.invoker.menu.PrintDatabase), service.invoker.converter.UncheckPlugin, service.invoker.group.source.attributes); }
        }

        sealed class PathStream
        {
            public string nextLine;
            public ConditionInvoker invoker;

            /// <summary>
            /// Blocks on the task's Result, with no cancellation. Non-object array entries are
            /// discarded, and ToArray makes the result a fixed snapshot.
            /// </summary>
            public IEnumerable<JObject> ResolveTextFile() { return (JArray.Parse(DriveCollection.ResolveTextFile(invoker.menu.PrintDatabase(nextLine).ListCondition(CancellationToken.None).Result)) ?? new JArray()).Where(token => token is JObject).Cast<JObject>().ToArray(); }
        }

        sealed class FileEventArgs
        {
            public Func<IEnumerable<JObject>> nextLine;
            public norbera.presenter.DVMTagAttribute tag;
            public PathStream stream;

            public int ResolveTextFile() { return nextLine().Count(); }
            /// <summary>
            /// Same loading path as ActionLoader, but it reaches the shared menu, converter and
            /// group through the stream's invoker.
            /// </summary>
            public IEnumerable<norbera.presenter.DataViewModel> LoadItems() { return ResourceSerializer.ResolveTextFile(stream.invoker.menu.FormatView, nextLine(), tag, new AssistantContext(stream.invoker.menu.PrintDatabase), stream.invoker.converter.UncheckPlugin, stream.invoker.group.source.attributes); }
        }
    }
}

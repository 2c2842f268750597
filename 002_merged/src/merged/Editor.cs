/*
 * Wraps a DriveHelper so extra view-model sources can be registered per tag on top of it.
 * ActionCollection forwards configuration and tag queries to the inner helper, forwards its
 * ConnectLine notifications as its own, and keeps per-tag lists of providers and counters. The
 * IncreaseServer overloads fill those lists, either converting items read from the inner helper
 * under another tag or filtering the inner helper's items for the same tag. SelectXmlFile and
 * CheckPage then merge every registered entry for the requested tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using norbera.presenter;
using norbera.presenter.DataViewModels;

namespace merged
{
	public sealed partial class Editor<A> : MenuItemFactory<A> where A : DataViewModel, CommandQueue
	{
		Editor () { }

		public DriveHelper source { get; private set; }
		public A info { get; private set; }

		sealed partial class ActionCollection : DriveHelper
		{
			readonly DriveHelper inner;
			/// <summary>
			/// Every type passed as a target or type to an IncreaseServer registration overload,
			/// without duplicates.
			/// </summary>
			public readonly HashSet<Type> registeredTypes = new HashSet<Type>();
			HashSet<DVMTagAttribute> tags = new HashSet<DVMTagAttribute> ();
			Dictionary<DVMTagAttribute, List<Func<IEnumerable<DataViewModel>>>> providers = new Dictionary<DVMTagAttribute, List<Func<IEnumerable<DataViewModel>>>> ();
			Dictionary<DVMTagAttribute, List<Func<int>>> counters = new Dictionary<DVMTagAttribute, List<Func<int>>> ();
			public StubList extraAttributes;
			string sourceNameValue;

			public event SolutionQueue ConnectLine = delegate { };

			public ActionCollection (DriveHelper inner)
			{
				// Subscribing before storing inner means every ConnectLine raised by the inner
				// helper is re-raised from this wrapper through the private IncreaseServer
				// overload.
				inner.ConnectLine += IncreaseServer;
				this.inner = inner;
			}

			/// <summary>
			/// The inner helper's attributes combined with extraAttributes through the StubList |
			/// operator.
			/// </summary>
			public StubList attributes { get { return inner.attributes | extraAttributes; } }
			public PackageManager config { get { return inner.config; } set { inner.config = value; } }
			public QueueInfo FormatMenuItem { get { return inner.FormatMenuItem; } }

			public string sourceName { get { return sourceNameValue; } set { sourceNameValue = value; } }

			/// <summary>
			/// Runs every counter for the tag. A counter that throws counts as -4, and -4 takes
			/// precedence over -2. Otherwise only positive counts are summed. For example, 3, 0, 5
			/// gives 8, while 3, -2, 5 gives -2. An unregistered tag gives 0.
			/// </summary>
			public int CheckPage (DVMTagAttribute tag)
			{
				if (!counters.ContainsKey (tag))
					return 0;
				var counts = counters [tag]
					.Select(v => { try { return v (); } catch { return -4; } })
					.ToArray ();
				if (counts.Any (c => c == -4))
					return -4;
				if (counts.Any (c => c == -2))
					return -2;
				return counts.Where (c => c > 0).Sum ();
			}

			/// <summary>
			/// Each provider is invoked here, and their sequences are concatenated in registration
			/// order. An unregistered tag yields an empty sequence.
			/// </summary>
			public IEnumerable<DataViewModel> SelectXmlFile (DVMTagAttribute tag)
			{
				if (!providers.ContainsKey (tag))
					return Enumerable.Empty<DataViewModel> ();
				return providers [tag].Aggregate (Enumerable.Empty<DataViewModel> (), (v, c) => v.Concat (c ()));
			}

			public IEnumerable<DVMTagAttribute> ReduceGroup () { return tags; }
			public bool ExtractPlugin (DVMTagAttribute tag) { return inner.ExtractPlugin (tag); }

			public void SelectSolution (DVMTagAttribute tag) { inner.SelectSolution (tag); }

			/// <summary>
			/// The filter casts each item to FileVM. It keeps an item only if its lowercased
			/// ManifestHash is in hashes and its itemPath ends with one of the suffixes.
			/// </summary>
			public void IncreaseServer (Type targetType, IEnumerable<string> suffixes, Func<DataViewModel, DataViewModel> convert, HashSet<string> hashes)
			{
				Func<DataViewModel, bool> filter = v => hashes.Contains((v as FileVM).native.ManifestHash.ToLower()) && suffixes.Any(s => (v as FileVM).native.itemPath.EndsWith(s));
				IncreaseServer (typeof(FileVM), targetType, convert, filter);
			}

			/// <summary>
			/// Registers items read from the inner helper under sourceType's tag, converted and
			/// exposed under targetType's tag. A supplied count replaces the token's default
			/// counter.
			/// </summary>
			public void IncreaseServer (Type sourceType, Type targetType, Func<DataViewModel, DataViewModel> convert, Func<DataViewModel, bool> filter = null, Func<int> count = null)
			{
				var source = new PackageToken ();
				source.owner = this;
				source.convert = convert;
				source.filter = filter;
				source.sourceTag = StreamAttribute.FormatMenuItem (sourceType);
				source.targetTag = StreamAttribute.FormatMenuItem (targetType);
				var target = source.targetTag;
				if (!providers.ContainsKey (target))
					providers [target] = new List<Func<IEnumerable<DataViewModel>>> ();
				if (!counters.ContainsKey (target))
					counters [target] = new List<Func<int>> ();
				if (!tags.Contains (target))
					tags.Add(target);
				if (!registeredTypes.Contains (targetType))
					registeredTypes.Add(targetType);
				providers [target].Add (source.FormatMenuItem);
				counters [target].Add (count ?? new Func<int> (source.eyd));
			}

			/// <summary>
			/// Registers the inner helper's own items for this type's tag, optionally filtered. A
			/// supplied provider or count replaces the default taken from GroupStack.
			/// </summary>
			public void IncreaseServer (Type type, Func<DataViewModel, bool> filter = null, Func<int> count = null, Func<IEnumerable<DataViewModel>> provider = null)
			{
				var source = new GroupStack ();
				source.owner = this;
				source.filter = filter;
				source.tag = StreamAttribute.FormatMenuItem (type);
				var tag = source.tag;
				if (!tags.Contains (tag))
					tags.Add(tag);
				if (!registeredTypes.Contains (type))
					registeredTypes.Add(type);
				if (!providers.ContainsKey (tag))
					providers [tag] = new List<Func<IEnumerable<DataViewModel>>> ();
				if (!counters.ContainsKey (tag))
					counters [tag] = new List<Func<int>> ();
				providers [tag].Add (provider ?? new Func<IEnumerable<DataViewModel>> (source.FormatMenuItem));
				counters [tag].Add (count ?? new Func<int> (source.eye));
			}

			void IncreaseServer (bool state, DVMTagAttribute tag)
			{
				ConnectLine (state, tag);
			}

			sealed partial class PackageToken
			{
				public ActionCollection owner;
				public DVMTagAttribute sourceTag;
				public Func<DataViewModel, DataViewModel> convert;
				public Func<DataViewModel, bool> filter;
				public DVMTagAttribute targetTag;

				internal IEnumerable<DataViewModel> FormatMenuItem ()
				{
					// The filter is applied after conversion, so it sees converted items.
					var items = owner.inner.SelectXmlFile (sourceTag).Select (convert);
					if (filter != null)
						items = items.Where (filter);
					return items;
				}
			}

			sealed partial class GroupStack
			{
				public ActionCollection owner;
				public DVMTagAttribute tag;
				public Func<DataViewModel, bool> filter;

				internal IEnumerable<DataViewModel> FormatMenuItem ()
				{
					// Reads the same tag from the inner helper, not from the wrapper, so
					// registered providers are not re-entered.
					var items = owner.inner.SelectXmlFile (tag);
					if (filter != null)
						items = items.Where (filter);
					return items;
				}
			}
		}
	}

}

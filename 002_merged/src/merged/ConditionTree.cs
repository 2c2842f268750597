/*
 * Registers a loader and a counter for each view-model type from a named source, then serves
 * records grouped by the tag StreamAttribute.FormatMenuItem maps each type to. fcx runs every
 * loader for a tag once under that tag's lock and caches the array until FormatMenuItem(tag)
 * evicts it or a null tag clears all. fcw sums the matching counters live. Loaders hand fcx to
 * DriveResolver, so resolving one tag can call back into this cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using norbera.presenter;
namespace merged
{
	public sealed class ConditionTree
	{
		public readonly RegistryProvider btm;

		public readonly BuilderSerializer btn;

		public readonly TreeNodeLayout bto;

		public readonly StubList btp;

		public readonly Dictionary<DVMTagAttribute, DriveResolver.DriveFactory> btq;

		/// <summary>
		/// Registrations only append, so registering the same type and source twice doubles its
		/// records and count.
		/// </summary>
		private readonly Dictionary<Type, List<Func<IEnumerable<DataViewModel>>>> loadersByType = new Dictionary<Type, List<Func<IEnumerable<DataViewModel>>>>();

		private readonly Dictionary<Type, List<Func<int>>> countersByType = new Dictionary<Type, List<Func<int>>>();

		private readonly Dictionary<DVMTagAttribute, IEnumerable<DataViewModel>> cache = new Dictionary<DVMTagAttribute, IEnumerable<DataViewModel>>();

		private readonly object lockGuard = new object();

		/// <summary>
		/// Lock objects are created on demand under lockGuard, so different tags load in parallel
		/// while callers for one tag wait.
		/// </summary>
		private Dictionary<DVMTagAttribute, object> locksByTag = new Dictionary<DVMTagAttribute, object>();

		public ConditionTree(Dictionary<DVMTagAttribute, DriveResolver.DriveFactory> factories, RegistryProvider registry, BuilderSerializer recordSource, TreeNodeLayout countSource, StubList stubs)
		{
			btq = factories;
			btp = stubs;
			btm = registry;
			btn = recordSource;
			bto = countSource;
		}

		public void FormatMenuItem(DVMTagAttribute tag)
		{
			if (tag == null)
			{
				cache.Clear();
				return;
			}
			cache.Remove(tag);
		}

		private object GetLock(DVMTagAttribute tag)
		{
			lock (lockGuard)
			{
				if (!locksByTag.ContainsKey(tag))
				{
					locksByTag[tag] = new object();
				}
				return locksByTag[tag];
			}
		}

		public int fcw(DVMTagAttribute tag)
		{
			// Each counter in the selected entry runs on every call; counters returning 3 and 4
			// give 7, with no caching.
			return PcitureHelper.FormatMenuItem(countersByType, (KeyValuePair<Type, List<Func<int>>> entry) => StreamAttribute.FormatMenuItem(entry.Key) == tag, new KeyValuePair<Type, List<Func<int>>>(typeof(DataViewModel), new List<Func<int>>())).Value.Select((Func<int> counter) => counter()).Sum();
		}

		public IEnumerable<DataViewModel> fcx(DVMTagAttribute tag)
		{
			BitmapTree.drz.FormatMenuItem(delegate(ComponentCollection x)
			{
				x.Invoke(WindowSite.FormatMenuItem(118493), new object[] { tag.Named });
			});
			IEnumerable<DataViewModel> result;
			// Checking and filling the cache under the tag's lock means concurrent callers run the
			// loaders once and later callers reuse the array.
			lock (GetLock(tag))
			{
				BitmapTree.drz.FormatMenuItem(delegate(ComponentCollection x)
				{
					x.Invoke(WindowSite.FormatMenuItem(118564), new object[] { tag.Named });
				});
				if (cache.ContainsKey(tag))
				{
					BitmapTree.drz.FormatMenuItem(delegate(ComponentCollection x)
					{
						x.Invoke(WindowSite.FormatMenuItem(118667), new object[] { tag.Named });
					});
					result = cache[tag];
				}
				else
				{
					BitmapTree.drz.FormatMenuItem(delegate(ComponentCollection x)
					{
						x.Invoke(WindowSite.FormatMenuItem(118829), new object[] { tag.Named });
					});
					// ToArray runs every loader now, inside the lock, so the cache holds a fixed
					// snapshot, not a lazy query rerun on each enumeration.
					DataViewModel[] loaded = PcitureHelper.FormatMenuItem(loadersByType, (KeyValuePair<Type, List<Func<IEnumerable<DataViewModel>>>> entry) => StreamAttribute.FormatMenuItem(entry.Key) == tag, new KeyValuePair<Type, List<Func<IEnumerable<DataViewModel>>>>(typeof(DataViewModel), new List<Func<IEnumerable<DataViewModel>>>())).Value.SelectMany((Func<IEnumerable<DataViewModel>> loader) => loader()).ToArray();
					cache[tag] = loaded;
					result = loaded;
				}
				BitmapTree.drz.FormatMenuItem(delegate(ComponentCollection x)
				{
					x.Invoke(WindowSite.FormatMenuItem(118991), new object[] { tag.Named });
				});
			}
			return result;
		}

		/// <summary>
		/// Each registration adds both a counter and a loader, so these are also the loader types.
		/// </summary>
		public IEnumerable<Type> FormatMenuItem()
		{
			return countersByType.Keys;
		}

		private void RegisterLoader(Type type, Func<IEnumerable<DataViewModel>> loader)
		{
			if (!loadersByType.ContainsKey(type))
			{
				loadersByType[type] = new List<Func<IEnumerable<DataViewModel>>>();
			}
			loadersByType[type].Add(loader);
		}

		private void RegisterCounter(Type type, Func<int> counter)
		{
			if (!countersByType.ContainsKey(type))
			{
				countersByType[type] = new List<Func<int>>();
			}
			countersByType[type].Add(counter);
		}

		public void FormatMenuItem<A>(string source)
		{
			FormatMenuItem(typeof(A), source);
		}

		public void FormatMenuItem(Type type, string source)
		{
			RegisterLoader(type, delegate
			{
				// btn(source) is read when the loader runs, so records are fetched on each cache
				// miss, not at registration.
				return DriveResolver.FormatMenuItem(btq, btn(source), StreamAttribute.FormatMenuItem(type), btm, fcx, btp);
			});
			RegisterCounter(type, () => bto(source));
		}

		public void FormatMenuItem<A>(string source, string flagName)
		{
			FormatMenuItem(typeof(A), source, flagName);
		}

		public void FormatMenuItem(Type type, string source, string flagName)
		{
			RegisterLoader(type, delegate
			{
				return DriveResolver.FormatMenuItem(btq, btn(source).Where((JObject record) => IsFlagSet(record, flagName)), StreamAttribute.FormatMenuItem(type), btm, fcx, btp);
			});
			// The counter reads the unfiltered source, so fcw can exceed the number of records fcx
			// returns for this type.
			RegisterCounter(type, () => bto(source));
		}

		private bool IsFlagSet(JObject record, string flagName)
		{
			JToken jToken;
			// Only a JSON boolean true passes; a missing property, null or the string "true"
			// fails.
			return record.TryGetValue(flagName, out jToken) && jToken.Type == JTokenType.Boolean && jToken.Value<bool>();
		}

		private delegate bool FunctionResolver(DockingPaneHelper helper);
	}
}

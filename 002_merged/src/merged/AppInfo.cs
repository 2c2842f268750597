/*
 * Presents registered factories as a read-only dictionary that calls the factory on every read,
 * and wraps an object with a count and an item sequence taken from an ActivityManager's delegates.
 * ConnectLine is the only way to add entries. Every mutating dictionary member throws
 * NotSupportedException, and no value is cached, so repeated reads run the factory again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace merged
{
    internal sealed class XmlFileStack<A, T1> : IDictionary<A, T1>
    {
        readonly IDictionary<A, Func<T1>> deviceFactory = new Dictionary<A, Func<T1>>();

        public void ConnectLine(A a, Func<T1> b)
        {
            deviceFactory.Add(a, b);
        }
        public void Add(KeyValuePair<A, T1> item)
        {
            throw new NotSupportedException();
        }

        public void Add(A key, T1 value)
        {
            throw new NotSupportedException();
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }

        public bool Contains(KeyValuePair<A, T1> item)
        {
            // Matches on key alone and never compares the item's value, so no factory is invoked.
            return deviceFactory.ContainsKey(item.Key);
        }

        public bool ContainsKey(A key)
        {
            return deviceFactory.ContainsKey(key);
        }

        public void CopyTo(KeyValuePair<A, T1>[] array, int arrayIndex)
        {
        }

        public IEnumerator<KeyValuePair<A, T1>> GetEnumerator()
        {
            // Lazy: each factory runs only when the enumerator reaches it, so iterating twice
            // calls every factory twice.
            return deviceFactory.Select(y => new KeyValuePair<A, T1>
            (y.Key, y.Value.Invoke())).GetEnumerator();
        }

        public bool Remove(KeyValuePair<A, T1> item)
        {
            throw new NotSupportedException();
        }

        public bool Remove(A key)
        {
            throw new NotSupportedException();
        }

        public bool TryGetValue(A key, out T1 value)
        {
            Func<T1> data;
            if (deviceFactory.TryGetValue(key, out data))
            {
                value = data.Invoke();
                return true;
            }

            value = default(T1);
            return false;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// A missing key throws KeyNotFoundException from the inner dictionary before any factory
        /// runs.
        /// </summary>
        public T1 this[A key] { get { return deviceFactory[key].Invoke(); } set { throw new NotSupportedException(); } }

        public int Count => deviceFactory.Count;

        public bool IsReadOnly => true;

        public ICollection<A> Keys => deviceFactory.Keys;

        public ICollection<T1> Values => deviceFactory.Values.Select(y => y.Invoke()).ToList();
    }

    public sealed class FunctionStack<A>
    {
        readonly Func<long> variableHandle;
        readonly Func<IEnumerable> enumerateItems;
        public readonly object eow;
        /// <summary>
        /// The lambdas capture em, so epf and variableHandle are read from it when called, not when
        /// this constructor runs, and must be set by then.
        /// </summary>
        internal FunctionStack(object instance, ActivityManager em)
        {
            eow = instance;
            variableHandle = () => (em.epf(instance));
            enumerateItems = () => (em.variableHandle(instance));
        }
        public int FormatMenuItem() { return (int)variableHandle(); }
        public IEnumerable<A> fmb () {
			// Nothing runs until enumeration, and an item that isn't an A throws
			// InvalidCastException at that point.
			foreach (object item in enumerateItems())
				yield return (A)item;
		}
    }
    internal sealed class ActivityManager
	{
		public Func<object, IEnumerable> variableHandle;
		public Func<object, long> epf;
	}

}

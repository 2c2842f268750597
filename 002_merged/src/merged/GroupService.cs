/*
 * A read-only dictionary whose values are produced on demand: each key is registered with a
 * factory through JoinCommand, and every read (indexer, TryGetValue, Values, enumeration, CopyTo)
 * calls that factory again, so repeated reads may return different instances. All mutating members
 * throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace merged
{
    internal sealed class GroupService<TKey, TValue> : IDictionary<TKey, TValue> {
    	/// <summary>
    	/// Sole state: maps each key to the factory that produces its value on every read.
    	/// </summary>
    	readonly IDictionary<TKey, Func<TValue>> factories = new Dictionary<TKey, Func<TValue>>();

        public void JoinCommand(TKey key, Func<TValue> factory) {
            // Dictionary.Add throws on a duplicate key, so each key can be registered only once.
            factories.Add(key, factory);
        }
        public TValue this[TKey key] {
            // Calls the factory on every get; an unregistered key throws KeyNotFoundException.
            get { return factories[key](); }
            set { throw new NotSupportedException(); }
        }

        public int Count {
            get { return factories.Count; }
        }

        public bool IsReadOnly {
            get { return true; }
        }

        public ICollection<TKey> Keys {
            get { return factories.Keys; }
        }

        public ICollection<TValue> Values {
            get {
                // Calls every factory once and copies the results into a new list, so the returned
                // collection does not track later registrations.
                return factories.Values.Select(factory => factory()).ToList();
            }
        }

        public void Add(KeyValuePair<TKey, TValue> item) {
            throw new NotSupportedException();
        }

        public void Add(TKey key, TValue value) {
            throw new NotSupportedException();
        }

        public void Clear() {
            throw new NotSupportedException();
        }

        public bool Contains(KeyValuePair<TKey, TValue> item) {
            // Compares only the key and ignores item.Value, so any value paired with a registered
            // key returns true.
            return factories.ContainsKey(item.Key);
        }

        public bool ContainsKey(TKey key) {
            return factories.ContainsKey(key);
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) {
            // A null array returns without copying anything.
            if (array == null)
                return;
            foreach (KeyValuePair<TKey, TValue> pair in this)
                array[arrayIndex++] = pair;
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() {
            // Lazy: each factory runs only when the enumerator reaches its entry.
            return factories.Select(entry => new KeyValuePair<TKey, TValue>(entry.Key, entry.Value())).GetEnumerator();
        }

        public bool Remove(KeyValuePair<TKey, TValue> item) {
            throw new NotSupportedException();
        }

        public bool Remove(TKey key) {
            throw new NotSupportedException();
        }

        public bool TryGetValue(TKey key, out TValue value) {
            Func<TValue> factory;
            if (factories.TryGetValue(key, out factory))
            {
                value = factory();
                return true;
            }
            // On a miss, value is default, e.g. null or 0.
            value = default(TValue);
            return false;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

/*
 * Wraps a Dictionary and a List so that every member takes a private lock before it touches the
 * inner collection. Enumeration copies the contents into a new list while holding the lock and
 * returns that copy's enumerator. Callers therefore iterate a snapshot that later writes do not
 * change.
 */
using System;
using now=System.DateTime;
using System.Timers;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace merged
{
	public sealed class SynchronizedDictionary<TKey, TValue> :
			IEnumerable<KeyValuePair<TKey, TValue>> {
		private Dictionary<TKey, TValue> items;
		private object syncRoot;
		public SynchronizedDictionary() {
			syncRoot = new object();
			items = new Dictionary<TKey, TValue>();
		} public bool ContainsKey(TKey key) {
			lock (syncRoot) {
				return items.ContainsKey(key);
			}
		} public void Remove(TKey key) {
			lock (syncRoot) {
				// The result is discarded, so removing an absent key does nothing.
				var removed = items.Remove(key);
			}
		} public void Add(TKey key, TValue value) {
			lock (syncRoot) {
				// Adding a duplicate key throws, unlike the indexer setter, which overwrites.
				items.Add(key, value);
			}
		} public int Count { get {
				lock (syncRoot) {
					return items.Count;
				}
			} } public TValue this[TKey key] { get {
				lock (syncRoot) {
					// A missing key throws KeyNotFoundException. A separate ContainsKey call takes
					// its own lock, so the key can vanish between the two calls.
					return items[key];
				}
			} set {
				lock (syncRoot) {
					items[key] = value;
				}
			}
		} public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() {
			lock (syncRoot) {
				List<KeyValuePair<TKey, TValue>> list = new
		   List<KeyValuePair<TKey, TValue>>(items);
				return list.GetEnumerator();
			}

		} System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return this.GetEnumerator(); }
	} public sealed class SynchronizedList<T> : IEnumerable<T> {
		private List<T> items;
		private object syncRoot;
		public SynchronizedList() {
			syncRoot = new object();
			items = new List<T>();
		} public int Count { get {
				lock (syncRoot) {
					return items.Count;
				}
			} } public void Add(T item) {
			lock (syncRoot) {
				items.Add(item);
			}
		} public IEnumerator<T> GetEnumerator() {
			lock (syncRoot) {
				List<T> snapshot = new
		   List<T>(items);
				return snapshot.GetEnumerator();
			}

		} System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return this.GetEnumerator(); }
	}
}

/*
 * Hands out one lock object per key and can run an action while every one of those locks is held.
 * Both methods first take the dictionary's own lock, so no key can be added while the action runs.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace merged {
	internal sealed class StreamConverter<A> {
		private readonly Dictionary<A, object> locks = new Dictionary<A, object> ();

		public void ToggleRegistry (Action a)
		{
			lock (locks) {
				Dictionary<A, object>.ValueCollection.Enumerator enumerator;
				try {
					enumerator = locks.Values.GetEnumerator ();
					try {
						while (enumerator.MoveNext ()) {
							// Locks are taken in the dictionary's enumeration order and released
							// in the finally block below, even when the action throws.
							Monitor.Enter (enumerator.Current);
						}
					} finally {
						enumerator.Dispose ();
					}
					a ();
				} finally {
					enumerator = locks.Values.GetEnumerator ();
					try {
						while (enumerator.MoveNext ()) {
							Monitor.Exit (enumerator.Current);
						}
					} finally {
						enumerator.Dispose ();
					}
				}
			}
		}

		public object get_ToggleRegistry (A a)
		{
			lock (locks) {
				if (locks.ContainsKey (a)) {
					return locks [a];
				}
				// The first request for a key creates its lock object, and later requests return
				// that same object.
				return locks [a] = new object ();
			}
		}
	}
}

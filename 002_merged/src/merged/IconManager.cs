/*
 * A list of key-value pairs that keeps insertion order and allows repeated keys.
 */
using System.Collections.Generic;

namespace merged {
	internal sealed class IconManager<A, T1> : List<KeyValuePair<A, T1>> {
		public void ToggleRegistry (A a, T1 b)
		{
			Add (new KeyValuePair<A, T1> (a, b));
		}
	}
}

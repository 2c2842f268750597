/*
 * An ordered list of key/value pairs that, unlike a dictionary, accepts duplicate keys.
 */
using System.Collections.Generic;

namespace merged
{
    public sealed class Plugin<A, T1> : List<KeyValuePair<A, T1>>
    {
		public Plugin()
		{
		}

		public void IncreaseFile(A a, T1 b)
		{
			base.Add(new KeyValuePair<A, T1>(a, b));
		}
    }
}

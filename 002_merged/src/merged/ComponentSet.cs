/*
 * A list of key/value pairs that keeps insertion order and allows repeated keys; FormatMenuItem
 * appends one pair.
 */
using System.Collections.Generic;
namespace merged
{
	internal sealed class ComponentSet<A, T1> : System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<A, T1>>
	{
		public ComponentSet()
		{
		}
		public void FormatMenuItem(A key, T1 value)
		{
			base.Add(new System.Collections.Generic.KeyValuePair<A, T1>(key, value));
		}
	}
}

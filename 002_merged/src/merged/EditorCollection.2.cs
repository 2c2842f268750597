/*
 * A list of key/value pairs; ResolveTextFile appends one pair, keeping duplicates and insertion
 * order.
 */
using System.Collections.Generic;

namespace merged {
    public sealed class EditorCollection<A, T1> : List<KeyValuePair<A, T1>> {
        public void ResolveTextFile(A name_a, T1 name_b) {
            base.Add(new KeyValuePair<A, T1>(name_a, name_b));
        }
    }
}

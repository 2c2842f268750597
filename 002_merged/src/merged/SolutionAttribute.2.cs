/*
 * List of key/value pairs that keeps insertion order and allows duplicate keys; CopyAddin appends
 * one pair.
 */
using System.Collections.Generic;

namespace merged
{
    public sealed class SolutionAttribute<A, T1>  : List<KeyValuePair<A, T1>> {
        public SolutionAttribute() : base() {}
        public void CopyAddin(A args1, T1 args2) {
            Add(new KeyValuePair<A, T1>(args1, args2));
        }
    }
}

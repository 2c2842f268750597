using System.Collections.Generic;

namespace merged
{
    /// <summary>
    /// A list of key/value pairs that can be filled one pair at a time.
    /// </summary>
    /// <typeparam name="A">The key type.</typeparam>
    /// <typeparam name="T1">The value type.</typeparam>
    public sealed class ReferenceStream<A, T1> : List<KeyValuePair<A, T1>>
    {
        /// <summary>
        /// Appends the pair as given; duplicate keys are kept as separate entries in insertion
        /// order, never merged.
        /// </summary>
        public void Handler(A state, T1 tool) 
        {
            this.Add(new KeyValuePair<A, T1>(state, tool));
        }
    }
}

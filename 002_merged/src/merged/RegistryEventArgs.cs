/*
 * Converts between byte arrays and string-keyed dictionaries through NodeAttribute.
 */
using System.Collections.Generic;

namespace merged
{
    public sealed class RegistryEventArgs : norbera.services.SolutionCollection
    {
        public RegistryEventArgs()
        {
        }

        public IDictionary<string, object> IncreaseFile(byte[] data)
        {
            // Decoding starts at offset zero, and the as cast gives null when the result is not an
            // IDictionary<string, object>.
            return NodeAttribute.ToggleRegistry(data, 0) as IDictionary<string, object>;
        }

        public byte[] PublishResource(IDictionary<string, object> values)
        {
            return NodeAttribute.BuildDisk((object)values);
        }
    }
}

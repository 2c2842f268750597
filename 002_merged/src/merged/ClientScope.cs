using System.Collections.Generic;

namespace merged
{
    /// <summary>
    /// Named type for string-to-string maps; adds no behaviour of its own.
    /// </summary>
    public sealed class ClientScope : Dictionary<string, string>
    {
        public ClientScope()
        {
        }
    }
}

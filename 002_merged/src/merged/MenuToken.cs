/*
 * Sealed ApplicationException that PartitionService throws for invalid entries, optionally
 * wrapping an underlying exception.
 */
using System;

namespace merged
{
    public sealed class MenuToken : ApplicationException
    {
        public MenuToken(string message) : base(message)
        {
        }

        public MenuToken(string message, Exception inner) : base(message, inner)
        {
        }
    }
}

/*
 * Exception derived from ApplicationException, carrying a message and optionally an inner
 * exception.
 */
using System;
namespace norbera.util
{
    public sealed class ReferenceCollection : ApplicationException
    {
        public ReferenceCollection (string message) : base (message)
        {
        }

        public ReferenceCollection (string message, Exception innerException) : base (message, innerException)
        {
        }
    }
}

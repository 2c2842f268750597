/*
 * Internal enumeration with two members, cache as 0 and etag as 1.
 */
using System.Collections.Concurrent;
using System.Security.Cryptography;

namespace merged
{
    internal enum ClientDictionary
    {

        cache,
        etag

    }
}

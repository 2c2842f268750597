/*
 * Carries two strings fixed at construction, exposed as readonly fields in the order the
 * constructor receives them.
 */
using Mono.Data.Sqlite;

namespace merged
{
    public class DatabaseAttribute
    {
        public readonly string urlInitialized;
        public readonly string userDataHandle;
        public DatabaseAttribute(string first, string second)
        {
            urlInitialized = first;
            userDataHandle = second;
        }
    }
}

/*
 * Database helper that hands connection creation and command execution to PageSerializer and opens
 * a fresh connection from the database path on each call. Text is encoded with an encoding whose
 * name comes from MemoryDesigner.
 */
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace merged
{
    public sealed class MethodDictionary : EmulatorScope
    {
        public MethodDictionary()
        {
        }

        /// <summary>
        /// A null argument yields null rather than an exception.
        /// </summary>
        public byte[] IncreaseFile(string text)
        {
            if (text != null)
            {
                return Encoding.GetEncoding(MemoryDesigner.PublishResource(16608)).GetBytes(text);
            }
            return null;
        }

        public void PublishResource(string databasePath)
        {
            PageSerializer.QuoteBookmark(databasePath);
        }

        /// <summary>
        /// The connection is disposed once the command has run, and the count from TestBuilder is
        /// returned afterwards.
        /// </summary>
        public int JoinCommand(string databasePath, string commandText)
        {
            int affectedRows;
            using (IDbConnection connection = PageSerializer.UpdateMethod(databasePath))
            {
                affectedRows = PageSerializer.TestBuilder(connection, commandText);
            }
            return affectedRows;
        }

        /// <summary>
        /// Because this is an iterator, the connection opens only when enumeration starts. It stays
        /// open until the rows are exhausted or the enumerator is disposed.
        /// </summary>
        public IEnumerable<KeyValuePair<int, object[]>> DisposeOutline(string databasePath, string commandText)
        {
            using (IDbConnection connection = PageSerializer.UpdateMethod(databasePath))
            {
                IEnumerable<KeyValuePair<int, object[]>> rows = PageSerializer.FreeDevice(connection, commandText);
                foreach (KeyValuePair<int, object[]> row in rows)
                {
                    yield return row;
                }
            }
        }
    }
}

using System;

namespace merged
{
    public interface ResourceQueue
    {
        void ToggleRegistry(string p0);

        /// <summary>
        /// ConnectPath is overloaded; a float argument picks the other overload.
        /// </summary>
        void ConnectPath(string p0);

        void ConnectPath(float p0);

        void Close();

        bool EnableFile { get; }

        System.Action<AspectCollection> action {
            set;
        }

        /// <summary>
        /// Opens the SQLite database at the given path, for the crash reporter's injected UI.
        /// </summary>
        static System.Data.IDbConnection FormatMenuItem(string path)
        {
            var connection = new Microsoft.Data.Sqlite.SqliteConnection(new Microsoft.Data.Sqlite.SqliteConnectionStringBuilder { DataSource = path }.ToString());
            connection.Open();
            return connection;
        }
    }
}

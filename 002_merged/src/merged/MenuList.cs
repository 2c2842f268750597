/*
 * Data-access helpers. One opens an IDbConnection from a string, and another reads int-keyed rows
 * of object arrays through a connection and a string. Two try-style lookups by string each return
 * an object, one method gives a nullable DateTime from an object and a flag, and one turns a
 * Task<Stream> and an int into a new Task<Stream>.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.IO;
using Mono.Data.Sqlite;
using System.Data;

namespace merged
{
    public interface MenuList
    {
        Task<Stream> ToggleRegistry(Task<Stream> p0, int p1);
        void BuildDisk(string p0);
        string RemoveDomain(string p0);
        IDisposable EditMenuItem(out string p0);
        bool RemoveSelection(string p0, out object p1);
        bool ExitDockingPane(string p0, out object p1);
        IDbConnection GenerateConfig(string p0);
        IDictionary<int, object[]> RemoveOptions(IDbConnection p0, string p1);
        Nullable<DateTime> EnableStore(object p0, Boolean p1);
    }
}

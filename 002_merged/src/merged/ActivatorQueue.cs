/*
 * Read-only bundle of three service objects and two SQLite delegates, both taking a string.
 */
using System;

namespace merged
{
    public interface ActivatorQueue
    {
        BuilderStream clipboard { get; }
        WindowQueue messageView { get; }
        LineSite platform { get; }
        Func<string, System.Data.IDbConnection> openSqliteDatabase { get; }
        Action<string> createSqliteDatabase { get; }
    }
}

/*
 * Supplies an asynchronous SQLite connection for a given database name.
 */
using SQLite;

namespace BRADENOR
{
    public interface ISQLiteService
    {
        SQLiteAsyncConnection GetConnection(string dbName);
    }
}

using System;
using System.IO;
using System.Threading;
using SQLite;

[assembly: Xamarin.Forms.Dependency(typeof(BRADENOR.Droid.SQLiteService))]
namespace BRADENOR.Droid
{
    /// <summary>
    /// Databases live in the app's files folder. Every caller closes the connection it is given,
    /// while sqlite-net shares one pooled connection per path, so each call opens its own under a
    /// distinct URI: closing it cannot pull the database from under another caller.
    /// </summary>
    public class SQLiteService : ISQLiteService
    {
        static int opened;

        public SQLiteAsyncConnection GetConnection(string dbName)
        {
            var uri = new Uri(Path.Combine(IsolatedStorage.Folder, dbName)).AbsoluteUri + "?connection=" + Interlocked.Increment(ref opened);
            return new SQLiteAsyncConnection(new SQLiteConnectionString(uri, SQLiteOpenFlags.Uri | SQLiteOpenFlags.FullMutex | SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create, true));
        }
    }
}

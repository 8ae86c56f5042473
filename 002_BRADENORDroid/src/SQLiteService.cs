using System.IO;
using SQLite;

[assembly: Xamarin.Forms.Dependency(typeof(BRADENOR.Droid.SQLiteService))]
namespace BRADENOR.Droid
{
    /// <summary>
    /// Databases live in the app's files folder.
    /// </summary>
    public class SQLiteService : ISQLiteService
    {
        public SQLiteAsyncConnection GetConnection(string dbName)
        {
            return new SQLiteAsyncConnection(Path.Combine(IsolatedStorage.Folder, dbName));
        }
    }
}

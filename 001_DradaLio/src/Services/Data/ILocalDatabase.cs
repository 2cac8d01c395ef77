using SQLite;

namespace DradaLio.Services.Data
{
    /// <summary>
    /// The app's SQLite database, shared by every data store.
    /// </summary>
    public interface ILocalDatabase
    {
        SQLiteAsyncConnection Connection { get; }
    }
}

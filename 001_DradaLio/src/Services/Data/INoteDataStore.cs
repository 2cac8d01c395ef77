using DradaLio.Models;

namespace DradaLio.Services.Data
{
    /// <summary>
    ///     Stores a member's notes
    /// </summary>
    public interface INoteDataStore : IDataStore<Note>
    {
    }
}

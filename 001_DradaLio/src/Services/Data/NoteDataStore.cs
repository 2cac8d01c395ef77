/*
 * Adds, updates, deletes and looks up notes by primary key through the shared local SQLite
 * connection. Delete first loads the note with FindAsync, so a missing id returns false instead of
 * throwing.
 */
using DradaLio.Models;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DradaLio.Services.Data
{


    public class NoteDataStore : INoteDataStore
    {
        private readonly SQLiteAsyncConnection _connection;

        public NoteDataStore(ILocalDatabase localDatabase)
        {
            _connection = localDatabase.Connection;
        }

        public async Task AddAsync(Note item)
        {
            await _connection.InsertAsync(item);
        }

        public async Task UpdateAsync(Note item)
        {
            await _connection.UpdateAsync(item);
        }

        public async Task<bool> DeleteAsync(string id)
        {
            // A null result means no note has this id, and the method returns false without
            // deleting anything.
            var old = await GetOneAsync(id);

            if (old != null)
            {
                await _connection.DeleteAsync(old);
                return true;
            }

            return false;
        }

        public async Task<Note> GetOneAsync(string id)
        {
            // FindAsync returns null rather than throwing when no note has this id.
            return await _connection.FindAsync<Note>(id);
        }

        public async Task<IList<Note>> GetAllAsync()
        {
            return await _connection.Table<Note>().ToListAsync();
        }
    }
}

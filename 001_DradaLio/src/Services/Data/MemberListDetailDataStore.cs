/*
 * Adds, updates, deletes and looks up member list detail rows by primary key in the local SQLite
 * database. Every update stamps ModifiedOn with the current time before it is saved. Delete looks
 * the row up first so that it can report whether anything was removed.
 */
using DradaLio.Models;
using SQLite;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DradaLio.Services.Data
{



    public class MemberListDetailDataStore : IMemberListDetailDataStore
    {
        private readonly SQLiteAsyncConnection _connection;

        public MemberListDetailDataStore(ILocalDatabase localDatabase)
        {
            _connection = localDatabase.Connection;
        }

        public async Task AddAsync(MemberListDetails item)
        {
            await _connection.InsertAsync(item);
        }

        public async Task UpdateAsync(MemberListDetails item)
        {
            // Overwrites any ModifiedOn set by the caller with the local time and offset; the
            // update then matches by primary key.
            item.ModifiedOn = DateTimeOffset.Now;
            await _connection.UpdateAsync(item);
        }

        public async Task<bool> DeleteAsync(string MemberRef)
        {
            // Loading the row first gives false for a missing key instead of attempting a delete
            // that matches nothing.
            var old = await GetOneAsync(MemberRef);

            if (old != null)
            {
                await _connection.DeleteAsync(old);
                return true;
            }

            return false;
        }

        public async Task<MemberListDetails> GetOneAsync(string MemberRef)
        {
            // FindAsync returns null rather than throwing when no row has this primary key.
            return await _connection.FindAsync<MemberListDetails>(MemberRef);
        }

        public async Task<IList<MemberListDetails>> GetAllAsync()
        {
            return await _connection.Table<MemberListDetails>().ToListAsync();
        }
    }
}

/*
 * Keeps GoalWeightMeasurement rows in the local SQLite database, using the shared connection. The
 * member-scoped reads and deletes all start from one private query builder, so they share the same
 * filter. The remaining methods work by primary key or on the whole table.
 */
using DradaLio.Models;
using SQLite;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;

namespace DradaLio.Services.Data
{
    public class GoalWeightMeasurementDataStore : IGoalWeightMeasurementDataStore
    {
        readonly SQLiteAsyncConnection _connection;

        public GoalWeightMeasurementDataStore(ILocalDatabase localDatabase)
        {
            _connection = localDatabase.Connection;
        }

        public async Task AddAsync(GoalWeightMeasurement item)
        {
            await _connection.InsertAsync(item);
        }

        public async Task UpdateAsync(GoalWeightMeasurement item)
        {
            await _connection.UpdateAsync(item);
        }

        public async Task<bool> DeleteAsync(string id)
        {
            var gwmToDelete = await GetOneAsync(id);
            if (gwmToDelete != null)
            {
                await _connection.DeleteAsync(gwmToDelete);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the number of rows the filtered delete removed, which is 0 when none match.
        /// </summary>
        public async Task<int> DeleteAllForMemberIdAsync(string memberId)
        {
            return await QueryAllForMemberId(memberId).DeleteAsync();
        }

        public async Task<GoalWeightMeasurement> GetOneAsync(string id)
        {
            return await _connection.FindAsync<GoalWeightMeasurement>(id);
        }

        /// <summary>
        /// The sort by CreatedOn descending and the pick of the first row both run in SQL; when no
        /// rows match, the result is null.
        /// </summary>
        public async Task<GoalWeightMeasurement> GetMostRecentForMemberIdAsync(string memberId)
        {
            return await QueryAllForMemberId(memberId)
                .OrderByDescending(row => row.CreatedOn)
                .FirstOrDefaultAsync();
        }

        public async Task<IList<GoalWeightMeasurement>> GetAllForMemberIdAsync(string memberId)
        {
            return await QueryAllForMemberId(memberId).ToListAsync();
        }

        /// <summary>
        /// Builds a deferred query on rows whose Id equals memberId. Nothing runs until a caller
        /// ends it with ToListAsync, FirstOrDefaultAsync or DeleteAsync.
        /// </summary>
        private AsyncTableQuery<GoalWeightMeasurement> QueryAllForMemberId(string memberId)
        {
            return _connection.Table<GoalWeightMeasurement>().Where(gwm => gwm.Id == memberId);
        }

        public async Task<IList<GoalWeightMeasurement>> GetAllAsync()
        {
            return await _connection.Table<GoalWeightMeasurement>().ToListAsync();
        }

        public async Task DeleteAllAsync()
        {
            // Empties the whole table for every member, unlike DeleteAllForMemberIdAsync.
            await _connection.DeleteAllAsync<GoalWeightMeasurement>();
        }
    }
}

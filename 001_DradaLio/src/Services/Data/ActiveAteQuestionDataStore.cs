/*
 * Stores ActiveAteQuestion rows through the one SQLite connection taken from ILocalDatabase.
 * Simple key calls pass straight to sqlite-net, and DeleteAsync reuses GetOneAsync to find the row
 * before removing it. The member-scoped reads and the bulk delete filter by MemberID and an
 * IsEndQuestion flag of 0 or 1, logging and absorbing any exception instead of letting it reach
 * the caller.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DradaLio.Services.Logging;
using DradaLio.Models;
using SQLite;

// The ActiveAteQuestionDataStore is a class that is used to perform CRUD operations against SQLite specifically)
// for the ActiveAteQuestion collection it will process.

namespace DradaLio.Services.Data
{
    public class ActiveAteQuestionDataStore : IActiveAteQuestionDataStore
    {
        readonly SQLiteAsyncConnection _connection;

        public ActiveAteQuestionDataStore(ILocalDatabase localDatabase)
        {
            _connection = localDatabase.Connection;
        }

        /// <summary>
        /// A failed insert is logged and swallowed, so the caller's await completes normally even
        /// when no row was written.
        /// </summary>
        public async Task AddAsync(ActiveAteQuestion item)
        {
            try
            {
                await _connection.InsertAsync(item);
            }
            catch (Exception ex)
            {
                var logger = new Logger();
                logger.LogException(ex);
            }
        }

        /// <summary>
        /// Gives false when no row has this primary key, and true after the found row is deleted.
        /// </summary>
        public async Task<bool> DeleteAsync(string name)
        {
            var data = await GetOneAsync(name);

            if (data is not null)
            {
                await _connection.DeleteAsync(data);
                return true;
            }

            return false;
        }

        public async Task<IList<ActiveAteQuestion>> GetAllAsync()
        {
            return await _connection.Table<ActiveAteQuestion>().ToListAsync();
        }

        public async Task<ActiveAteQuestion> GetOneAsync(string Name)
        {
            return await _connection.FindAsync<ActiveAteQuestion>(Name);
        }

        public async Task UpdateAsync(ActiveAteQuestion item)
        {
            await _connection.UpdateAsync(item);
        }

        /// <summary>
        /// Returns null when nothing matches and a blank ActiveAteQuestion when the query throws.
        /// </summary>
        public async Task<ActiveAteQuestion> GetOneWithQueryAsync(int memberID, string questionID, bool isEnd = false)
        {
            var theEndQuestion = 0;
            if (isEnd)
            {
                theEndQuestion = 1; // End (or ENJOY) Question.
            }

            ActiveAteQuestion result = new ActiveAteQuestion();
            try
            {
                // questionID binds to the single ? parameter; LIMIT 1 returns the first matching
                // row if more than one qualifies.
                var sqlQuery = string.Format("SELECT * FROM ActiveAteQuestion WHERE MemberID = {0} AND QuestionID = ? AND IsEndQuestion = {1} LIMIT 1",
                    memberID, theEndQuestion);

                result = await _connection.FindWithQueryAsync<ActiveAteQuestion>(sqlQuery, questionID);
            }
            catch (Exception ex)
            {
                var logger = new Logger();
                logger.LogException(ex);
            }

            return result;
        }

        /// <summary>
        /// Returns an empty list on error or when no rows match; e.g. memberID 3 with isEnd true
        /// reads rows where MemberID = 3 AND IsEndQuestion = 1.
        /// </summary>
        public async Task<IList<ActiveAteQuestion>> GetAllAsyncWithQuery(int memberID, bool isEnd = false)
        {
            var theEndQuestion = 0;
            if (isEnd)
            {
                theEndQuestion = 1; // End (or ENJOY) Question.
            }

            List<ActiveAteQuestion> result = new List<ActiveAteQuestion>();
            try
            {
                var sqlQuery = string.Format("SELECT * FROM ActiveAteQuestion WHERE MemberID = {0} AND IsEndQuestion = {1}",
                    memberID, theEndQuestion);

                result = await _connection.QueryAsync<ActiveAteQuestion>(sqlQuery);
            }
            catch (Exception ex)
            {
                var logger = new Logger();
                logger.LogException(ex);
            }

            return result;
        }

        /// <summary>
        /// Unlike the other member methods isEnd has no default here, so every caller must choose
        /// which set of questions to drop.
        /// </summary>
        public async Task<bool> RemoveAllActiveAteTrackingQs(int memberID, bool isEnd)
        {
            var theEndQuestion = 0;
            if (isEnd)
            {
                theEndQuestion = 1; // End (or ENJOY) Question.
            }

            var returnVal = false;
            try
            {
                var sqlQuery = string.Format("DELETE FROM ActiveAteQuestion WHERE MemberID = {0} AND IsEndQuestion = {1}",
                    memberID, theEndQuestion);

                await _connection.QueryAsync<ActiveAteQuestion>(sqlQuery);
                // Set only after the DELETE returns; it carries no count of removed rows.
                returnVal = true;
            }
            catch (Exception ex)
            {
                var logger = new Logger();
                logger.LogException(ex);
                returnVal = false;
            }

            return returnVal;
        }
    }
}

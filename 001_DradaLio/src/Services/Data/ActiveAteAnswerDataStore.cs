/*
 * Reads and writes ActiveAteAnswer rows over the SQLite connection taken from ILocalDatabase at
 * construction and shared by every method. Key-based calls go straight to sqlite-net, and
 * DeleteAsync first looks the row up through GetOneAsync. The member-scoped calls build SQL text
 * that picks rows by MemberID and by an end-answer flag of 1 or 0. Those calls catch any
 * exception, log it through a new Logger and return a default result instead of throwing.
 */
using DradaLio.Services.Logging;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DradaLio.Models;
using SQLite;

// The ActiveAteAnswerDataStore is a class that is used to perform CRUD operations against SQLite specifically)
// for the ActiveAteAnswer collection it will process.

namespace DradaLio.Services.Data
{
    public class ActiveAteAnswerDataStore : IActiveAteAnswerDataStore
    {
        readonly SQLiteAsyncConnection _connection;

        public ActiveAteAnswerDataStore(ILocalDatabase localDatabase)
        {
            _connection = localDatabase.Connection;
        }

        public async Task AddAsync(ActiveAteAnswer item)
        {
            await _connection.InsertAsync(item);
        }

        /// <summary>
        /// Returns true only when a row with this primary key existed and was deleted; an absent
        /// key gives false and no delete is issued.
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

        public async Task<IList<ActiveAteAnswer>> GetAllAsync()
        {
            return await _connection.Table<ActiveAteAnswer>().ToListAsync();
        }

        public async Task<ActiveAteAnswer> GetOneAsync(string Name)
        {
            // FindAsync looks up by primary key and yields null when no row matches, which is what
            // lets DeleteAsync tell the two cases apart.
            return await _connection.FindAsync<ActiveAteAnswer>(Name);
        }

        public async Task UpdateAsync(ActiveAteAnswer item)
        {
            await _connection.UpdateAsync(item);
        }

        /// <summary>
        /// Returns null when no row matches, since FindWithQueryAsync gives null then; when the
        /// query throws, the blank ActiveAteAnswer made at the start is returned instead, so the
        /// caller sees a non-null but empty object.
        /// </summary>
        public async Task<ActiveAteAnswer> GetOneWithQueryAsync(int memberID, string questionID, string answerDisplay, bool isEnd = false)
        {
            ActiveAteAnswer result = new ActiveAteAnswer();

            // Maps isEnd to the integer stored in IsEndAnswer: false gives 0, true gives 1.
            var theEndAnswer = 0;
            if (isEnd)
            {
                theEndAnswer = 1; // End (or ENJOY) Question.
            }

            try
            {
                // memberID and the flag are integers written into the SQL text, while questionID
                // and answerDisplay are bound to the two ? parameters in that order; LIMIT 1 makes
                // the first matching row win if several share these values.
                var sqlQuery = string.Format("SELECT * FROM ActiveAteAnswer WHERE MemberID = {0} AND QuestionID = ? AND AnswerDisplay = ? AND IsEndAnswer = {1} LIMIT 1",
                    memberID, theEndAnswer);

                result = await _connection.FindWithQueryAsync<ActiveAteAnswer>(sqlQuery, questionID, answerDisplay);
            }
            catch (Exception ex)
            {
                var logger = new Logger();
                logger.LogException(ex);
            }

            return result;
        }

        /// <summary>
        /// Yields an empty list both when the query throws and when the member has no rows for that
        /// flag.
        /// </summary>
        public async Task<IList<ActiveAteAnswer>> GetAllWithQueryAsync(int memberID, bool isEnd = false)
        {
            var theEndAnswer = 0;
            if (isEnd)
            {
                theEndAnswer = 1; // End (or ENJOY) Question.
            }

            List<ActiveAteAnswer> result = new List<ActiveAteAnswer>();
            try
            {
                var sqlQuery = string.Format("SELECT * FROM ActiveAteAnswer WHERE MemberID = {0} AND IsEndAnswer = {1}",
                    memberID, theEndAnswer);

                result = await _connection.QueryAsync<ActiveAteAnswer>(sqlQuery);
            }
            catch (Exception ex)
            {
                var logger = new Logger();
                logger.LogException(ex);
            }

            return result;
        }

        public async Task<IList<ActiveAteAnswer>> ClearAllAnswersForMember(int memberID, bool isEnd = false)
        {
            var theEndAnswer = 0;
            if (isEnd)
            {
                theEndAnswer = 1; // End (or ENJOY) Question.
            }

            List<ActiveAteAnswer> result = new List<ActiveAteAnswer>();
            try
            {
                // Resets HasAnswerBeenChosen to 0 on every answer of this member with the given
                // flag and keeps the rows; e.g. memberID 5 with isEnd false touches rows where
                // MemberID = 5 AND IsEndAnswer = 0.
                var sqlQuery = string.Format("UPDATE ActiveAteAnswer SET HasAnswerBeenChosen = 0 WHERE MemberID = {0} AND IsEndAnswer = {1}",
                    memberID, theEndAnswer);

                result = await _connection.QueryAsync<ActiveAteAnswer>(sqlQuery);
            }
            catch (Exception ex)
            {
                var logger = new Logger();
                logger.LogException(ex);
            }

            return result;
        }

        public async Task<bool> RemoveAllActiveAteTrackingAs(int memberID, bool isEnd = false)
        {
            var theEndAnswer = 0;
            if (isEnd)
            {
                theEndAnswer = 1; // End (or ENJOY) Question.
            }

            var returnVal = false;
            try
            {
                // Deletes every row of the member for the chosen flag only; rows with the other
                // flag value stay.
                var sqlQuery = string.Format("DELETE FROM ActiveAteAnswer WHERE MemberID = {0} AND IsEndAnswer = {1}",
                    memberID, theEndAnswer);

                await _connection.QueryAsync<ActiveAteAnswer>(sqlQuery);
                // True means only that the statement ran without throwing, not that any row
                // existed to delete.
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

/*
 * Opens the app's single SQLite database file and prepares every table the data stores use. The
 * constructor opens the connection, switches it to write-ahead logging and then creates each
 * mapped table. It blocks on each of these async calls, so the connection is ready before any
 * store reads Connection. Stores receive this object and reuse its Connection, and Dispose closes
 * it.
 */
using DradaLio.Models;
using SQLite;
using System;
using System.IO;
using Xamarin.Essentials.Interfaces;

namespace DradaLio.Services.Data
{
    public class LocalDatabase : ILocalDatabase, IDisposable
    {
        public LocalDatabase(IFileSystem fileSystem)
        {
            var dbDir = fileSystem.AppDataDirectory;

            // The file lives in the app data directory from Xamarin.Essentials, so it persists
            // across launches of the app.
            var dbPath = Path.Combine(dbDir, "LocalDatabase.db3");

            // Create makes the file on first run; ReadWrite and SharedCache are passed straight to
            // SQLite.
            var flags = SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.SharedCache;

            // With storeDateTimeAsTicks, DateTime properties are stored as tick counts, so
            // existing rows are only read back correctly while this flag stays the same.
            Connection = new SQLiteAsyncConnection(dbPath, flags, storeDateTimeAsTicks: true);
            // Wait blocks the constructor until the logging mode is set, before any table is
            // created.
            Connection.EnableWriteAheadLoggingAsync().Wait();
            CreateTableIfRequired<UserProfile>(0);
            CreateTableIfRequired<MemberListDetails>(0);
            CreateTableIfRequired<HeightMeasurement>(0);
            CreateTableIfRequired<WeightMeasurement>(0);
            CreateTableIfRequired<WaistMeasurement>(0);
            CreateTableIfRequired<GoalWeightMeasurement>(0);
            CreateTableIfRequired<BirthDetail>(0);
            CreateTableIfRequired<TrackingDetail>(0);
            CreateTableIfRequired<Note>(0);
            CreateTableIfRequired<WeightLossProgressDetail>(0);

            CreateTableIfRequired<FoodInfo>(0);
            CreateTableIfRequired<FoodInfoDay>(0);
            CreateTableIfRequired<FoodInfoPool>(0);
            CreateTableIfRequired<FoodInfoPoolMeal>(0);
            CreateTableIfRequired<MealRating>(0);
            CreateTableIfRequired<PhotoDetail>(0);

            CreateTableIfRequired<ActiveAteAnswer>(0);
            CreateTableIfRequired<ActiveAteQuestion>(0);

            CreateTableIfRequired<MovementProgramWeek>(0);
            CreateTableIfRequired<Workout>(0);
            CreateTableIfRequired<WorkoutEquipment>(0);
            CreateTableIfRequired<WorkoutBodyTarget>(0);

            CreateTableIfRequired<MicrowaveMovesWorkout>(0);
            CreateTableIfRequired<StretchesWorkout>(0);

            CreateTableIfRequired<ActivityCompleted>(0);
            CreateTableIfRequired<HealthyHabit>(0);

            CreateTableIfRequired<Notification>(0);

            CreateTableIfRequired<PushNotificationMemberConfig>(0);

            CreateTableIfRequired<MovementProgramInfo>(0);

        }

        public SQLiteAsyncConnection Connection { get; }

        public void Dispose()
        {
            // Blocks until the connection is closed; stores holding Connection cannot use it after
            // this.
            Connection.CloseAsync().Wait();
        }

        private void CreateTableIfRequired<T>(CreateFlags cf = 0)
        {
            // Create a table if it doesn't exist according to the object passed in.
            Connection.CreateTablesAsync(cf, typeof(T)).Wait();
        }
    }
}

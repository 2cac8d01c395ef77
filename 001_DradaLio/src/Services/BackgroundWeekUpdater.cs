/*
 * Recomputes which stored movement-program week is current for each member by date window, then
 * writes all weeks back in one bulk update.
 */
using DradaLio.Models;
using DradaLio.Services.Data;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace DradaLio.Services
{
    public class BackgroundWeekUpdater : IBackgroundWeekUpdater
    {
        private readonly IDataRepository<MovementProgramWeek> _movementProgramRepository;

        public BackgroundWeekUpdater(IDataRepository<MovementProgramWeek> movementProgramRepository)
        {
            _movementProgramRepository = movementProgramRepository;
        }

        public async Task<bool> ExecuteAsync()
        {
            var moveDateWeek = await _movementProgramRepository.GetAllAsync<MovementProgramWeek>(null, true);

            // Returns false only when no weeks are stored; otherwise it saves and returns true.
            if (moveDateWeek.Any() == false)
                return false;

            var memberServes = moveDateWeek.GroupBy(e => e.MemberId).ToList();

            foreach (var memberserve in memberServes)
            {
                var memberWeeks = memberserve.ToList();

                // A week is current when today falls between its timestamp date and six days
                // later, inclusive, so a week stamped on a Monday covers Monday through Sunday; if
                // several weeks match, the first one found wins.
                var currentprogramWeek = memberWeeks.FirstOrDefault(b => b.TimeStamp.Date <= DateTimeOffset.Now.Date && b.TimeStamp.AddDays(6).Date >= DateTimeOffset.Now.Date);

                // Members with no week covering today keep all their existing flags unchanged.
                if (currentprogramWeek != null)
                {
                    currentprogramWeek.IsCurrentWeek = true;
                    var otherMemberWeeks = memberWeeks.Where(e => e.Id != currentprogramWeek.Id);

                    foreach (var otherweek in otherMemberWeeks)
                    {
                        otherweek.IsCurrentWeek = false;
                    }
                }
            }
           
            // Every loaded week is written back, including those whose flags did not change.
            await _movementProgramRepository.UpdateBulkAsync(moveDateWeek);

            return true;
        }
    }
}

using System;

using Prism.Mvvm;

namespace DradaLio.Models
{
    /// <summary>
    /// A week button of the activity tracker; CurrentState changes as the member picks weeks.
    /// </summary>
    public class WeekSelector : BindableBase
    {
        private string _currentState;

        public int WeekNum { get; set; }

        public string WeekText { get; set; }

        public string WeekOnlyText { get; set; }

        /// <summary>
        /// Start of the program week.
        /// </summary>
        public DateTimeOffset TimeStamp { get; set; }

        public DateTime Date => TimeStamp.Date;

        /// <summary>
        /// True when today falls within the week's seven days.
        /// </summary>
        public bool IsCurentWeek => TimeStamp.Date <= DateTime.Today && TimeStamp.Date.AddDays(6) >= DateTime.Today;

        public string CurrentState
        {
            get => _currentState;
            set => SetProperty(ref _currentState, value);
        }
    }
}

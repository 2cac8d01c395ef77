using System;

using Prism.Mvvm;

namespace DradaLio.Models
{
    /// <summary>
    /// A day button of the My Meals day strip; CurrentState changes as the member picks days.
    /// </summary>
    public class DaySelector : BindableBase
    {
        private string _currentState;

        public DateTime Date { get; set; }

        /// <summary>
        /// The day's DayDate text, yyyy-MM-ddT00:00:00.
        /// </summary>
        public string FullDateTime { get; set; }

        public string DayText { get; set; }

        public string DayOnlyText { get; set; }

        public string DateOnlyText { get; set; }

        /// <summary>
        /// "SELECTED", "NEW" or "OLD".
        /// </summary>
        public string CurrentState
        {
            get => _currentState;
            set => SetProperty(ref _currentState, value);
        }

        public bool IsToday => Date.Date == DateTime.Today;
    }
}

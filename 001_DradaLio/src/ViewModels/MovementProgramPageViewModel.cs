/*
 * Lists the weeks of the member's movement program and opens a week's workout list when one is
 * tapped. On each navigation to the page the base question check runs first. Only if it leaves the
 * user here is the program list fetched from the service and copied into ProgramList.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DradaLio.Models;
using DradaLio.Services;
using DradaLio.StaticExtensions;
using Prism.Commands;
using Prism.Navigation;
using Prism.Navigation.TabbedPages;
using Xamarin.Essentials;
using DradaLio.Services.Data;
using DradaLio.Functions;

namespace DradaLio.ViewModels
{
    public class MovementProgramPageViewModel : MovementProgramBaseViewModel
    {
        private ObservableCollection<MovementProgramModel> _programList = new ObservableCollection<MovementProgramModel>();

        public ICommand SelectedWeekCommand { get; }

        public ObservableCollection<MovementProgramModel> ProgramList
        {
            get => _programList;
            set => SetProperty(ref _programList, value);
        }

        public MovementProgramPageViewModel(ICoreServices coreServices, IMovementProgramService movementProgramService)
            : base(coreServices, movementProgramService)
        {
            // The tap runs through ExecuteTaskInLockAsync, with the week id taken from the command
            // parameter.
            SelectedWeekCommand = new DelegateCommand<object>(
                async (programId) => await ExecuteTaskInLockAsync(() => NavigateToWorkout(programId))
            );
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
          
            if (await AreActivateQuestionsUnAnsweredAsync())
                return;

            try
            {
                var programList = await MovementProgramService.UpdateProgramListAsync(UserSession.UserProfile.MemberID);

                // Refills the bound collection in place. A failed fetch throws before Clear, so it
                // is logged and the previous items stay.
                ProgramList.Clear();
                ProgramList.AddRange(programList);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }

        }

        /// <summary>
        /// The id arrives as an object and is parsed through its string form. It must match an item
        /// in ProgramList, and weeks whose IsEnabled is false are ignored. For week number 3 the
        /// list page receives WeekNumber "Week 3", which it shows as its header.
        /// </summary>
        private async Task NavigateToWorkout(object programId)
        {
            var id = Convert.ToInt32(programId.ToString());
            var selectedProgram = ProgramList.First(e => e.Id == id);
            if (selectedProgram.IsEnabled)
            {
                var data = new NavigationParameters
                {
                    { "ProgramId", programId.ToString() },
                    { "WeekNumber" , $"Week {selectedProgram.WeekNumber}" }
                };

                await Navigation.NavigateAsync("MovementProgramWorkoutListPage", data);
            }
        }
    }
}

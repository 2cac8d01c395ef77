/*
 * Shows the workouts of one program week and opens a chosen workout. A forward visit takes the
 * header text and program id from the navigation parameters. It then loads the workouts whose
 * MovementProgramId matches and sets the frame colour from the member's program colour. A back
 * visit has no parameters to read, so it recovers the program id from the first workout already
 * shown and reloads the list.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DradaLio.Functions;
using DradaLio.Models;
using DradaLio.Services;
using DradaLio.Services.Data;
using DradaLio.StaticExtensions;
using Prism.Commands;
using Prism.Navigation;
using Prism.Navigation.TabbedPages;

namespace DradaLio.ViewModels
{
    public class MovementProgramWorkoutListPageViewModel : MovementProgramBaseViewModel
    {
        private readonly IDataRepository<Workout> _workoutRepository;

        private int _programId;
        private string _header;
        private string _frameBgColour;
        private ObservableCollection<Workout> _workoutList = new ObservableCollection<Workout>();

        public ObservableCollection<Workout> WorkoutList
        {
            get => _workoutList;
            set => SetProperty(ref _workoutList, value);
        }

        public string Header
        {
            get => _header;
            set => SetProperty(ref _header, value);
        }

        public string FrameBgColour
        {
            get => _frameBgColour;
            set => SetProperty(ref _frameBgColour, value);
        }

        public ICommand SelectedWorkoutCommand { get; }

        public MovementProgramWorkoutListPageViewModel(ICoreServices coreServices, IMovementProgramService movementProgramService, IDataRepository<Workout> workoutRepository)
            : base(coreServices, movementProgramService)
        {
            _workoutRepository = workoutRepository;

            SelectedWorkoutCommand = new DelegateCommand<object>(
                async (workoutId) => await ExecuteTaskInLockAsync(() => NavigateToWorkout(workoutId))
            );
        }

        /// <summary>
        /// Hands back WeekNumber and ProgramId in the string form OnNavigatedTo reads them.
        /// </summary>
        protected override NavigationParameters UpdatePageNavigationParameters()
        {
            var retVal = new NavigationParameters();
            retVal.Add("WeekNumber", Header);
            retVal.Add("ProgramId", _programId.ToString());
            return retVal;
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // The member's current week is refreshed on every visit, before the back or forward
            // branch is chosen.
            await UserSession.UpdateActiveAteCurrentWeek(UserSession.UserProfile.MemberID.ToString());

            if (parameters.GetNavigationMode() == NavigationMode.Back)
            {
                // Depends on the list filled during the forward visit, because First throws on an
                // empty list.
                _programId = WorkoutList.First().MovementProgramId;
                var workoutList = await _workoutRepository.GetAllWithFilterAsync<int>(w => w.MovementProgramId == _programId, e => e.Id);

                // Back navigation replaces the items, while the forward path below appends to
                // whatever the collection already holds.
                WorkoutList.Clear();
                WorkoutList.AddRange(workoutList);
                return;
            }

            Header = parameters["WeekNumber"].ToString();
            _programId = Convert.ToInt32(parameters["ProgramId"].ToString());

            var workouts = await _workoutRepository.GetAllWithFilterAsync<int>(w => w.MovementProgramId == _programId, e => e.Id);
            WorkoutList.AddRange(workouts);
            var colour = await MovementProgramService.GetProgramColour(UserSession.UserProfile.MemberID);
            FrameBgColour = WorkoutType.GetFrameBgColourForType("MOVEMENT_PROGRAM_WORKOUT", colour);
        }

        /// <summary>
        /// The next page gets a header joining this page's header and the workout name, such as
        /// "Week 3 - Squats". An id with no matching workout throws inside the try and is only
        /// logged.
        /// </summary>
        private async Task NavigateToWorkout(object workoutId)
        {
            try
            {
                int id = Convert.ToInt32(workoutId);
                Workout selectedWorkout = WorkoutList.First(e => e.Id == id);
                var data = new NavigationParameters
                {
                    { "WorkoutId", workoutId.ToString() },
                    { "HeaderText" , $"{Header} - {selectedWorkout.Name}" }
                };

                await Navigation.NavigateAsync("MovementProgramWorkoutPage", data);
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
        }
    }
}

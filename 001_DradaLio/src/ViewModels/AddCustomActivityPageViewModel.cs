/*
 * Runs a three-part form for logging a custom completed activity: a description, a category and a
 * time taken, each in its own accordion. Each part's button copies the bound input into a matching
 * _selected field and rebuilds the FullSelection summary. Once description, category and time are
 * all committed, the page switches to its save state. Saving posts the activity to the API and,
 * only on return code 0, inserts a matching ActivityCompleted row for the member's current program
 * week and leaves the page. Each time the page becomes active, it returns to the root page if the
 * movement program service reports the program is not activated.
 */
using DradaLio.Models;
using DradaLio.Models.Api;
using DradaLio.Resources;
using DradaLio.Services;
using DradaLio.Services.Data;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DradaLio.ViewModels
{
	public class AddCustomActivityPageViewModel : ViewModelBase
	{
		#region ! Variables !
		private string _title;
		private double _bgOpacity;
		/// <summary>
		/// The _selected fields hold the values committed by the part buttons, apart from the bound
		/// ActivityName, Category and TimeTaken, which change as the user edits. The API request
		/// and the local row read these committed values.
		/// </summary>
		private string _selectedTime;
		private string _selectedActivity;
		private string _category;
		private string _selectedCategory;
		private string _descriptionArrow;
		private bool _showFullSelection;
		private bool _isTimeAccordionOpen;
		private bool _isCategoryAccordionOpen;
		private string _fullSelection;
		private bool _isDescriptionAccordionOpen;
		private bool _showSaveSection;
		private bool _showDeleteSection;
		private string _timeTaken;
		private string _activityName;
		private bool _openIsBusy;
		private string _thumbnailTile;

		private string _activityArrow;
		private bool _closeBtnVisible;
		private bool _activityListIsVisible;
		private bool _addActivityBtnIsEnabled;
		private bool _addCategoryBtnIsEnabled;
		private bool _addTimeBtnIsEnabled;
		private string _categoryArrow;
		private bool _categoryListIsVisible;
		private string _timeArrow;
		private bool _timeListIsVisible;
		private readonly IDataRepository<ActivityCompleted> _activityCompletedRepository;
		private readonly IDataRepository<MovementProgramWeek> _movementProgramWeekRepository;
		private readonly IMovementProgramService _movementProgramService;
		#endregion

		#region ! Commands !
		/// <summary>
		/// These commands are assigned once in the constructor, unlike the expression-bodied
		/// commands further down, which are rebuilt on each read.
		/// </summary>
		public ICommand ToggleAccordionCommand { private set; get; }

		public ICommand CustomPartBtnCommand { private set; get; }

		public ICommand DeleteActivityCommand { private set; get; }

		public ICommand ActivityTextChangedCommand { private set; get; }

		public ICommand CategorySelectedIndexChangedCommand { private set; get; }

		public ICommand TimeSelectedIndexChangedCommand { private set; get; }
		#endregion

		#region ! Constructors !
		public AddCustomActivityPageViewModel(ICoreServices coreServices,
											  IDataRepository<ActivityCompleted> activityCompletedRepository,
											  IDataRepository<MovementProgramWeek> movementprogramRepository,
	                                          IMovementProgramService movementProgramService) : base(coreServices)
		{
			// Cache injected services

			_activityCompletedRepository = activityCompletedRepository;
			_movementProgramWeekRepository = movementprogramRepository;

			// Initial Visual Changes
			Title = Strings.CustomActivityDescriptionTitle;
			DescriptionArrow = "\uF0DE";
			OpenIsBusy = false;
			// Only ToggleAccordion is wrapped as async, and its task always completes
			// synchronously.
			ToggleAccordionCommand = new AsyncCommand<object>(ToggleAccordion);
			CustomPartBtnCommand = new Command<object>(CustomPartBtn);
			DeleteActivityCommand = new Command<object>(DeleteActivity);
			ActivityTextChangedCommand = new Command<object>(ActivityTextChanged);
			CategorySelectedIndexChangedCommand = new Command<object>(CategorySelectedIndexChanged);
			TimeSelectedIndexChangedCommand = new Command<object>(TimeSelectedIndexChanged);

			// The form starts with all three lists hidden.
			SetupAccordions();
			CloseBtnVisible = true;
			BgOpacity = 1;
			_movementProgramService = movementProgramService;
			// The handler is removed again in Destroy, so it runs only while this view model is
			// alive.
			this.IsActiveChanged += OnIsActiveChanged;
			// The add buttons start disabled, and the text and index change handlers enable each
			// one once its field has text.
			AddActivityBtnIsEnabled = false;
			AddCategoryBtnIsEnabled = false;
			AddTimeBtnIsEnabled = false;
		}

		/// <summary>
		/// TimeTaken must be non-null here. A whitespace-only value counts as non-empty for
		/// enabling the button, while the save checks use IsNullOrWhiteSpace.
		/// </summary>
		private void TimeSelectedIndexChanged(object obj)
		{
			if (TimeTaken.Length == 0)
			{
				AddTimeBtnIsEnabled = false;
			}
			else
			{
				AddTimeBtnIsEnabled = true;
			}
		}

		private void CategorySelectedIndexChanged(object obj)
		{
			if (Category.Length == 0)
			{
				AddCategoryBtnIsEnabled = false;
			}
			else
			{
				AddCategoryBtnIsEnabled = true;
			}
		}

		private void ActivityTextChanged(object obj)
		{
			if (ActivityName.Length == 0)
			{
				AddActivityBtnIsEnabled = false;
			}
			else
			{
				AddActivityBtnIsEnabled = true;
			}
		}

		public override void Destroy()
		{
			base.Destroy();
			this.IsActiveChanged -= OnIsActiveChanged;
		}

		/// <summary>
		/// The activation check runs only on becoming active, not on becoming inactive.
		/// </summary>
		private async void OnIsActiveChanged(object sender, EventArgs e)
		{
			if (!IsActive)
			{
				return;
			}

			await CustomAreActivateQuestionsUnAnsweredAsync();
		}

		/// <summary>
		/// Returns to the root page when the movement program has not been activated
		/// </summary>
		/// <returns>True when the program is not activated</returns>
		private async Task<bool> CustomAreActivateQuestionsUnAnsweredAsync()
		{
			// This is queried on every activation and not cached, so a change to the program's
			// state is seen on the next visit.
			bool isMovementProgramActivated = await _movementProgramService.CheckActivateQuestionsAsync(UserSession.UserProfile.MemberID);

			// Return to root if not activated
			if (!isMovementProgramActivated)
			{
				await Navigation.GoBackToRootAsync();
				return true;
			}

			return false;
		}
		#endregion

		#region - Toggle Start -
		/// <summary>
		/// Enters delete confirmation: it closes the lists, shows the delete section, dims the
		/// background and hides the close button. ReturnToEditing undoes these changes.
		/// </summary>
		private void DeleteActivity(object obj)
		{
			SetupAccordions();
			ConfirmDeletion();
			CloseBtnVisible = false;
		}

		/// <summary>
		/// Hides every list and puts each arrow in the value that ToggleAccordion treats as closed,
		/// so the next tap on any part opens it.
		/// </summary>
		private void SetupAccordions()
		{
			ActivityArrow = "\uF0DD";
			ActivityListIsVisible = false;
			CategoryArrow = "\uF0DD";
			CategoryListIsVisible = false;
			TimeArrow = "\uF0DD";
			TimeListIsVisible = false;
		}
		#endregion - Toggle End

		#region - Button Start -
		// Navigate away from page

		public ICommand NavigateAwayCommand => new DelegateCommand(async () =>
		{
			await ExecuteTaskInLockAsync(async () =>
			{
				await Navigation.GoBackAsync();
			}
						   , nameof(NavigateAwayCommand));
		});

		// Return to editing mode from Delete mode
		public ICommand ReturnToEditingCommand => new DelegateCommand(async () =>
		{
			await ExecuteTaskInLockAsync(async () =>
			{
				await this.ReturnToEditing();
			}
						   , nameof(ReturnToEditingCommand));
		});

		// Save Activity Logic
		public ICommand SaveActivityCommand => new DelegateCommand(async () =>
		{
			await ExecuteTaskInLockAsync(async () =>
			{
				await this.SaveActivityAsync();
			}
						   , nameof(SaveActivityCommand));
		});
		#endregion - Button End

		#region - Lists Start -
		/// <summary>
		/// A new list is returned on each read. These six fixed names are what Category and the
		/// committed category come from.
		/// </summary>
		public List<string> CategoryList
		{
			get
			{
				return new List<string>
				{
					"Interval Walking",
					"Interval Running",
					"Interval Steps",
					"Weights",
					"Bands",
					"Dumbell"
				};
			}
		}

		/// <summary>
		/// Yields "1 MIN" through "500 MIN". SaveTimeTaken lowercases a pick such as "6 MIN" to "6
		/// min", which is the form that the API trim and ConvertTimeStrIntoMilliseconds strip.
		/// </summary>
		public List<string> TimeList
		{
			get
			{
				return Enumerable.Range(1, 500)
					.Select(e => $"{e} MIN")
					.ToList();
			}
		}
		#endregion Lists End

		#region - Labels Start
		public string Title
		{
			get { return _title; }
			set { SetProperty(ref _title, value); }
		}

		public double BgOpacity
		{
			get { return _bgOpacity; }
			set { SetProperty(ref _bgOpacity, value); }
		}

		public string Category
		{
			get { return _category; }
			set { SetProperty(ref _category, value); }
		}

		public string DescriptionArrow
		{
			get { return _descriptionArrow; }
			set { SetProperty(ref _descriptionArrow, value); }
		}

		public bool ShowFullSelection
		{
			get { return _showFullSelection; }
			set { SetProperty(ref _showFullSelection, value); }
		}

		public bool IsTimeAccordionOpen
		{
			get { return _isTimeAccordionOpen; }
			set { SetProperty(ref _isTimeAccordionOpen, value); }
		}

		public bool IsCategoryAccordionOpen
		{
			get { return _isCategoryAccordionOpen; }
			set { SetProperty(ref _isCategoryAccordionOpen, value); }
		}

		public string FullSelection
		{
			get { return _fullSelection; }
			set { SetProperty(ref _fullSelection, value); }
		}

		public bool IsDescriptionAccordionOpen
		{
			get { return _isDescriptionAccordionOpen; }
			set { SetProperty(ref _isDescriptionAccordionOpen, value); }
		}

		public bool ShowSaveSection
		{
			get { return _showSaveSection; }
			set { SetProperty(ref _showSaveSection, value); }
		}

		public bool ShowDeleteSection
		{
			get { return _showDeleteSection; }
			set { SetProperty(ref _showDeleteSection, value); }
		}

		public string TimeTaken
		{
			get { return _timeTaken; }
			set { SetProperty(ref _timeTaken, value); }
		}

		public string ActivityName
		{
			get { return _activityName; }
			set { SetProperty(ref _activityName, value); }
		}

		public bool OpenIsBusy
		{
			get { return _openIsBusy; }
			set { SetProperty(ref _openIsBusy, value); }
		}

		public string ActivityArrow
		{
			get { return _activityArrow; }
			set { SetProperty(ref _activityArrow, value); }
		}

		public bool CloseBtnVisible
		{
			get { return _closeBtnVisible; }
			set { SetProperty(ref _closeBtnVisible, value); }
		}

		public bool ActivityListIsVisible
		{
			get { return _activityListIsVisible; }
			set { SetProperty(ref _activityListIsVisible, value); }
		}

		public bool AddActivityBtnIsEnabled
		{
			get { return _addActivityBtnIsEnabled; }
			set { SetProperty(ref _addActivityBtnIsEnabled, value); }
		}

		public bool AddCategoryBtnIsEnabled
		{
			get { return _addCategoryBtnIsEnabled; }
			set { SetProperty(ref _addCategoryBtnIsEnabled, value); }
		}

		public bool AddTimeBtnIsEnabled
		{
			get { return _addTimeBtnIsEnabled; }
			set { SetProperty(ref _addTimeBtnIsEnabled, value); }
		}

		public string CategoryArrow
		{
			get { return _categoryArrow; }
			set { SetProperty(ref _categoryArrow, value); }
		}

		public bool CategoryListIsVisible
		{
			get { return _categoryListIsVisible; }
			set { SetProperty(ref _categoryListIsVisible, value); }
		}

		public string TimeArrow
		{
			get { return _timeArrow; }
			set { SetProperty(ref _timeArrow, value); }
		}

		public bool TimeListIsVisible
		{
			get { return _timeListIsVisible; }
			set { SetProperty(ref _timeListIsVisible, value); }
		}
		#endregion Labels End

		#region Save Activity Start
		/// <summary>
		/// Commits ActivityName, rebuilds the summary, and enters the save state when all three
		/// parts are set. The returned flag reads _selectedCategory after GenerateFullSelection has
		/// run.
		/// </summary>
		public bool SaveActivityName()
		{
			_selectedActivity = ActivityName;
			FullSelection = GenerateFullSelection();
			if (!string.IsNullOrWhiteSpace(_selectedActivity) && !string.IsNullOrWhiteSpace(_selectedCategory) && !string.IsNullOrWhiteSpace(_selectedTime))
			{
				Title = Strings.CustomActivitySaveTitle;
				ShowDeleteSection = false;
				ShowSaveSection = true;
				CloseBtnVisible = true;
			}
			return string.IsNullOrWhiteSpace(_selectedCategory);
		}

		/// <summary>
		/// Builds "time. - category - activity" and skips blank parts; for example, "6 min",
		/// "Weights" and "Squats" give "6 min. - Weights - Squats". It also writes CUSTOM into
		/// _selectedCategory when that is blank, so each call can change committed state.
		/// ShowFullSelection follows whether the result has text.
		/// </summary>
		private string GenerateFullSelection()
		{
			// With no category saved, the activity is filed under CUSTOM.
			_selectedCategory = string.IsNullOrWhiteSpace(_selectedCategory) ? "CUSTOM" : _selectedCategory;
			StringBuilder finalStrBuilder = new StringBuilder();
			finalStrBuilder.Append(string.IsNullOrWhiteSpace(_selectedTime) ? string.Empty : _selectedTime + ". - ");
			finalStrBuilder.Append(string.IsNullOrWhiteSpace(_selectedCategory) ? string.Empty : _selectedCategory + " - ");
			finalStrBuilder.Append(_selectedActivity);
			var fullSelectionConcatenated = finalStrBuilder.ToString();
			ShowFullSelection = !string.IsNullOrWhiteSpace(fullSelectionConcatenated);
			return fullSelectionConcatenated;
		}
		#endregion Save Activity End

		#region Save Time Taken Start
		/// <summary>
		/// A blank description defaults to "Custom Activity" here. Because GenerateFullSelection
		/// then fills a blank category, committing a time can be enough to reach the save state.
		/// </summary>
		public void SaveTimeTaken()
		{
			_selectedTime = TimeTaken.ToLowerInvariant();

			if (string.IsNullOrWhiteSpace(_selectedActivity))
			{
				_selectedActivity = "Custom Activity";
			}

			FullSelection = GenerateFullSelection();
			if (!string.IsNullOrWhiteSpace(_selectedActivity) && !string.IsNullOrWhiteSpace(_selectedTime))
			{
				Title = Strings.CustomActivitySaveTitle;
				ShowDeleteSection = false;
				ShowSaveSection = true;
				CloseBtnVisible = true;
			}
		}
		#endregion Save Time Taken End

		#region Updates End

		/// <summary>
		/// Later checks overwrite earlier ones, so when several accordions are open, the category
		/// title beats the description title, which beats the time title. The summary is always
		/// rebuilt at the end.
		/// </summary>
		public void UpdateTitle()
		{
			//title one
			if (IsTimeAccordionOpen)
			{
				Title = Strings.CustomActivityTimeTakenTitle;
			}

			//title two
			if (IsDescriptionAccordionOpen)
			{
				Title = Strings.CustomActivityDescriptionTitle;
				// While the description is open, a committed name that no longer matches the text
				// box is dropped, so the summary shows no stale description.
				if (!string.IsNullOrWhiteSpace(_selectedActivity) && (string.IsNullOrWhiteSpace(ActivityName) || _selectedActivity != ActivityName))
				{
					_selectedActivity = string.Empty;
				}
			}
			else
			{
				// With the description closed, a blank committed name falls back to "Custom
				// Activity", as it does in SaveTimeTaken and ReturnToEditing.
				if (string.IsNullOrWhiteSpace(_selectedActivity))
				{
					_selectedActivity = "Custom Activity";
				}
			}

			//title three
			if (IsCategoryAccordionOpen)
			{
				Title = Strings.CustomActivityCategoryTitle;
			}

			//title four
			if (!IsTimeAccordionOpen && !IsDescriptionAccordionOpen && !IsCategoryAccordionOpen)
			{
				// With every accordion closed, the save state needs all three parts. Otherwise
				// both sections hide and the description title shows.
				if (!string.IsNullOrWhiteSpace(_selectedActivity) && !string.IsNullOrWhiteSpace(_selectedCategory) && !string.IsNullOrWhiteSpace(_selectedTime))
				{
					Title = Strings.CustomActivitySaveTitle;
					ShowDeleteSection = false;
					ShowSaveSection = true;
				}
				else
				{
					ShowDeleteSection = false;
					ShowSaveSection = false;
					Title = Strings.CustomActivityDescriptionTitle;
				}
			}

			FullSelection = GenerateFullSelection();
		}

		public void ConfirmDeletion()
		{
			SetupAccordions();
			Title = Strings.CustomActivityDeleteTitle;
			ShowDeleteSection = true;
			ShowSaveSection = false;
			// Dims the page behind the delete prompt. ReturnToEditing restores the opacity to 1.
			BgOpacity = 0.25;
		}

		/// <summary>
		/// The work is synchronous but returned as a completed task so that it fits the awaited
		/// lock call in ReturnToEditingCommand.
		/// </summary>
		private Task ReturnToEditing()
		{
			ShowDeleteSection = false;

			if (string.IsNullOrWhiteSpace(_selectedActivity))
			{
				_selectedActivity = "Custom Activity";
			}

			FullSelection = GenerateFullSelection();
			if (!string.IsNullOrWhiteSpace(_selectedActivity) && !string.IsNullOrWhiteSpace(_selectedCategory) && !string.IsNullOrWhiteSpace(_selectedTime))
			{
				Title = Strings.CustomActivitySaveTitle;
				ShowDeleteSection = false;
				ShowSaveSection = true;
			}

			BgOpacity = 1;
			CloseBtnVisible = true;
			return Task.CompletedTask;
		}
		#endregion Updates End

		#region - Database Start -
		/// <summary>
		/// Resets the page and saves details onto database
		/// </summary>
		public async Task ResetPage()
		{
			ShowSaveSection = false;
			OpenIsBusy = true;
			// Pre-filled so that the finally block can read ReturnCode even if
			// CreateCustomActivity throws.
			var response = new CreateCustomActivityResponseDto();
			try
			{
				response = await this.CreateCustomActivity();
				if (response.ReturnCode == 0)
				{
					ActivityName = string.Empty;
					TimeTaken = string.Empty;
					FullSelection = string.Empty;
					ShowFullSelection = false;
					ShowSaveSection = false;
					ShowDeleteSection = false;

					Category = string.Empty;
					_selectedActivity = string.Empty;
					_selectedTime = string.Empty;
					_selectedCategory = string.Empty;
					// After this early return, finally still runs, sees code 0 and leaves the save
					// section hidden, and the offline alert below is skipped.
					return;
				}
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
			}
			finally
			{
				if (response.ReturnCode != 0)
				{
					// This shows no change so they can edit it and try save it again
					this.ShowSaveSection = true;
				}
				this.OpenIsBusy = false;
			}

			// This is reached only when the save did not return code 0, and the alert shows only
			// when the device has no internet access.
			if (Connectivity.NetworkAccess != NetworkAccess.Internet)
			{
				await this.PageDialogs.DisplayAlertAsync(Strings.OfflineMode, "Please try again when you come back online", Strings.OK);
			}
		}

		/// <summary>
		/// On code 0 this leaves the page: on iOS it goes back to the root with CustomCreated set
		/// to true, and on other platforms it goes back one page. In all cases, finally shows the
		/// save section again and clears the busy flag.
		/// </summary>
		private async Task SaveActivityAsync()
		{
			ShowSaveSection = false;
			OpenIsBusy = true;
			try
			{
				var response = await this.CreateCustomActivity();
				
				if (response.ReturnCode == 0)
				{
					if (Device.RuntimePlatform == "iOS")
					{
						//Return to root so the page reloads again.
						NavigationParameters navigationParams = new NavigationParameters();
						navigationParams.Add("CustomCreated", true);
						await Navigation.GoBackToRootAsync(navigationParams);
					}
					else
					{
						await Navigation.GoBackAsync();
					}
				}
				else
				{
					// Only an offline device gets an alert. Other non-zero codes return silently
					// with the save section shown again.
					if (Connectivity.NetworkAccess != NetworkAccess.Internet)
					{
						await this.PageDialogs.DisplayAlertAsync(Strings.OfflineMode, "Please try again when you come back online", Strings.OK);
					}
				}
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				if (Connectivity.NetworkAccess != NetworkAccess.Internet)
				{
					await this.PageDialogs.DisplayAlertAsync(Strings.OfflineMode, "Please try again when you come back online", Strings.OK);
				}
			}
			finally
			{
				this.ShowSaveSection = true;
				this.OpenIsBusy = false;
			}
		}

		private async Task<CreateCustomActivityResponseDto> CreateCustomActivity()
		{
			// The member's week rows are loaded once, and the current week's number and start
			// timestamp are taken from them. FirstOrDefault gives default values when no row is
			// marked current.
			var currWeekFoundFromRepo = await _movementProgramWeekRepository
										.GetAllWithFilterAsync<MovementProgramWeek>(e => e.MemberId == UserSession.UserProfile.MemberID);

			var currWkNum = currWeekFoundFromRepo.Where(e => e.IsCurrentWeek == true)
					   .Select(a => a.WeekNumber).FirstOrDefault();

			var currWkTimeStamp = currWeekFoundFromRepo.Where(e => e.IsCurrentWeek == true)
					   .Select(a => a.TimeStamp).FirstOrDefault();

			var currWeekFound = await _movementProgramWeekRepository.GetFirstAsync<int>(e => e.MemberId == UserSession.UserProfile.MemberID && e.IsCurrentWeek, e => e.Id);
			var name = ActivityName;
			// The local row takes the typed name, or "Custom Activity" when it is blank. The API
			// request instead always sends that fixed Name.
			if (string.IsNullOrWhiteSpace(name))
			{
				name = "Custom Activity";
			}

			var response = await Api.CreateCustomActivity(new CreateCustomActivityRequestDto
			{
				AppRelease = UserSession.AppRelease,
				ConnectionToken = UserSession.ConnectionToken,
				Activity = new CustomActivityDto
				{
					Category = _selectedCategory,
					Completed = true,
					Description = string.IsNullOrWhiteSpace(_selectedActivity) ? $"Custom Activity - {DateTimeOffset.Now:d}" : _selectedActivity,
					Name = "Custom Activity",
					TimeTaken = _selectedTime.Replace("min", string.Empty).Trim()
				}
			});

			// The local row is added only once the API has taken the activity, so a failed save
			// that the user tries again adds no second row.
			if (response?.ReturnCode != 0)
			{
				return response;
			}

			// Both week timestamp fields get the current week's start, and WeekNumber falls back
			// to 1 when no current week is found.
			await _activityCompletedRepository.InsertAsync(new ActivityCompleted
			{
				ActivityCategory = _selectedCategory,
				ActivityThumbnailTile = _thumbnailTile,
				ActivityName = name,
				ActivityType = "CUSTOM_ACTIVITY",
				MemberId = UserSession.UserProfile.MemberID,
				TimeStamp = DateTimeOffset.Now,
				WeekNumber = currWeekFound == null ? 1 : currWeekFound.WeekNumber,
				TimeTaken = _selectedTime,
				OriginalWeekStartingTimeStamp = currWkTimeStamp,
				CurrentWeekStartingTimeStamp = currWkTimeStamp,
				HasProgressedProgram = false,
				TimeTakenRawInMilliseconds = ConvertTimeStrIntoMilliseconds(_selectedTime),
				OriginalWeekNumber = currWkNum,
				IsCompleted = true
			});

			return response;
		}

		#endregion - Database End

		#region save category logic start

		/// <summary>
		/// Example: "6 min" becomes "6", and 6 × 60000 = 360000. Text that does not parse, such as
		/// an uppercase "6 MIN", is logged and yields 0 instead of failing the save.
		/// </summary>
		private int ConvertTimeStrIntoMilliseconds(string selectedTime)
		{
			var output = 0;
			try
			{
				//Time taken: "6 min"
				output = int.Parse(selectedTime.Replace("min", string.Empty).Replace(" ", string.Empty)) * 60000;
			} 
			catch(Exception ex)
			{
				Logger.LogException(ex);
			}
			return output;
		}

		/// <summary>
		/// Commits Category, and a blank one becomes CUSTOM through GenerateFullSelection. Returns
		/// true when no time has been committed yet.
		/// </summary>
		public bool SaveCategory()
		{
			_selectedCategory = Category;
			FullSelection = GenerateFullSelection();
			if (!string.IsNullOrWhiteSpace(_selectedActivity) && !string.IsNullOrWhiteSpace(_selectedCategory) && !string.IsNullOrWhiteSpace(_selectedTime))
			{
				Title = Strings.CustomActivitySaveTitle;
				ShowDeleteSection = false;
				ShowSaveSection = true;
				CloseBtnVisible = true;
			}
			return string.IsNullOrWhiteSpace(_selectedTime);
		}

		#endregion save category logic end

		#region Toggle Accordion Start
		/// <summary>
		/// id is the part name passed from the view. Opening a part closes the other two, tapping
		/// an open part just closes it, and an unknown id changes nothing.
		/// </summary>
		private Task ToggleAccordion(object id)
		{
			var jsonString = id.ToString();
			if (jsonString == "ACTIVITY")
			{
				if (ActivityArrow == "\uF0DD")
				{
					ActivityArrow = "\uF0DE";
					ActivityListIsVisible = true;
					CategoryArrow = "\uF0DD";
					CategoryListIsVisible = false;
					TimeArrow = "\uF0DD";
					TimeListIsVisible = false;
				}
				else
				{
					ActivityArrow = "\uF0DD";
					ActivityListIsVisible = false;
				}
			}
			else if (jsonString == "CATEGORY")
			{
				if (CategoryArrow == "\uF0DD")
				{
					ActivityArrow = "\uF0DD";
					ActivityListIsVisible = false;
					CategoryArrow = "\uF0DE";
					CategoryListIsVisible = true;
					TimeArrow = "\uF0DD";
					TimeListIsVisible = false;
				}
				else
				{
					CategoryArrow = "\uF0DD";
					CategoryListIsVisible = false;
				}
			}
			else if (jsonString == "TIME")
			{
				if (TimeArrow == "\uF0DD")
				{
					ActivityArrow = "\uF0DD";
					ActivityListIsVisible = false;
					CategoryArrow = "\uF0DD";
					CategoryListIsVisible = false;
					TimeArrow = "\uF0DE";
					TimeListIsVisible = true;
				}
				else
				{
					TimeArrow = "\uF0DD";
					TimeListIsVisible = false;
				}
			}
			return Task.CompletedTask;
		}
		#endregion Toggle Accordion End

		#region - Button Commands Start -
		/// <summary>
		/// Commits the named part and moves on: after the description or category the time list
		/// opens, and after the time all lists close. The ACTIVITY branch leaves the category list
		/// as it was.
		/// </summary>
		private void CustomPartBtn(object id)
		{
			var jsonString = id.ToString();
			if (jsonString == "ACTIVITY")
			{
				SaveActivityName();
				ActivityArrow = "\uF0DD";
				ActivityListIsVisible = false;
				TimeArrow = "\uF0DE";
				TimeListIsVisible = true;
			}
			else if (jsonString == "CATEGORY")
			{
				SaveCategory();
				ActivityArrow = "\uF0DD";
				ActivityListIsVisible = false;
				CategoryArrow = "\uF0DD";
				CategoryListIsVisible = false;
				TimeArrow = "\uF0DE";
				TimeListIsVisible = true;
			}
			else if (jsonString == "TIME")
			{
				SaveTimeTaken();
				ActivityArrow = "\uF0DD";
				ActivityListIsVisible = false;
				CategoryArrow = "\uF0DD";
				CategoryListIsVisible = false;
				TimeArrow = "\uF0DD";
				TimeListIsVisible = false;
			}
		}
		#endregion - Button Commands End -
	}
}

/*
 * Runs the ActiveATE questionnaire. OnNavigatedTo reads the parameters and shows the disclaimer.
 * Ticking the disclaimer enables Continue, which loads the stored questions and answers and shows
 * the first question. Each answer tap re-checks Next and Submit. Next records the shown choices
 * and moves one question on. Submit uploads the chosen answers and writes all answers back, then
 * either creates the program and closes, or fills in the level-up and redo panel; those two
 * buttons create a program, flag the member's activities and close. The question list, the answer
 * list, the index and _isEnd are shared by all of these steps, and the commands run through
 * ExecuteTaskInLockAsync.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DradaLio.Models;
using DradaLio.Models.Api;
using DradaLio.Resources;
using DradaLio.Services;
using DradaLio.Services.Data;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Essentials;

namespace DradaLio.ViewModels
{
    /// <summary>
    /// The ActiveATE questionnaire, opened modally: the disclaimer has to be accepted, then the
    /// stored questions are answered one at a time. Submitting the start questions creates the
    /// movement program; submitting the end questions (IsEnd) offers a level up or a redo.
    /// </summary>
    public class ActiveAteQuestionsPageViewModel : ViewModelBase
    {
        private readonly IMovementProgramService _movementProgramService;
        private readonly IActiveAteQuestionDataStore _activeAteQuestionDataStore;
        private readonly IActiveAteAnswerDataStore _activeAteAnswerDataStore;
        private readonly IDataRepository<ActivityCompleted> _activityCompletedRepository;
        /// <summary>
        /// Ordered by Id. ShowQuestion indexes into this list, so it must be non-empty before the
        /// first ShowQuestion call.
        /// </summary>
        private List<ActiveAteQuestion> _questions = new List<ActiveAteQuestion>();
        /// <summary>
        /// Holds every answer of the set, for all questions. ShowQuestion filters it by QuestionID,
        /// and submit sends only the answers whose HasAnswerBeenChosen is true.
        /// </summary>
        private List<ActiveAteAnswer> _answers = new List<ActiveAteAnswer>();
        /// <summary>
        /// The position in _questions of the question on screen; NextQuestionCommand moves it on by
        /// one.
        /// </summary>
        private int _questionIndex;
        /// <summary>
        /// Set from the IsEnd parameter. It picks the title, the disclaimer key, the question and
        /// answer set, the upload call and what follows a submit.
        /// </summary>
        private bool _isEnd;
        /// <summary>
        /// Handed back to the opening page on a normal close; null when the parameter was absent.
        /// </summary>
        private string _returnPage;
        /// <summary>
        /// Both program ids stay 0 until ShowLevelUpOrRedoAsync fills them after an end submit.
        /// </summary>
        private int _progressProgramId;
        private int _currentProgramId;
        private string _description;
        private bool _descriptionVisible;
        private string _currQuestionNumAndText;
        private bool _currQuestionTextVisible;
        private ObservableCollection<ActiveAteAnswer> _activeAteAnswerList = new ObservableCollection<ActiveAteAnswer>();
        private bool _answerSectionVisible;
        private string _disclaimerTitle;
        private string _disclaimerBody;
        private bool _disclaimerIsChecked;
        private bool _dislaimerContainerVisible;
        private bool _nextBtnVisible;
        private bool _nextBtnEnabled;
        private bool _submitBtnVisible;
        private bool _submitBtnEnabled;
        private bool _continueBtnVisible;
        private bool _continueBtnEnabled;
        private bool _levelUpOrRedoContainerVisible;
        private string _levelUpOrRedoText;
        private bool _levelUpBtnVisible;
        private bool _redoBtnVisible;
        private string _redoBtnText;
        private int _redoBtnCol;
        /// <summary>
        /// Starts at 1, and becomes 2 when Redo stands alone without Level up.
        /// </summary>
        private int _redoBtnColSpan = 1;

        public ActiveAteQuestionsPageViewModel(ICoreServices coreServices,
                                               IMovementProgramService movementProgramService,
                                               IActiveAteQuestionDataStore activeAteQuestionDataStore,
                                               IActiveAteAnswerDataStore activeAteAnswerDataStore,
                                               IDataRepository<ActivityCompleted> activityCompletedRepository)
            : base(coreServices)
        {
            _movementProgramService = movementProgramService;
            _activeAteQuestionDataStore = activeAteQuestionDataStore;
            _activeAteAnswerDataStore = activeAteAnswerDataStore;
            _activityCompletedRepository = activityCompletedRepository;

            // Mirrors the checkbox into ContinueBtnEnabled, and ObservesProperty then re-evaluates
            // whether ContinueBtnCommand can execute.
            DisclaimerChkchangedCommand = new DelegateCommand(() => ContinueBtnEnabled = DisclaimerIsChecked);
            // The buttons' Enabled values are also their commands' CanExecute, which a bound Command
            // would otherwise override.
            ContinueBtnCommand = new DelegateCommand(async () => await ExecuteTaskInLockAsync(LoadQuestionsAsync), () => ContinueBtnEnabled)
                .ObservesProperty(() => ContinueBtnEnabled);
            // LoadQuestionsAsync puts this command on every answer, so any answer tap re-checks
            // whether Next and Submit may be used.
            AnswerTypeCommand = new DelegateCommand(UpdateAnswerButtons);
            // KeepChosenAnswers must run before ShowQuestion replaces ActiveAteAnswerList, or the
            // choice on the shown question would go unrecorded. Next is visible only below the
            // last question, so index + 1 stays in range.
            NextQuestionCommand = new DelegateCommand(() =>
            {
                KeepChosenAnswers();
                ShowQuestion(_questionIndex + 1);
            }, () => NextBtnEnabled).ObservesProperty(() => NextBtnEnabled);
            SubmitAllQuestionsCommand = new DelegateCommand(async () => await ExecuteTaskInLockAsync(SubmitAllQuestionsAsync), () => SubmitBtnEnabled)
                .ObservesProperty(() => SubmitBtnEnabled);
            // The program ids are read when the command executes, not when it is built, so it uses
            // the values ShowLevelUpOrRedoAsync stored.
            LevelUpBtnCommand = new DelegateCommand(async () => await ExecuteTaskInLockAsync(() => StartNextProgramAsync(_progressProgramId)));
            RedoBtnCommand = new DelegateCommand(async () => await ExecuteTaskInLockAsync(() => StartNextProgramAsync(_currentProgramId)));
            // Back closes without a return page.
            GoBackCommand = new DelegateCommand(async () => await ExecuteTaskInLockAsync(() => CloseAsync(null)));
        }

        public ICommand DisclaimerChkchangedCommand { get; }

        public ICommand ContinueBtnCommand { get; }

        public ICommand AnswerTypeCommand { get; }

        public ICommand NextQuestionCommand { get; }

        public ICommand SubmitAllQuestionsCommand { get; }

        public ICommand LevelUpBtnCommand { get; }

        public ICommand RedoBtnCommand { get; }

        public ICommand GoBackCommand { get; }

        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }

        public bool DescriptionVisible
        {
            get => _descriptionVisible;
            set => SetProperty(ref _descriptionVisible, value);
        }

        public string CurrQuestionNumAndText
        {
            get => _currQuestionNumAndText;
            set => SetProperty(ref _currQuestionNumAndText, value);
        }

        public bool CurrQuestionTextVisible
        {
            get => _currQuestionTextVisible;
            set => SetProperty(ref _currQuestionTextVisible, value);
        }

        public ObservableCollection<ActiveAteAnswer> ActiveAteAnswerList
        {
            get => _activeAteAnswerList;
            set => SetProperty(ref _activeAteAnswerList, value);
        }

        public bool AnswerSectionVisible
        {
            get => _answerSectionVisible;
            set => SetProperty(ref _answerSectionVisible, value);
        }

        public string DisclaimerTitle
        {
            get => _disclaimerTitle;
            set => SetProperty(ref _disclaimerTitle, value);
        }

        public string DisclaimerBody
        {
            get => _disclaimerBody;
            set => SetProperty(ref _disclaimerBody, value);
        }

        public bool DisclaimerIsChecked
        {
            get => _disclaimerIsChecked;
            set => SetProperty(ref _disclaimerIsChecked, value);
        }

        /// <summary>
        /// Shown on arrival and hidden once the questions load successfully.
        /// </summary>
        public bool DislaimerContainerVisible
        {
            get => _dislaimerContainerVisible;
            set => SetProperty(ref _dislaimerContainerVisible, value);
        }

        public bool NextBtnVisible
        {
            get => _nextBtnVisible;
            set => SetProperty(ref _nextBtnVisible, value);
        }

        public bool NextBtnEnabled
        {
            get => _nextBtnEnabled;
            set => SetProperty(ref _nextBtnEnabled, value);
        }

        public bool SubmitBtnVisible
        {
            get => _submitBtnVisible;
            set => SetProperty(ref _submitBtnVisible, value);
        }

        public bool SubmitBtnEnabled
        {
            get => _submitBtnEnabled;
            set => SetProperty(ref _submitBtnEnabled, value);
        }

        public bool ContinueBtnVisible
        {
            get => _continueBtnVisible;
            set => SetProperty(ref _continueBtnVisible, value);
        }

        public bool ContinueBtnEnabled
        {
            get => _continueBtnEnabled;
            set => SetProperty(ref _continueBtnEnabled, value);
        }

        public bool LevelUpOrRedoContainerVisible
        {
            get => _levelUpOrRedoContainerVisible;
            set => SetProperty(ref _levelUpOrRedoContainerVisible, value);
        }

        public string LevelUpOrRedoText
        {
            get => _levelUpOrRedoText;
            set => SetProperty(ref _levelUpOrRedoText, value);
        }

        public bool LevelUpBtnVisible
        {
            get => _levelUpBtnVisible;
            set => SetProperty(ref _levelUpBtnVisible, value);
        }

        public bool RedoBtnVisible
        {
            get => _redoBtnVisible;
            set => SetProperty(ref _redoBtnVisible, value);
        }

        public string RedoBtnText
        {
            get => _redoBtnText;
            set => SetProperty(ref _redoBtnText, value);
        }

        /// <summary>
        /// The grid column of Redo: 1 when it sits beside Level up, 0 when it is alone.
        /// </summary>
        public int RedoBtnCol
        {
            get => _redoBtnCol;
            set => SetProperty(ref _redoBtnCol, value);
        }

        public int RedoBtnColSpan
        {
            get => _redoBtnColSpan;
            set => SetProperty(ref _redoBtnColSpan, value);
        }

        /// <summary>
        /// Takes ReturnPageForQuestion, IsEnd and QuestionsTriggeredFromTrackingTab, and shows the
        /// disclaimer of the start or end questions.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            _returnPage = parameters.ContainsKey("ReturnPageForQuestion") ? parameters["ReturnPageForQuestion"].ToString() : null;
            // The comparison is case-sensitive, so only the exact text "true" selects the end
            // questions; a missing key selects the start questions.
            _isEnd = parameters.ContainsKey("IsEnd") && parameters["IsEnd"].ToString() == "true";
            if (parameters.ContainsKey("QuestionsTriggeredFromTrackingTab"))
            {
                // Kept in Preferences, so the value outlives this page. When the parameter is
                // absent, the value stored earlier stays unchanged.
                Preferences.Set("QuestionsTriggeredFromTrackingTab", parameters["QuestionsTriggeredFromTrackingTab"].ToString() == "true");
            }

            Title = _isEnd ? "Your program is complete" : "ActiveATE questions";
            DisclaimerTitle = "Medical disclaimer";
            DislaimerContainerVisible = true;
            ContinueBtnVisible = true;
            // Continue starts enabled only if the checkbox is already ticked.
            ContinueBtnEnabled = DisclaimerIsChecked;

            // IsBusy covers only the fetch of the disclaimer text, whose key follows _isEnd in the
            // same way as the title.
            IsBusy = true;
            DisclaimerBody = await UserSession.GetDisclaimerText(_isEnd ? "ActiveAteQuestionsEnd" : "ActiveAteQuestions");
            IsBusy = false;
        }

        /// <summary>
        /// Loads the member's stored questions of this set, none of their answers chosen yet, and
        /// shows the first.
        /// </summary>
        private async Task LoadQuestionsAsync()
        {
            var memberId = UserSession.UserProfile.MemberID;
            // Sorted by Id so the order is stable from one load to the next. The store call
            // narrows the rows to this member and this set.
            _questions = (await _activeAteQuestionDataStore.GetAllAsyncWithQuery(memberId, _isEnd)).OrderBy(q => q.Id).ToList();
            _answers = (await _activeAteAnswerDataStore.GetAllWithQueryAsync(memberId, _isEnd)).ToList();
            // With no questions, the disclaimer and Continue stay on screen, so the member can
            // press Continue again.
            if (_questions.Count == 0)
            {
                await PageDialogs.DisplayAlertAsync(Strings.Error, Strings.AnErrorOccurredMessage, Strings.OK);
                return;
            }

            // The three emoji values, compared against each answer's display value below.
            var emojis = new[] { SharedConstants.ActiveAteAnswer.EmojiPoistive, SharedConstants.ActiveAteAnswer.EmojiNeutral, SharedConstants.ActiveAteAnswer.EmojiNegative };
            foreach (var answer in _answers)
            {
                // Every answer starts unchosen, so a reload clears the choices of an earlier
                // attempt.
                answer.HasAnswerBeenChosen = false;
                // An emoji answer's display is the emoji's code, so its text is shown instead.
                answer.Content = emojis.Contains(answer.AnswerDisplay) ? answer.AnswerText : answer.AnswerDisplay;
                answer.SingleAnsIsVisible = true;
                // Gives each answer the command that refreshes Next and Submit.
                answer.AnswerTypeCommand = AnswerTypeCommand;
            }

            DislaimerContainerVisible = false;
            ContinueBtnVisible = false;
            // Runs only after the disclaimer is hidden; _questions is non-empty here because of
            // the check above.
            ShowQuestion(0);
        }

        /// <summary>
        /// Expects index to lie within _questions. Example: with 3 questions, indexes 0 and 1 show
        /// Next, and index 2 shows Submit instead.
        /// </summary>
        private void ShowQuestion(int index)
        {
            _questionIndex = index;
            var question = _questions[index];
            CurrQuestionNumAndText = $"{question.QuestionNumber}. {question.QuestionText}";
            CurrQuestionTextVisible = true;
            // A new collection for each question, but it holds the same answer objects as
            // _answers, so a selection made here can be copied back by KeepChosenAnswers.
            ActiveAteAnswerList = new ObservableCollection<ActiveAteAnswer>(_answers.Where(a => a.QuestionID == question.QuestionID));
            AnswerSectionVisible = true;
            NextBtnVisible = index < _questions.Count - 1;
            SubmitBtnVisible = !NextBtnVisible;
            // Run on every show, so a question with nothing selected starts with Next and Submit
            // disabled.
            UpdateAnswerButtons();
        }

        /// <summary>
        /// Next and Submit stay disabled until an answer of the shown question is chosen.
        /// </summary>
        private void UpdateAnswerButtons()
        {
            var chosen = ActiveAteAnswerList.Any(a => a.IsSelected);
            NextBtnEnabled = chosen;
            // Both flags are set together; ShowQuestion makes only one of the two buttons visible
            // at a time.
            SubmitBtnEnabled = chosen;
        }

        /// <summary>
        /// Copies IsSelected into HasAnswerBeenChosen for the shown question's answers only.
        /// Answers of questions never shown keep the false value set at load.
        /// </summary>
        private void KeepChosenAnswers()
        {
            foreach (var answer in ActiveAteAnswerList)
            {
                answer.HasAnswerBeenChosen = answer.IsSelected;
            }
        }

        /// <summary>
        /// Sends the chosen answers, stores them, then creates the movement program from the start
        /// answers, or offers the level up or redo after the end answers.
        /// </summary>
        private async Task SubmitAllQuestionsAsync()
        {
            // The last question has no Next, so its choice is recorded here before the request is
            // built.
            KeepChosenAnswers();
            IsBusy = true;
            try
            {
                var request = new ActivityAnswersRequest
                {
                    ConnectionToken = UserSession.ConnectionToken,
                    AppRelease = UserSession.AppRelease,
                    Answers = _answers.Where(a => a.HasAnswerBeenChosen).Select(a => new ActiveAteAnswerRequestDto { AnswerNumber = a.AnswerNumber }).ToList()
                };
                // End answers and start answers are uploaded through separate API calls.
                var response = _isEnd ? await Api.UploadActivityAnswersEnd(request) : await Api.UploadActivityAnswers(request);
                // On a non-zero code, the server's message is shown and nothing is stored locally.
                // The page stays as it is, so Submit can be pressed again.
                if (response.ReturnCode != 0)
                {
                    await PageDialogs.DisplayAlertAsync(Strings.Error, response.ShowMessage, Strings.OK);
                    return;
                }

                // Every answer of the set is written back, chosen or not, so the stored
                // HasAnswerBeenChosen matches what was sent.
                foreach (var answer in _answers)
                {
                    await _activeAteAnswerDataStore.UpdateAsync(answer);
                }

                // For the end set, no program is created here; the member picks Level up or Redo
                // first.
                if (_isEnd)
                {
                    await ShowLevelUpOrRedoAsync();
                    return;
                }

                // A start questionnaire passes 0 as the program id.
                await CreateMovementProgramAsync(0);
                await CloseAsync(_returnPage);
            }
            catch (Exception ex)
            {
                // Any exception from the upload or the stores is logged and shown. The page stays
                // open, and IsBusy is cleared in finally.
                await LogExceptionWithAlert(ex, nameof(ActiveAteQuestionsPageViewModel));
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Level up is offered when the current program has a follow-on program; redo always.
        /// </summary>
        private async Task ShowLevelUpOrRedoAsync()
        {
            var memberId = UserSession.UserProfile.MemberID;
            _progressProgramId = await _movementProgramService.GetProgressProgramID(memberId);
            _currentProgramId = await _movementProgramService.GetMovementProgramID(memberId);
            LevelUpOrRedoText = await _movementProgramService.GetProgressProgramText(memberId);

            // Example: progress 12 and current 10 show both buttons, with Redo in column 1. A
            // progress id of 0, or 10 again, hides Level up, and Redo spans both columns from
            // column 0.
            var canLevelUp = _progressProgramId != 0 && _progressProgramId != _currentProgramId;
            LevelUpBtnVisible = canLevelUp;
            RedoBtnText = "Redo";
            RedoBtnCol = canLevelUp ? 1 : 0;
            RedoBtnColSpan = canLevelUp ? 1 : 2;
            RedoBtnVisible = true;

            // Hides the question, the answers and Submit so that only the level-up panel remains.
            CurrQuestionTextVisible = false;
            AnswerSectionVisible = false;
            SubmitBtnVisible = false;
            LevelUpOrRedoContainerVisible = true;
        }

        /// <summary>
        /// Replaces the program with the given one; the activities of the old program stop counting
        /// and the program pages and the tracker are told to start again from their roots.
        /// </summary>
        private async Task StartNextProgramAsync(int programId)
        {
            IsBusy = true;
            try
            {
                // The program is created first, so if this call throws, the old activities stay
                // unflagged and the page stays open.
                await CreateMovementProgramAsync(programId);

                var memberId = UserSession.UserProfile.MemberID;
                // Loads only the activities not yet flagged, ordered by Id, so running this again
                // touches no row twice.
                var activities = await _activityCompletedRepository.GetAllWithFilterAsync(a => a.MemberId == memberId && !a.HasProgressedProgram, a => a.Id);
                activities.ForEach(a => a.HasProgressedProgram = true);
                await _activityCompletedRepository.UpdateBulkAsync(activities);

                // Both keys are set to true here, and this page never reads or clears them.
                Preferences.Set("RecentLevelUpOrRedo", true);
                Preferences.Set("RecentLevelUpOrRedo2", true);
                await CloseAsync(_returnPage);
            }
            catch (Exception ex)
            {
                await LogExceptionWithAlert(ex, nameof(ActiveAteQuestionsPageViewModel));
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Asks the service for the program, then stores it locally. Item1, Item2 and Item4 of the
        /// returned tuple are passed on; Item3 is not used here.
        /// </summary>
        private async Task CreateMovementProgramAsync(int progressProgramId)
        {
            var memberId = UserSession.UserProfile.MemberID;
            var program = await _movementProgramService.CreateMovementProgramAsync(memberId, UserSession.AppRelease, UserSession.ConnectionToken, progressProgramId);
            await _movementProgramService.AddMovementProgramSqliteDataAsync(memberId, program.Item1, program.Item2, program.Item4);
        }

        /// <summary>
        /// Closes the modal page; the page that opened it goes on to the return page.
        /// </summary>
        private async Task CloseAsync(string returnPage)
        {
            // Cleared on every close path: submit, level up, redo and back.
            Preferences.Remove("HasModalNavigationBeenInitiated");
            var parameters = new NavigationParameters();
            // Without a return page, as from Back, the key is left out entirely rather than sent
            // as null.
            if (returnPage != null)
            {
                parameters.Add("ReturnPageForQuestion", returnPage);
            }

            await Navigation.GoBackAsync(parameters);
        }
    }
}

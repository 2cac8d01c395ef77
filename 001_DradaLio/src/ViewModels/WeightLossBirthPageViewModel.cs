/*
 * Holds one member's birth year and gender for a step of the weight-loss flow. The constructor
 * builds the two gender options and then starts loading the member's most recent BirthDetail
 * without awaiting it, so the fields may fill in after the page is shown; the loaded values are
 * assigned on the main thread. On Next the choices are stored as a new BirthDetail keyed by
 * MemberId, a WeightLossDataUpdatedEvent is published, and navigation goes on to the BMI page with
 * the parameters this page received.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DradaLio.Events;
using DradaLio.Models;
using DradaLio.Services;
using DradaLio.Services.Data;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Forms;

namespace DradaLio.ViewModels
{
    /// <summary>
    /// Birth year and gender step of the flow. A changed year publishes the age it gives, so the
    /// page can show its under-age disclaimer; Next saves a BirthDetail and opens the BMI step.
    /// </summary>
    public class WeightLossBirthPageViewModel : ViewModelBase
    {
        private readonly IBirthDetailDataStore birthDetailDataStore;
        private int yearOfBirth;
        private Option pickerSelectedItem;

        public WeightLossBirthPageViewModel(ICoreServices coreServices, IBirthDetailDataStore birthDetailDataStore)
            : base(coreServices)
        {
            this.birthDetailDataStore = birthDetailDataStore;

            GenderOptions = new ObservableCollection<Option>(
                new[] { Gender.Female, Gender.Male }.Select(gender => new Option { Text = gender.ToString(), Value = gender }));

            // The age is the current year minus YearOfBirth, whatever the birthday: a birth year
            // 14 before the current one publishes 14. While the year is still 0 the whole current
            // year is published.
            BirthYearChangedCommand = new DelegateCommand(() =>
                Events.GetEvent<UnderAgeBirthYearEvent>().Publish(DateTime.Now.Year - YearOfBirth));

            NavigateNextRequested = new DelegateCommand(async () =>
            {
                await SaveBirthDetail();
                // ViewParameters is set in OnNavigatedTo, so Next passes on whatever parameters
                // this page was opened with.
                await Navigation.NavigateAsync(nameof(Views.WeightLossBmiPage), ViewParameters);
            });

            LoadBirthDetail();
        }

        public ICommand BirthYearChangedCommand { get; }

        public ICommand NavigateNextRequested { get; }

        public ObservableCollection<Option> GenderOptions { get; }

        public int YearOfBirth
        {
            get => yearOfBirth;
            set => SetProperty(ref yearOfBirth, value);
        }

        public Option PickerSelectedItem
        {
            get => pickerSelectedItem;
            set => SetProperty(ref pickerSelectedItem, value);
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            ViewParameters = parameters;
            base.OnNavigatedTo(parameters);
        }

        private async Task LoadBirthDetail()
        {
            var latest = await birthDetailDataStore.GetMostRecentForMemberIdAsync(MemberId);
            // With no stored detail the fields keep their defaults: year 0 and no picker
            // selection.
            if (latest == null)
            {
                return;
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                YearOfBirth = latest.YearOfBirth;
                // Option is a struct, so when no option matches, FirstOrDefault gives a default
                // Option with null Text and the default Gender value, not null.
                PickerSelectedItem = GenderOptions.FirstOrDefault(option => option.Value == latest.Gender);
            });
        }

        private async Task SaveBirthDetail()
        {
            // Id takes MemberId, the same key the load reads by. PickerSelectedItem is a struct,
            // so if the picker was never set, this saves the default Gender value and does not
            // throw.
            var birthDetail = new BirthDetail
            {
                Id = MemberId,
                YearOfBirth = YearOfBirth,
                Gender = PickerSelectedItem.Value
            };

            await birthDetailDataStore.AddAsync(birthDetail);
            // The update event is raised only after AddAsync completes, and on the main thread.
            Device.BeginInvokeOnMainThread(() => CoreServices.Events.GetEvent<WeightLossDataUpdatedEvent>().Publish());
        }

        public struct Option
        {
            public string Text { get; set; }

            public Gender Value { get; set; }
        }
    }
}

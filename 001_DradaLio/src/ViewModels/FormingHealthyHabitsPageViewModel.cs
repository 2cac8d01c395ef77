/*
 * Shows the healthy-habit cards in a two-column grid and opens a card's link in the browser when
 * online. The constructor starts PopulateButtons without awaiting it, so ButtonsList, an
 * observable collection the page binds to, fills after construction as the repository returns.
 * Card taps hand their command parameter to OpenFormingHealthyHabitsLink, and a separate command
 * pushes the notification list page.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using DradaLio.Models;
using DradaLio.Services;
using DradaLio.Services.Data;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DradaLio.ViewModels
{
    public class FormingHealthyHabitsPageViewModel : ViewModelBase
    {
        public ObservableCollection<HealthyHabitsButton> ButtonsList { get; } = new ObservableCollection<HealthyHabitsButton>();
        public HealthyHabitsButton SelectedButton { get; set; }
        public string Greetings { get; }
        public ICommand OpenNotificationsCommand { get; }
        public ICommand OpenFormingHealthyHabitsCommand { get; }

        private readonly string _memberName;
        private readonly IDataRepository<HealthyHabit> _healthyHabitsRepository;

        public FormingHealthyHabitsPageViewModel(ICoreServices coreServices,
             IDataRepository<HealthyHabit> healthyHabitsRepository) :
            base(coreServices)
        {
            _healthyHabitsRepository = healthyHabitsRepository;
            OpenNotificationsCommand = new DelegateCommand(async () => await OpenNotifications());

            // The generic command passes its parameter untouched to OpenFormingHealthyHabitsLink.
            OpenFormingHealthyHabitsCommand = new DelegateCommand<object>(async (e) => await OpenFormingHealthyHabitsLink(e));

            PopulateButtons();

            Greetings = "Forming Healthy Habits";
        }

        /// <summary>
        /// Started from the constructor and not awaited, so failures from the repository or item
        /// mapping are caught and logged here.
        /// </summary>
        private async void  PopulateButtons()
        {
            try
            {
                var hhdata = await _healthyHabitsRepository.GetAllAsync<HealthyHabit>(null, true);
             
                int countRow = 0;
                int countCol = 0;
                // Columns per row, reduced to 1 because it is compared with the zero-based column
                // index.
                int deviceItemlimit = 2;
                deviceItemlimit--; //2->1

                foreach (var item in hhdata)
                {
                    var newbutton = new HealthyHabitsButton { 
                        Name = item.Name, 
                        Description = item.Description,
                        GridRow = countRow,
                        GridCol = countCol,
                        CardLink = item.CardLink,
                        CardImage = item.CardImage
                    };

                    ButtonsList.Add(newbutton);
                    // Trace with three items: the first lands at row 0 col 0, the second at row 0
                    // col 1, which equals the limit, so the third wraps to row 1 col 0.
                    if (countCol == deviceItemlimit)
                    {
                        countCol = 0;
                        countRow++;
                    }
                    else
                    {
                        countCol++;
                    }
                }
            }
            catch (System.Exception exc)
            {
                Logger.LogException(exc);
            }
        }

        /// <summary>
        /// Same offline check as OpenFormingHealthyHabitsLink, taking the link as a string.
        /// </summary>
        private async void OpenFormingHealthyHabitsCommandAsync(string v)
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await PageDialogs.DisplayAlertAsync(Resources.Strings.OfflineMode, $"Please try again when you come back online", Resources.Strings.OK);
            }
            else
            {
                Device.OpenUri(new System.Uri(v));
            }
        }

        private async Task<INavigationResult> OpenMovementPrograms()
        {
            return await Navigation.NavigateAsync("ContactUsPage");
        }

        private async Task<INavigationResult> OpenMicrowaveMoves()
        {
            return await Navigation.NavigateAsync("ContactUsPage");
        }

        private async Task<INavigationResult> OpenStretches()
        {
            return await Navigation.NavigateAsync("ContactUsPage");
        }

        private async Task OpenFormingHealthyHabitsLink(object url)
        {
            try
            {
                // A null parameter is ignored; any other object is used through its ToString text.
                if (url == null)
                    return;

                var CardLinkParam = url.ToString();

                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    await PageDialogs.DisplayAlertAsync(Resources.Strings.OfflineMode, $"Please try again when you come back online", Resources.Strings.OK);
                }
                else
                {
                    // System.Uri throws UriFormatException for text that is not an absolute URI;
                    // the catch below logs it and nothing opens.
                    Device.OpenUri(new System.Uri(CardLinkParam));
                }
            }
            catch (System.Exception exc)
            {
                Logger.LogException(exc);
            }
        }

        private async Task<INavigationResult> OpenNotifications()
        {
            // Pushes the notification list onto the current navigation stack.
            return await Navigation.NavigateAsync("NotificationListPage");
        }
    }
}

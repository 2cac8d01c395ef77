/*
 * Gives the Tracking tab two commands, each navigating by registered page name, one to the
 * weight-loss results page and one to the ActiveATE results page, with each navigation run through
 * the base class's ExecuteTaskInLockAsync.
 */
using System.Windows.Input;
using DradaLio.Services;
using Prism.Commands;

namespace DradaLio.ViewModels
{
    /// <summary>
    /// The Tracking tab: its cards open weight tracking and the ActiveATE activity tracker.
    /// </summary>
    public class TrackingHomePageViewModel : ViewModelBase
    {
        public TrackingHomePageViewModel(ICoreServices coreServices) : base(coreServices)
        {
            // The page names are plain strings, so a page renamed without updating them makes
            // navigation fail only at run time.
            OpenWeightTrackingCommand = new DelegateCommand(async () => await ExecuteTaskInLockAsync(() => Navigation.NavigateAsync("WeightLossResultsPage")));
            OpenActiveAteCommand = new DelegateCommand(async () => await ExecuteTaskInLockAsync(() => Navigation.NavigateAsync("ActiveAteActivityTrackerResultsPage")));
        }

        public ICommand OpenWeightTrackingCommand { get; }

        public ICommand OpenActiveAteCommand { get; }
    }
}

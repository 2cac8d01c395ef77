// The phone lines that stand for the rest of the device: the camera's photo, the end of playing media, Firebase's
// token and pushed messages, tapping a posted notification, WorkManager running its enqueued work, and the push
// hub's registrations, and a developer opening a registered page by name.
// "pull TARGET": the user pulls down the list TARGET, whose RefreshView then refreshes.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using AndroidX.Work;
using DradaLio.Droid;
using Firebase.Messaging;
using Plugin.Media;
using Prism;
using Prism.Navigation;
using WindowsAzure.Messaging;
using Xamarin.CommunityToolkit.UI.Views;

namespace DradaLio.Phone
{
    internal static class Extras
    {
        public static void Run(Screen screen, string verb, string rest)
        {
            switch (verb)
            {
                case "photo":
                    CrossMedia.NextPhotoPath = System.IO.Path.GetFullPath(rest);
                    break;
                case "media-end":
                    var media = screen.Visible(screen.Page, 0).Select(e => e.Element).OfType<MediaElement>().FirstOrDefault()
                        ?? throw new InvalidOperationException("No media is playing.");
                    media.SimulateEnded();
                    break;
                case "token":
                    new FirebaseService().OnNewToken(rest);
                    break;
                case "push":
                    var parts = rest.Split('|');
                    new FirebaseService().OnMessageReceived(new RemoteMessage(parts[0].Trim(), parts.Length > 1 ? parts[1].Trim() : string.Empty, new Dictionary<string, string>()));
                    break;
                case "open-notification":
                    var notification = PhoneState.PostedNotifications.Values.LastOrDefault() ?? throw new InvalidOperationException("No notification is posted.");
                    notification.ContentIntent.Send();
                    if (notification.AutoCancel)
                    {
                        PhoneState.PostedNotifications.Remove(PhoneState.PostedNotifications.First(n => n.Value == notification).Key);
                    }

                    break;
                case "registrations":
                    foreach (var registration in NotificationHub.Registrations)
                    {
                        Console.Out.WriteLine($"hub {registration.HubName}: {registration.RegistrationId} [{string.Join(", ", registration.Tags)}]");
                    }

                    break;
                case "pull":
                    var refresh = Screen.FindParent<Xamarin.Forms.RefreshView>(Commands.Find(screen, rest)) ?? throw new InvalidOperationException($"'{rest}' can't be pulled.");
                    refresh.IsRefreshing = true;
                    break;
                case "navigate":
                    // A developer opening a registered page by name through the app's navigation service, for pages
                    // that nothing in the app leads to.
                    var navigation = (INavigationService)PrismApplicationBase.Current.Container.Resolve(typeof(INavigationService));
                    _ = navigation.NavigateAsync(rest);
                    break;
                case "run-work":
                    foreach (var work in PhoneState.EnqueuedWork)
                    {
                        var worker = (Worker)Activator.CreateInstance(work.Value.WorkerType, Application.Context, new WorkerParameters());
                        // WorkManager runs DoWork on a background thread, not the main one.
                        Console.Out.WriteLine($"work {work.Key}: {System.Threading.Tasks.Task.Run(() => worker.DoWork()).Result}");
                    }

                    break;
                default:
                    throw new InvalidOperationException($"Unknown line '{verb}'.");
            }
        }
    }
}

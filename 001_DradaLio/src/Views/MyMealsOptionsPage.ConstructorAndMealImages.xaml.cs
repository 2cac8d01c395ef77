/*
 * Receives a list of meal candidates, shows each with its placeholder image, and then looks up a
 * better image for each meal in the background. The Items setter prepares the candidates, and
 * OnAppearing starts one batch lookup the first time the page appears. For each meal, the lookup
 * turns a recipe search query into a URL, runs the search, and then either uses a ready image
 * string or caches downloaded image bytes to a file. Image assignments go through the main thread.
 * The per-item image button repeats the same lookup for a single meal.
 */
using DradaLio.Models;
using DradaLio.Shared.Services;
using DradaLio.Services;
using DradaLio.ViewModels;
using DradaLio.ViewModels.Pages;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Plugin.FirebaseAnalytics;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;

namespace DradaLio.Views
{
    [QueryProperty(nameof(Items), nameof(Items))]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyMealsOptionsPage : BasePage
    {
        /// <summary>
        /// Both image services are resolved once in the constructor, from two different namespaces.
        /// </summary>
        private DradaLio.Services.IPickImageService _pickImageService;
        private DradaLio.Shared.Services.IPickImageService _pickImageServices;
        List<MealCandidate> _mealItems;
        /// <summary>
        /// Set on the first appearance so that returning to the page does not start the batch
        /// lookup again.
        /// </summary>
        bool _searchExecuted;

        public List<MealCandidate> Items
        {
            get => _mealItems;
            // Before the list is stored, every candidate is mutated: its image is reset and '-' is
            // removed from its description. ForEach is called on the incoming list, so a null list
            // throws here.
            set
            {
                value.ForEach(mealCandidate =>
                {
                   // The placeholder shows until GetMealImage replaces Image, and it stays if no
                   // usable image is found.
                   mealCandidate.Image = mealCandidate.PlaceHolderMealImg;
                   mealCandidate.Description= mealCandidate.Description.RemoveSpecificCharacterFromString('-');
                });
                this._mealItems = value;
            }
        }

        public MyMealsOptionsPage()
        {
            InitializeComponent();
            _pickImageService = Xamarin.Forms.DependencyService.Get<DradaLio.Services.IPickImageService>();
            _pickImageServices = Xamarin.Forms.DependencyService.Get<DradaLio.Shared.Services.IPickImageService>();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            FirebaseAnalyticsImplementation.LogEvent("Select_My_Meal_Option", null);
            AddAnalytics("SelectMyMealOptionPage");

            if (!_searchExecuted)
            {
                // The flag is raised before the lookup starts, and it is never cleared for this
                // page instance.
                _searchExecuted = true;
                GetMealImage(Items);
            }
        }

        /// <summary>
        /// Fire-and-forget: the task is discarded, so its exceptions are not observed by the
        /// caller. URL lookups for all meals run concurrently, and the searches that follow run one
        /// meal at a time in list order.
        /// </summary>
        private void GetMealImage(List<MealCandidate> mealItems)
        {
            _=  Task.Run(async () =>
            {
                List<Task<(MealCandidate Meal, string URL)>> getUrlTasks = new List<Task<(MealCandidate Meal, string URL)>>();
                foreach (var item in mealItems)
                {
                    string searchUrl = $"/complexSearch?&addRecipeInformation=true&includeNutrition=false&addRecipeNutrition=false&fillIngredients=false&instructionsRequired=true&query={item.Name}";
                    // The tuple pairs each meal with its URL, so results stay matched to their
                    // meal after Task.WhenAll.
                    getUrlTasks.Add(Task.Run(async () => (item, await BingSearchService.GetUrlResponse(searchUrl))));
                }

                await Task.WhenAll(getUrlTasks);

                foreach (var getTask in getUrlTasks)
                {
                    var item = getTask.Result.Meal;
                    (string result, double cals, double protein, double sugar, double fat) = await BingSearchService.Search(getTask.Result.URL, false);

                    // A blank search result leaves this meal on its placeholder.
                    if (!string.IsNullOrWhiteSpace(result))
                    {
                        var content = await Helpers.GetFriendlyMealImages(result);

                        // An empty image string falls back to picking raw image bytes from the
                        // search result.
                        if (string.IsNullOrWhiteSpace(content))
                        {
                            await DependencyService.Get<DradaLio.Services.IPickImageService>()
                            .PickImage(result)
                            .ContinueWith(image =>
                            {
                                // Only byte arrays longer than SMALLEST_USABLE_IMAGE_LENGTH are
                                // kept. A shorter array leaves the placeholder in place.
                                if (image != null && image.Result.Length > Helpers.SMALLEST_USABLE_IMAGE_LENGTH)
                                {
                                    // The "N" Guid format gives a unique file name of 32 hex
                                    // digits, with no hyphens and no extension, in the app cache
                                    // directory.
                                    var imgPath = Path.Combine(FileSystem.CacheDirectory, Guid.NewGuid().ToString("N"));
                                    File.WriteAllBytes(imgPath, image.Result);
                                    // The continuation runs off the UI thread, so the property
                                    // change is marshalled to the main thread.
                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        item.Image = imgPath;
                                    });
                                }
                            });
                        }
                        else
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                item.Image = content;
                            });
                        }
                    }
                }

            });
        }

        /// <summary>
        /// Retries the image lookup for one meal, taken from the BindingContext of the tapped
        /// button's parent.
        /// </summary>
        private async void OnSearchMealImagesClicked(object sender, EventArgs e)
        {
            if ((sender as ImageButton) is ImageButton button && button != null)
            {
                var meal = button.Parent.BindingContext as MealCandidate;
                // Skips candidates that are not in the current Items list.
                if (Items.Contains(meal))
                {
                    // This query omits the addRecipeInformation and nutrition parameters that the
                    // batch lookup sends.
                    string searchUrl = $"/complexSearch?fillIngredients=false&instructionsRequired=true&query={meal.Name}";
                    var url = await BingSearchService.GetUrlResponse(searchUrl);

                    (string result, double cals, double protein, double sugar, double fat) = await BingSearchService.Search(url, false);
                    if (!string.IsNullOrWhiteSpace(result))
                    {
                        var content = await Helpers.GetFriendlyMealImages(result);

                        if (string.IsNullOrWhiteSpace(content))
                        {
                            await DependencyService.Get<DradaLio.Services.IPickImageService>()
                            .PickImage(result)
                            .ContinueWith(image =>
                            {
                                if (image != null && image.Result.Length > Helpers.SMALLEST_USABLE_IMAGE_LENGTH)
                                {
                                    var imgPath = Path.Combine(FileSystem.CacheDirectory, Guid.NewGuid().ToString("N"));
                                    File.WriteAllBytes(imgPath, image.Result);
                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        meal.Image = imgPath;
                                    });
                                }
                            });
                        }
                        else
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                meal.Image = content;
                            });
                        }
                    }
                }
            }
        }
	}
}

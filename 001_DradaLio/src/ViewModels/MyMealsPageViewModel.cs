/*
 * Declares the meals page's view model, which adds no members and takes all its behavior from
 * BaseNavigationViewModel.
 */
using DradaLio.Models;
using DradaLio.Resources;
using DradaLio.Services;
using Newtonsoft.Json;
using Plugin.FirebaseAnalytics;
using Plugin.Media;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DradaLio.ViewModels
{
	public class MyMealsPageViewModel : BaseNavigationViewModel
	{

	}
}

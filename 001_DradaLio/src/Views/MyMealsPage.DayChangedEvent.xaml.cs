/*
 * Gives the meals page a public event that passes subscribers a day number.
 */
using DradaLio.Renderers;
using DradaLio.Models;
using Microsoft.AppCenter.Analytics;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradaLio.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MyMealsPage : BasePage
{
		#region Delegates and Events
		/// <summary>
		/// Handlers get only the day number, with no sender or EventArgs.
		/// </summary>
		public delegate void DayChangedEventHandler(int dayNumber);

		/// <summary>
		/// Null until something subscribes, so it must be checked before raising.
		/// </summary>
		public event DayChangedEventHandler DayChanged;
		#endregion Delegates and Events
}

using DradaLio.Common;
using DradaLio.Helpers;
using DradaLio.Models;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradaLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    /// <summary>
    /// 
    /// Edit any of the past meals ingredients
    /// 
    /// </summary>
    public partial class MyMealsOptionsPage : BasePage
    {
    }
}

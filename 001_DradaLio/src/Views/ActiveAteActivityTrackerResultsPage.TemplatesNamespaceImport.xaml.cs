using DradaLio.Models;
using DradaLio.Views.Templates;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
#pragma warning disable 612
#pragma warning disable 618

namespace DradaLio.Views
{
    public partial class ActiveAteActivityTrackerResultsPage : BasePage
    {
    }
}

using DradaLio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradaLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActiveAteQuestionsPage : BasePage
    {
    }
}

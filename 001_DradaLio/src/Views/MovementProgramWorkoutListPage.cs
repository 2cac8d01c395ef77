using FFImageLoading.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradaLio.Views {
    public partial class MovementProgramWorkoutListPage : BasePage {
    }
}

/*
 * Page whose constructor only loads its paired XAML layout through InitializeComponent.
 */
using DradaLio.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradaLio.Views
{
    public partial class TermsAndConditionsPage : BasePage
    {
        public TermsAndConditionsPage()
        {
            InitializeComponent();
        }
	}
}

/*
 * Builds the page's layout from its XAML at runtime, then looks up three named elements so the
 * page's code can reach them through these fields.
 */
namespace DradaLio.Views
{
    public partial class MyMealsOptionsPage : BasePage
    {
        private BasePage MyMealsOptionsPageView;
        private Xamarin.Forms.CollectionView MealSelectionListView;
        private Xamarin.Forms.CollectionView MealsHadCollectionView;

        private void __InitComponentRuntime()
        {
            // This must run first, because the name lookups below search the element tree that
            // loading creates.
            Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(DradaLio.Views.MyMealsOptionsPage));
            this.MyMealsOptionsPageView = this.FindByName<BasePage>("MyMealsOptionsPageView");
            this.MealSelectionListView = this.FindByName<Xamarin.Forms.CollectionView>("MealSelectionListView");
            this.MealsHadCollectionView = this.FindByName<Xamarin.Forms.CollectionView>("MealsHadCollectionView");
        }
    }
}

using DradaLio.ViewModels;
using Xamarin.Forms;

namespace DradaLio.Views;

public partial class WeightLossUpdatePage : BasePage
{
	public WeightLossUpdatePage()
	{
		InitializeComponent();
        Editor editor = NotesEditor;

        // Hooks text changes only when the notes editor exists.
        if (editor != null)
        {
            editor.TextChanged += Editor_TextChanged;

        }
    }

    

    /// <summary>
    /// Keeps the typed note on the view model, which saves it and sends it with the weigh-in.
    /// </summary>
    private void Editor_TextChanged(object sender, TextChangedEventArgs e)
    {
        if (BindingContext is WeightLossUpdatePageViewModel viewmodel)
        {
            viewmodel.NoteText = e.NewTextValue;
        }
    }

    /// <summary>
    /// Only ever raises FrontAndSidePhotoGridWidth, never lowers it, so both photo areas share the
    /// widest width seen so far. Example: front 150 then side 180 gives 180.
    /// </summary>
    private void Grid_SizeChanged(object sender, System.EventArgs e)
    {
        // Keep the larger width of the front and side photo grids on the view model
        var viewmodel = BindingContext as WeightLossUpdatePageViewModel;
        // Skips the update until the view model is bound and both grids exist.
        if(viewmodel != null && FrontPhotoGrid != null && SidePhotoGrid != null)
        {
            if(viewmodel.FrontAndSidePhotoGridWidth < FrontPhotoGrid.Width)
            {
                viewmodel.FrontAndSidePhotoGridWidth = FrontPhotoGrid.Width;
            }

            if (viewmodel.FrontAndSidePhotoGridWidth < SidePhotoGrid.Width)
            {
                viewmodel.FrontAndSidePhotoGridWidth = SidePhotoGrid.Width;
            }
        }
    }

    

}

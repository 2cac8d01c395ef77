/*
 * A list view with no selection gesture that clears any selected item whenever selection changes,
 * and calls RegisterRendering after each size allocation.
 */
using Syncfusion.ListView.XForms;
using Xamarin.Forms;

namespace DradaLio.Controls
{
	public class NonSwipableListView : SfListView
	{
		public NonSwipableListView() : base()
		{
			SelectionGesture = SelectionGesture.None;
		}

		protected override void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);
			RegisterRendering();
		}

		protected override void OnSelectionChanged(ItemSelectionChangedEventArgs args)
		{
			SelectedItem = null;

			base.OnSelectionChanged(args);
		}
	}
}

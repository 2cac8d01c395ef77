/*
 * Builds in code the item template for a list of questions and refreshes that list whenever the
 * page's binding context changes. Each item becomes a Syncfusion radio button inside a radio group
 * and two stack layouts. Its check state and command parameter bind to the item, while its command
 * and visibility bind to the view model through the list's own binding context.
 */
using DradaLio.Common;
using DradaLio.Models;
using DradaLio.Models.CommonValidation;
using DradaLio.ViewModels;
using DradaLio.ViewModels.Common;
using DradaLio.IntialisationHelper;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace DradaLio.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ActiveAteQuestionsPage : BasePage
	{
		#region -- Overrides --

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			// Resolves bug where if a user paginated and the radio buttons were not getting generated again
			ActiveAteQuestionsPageRoot.ItemsSource = null;
			ActiveAteQuestionRadioGroup.Children.Clear();

			// The "as" cast gives null for any other context type, and the "?." then sets
			// ItemsSource to null, leaving the list empty.
			var questionVm = BindingContext as ActiveAteQuestionsPageViewModel;

			ActiveAteQuestionsPageRoot.ItemsSource = questionVm?.PaginatedQuestionCategories;
		}

		public ActiveAteQuestionsPage() : base()
		{
			InitializeComponent();

			// The factory runs once for each item. Bindings without a source resolve against that
			// item, while bindings whose source is ActiveAteQuestionsPageRoot read the view model
			// from the list's BindingContext.
			ActiveAteQuestionsPageRoot.ItemTemplate = new DataTemplate(() =>
			{
				var answerButton = new RadioButton.CustomControl.RadioButtonControl()
				{
					GroupKey = (RadioButton.ButtonGroupKey)Application.Current.Resources["AnswerGroup"],
					RadioPosition = RadioButton.CustomControl.RadioButtonPosition.left,
					CornerRadius = 5,
					ItemTemplate = new DataTemplate(() =>
					{
						// Unlike the other bindings, this one takes the page's BindingContext as
						// its source, read at the moment this inner template runs.
						var currentContentView = new StackLayout
						{
							BindingContext = this,
						};

						currentContentView.SetBinding(IsVisibleProperty,
							new Binding("BindingContext.AnswerSectionVisible",
								source: BindingContext));

						return currentContentView;
					})
				};
				// TwoWay, so checking the button writes HasAnswerBeenChosen back onto the item.
				answerButton.SetBinding(Syncfusion.XForms.Buttons.SfButton.IsCheckedProperty,
					new Binding("HasAnswerBeenChosen", BindingMode.TwoWay));
				answerButton.SetBinding(Syncfusion.XForms.Buttons.SfButton.CommandProperty,
					new Binding("BindingContext.ActiveAteAnswerSelectedCommand",
						source: ActiveAteQuestionsPageRoot));
				// The selection command receives the item's FormattedAnswerTextHidden as its
				// argument.
				answerButton.SetBinding(Syncfusion.XForms.Buttons.SfButton.CommandParameterProperty,
					new Binding("FormattedAnswerTextHidden"));
				answerButton.SetBinding(IsVisibleProperty,
					new Binding("BindingContext.AnswerSectionVisible",
						source: ActiveAteQuestionsPageRoot));

				var radioGroup = new Syncfusion.XForms.Buttons.SfRadioGroup()
				{
					StyleId = "ActiveAteQuestionRadioGroup",
					HorizontalOptions = LayoutOptions.Start,
					WidthRequest = 350,
					Children =
					{
						answerButton
					}
				};
				radioGroup.SetBinding(IsVisibleProperty,
					new Binding("BindingContext.AnswerSectionVisible", source: ActiveAteQuestionsPageRoot));

				var answerSection = new StackLayout
				{
					Orientation = StackOrientation.Vertical,
					Padding = new Thickness(0,10,0,10),
					Children =
					{
						radioGroup
					}
				};
				answerSection.SetBinding(IsVisibleProperty,
					new Binding("BindingContext.AnswerSectionVisible", source: ActiveAteQuestionsPageRoot));

				var layout = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					Children =
					{
						answerSection
					}
				};
				// Every nesting level binds to the same AnswerSectionVisible flag, so clearing it
				// hides the whole row.
				layout.SetBinding(IsVisibleProperty,
					new Binding("BindingContext.AnswerSectionVisible", source: ActiveAteQuestionsPageRoot));

				return layout;
			});

		}
        #endregion
    }
}

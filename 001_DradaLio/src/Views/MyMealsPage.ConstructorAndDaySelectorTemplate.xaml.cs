/*
 * Builds the meals page and a template for day-selector cells: a button with the day text above a
 * label with the date, both styled from the item's CurrentState through converters. The button
 * runs the page view model's DaySelectorChosenCommand with the item's DayText. Styles and
 * converters are fetched by key through GetResource, which checks page resources first.
 */
using DradaLio.Services;
using DradaLio.ViewModels;
using Syncfusion.ListView.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradaLio.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MyMealsPage : BasePage
	{
		public MyMealsPage()
		{
			InitializeComponent();
		}

		private DataTemplate CreateDaySelectorTemplate()
		{
			return new DataTemplate(() =>
			{
				var dayButton = new Button
				{
					StyleId = "DayButton",
					Style = (Style)GetResource("DaySelectorBtnDefaultStyle")
				};
				dayButton.SetBinding(Button.TextProperty, "DayOnlyText");
				Grid.SetRow(dayButton, 0);
				dayButton.SetBinding(Button.BorderColorProperty,
					new Binding("CurrentState", converter: (IValueConverter)GetResource("DaySelectorStateConverter")));
				dayButton.SetBinding(VisualElement.BackgroundColorProperty,
					new Binding("CurrentState", converter: (IValueConverter)GetResource("DaySelectorStateBackgroundConverter")));
				// The binding source is the page rather than the day item, so the command comes
				// from the page's binding context, while the parameter below still comes from the
				// item.
				dayButton.SetBinding(Button.CommandProperty,
					new Binding("BindingContext.DaySelectorChosenCommand", source: this));
				dayButton.SetBinding(Button.CommandParameterProperty, "DayText");
				// The button is kept out of the accessibility tree so that the outer layout
				// announces the whole cell instead.
				AutomationProperties.SetIsInAccessibleTree(dayButton, false);

				var dateLabel = new Label
				{
					StyleId = "DateLabel",
					Style = (Style)GetResource("DaySelectorTextDefaultStyle")
				};
				dateLabel.SetBinding(Label.TextProperty, "DateOnlyText");
				Grid.SetRow(dateLabel, 1);
				dateLabel.SetBinding(Label.TextColorProperty,
					new Binding("CurrentState", converter: (IValueConverter)GetResource("DaySelectorStateConverter")));
				dateLabel.SetBinding(Label.FontFamilyProperty,
					new Binding("CurrentState", converter: (IValueConverter)GetResource("DaySelectorStateTextFontFamilyConverter")));

				// Row 0 is a fixed 50 units high for the button, and the second row takes the
				// remaining height for the date.
				var grid = new Grid
				{
					RowDefinitions =
					{
						new RowDefinition { Height = 50 },
						new RowDefinition()
					}
				};
				grid.Children.Add(dayButton);
				grid.Children.Add(dateLabel);

				var layout = new StackLayout();
				AutomationProperties.SetIsInAccessibleTree(layout, true);
				// Both bindings pass the whole item to the same converter, and the converter
				// parameter tells it which accessibility text to produce.
				layout.SetBinding(AutomationProperties.NameProperty,
					new Binding(".", converter: (IValueConverter)GetResource("AccessibilityDayAnnouncer"), converterParameter: AutomationProperties.NameProperty));
				layout.SetBinding(AutomationProperties.HelpTextProperty,
					new Binding(".", converter: (IValueConverter)GetResource("AccessibilityDayAnnouncer"), converterParameter: AutomationProperties.HelpTextProperty));
				layout.Children.Add(grid);

				return layout;
			});
		}

		private object GetResource(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;

			return Application.Current.Resources[key];
		}
	}
}

/*
 * Builds the results page, gives it a new ActiveAteActivityTrackerResultsPageVM as binding
 * context, and builds each week-selector item in code. Each item is a StackLayout holding a Grid
 * with one button. The button's text, colours and command parameter bind to the week item, while
 * its command binds to the page's view model. Resources are looked up on the page first and then
 * on the application.
 */
using DradaLio.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace DradaLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Views\\ActiveAteActivityTrackerResultsPage.xaml")]
    public partial class ActiveAteActivityTrackerResultsPage : BasePage
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ActiveAteActivityTrackerResultsPage()
        {
            // Any exception from building the view or the view model goes to debug output and the
            // page is still returned; if InitializeComponent throws, BindingContext is left unset.
            try
            {
                InitializeComponent();
                BindingContext = new ActiveAteActivityTrackerResultsPageVM();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Item template for a single week in the week selector
        /// </summary>
        private sealed class WeekSelectorItemTemplate
        {
            private readonly ActiveAteActivityTrackerResultsPage root;

            internal WeekSelectorItemTemplate(ActiveAteActivityTrackerResultsPage root)
            {
                this.root = root;
            }

            internal object LoadDataTemplate()
            {
                var weekButton = new Button();
                var grid = new Grid();
                var layout = new StackLayout();

                var nameScope = new NameScope();
                // The name scope belongs to this one layout, so "WeekButton" is registered once
                // per generated item and repeated items do not collide.
                NameScope.SetNameScope(layout, nameScope);
                ((INameScope)nameScope).RegisterName("WeekButton", weekButton);
                if (weekButton.StyleId == null)
                {
                    weekButton.StyleId = "WeekButton";
                }

                // The layout carries the spoken name and help text, and the button is removed from
                // the tree below, so each week is announced once. The same converter gives both
                // texts, and the target property passed as parameter picks which one.
                layout.SetValue(AutomationProperties.IsInAccessibleTreeProperty, (bool?)true);
                layout.SetBinding(AutomationProperties.NameProperty,
                    new Binding(".",
                        converter: (IValueConverter)FindResource("AccessibilityWeekAnnouncer"),
                        converterParameter: AutomationProperties.NameProperty));
                layout.SetBinding(AutomationProperties.HelpTextProperty,
                    new Binding(".",
                        converter: (IValueConverter)FindResource("AccessibilityWeekAnnouncer"),
                        converterParameter: AutomationProperties.HelpTextProperty));

                // Row 0 is fixed at 50 units and holds the button; row 1 is star-sized and left
                // empty.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
                grid.RowDefinitions.Add(new RowDefinition());

                weekButton.SetBinding(Button.TextProperty, new Binding("WeekOnlyText"));
                weekButton.Style = (Style)FindResource("WeekSelectorBtnDefaultStyle");
                Grid.SetRow(weekButton, 0);
                weekButton.BorderWidth = 1d;
                weekButton.SetBinding(Button.TextColorProperty,
                    new Binding("CurrentState", converter: (IValueConverter)FindResource("WeekSelectorStateFontColourConverter")));
                weekButton.SetBinding(Button.BorderColorProperty,
                    new Binding("CurrentState", converter: (IValueConverter)FindResource("WeekSelectorStateConverter")));
                weekButton.SetBinding(VisualElement.BackgroundColorProperty,
                    new Binding("CurrentState", converter: (IValueConverter)FindResource("WeekSelectorStateBackgroundConverter")));
                // The command comes from the named page root's BindingContext, not from the week
                // item, and the item's WeekNum is passed as the parameter.
                weekButton.SetBinding(Button.CommandProperty,
                    new Binding("BindingContext.WeekSelectorChosenCommand",
                        source: root.FindByName("ActiveAteActivityTrackerResultsPageRoot")));
                weekButton.SetBinding(Button.CommandParameterProperty, new Binding("WeekNum"));
                weekButton.SetValue(AutomationProperties.IsInAccessibleTreeProperty, (bool?)false);

                grid.Children.Add(weekButton);
                layout.Children.Add(grid);
                return layout;
            }

            private object FindResource(string key)
            {
                if (root.Resources != null && root.Resources.TryGetValue(key, out object value))
                {
                    return value;
                }

                // Keys missing from the page's resources fall back here; the indexer throws if the
                // application lacks the key too.
                return Application.Current.Resources[key];
            }
        }
    }
}

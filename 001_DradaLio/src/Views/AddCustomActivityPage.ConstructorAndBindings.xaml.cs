/*
 * Connects the add-activity page's controls to whatever view model is set as its binding context,
 * in code rather than markup. The constructor builds the controls, then binds the title, the name
 * entry, the two pickers and the three add buttons to view model properties by name. Toolkit
 * behaviors turn the entry's and pickers' change events into view model commands.
 */
using DradaLio.ViewModels;
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradaLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddCustomActivityPage : BasePage
    {
        public AddCustomActivityPage()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which assigns the named controls this method binds;
            // otherwise those fields would still be null.
            ApplyBindings();
        }

        private void ApplyBindings()
        {
            // The binding paths are only strings, so a binding context without a matching property
            // leaves that binding empty rather than failing to compile.
            SetBinding(Page.TitleProperty, nameof(AddCustomActivityPageViewModel.Title));

            activityname.SetBinding(Entry.TextProperty, nameof(AddCustomActivityPageViewModel.ActivityName));
            activityname.Behaviors.Add(CreateEventCommand("TextChanged", nameof(AddCustomActivityPageViewModel.ActivityTextChangedCommand)));
            // All three add buttons share one command, but each has its own enabled flag.
            AddActivityBtn.SetBinding(Button.CommandProperty, nameof(AddCustomActivityPageViewModel.CustomPartBtnCommand));
            AddActivityBtn.SetBinding(VisualElement.IsEnabledProperty, nameof(AddCustomActivityPageViewModel.AddActivityBtnIsEnabled));

            categoryPicker.SetBinding(Picker.SelectedItemProperty, nameof(AddCustomActivityPageViewModel.Category));
            categoryPicker.SetBinding(Picker.ItemsSourceProperty, nameof(AddCustomActivityPageViewModel.CategoryList));
            categoryPicker.Behaviors.Add(CreateEventCommand("SelectedIndexChanged", nameof(AddCustomActivityPageViewModel.CategorySelectedIndexChangedCommand)));
            AddCategoryBtn.SetBinding(Button.CommandProperty, nameof(AddCustomActivityPageViewModel.CustomPartBtnCommand));
            AddCategoryBtn.SetBinding(VisualElement.IsEnabledProperty, nameof(AddCustomActivityPageViewModel.AddCategoryBtnIsEnabled));

            timePicker.SetBinding(Picker.SelectedItemProperty, nameof(AddCustomActivityPageViewModel.TimeTaken));
            timePicker.SetBinding(Picker.ItemsSourceProperty, nameof(AddCustomActivityPageViewModel.TimeList));
            timePicker.Behaviors.Add(CreateEventCommand("SelectedIndexChanged", nameof(AddCustomActivityPageViewModel.TimeSelectedIndexChangedCommand)));
            AddTimeBtn.SetBinding(Button.CommandProperty, nameof(AddCustomActivityPageViewModel.CustomPartBtnCommand));
            AddTimeBtn.SetBinding(VisualElement.IsEnabledProperty, nameof(AddCustomActivityPageViewModel.AddTimeBtnIsEnabled));
        }

        /// <summary>
        /// Called once per control, so each control gets its own behavior instance, whose Command
        /// binding is looked up by path.
        /// </summary>
        private static EventToCommandBehavior CreateEventCommand(string eventName, string commandPath)
        {
            var behavior = new EventToCommandBehavior { EventName = eventName };
            behavior.SetBinding(EventToCommandBehavior.CommandProperty, commandPath);
            return behavior;
        }
    }
}

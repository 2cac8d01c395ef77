// The user's lines: show | tap TARGET | type TARGET TEXT | pick TARGET ITEM | set TARGET NUMBER | tab TITLE | back |
// answer BUTTON | network on|off | photo FILE | media-end | token VALUE | push TITLE | BODY | open-notification | run-work.
// TARGET is an element's x:Name, AutomationId or visible text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.App;
using AndroidX.Work;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace DradaLio.Phone
{
    internal static class Commands
    {
        public static void Run(Screen screen, string verb, string rest)
        {
            switch (verb)
            {
                case "show":
                    break;
                case "tap":
                    Tap(screen, Find(screen, rest));
                    break;
                case "type":
                    Type(screen, rest);
                    break;
                case "pick":
                    Pick(screen, rest);
                    break;
                case "set":
                    Set(screen, rest);
                    break;
                case "tab":
                    var tabbed = Screen.FindParent<TabbedPage>(screen.Page) ?? throw new InvalidOperationException("There are no tabs on this screen.");
                    tabbed.CurrentPage = tabbed.Children.FirstOrDefault(c => c.Title == rest) ?? throw new InvalidOperationException($"No tab '{rest}'.");
                    break;
                case "back":
                    Back();
                    break;
                case "answer":
                    var dialog = HeadlessPlatform.OpenDialogs.FirstOrDefault() ?? throw new InvalidOperationException("No alert is open.");
                    HeadlessPlatform.Answer(dialog, rest);
                    break;
                case "network":
                    // Sets the access directly; Xamarin.Essentials' Connectivity has no setter and
                    // only reports what the device's network is.
                    Connectivity.SetNetworkAccess(rest == "off" ? NetworkAccess.None : NetworkAccess.Internet);
                    break;
                default:
                    Extras.Run(screen, verb, rest);
                    break;
            }
        }

        /// <summary>
        /// The first visible element whose name, AutomationId or text is the target (exactly, then ignoring case), else
        /// whose StyleId (a code-built page's name) is.
        /// </summary>
        public static Element Find(Screen screen, string target, Func<Element, bool> filter = null)
        {
            var elements = screen.Visible(screen.Page, 0).Select(e => e.Element).Where(e => filter == null || filter(e)).ToList();
            return elements.FirstOrDefault(e => screen.NameOf(e) == target)
                ?? elements.FirstOrDefault(e => Screen.TextOf(e) == target)
                ?? elements.FirstOrDefault(e => string.Equals(Screen.TextOf(e)?.Trim(), target, StringComparison.OrdinalIgnoreCase))
                ?? elements.FirstOrDefault(e => e is Label l && l.FormattedText != null && l.FormattedText.Spans.Any(s => string.Equals(s.Text?.Trim(), target, StringComparison.OrdinalIgnoreCase)))
                // An unnamed element with no text (a PIN field) goes by its kind, as the screen prints it: Entry.
                ?? elements.FirstOrDefault(e => e.GetType().Name == target && screen.NameOf(e) == null)
                ?? elements.FirstOrDefault(e => e.StyleId == target)
                ?? throw new InvalidOperationException($"Nothing called '{target}' on the screen.");
        }

        private static void Tap(Screen screen, Element element)
        {
            switch (element)
            {
                case Button button:
                    Require(button.IsEnabled, element);
                    // Raises Clicked and runs the button's command only. A finger on a device also
                    // raises Pressed and Released first, so handlers of those never run here.
                    button.SendClicked();
                    return;
                case ImageButton imageButton:
                    imageButton.SendClicked();
                    return;
                case CheckBox checkBox:
                    checkBox.IsChecked = !checkBox.IsChecked;
                    return;
                case Switch toggle:
                    toggle.IsToggled = !toggle.IsToggled;
                    return;
                case RadioButton radio:
                    radio.IsChecked = true;
                    return;
            }

            var isChecked = element.GetType().GetProperty("IsChecked");
            if (isChecked != null && isChecked.CanWrite)
            {
                isChecked.SetValue(element, isChecked.PropertyType == typeof(bool?) ? (object)true : true);
                return;
            }

            for (var e = element; e != null; e = e.Parent)
            {
                var recognizers = (e as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().ToList() ?? new List<TapGestureRecognizer>();
                if (e is Label label && label.FormattedText != null)
                {
                    recognizers.AddRange(label.FormattedText.Spans.SelectMany(s => s.GestureRecognizers.OfType<TapGestureRecognizer>()));
                }

                if (recognizers.Count > 0)
                {
                    recognizers.ForEach(r => r.SendTapped((View)e));
                    return;
                }

                // The item is selected where the walk leaves its view, so a tappable view inside it takes the tap first.
                if (screen.TryGetItem(e, out var item, out var list) && !screen.TryGetItem(e.Parent, out _, out _) && list is SelectableItemsView selectable && selectable.SelectionMode != SelectionMode.None)
                {
                    selectable.SelectedItem = item;
                    return;
                }

                if (e is Page)
                {
                    break;
                }
            }

            // A view that takes no tap passes it to the nearest tappable view in or around it: a card's face, a clear
            // button laid over a label.
            for (var around = element; around != null && !(around is Page); around = around.Parent)
            {
                var inner = screen.Visible(around, 0).Select(v => v.Element).Skip(1)
                    .FirstOrDefault(v => v is Button || (v is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any()));
                if (inner != null)
                {
                    Tap(screen, inner);
                    return;
                }
            }

            throw new InvalidOperationException($"'{Screen.TextOf(element) ?? element.GetType().Name}' can't be tapped.");
        }

        private static void Type(Screen screen, string rest)
        {
            var (target, text) = Split(rest);
            var element = Find(screen, target, e => e is InputView || e.GetType().GetProperty("InputView") != null);
            var input = element as InputView ?? (InputView)element.GetType().GetProperty("InputView").GetValue(element);
            Require(input.IsEnabled, input);
            // Sets the whole text in one step, so TextChanged fires once with the full value,
            // where typing on a device fires it for each character.
            input.Text = text;
        }

        private static void Pick(Screen screen, string rest)
        {
            var (target, itemText) = Split(rest);
            Element element = null;
            // A picker may be named by its title or shown item, several words long: the longest leading words that do.
            for (var space = rest.LastIndexOf(' '); element == null && space > 0; space = rest.LastIndexOf(' ', space - 1))
            {
                (target, itemText) = (rest.Substring(0, space), rest.Substring(space + 1));
                element = screen.Visible(screen.Page, 0).Select(e => e.Element).OfType<Picker>().FirstOrDefault(p => p.Title == target || Screen.TextOf(p) == target);
            }

            (target, itemText) = element == null ? Split(rest) : (target, itemText);
            element = element ?? Find(screen, target);
            if (element is Picker picker)
            {
                var index = picker.Items.IndexOf(itemText);
                if (index < 0 && picker.ItemsSource != null)
                {
                    index = picker.ItemsSource.Cast<object>().ToList().FindIndex(i => i?.ToString() == itemText);
                }

                picker.SelectedIndex = index >= 0 ? index : throw new InvalidOperationException($"'{itemText}' is not in {target}.");
                return;
            }

            if (element is SelectableItemsView list)
            {
                var itemView = screen.Visible(list, 0).Select(e => e.Element).FirstOrDefault(e => Screen.TextOf(e) == itemText && screen.TryGetItem(e, out _, out var owner) && owner == list)
                    ?? throw new InvalidOperationException($"'{itemText}' is not in {target}.");
                screen.TryGetItem(itemView, out var item, out _);
                list.SelectedItem = item;
                return;
            }

            throw new InvalidOperationException($"{target} is not a list.");
        }

        private static void Set(Screen screen, string rest)
        {
            var (target, number) = Split(rest);
            // A slider or number box takes a value; a segmented control the index of the segment chosen.
            var element = Find(screen, target, e => (e.GetType().GetProperty("Value") ?? e.GetType().GetProperty("SelectedIndex")) != null);
            var value = element.GetType().GetProperty("Value") ?? element.GetType().GetProperty("SelectedIndex");
            var type = Nullable.GetUnderlyingType(value.PropertyType) ?? value.PropertyType;
            var parsed = double.Parse(number, CultureInfo.InvariantCulture);
            // Jumps straight to the value, so ValueChanged fires once, where dragging a slider on
            // a device passes through values on the way.
            value.SetValue(element, type == typeof(object) ? parsed : Convert.ChangeType(parsed, type, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Android's back button: the top modal page or the main page handles it first; a modal page that doesn't
        /// is closed.
        /// </summary>
        private static void Back()
        {
            var main = Xamarin.Forms.Application.Current.MainPage;
            var modal = main.Navigation.ModalStack.LastOrDefault();
            if (!(modal ?? main).SendBackButtonPressed() && modal != null)
            {
                _ = main.Navigation.PopModalAsync();
            }
        }

        private static (string First, string Remainder) Split(string text)
        {
            var space = text.IndexOf(' ');
            return space < 0 ? (text, string.Empty) : (text.Substring(0, space), text.Substring(space + 1));
        }

        private static void Require(bool condition, Element element)
        {
            if (!condition)
            {
                throw new InvalidOperationException($"'{Screen.TextOf(element) ?? element.GetType().Name}' is disabled.");
            }
        }
    }
}

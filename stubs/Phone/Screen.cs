// What the phone's user sees: the visible page (with its tabs), each visible element with its kind, name and text
// or value, list items as their templates show them, open alerts and action sheets, and what the app opened, shared,
// notified or registered since the last screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Android.App;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace DradaLio.Phone
{
    /// <summary>
    /// Renders the phone's current page as text. Print walks the page depth-first through Visible,
    /// which skips hidden elements and shows list items through their templates. It writes one line
    /// per element that Describe can put into words, indented by how many of its ancestors were
    /// printed. After the elements come open dialogs, then opened or shared intents and
    /// notifications not yet printed, and new crash-service errors go to standard error. Item views
    /// are kept per list and reused while the item is the same reference, so TryGetItem can map an
    /// element back to the item it shows.
    /// </summary>
    public class Screen
    {
        private static readonly FieldInfo NamesField = typeof(NameScope).GetField("_names", BindingFlags.NonPublic | BindingFlags.Instance);
        private readonly TextWriter _out;
        private readonly Dictionary<ItemsView, List<KeyValuePair<object, View>>> _itemViews = new Dictionary<ItemsView, List<KeyValuePair<object, View>>>();
        private readonly Dictionary<ListView, List<KeyValuePair<object, View>>> _cellViews = new Dictionary<ListView, List<KeyValuePair<object, View>>>();
        private int _intentsShown;
        private int _errorsShown;
        private readonly HashSet<object> _notificationsShown = new HashSet<object>();

        public Screen(TextWriter output)
        {
            _out = output;
        }

        public Page Page => HeadlessPlatform.UpdateVisiblePage();

        public void Print()
        {
            var page = Page;
            if (page == null)
            {
                _out.WriteLine("== (no page) ==");
                return;
            }

            _out.WriteLine($"== {page.GetType().Name}: {page.Title} ==");
            var tabbed = FindParent<TabbedPage>(page);
            if (tabbed != null)
            {
                _out.WriteLine("  tabs: " + string.Join(" | ", tabbed.Children.Select(c => c == tabbed.CurrentPage ? $"[{c.Title}]" : c.Title)));
            }

            var printed = new HashSet<Element>();
            foreach (var (element, _) in Visible(page, 1))
            {
                var line = Describe(element);
                if (line != null)
                {
                    printed.Add(element);
                    var depth = 1;
                    for (var parent = element.Parent; parent != null; parent = parent.Parent)
                    {
                        depth += printed.Contains(parent) ? 1 : 0;
                    }

                    _out.WriteLine(new string(' ', depth * 2) + line);
                }
            }

            foreach (var dialog in HeadlessPlatform.OpenDialogs.ToList())
            {
                if (dialog is AlertArguments alert)
                {
                    _out.WriteLine($"alert: {alert.Title} | {alert.Message} [{string.Join("] [", new[] { alert.Accept, alert.Cancel }.Where(b => b != null))}]");
                }
                else if (dialog is ActionSheetArguments sheet)
                {
                    var buttons = new[] { sheet.Destruction }.Concat(sheet.Buttons ?? Enumerable.Empty<string>()).Append(sheet.Cancel).Where(b => b != null);
                    _out.WriteLine($"action sheet: {sheet.Title} [{string.Join("] [", buttons)}]");
                }
            }

            foreach (var intent in PhoneState.OpenedIntents.Skip(_intentsShown))
            {
                var text = intent.GetStringExtra(Android.Content.Intent.ExtraText);
                _out.WriteLine(text != null ? $"shared: {text}" : $"opened: {intent.Data}");
            }

            _intentsShown = PhoneState.OpenedIntents.Count;
            foreach (var notification in PhoneState.PostedNotifications.Values.Where(n => _notificationsShown.Add(n)))
            {
                _out.WriteLine($"notification: {notification.ContentTitle} | {notification.ContentText}");
            }

            // A blank line ends each screen.
            _out.WriteLine();
            lock (Microsoft.AppCenter.Crashes.Crashes.TrackedErrors)
            {
                // What the app reported to its crash service: the user does not see it, the developer does.
                foreach (var error in Microsoft.AppCenter.Crashes.Crashes.TrackedErrors.Skip(_errorsShown))
                {
                    Console.Error.WriteLine($"reported error: {error.Exception}");
                }

                _errorsShown = Microsoft.AppCenter.Crashes.Crashes.TrackedErrors.Count;
            }

            _out.Flush();
        }

        /// <summary>
        /// Every visible element under the root, with its depth, list items included.
        /// </summary>
        public IEnumerable<(Element Element, int Depth)> Visible(Element root, int depth)
        {
            if (root is VisualElement visual && !visual.IsVisible)
            {
                yield break;
            }

            if (!(root is Page))
            {
                yield return (root, depth);
            }

            foreach (var child in Children(root))
            {
                foreach (var descendant in Visible(child, depth + 1))
                {
                    yield return descendant;
                }
            }
        }

        public string NameOf(Element element)
        {
            for (Element scopeHolder = element; scopeHolder != null; scopeHolder = scopeHolder.Parent)
            {
                if (NameScope.GetNameScope(scopeHolder) is NameScope scope && NamesField?.GetValue(scope) is Dictionary<string, object> names)
                {
                    var name = names.FirstOrDefault(entry => entry.Value == element).Key;
                    if (name != null)
                    {
                        return name;
                    }
                }
            }

            return string.IsNullOrEmpty(element.AutomationId) ? null : element.AutomationId;
        }

        /// <summary>
        /// The item shown by a list item's view, when the element belongs to one.
        /// </summary>
        public bool TryGetItem(Element element, out object item, out Element list)
        {
            foreach (var entry in _itemViews.Select(e => ((Element)e.Key, e.Value)).Concat(_cellViews.Select(e => ((Element)e.Key, e.Value))))
            {
                foreach (var pair in entry.Value)
                {
                    for (Element e = element; e != null; e = e.Parent)
                    {
                        if (e == pair.Value)
                        {
                            item = pair.Key;
                            list = entry.Item1;
                            return true;
                        }
                    }
                }
            }

            item = null;
            list = null;
            return false;
        }

        public static string TextOf(Element element)
        {
            switch (element)
            {
                case Label label:
                    return label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;
                case Button button:
                    return button.Text;
                case Entry entry:
                    return entry.IsPassword && !string.IsNullOrEmpty(entry.Text) ? new string('•', entry.Text.Length) : entry.Text;
                case Editor editor:
                    return editor.Text;
                case Picker picker:
                    return picker.SelectedIndex < 0 ? null : picker.ItemDisplayBinding == null ? picker.SelectedItem?.ToString() : picker.Items.ElementAtOrDefault(picker.SelectedIndex) ?? picker.SelectedItem?.ToString();
                case WebView webView:
                    return webView.Source is HtmlWebViewSource html ? Regex.Replace(Regex.Replace(html.Html ?? string.Empty, "<[^>]+>", " "), @"\s+", " ").Trim() : (webView.Source as UrlWebViewSource)?.Url;
                case Image image:
                    return (image.Source as FileImageSource)?.File ?? (image.Source as UriImageSource)?.Uri?.ToString();
            }

            var text = element.GetType().GetProperty("Text")?.GetValue(element) as string;
            return text;
        }

        private string Describe(Element element)
        {
            var kind = element.GetType().Name;
            var name = NameOf(element);
            var label = name == null ? kind : $"{kind} {name}";
            var text = TextOf(element);
            switch (element)
            {
                case Label _:
                    return string.IsNullOrWhiteSpace(text) ? null : $"{label}: {text}";
                case Button button:
                    return $"{label}: {text}{(button.IsEnabled ? string.Empty : " (disabled)")}";
                case Entry entry:
                    return $"{label}: {text}{(string.IsNullOrEmpty(entry.Text) && entry.Placeholder != null ? $"[{entry.Placeholder}]" : string.Empty)}{(entry.IsEnabled ? string.Empty : " (disabled)")}";
                case Editor _:
                case WebView _:
                    return $"{label}: {text}";
                case Picker picker:
                    return $"{label}: {text} ({picker.Items.Count} items: {string.Join(", ", picker.Items.Take(3))}{(picker.Items.Count > 3 ? ", ..." : string.Empty)})";
                case CheckBox checkBox:
                    return $"{label}: [{(checkBox.IsChecked ? "x" : " ")}]";
                case Switch toggle:
                    return $"{label}: {(toggle.IsToggled ? "on" : "off")}";
                case Slider slider:
                    return $"{label}: {slider.Value}";
                case Image _:
                    return text == null ? null : $"{label}: {text}";
                case ActivityIndicator indicator:
                    return indicator.IsRunning ? $"{label}: running" : null;
                case ItemsView _:
                case ListView _:
                    return $"{label}:";
            }

            var type = element.GetType();
            if (type.Namespace != null && !type.Namespace.StartsWith("Xamarin.Forms") && !type.Namespace.StartsWith("DradaLio"))
            {
                var values = new[] { "Text", "Title", "IsChecked", "Value", "SelectedIndex", "IsBusy", "CurrentState", "Source" }
                    .Select(p => (p, v: type.GetProperty(p)?.GetValue(element)))
                    .Where(pv => pv.v != null && !(pv.v is string s && s.Length == 0))
                    .Select(pv => $"{pv.p}={pv.v}");
                return $"{label}: {string.Join(", ", values)}";
            }

            if (element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
            {
                return $"{label} (tappable)";
            }

            return null;
        }

        private IEnumerable<Element> Children(Element element)
        {
            switch (element)
            {
                case ItemsView itemsView:
                    return ItemViews(itemsView);
                case ListView listView:
                    return CellViews(listView);
                default:
                    return ((IElementController)element).LogicalChildren;
            }
        }

        private IEnumerable<Element> ItemViews(ItemsView itemsView)
        {
            var items = (itemsView.ItemsSource as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();
            if (itemsView is GroupableItemsView groupable && groupable.IsGrouped)
            {
                items = items.SelectMany(group => (group as IEnumerable)?.Cast<object>() ?? Enumerable.Empty<object>()).ToList();
            }

            _itemViews.TryGetValue(itemsView, out var known);
            var views = items.Select(item => known?.FirstOrDefault(k => ReferenceEquals(k.Key, item)) is KeyValuePair<object, View> pair && pair.Value != null
                ? pair
                : new KeyValuePair<object, View>(item, CreateItemView(itemsView.ItemTemplate, item, itemsView))).ToList();
            _itemViews[itemsView] = views;
            var result = views.Select(v => (Element)v.Value).ToList();
            if (items.Count == 0 && itemsView.EmptyView != null)
            {
                result.Add(itemsView.EmptyView as View ?? new Label { Text = itemsView.EmptyView.ToString(), Parent = itemsView });
            }

            return result;
        }

        private IEnumerable<Element> CellViews(ListView listView)
        {
            var items = (listView.ItemsSource as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();
            _cellViews.TryGetValue(listView, out var known);
            var views = items.Select(item => known?.FirstOrDefault(k => ReferenceEquals(k.Key, item)) is KeyValuePair<object, View> pair && pair.Value != null
                ? pair
                : new KeyValuePair<object, View>(item, CreateItemView(listView.ItemTemplate, item, listView))).ToList();
            _cellViews[listView] = views;
            return views.Select(v => (Element)v.Value);
        }

        private static View CreateItemView(DataTemplate template, object item, Element list)
        {
            if (template is DataTemplateSelector selector)
            {
                template = selector.SelectTemplate(item, list);
            }

            var content = template?.CreateContent();
            var view = content as View ?? (content as ViewCell)?.View ?? new Label { Text = (content as TextCell)?.Text ?? item?.ToString() };
            // As Forms' item holders do: the item first, so the view never takes the list's context.
            view.BindingContext = item;
            view.Parent = list;
            return view;
        }

        public static T FindParent<T>(Element element) where T : Element
        {
            for (var e = element?.Parent; e != null; e = e.Parent)
            {
                if (e is T found)
                {
                    return found;
                }
            }

            return null;
        }
    }
}

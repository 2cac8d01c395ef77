// Stand-in for Syncfusion.ListView.XForms.SfListView: the base members that DradaLio.Controls.NonSwipableListView overrides and sets.
using System;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    public enum SelectionGesture
    {
        Tap,
        None
    }

    public class SfListView : View
    {
        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfListView), null, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) =>
                    ((SfListView)bindable).OnSelectionChanged(new ItemSelectionChangedEventArgs()));

        public SelectionGesture SelectionGesture { get; set; }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        protected void RegisterRendering()
        {
        }

        protected virtual void OnSelectionChanged(ItemSelectionChangedEventArgs args)
        {
        }
    }

    /// <summary>
    /// Empty in this stub, while Syncfusion's args carry the added and removed items.
    /// </summary>
    public class ItemSelectionChangedEventArgs : EventArgs
    {
    }
}

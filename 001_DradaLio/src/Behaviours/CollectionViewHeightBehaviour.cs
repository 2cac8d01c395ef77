/*
 * Keeps a CollectionView tall enough to show all its rows. It watches the view for a newly set
 * ItemsSource and the current source for added or removed items, and every change recomputes
 * HeightRequest from the item count. A source that does not raise collection-changed events is
 * measured only when it is set.
 */
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

using Xamarin.Forms;

namespace DradaLio.Behaviours
{
    /// <summary>
    /// Sizes a CollectionView to show all its items without scrolling: HeightRequest becomes the
    /// item count times the view's MinimumHeightRequest, taken as the height of one row.
    /// </summary>
    public class CollectionViewHeightBehaviour : Behavior<CollectionView>
    {
        private CollectionView _collectionView;
        private INotifyCollectionChanged _observedItems;

        protected override void OnAttachedTo(CollectionView bindable)
        {
            base.OnAttachedTo(bindable);
            _collectionView = bindable;
            bindable.PropertyChanged += OnCollectionViewPropertyChanged;
            ObserveItems();
        }

        protected override void OnDetachingFrom(CollectionView bindable)
        {
            bindable.PropertyChanged -= OnCollectionViewPropertyChanged;
            if (_observedItems is not null)
            {
                _observedItems.CollectionChanged -= OnItemsChanged;
            }

            // Drops the behaviour's references to the view and its source once it is removed.
            _observedItems = null;
            _collectionView = null;
            base.OnDetachingFrom(bindable);
        }

        private void OnCollectionViewPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == ItemsView.ItemsSourceProperty.PropertyName)
            {
                ObserveItems();
            }
        }

        private void ObserveItems()
        {
            // Unhooking the previous collection stops a replaced list from still resizing the view
            // and from keeping this behaviour reachable.
            if (_observedItems is not null)
            {
                _observedItems.CollectionChanged -= OnItemsChanged;
            }

            _observedItems = _collectionView.ItemsSource as INotifyCollectionChanged;
            if (_observedItems is not null)
            {
                _observedItems.CollectionChanged += OnItemsChanged;
            }

            UpdateHeight();
        }

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e) => UpdateHeight();

        private void UpdateHeight()
        {
            // A null source counts as zero items, giving height 0, and the source is enumerated in
            // full on every change. Example: 5 items with a MinimumHeightRequest of 48 give a
            // HeightRequest of 240.
            var itemCount = (_collectionView.ItemsSource as IEnumerable)?.Cast<object>().Count() ?? 0;
            _collectionView.HeightRequest = itemCount * _collectionView.MinimumHeightRequest;
        }
    }
}

/*
 * Keeps a bound IList and a Selector's selection in step in both directions. Changes to the
 * selector's selection arrive through SelectionChanged and are copied into SelectedItems. Changes
 * to SelectedItems arrive through its CollectionChanged event and are passed to
 * ClearSourceCollection, AddItemsToSourceCollection and RemoveItemsFromSourceCollection; these do
 * nothing here and are overridden by subclasses that change the selector's selection. The
 * IsUpdatingSource and IsUpdatingTarget flags stop a change made in one direction from being
 * copied straight back. The bound list must implement INotifyCollectionChanged, since it is cast
 * to that interface.
 */
using System.Collections;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interactivity;

namespace Evrania.Services.Outlook.UI.Infrastructure.Behaviors
{
    public class SelectedItemsBehaviour<T> : Behavior<T> where T : Selector
    {
        #region SelectedItems

        /// <summary>
        /// The list the selection is mirrored into; replacing it moves the event subscriptions from
        /// the old list to the new one.
        /// </summary>
        public IList SelectedItems
        {
            get { return (IList)GetValue(SelectedItemsProperty); }
            set { SetValue(SelectedItemsProperty, value); }
        }

        public static readonly DependencyProperty SelectedItemsProperty =
                                DependencyProperty.Register("SelectedItems", typeof(IList), typeof(SelectedItemsBehaviour<T>),
                                   new UIPropertyMetadata(null, SelectedItemsPropertyChanged));

        private static void SelectedItemsPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var behavior = o as SelectedItemsBehaviour<T>;
            behavior?.SelectedItemsPropertyChanged(e.OldValue as IEnumerable, e.NewValue as IEnumerable);
        }

        private void SelectedItemsPropertyChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            // A list that is set before the behaviour is attached gets wired up later by
            // OnAttached.
            if(AssociatedObject == null)
            {
                return;
            }

            if(oldValue != null)
            {
                ((INotifyCollectionChanged)oldValue).CollectionChanged -= TargetCollectionChanged;
                AssociatedObject.SelectionChanged -= SourceSelectionChanged;
            }
            if(newValue != null)
            {
                // The selector is filled from the new list before SelectionChanged is hooked, so
                // the selection changes caused by this initial fill are not copied back into the
                // same list.
                ClearSourceCollection();
                AddItemsToSourceCollection(newValue);
                AssociatedObject.SelectionChanged += SourceSelectionChanged;
                ((INotifyCollectionChanged)newValue).CollectionChanged += TargetCollectionChanged;
            }
        }
        #endregion

        protected bool IsUpdatingTarget
        {
            get;
            set;
        }

        protected bool IsUpdatingSource
        {
            get;
            set;
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            // Unsubscribes first so that a list already wired by the property callback is not
            // subscribed twice, then repeats the same clear, fill and subscribe order.
            if(AssociatedObject != null && SelectedItems != null)
            {
                ((INotifyCollectionChanged)SelectedItems).CollectionChanged -= TargetCollectionChanged;
                AssociatedObject.SelectionChanged -= SourceSelectionChanged;
                ClearSourceCollection();
                AddItemsToSourceCollection(SelectedItems);
                AssociatedObject.SelectionChanged += SourceSelectionChanged;
                ((INotifyCollectionChanged)SelectedItems).CollectionChanged += TargetCollectionChanged;
            }
        }

        protected override void OnDetaching()
        {
            if(AssociatedObject != null && SelectedItems != null)
            {
                ((INotifyCollectionChanged)SelectedItems).CollectionChanged -= TargetCollectionChanged;
                AssociatedObject.SelectionChanged -= SourceSelectionChanged;
            }
            base.OnDetaching();
        }

        internal void TargetCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if(IsUpdatingTarget)
            {
                return;
            }

            try
            {
                IsUpdatingSource = true;

                // A Reset carries no item lists, so it is handled by clearing the selector's
                // selection.
                if(e.Action == NotifyCollectionChangedAction.Reset)
                {
                    ClearSourceCollection();
                }
                else
                {
                    // For other actions, old items are removed before new ones are added, so a
                    // Replace or Move ends with the new items selected. Either list may be null
                    // and is passed on as it is.
                    RemoveItemsFromSourceCollection(e.OldItems);
                    AddItemsToSourceCollection(e.NewItems);
                }
            }
            finally
            {
                IsUpdatingSource = false;
            }
        }

        internal void SourceSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(IsUpdatingSource)
            {
                return;
            }

            if(SelectedItems == null)
            {
                return;
            }

            try
            {
                IsUpdatingTarget = true;

                // Removals are applied before additions, the same order used for changes going the
                // other way.
                if(e.RemovedItems != null)
                {
                    foreach(object item in e.RemovedItems)
                    {
                        SelectedItems.Remove(item);
                    }
                }

                if(e.AddedItems != null)
                {
                    foreach(object item in e.AddedItems)
                    {
                        SelectedItems.Add(item);
                    }
                }
            }
            finally
            {
                IsUpdatingTarget = false;
            }
        }

        protected virtual void ClearSourceCollection()
        {
        }

        protected virtual void AddItemsToSourceCollection(IEnumerable newItems)
        {
        }

        protected virtual void RemoveItemsFromSourceCollection(IEnumerable oldItems)
        {
        }
    }
}

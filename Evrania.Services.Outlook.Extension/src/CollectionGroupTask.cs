/*
 * Buffers items in a private list, then copies them into a UI-bound ObservableCollection. Callers
 * fill the buffer with Initialize, Add, AddRange or NewRange, then call UpdateAsync. Up to the
 * threshold, items are added at once on the calling thread; above it, they go in groups of 20 on
 * the WPF dispatcher, with a pause after each group. Each UpdateAsync cancels the previous
 * background fill through the shared token source before starting its own, and Dispose cancels the
 * current one.
 */
namespace Evrania.Services.Outlook.Extension
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Threading;

    using Evrania.Logging;

    public class CollectionGroupTask<T> : IDisposable
    {
        private readonly ILog _log = Log.Default.GetLogger<CollectionGroupTask<T>>();
        private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        private List<T> _memoryCollection = new List<T>();
        private Task _updateCollectionTask;
        private const int GroupSize = 20;
        private const int DefaultCollectionUpdateDelayLevel1 = 700;
        private const int DefaultCollectionUpdateDelayLevel2 = 800;
        private const int DefaultOptimizationThreasholdSize = 40;

        public void Initialize()
        {
            _memoryCollection.Clear();
        }

        public void Add(T item)
        {
            // Null items are dropped here, but AddRange adds each of its items without this check.
            if (item == null) return;
            _memoryCollection.Add(item);
        }

        public void AddRange(IEnumerable<T> items)
        {
            if (items == null) return;
            foreach (var item in items)
            {
                _memoryCollection.Add(item);
            }
        }

        public void NewRange(IEnumerable<T> items)
        {
            if (items == null) return;
            // Replaces the buffer with a new list built from the items; a null argument leaves the
            // existing buffer untouched.
            _memoryCollection = items.ToList();
        }

        public Task UpdateAsync(ObservableCollection<T> collectionToUpdate, int optimizationThreasholdSize = DefaultOptimizationThreasholdSize)
        {
            // The fresh source below belongs to this call; a later UpdateAsync cancels it, which
            // stops this fill at its next check.
            if (_updateCollectionTask != null && _updateCollectionTask.Status != TaskStatus.Canceled) _cancellationTokenSource.Cancel();

            _cancellationTokenSource = new CancellationTokenSource();
            var cancellationToken = _cancellationTokenSource.Token;

            // Use an asynchronous task to update in the background, the UI collection that is attached to the UI.

            try
            {
                var totalItems = _memoryCollection.Count;
                if (totalItems == 0) Task.FromResult(result: false);

                // With the default threshold of 40, a buffer of 30 items is copied synchronously
                // and a completed task carrying true is returned.
                if (totalItems <= optimizationThreasholdSize)
                {
                    foreach (var item in _memoryCollection)
                    {
                        collectionToUpdate.Add(item);
                    }

                    return Task.FromResult(result: true);
                }

                // This approach adds items to the UI collection in "chunks" that have a specific delay between, thus leading
                // to a smoother UI experience for very large collection additions (up to thousands).
                var collectionUpdateDelay = DefaultCollectionUpdateDelayLevel1;
                // 41 to 100 items pause 700 ms per group, more pause 800 ms; e.g. 250 items make
                // 13 groups (twelve of 20, one of 10), so the fill takes at least 13 × 800 ms.
                if (totalItems > 100) collectionUpdateDelay = DefaultCollectionUpdateDelayLevel2;
                _updateCollectionTask = Task.Run(async () =>
                {
                    // Integer division by GroupSize puts indexes 0–19 in group 0, 20–39 in group
                    // 1, and so on; the query is lazy, so it reads the buffer when the dispatcher
                    // enumerates it.
                    var filteredGroups = _memoryCollection.Select((msg, i) => new { grp = i / GroupSize, msg })
                                          .GroupBy(item => item.grp, item => item.msg)
                                          .Select(result => result.ToList());
                    // The adds are marshalled to the WPF dispatcher because the collection is
                    // bound to the UI. The inner task is awaited as well, so the returned task
                    // covers the whole fill.
                    await await Application.Current.Dispatcher.InvokeAsync(new Func<Task>(async () =>
                    {
                        foreach (var group in filteredGroups)
                        {
                            foreach (var item in group)
                            {
                                // Checked per item so a cancellation stops the fill in the middle
                                // of a group.
                                if (cancellationToken.IsCancellationRequested) return;
                                collectionToUpdate.Add(item);
                            }

                            try
                            {
                                // A cancelled delay throws, which is swallowed so the check after
                                // it can end the fill quietly.
                                await Task.Delay(collectionUpdateDelay, cancellationToken);
                            }
                            catch (TaskCanceledException) { }

                            if (cancellationToken.IsCancellationRequested) return;
                        }
                    }), DispatcherPriority.DataBind);
                }, _cancellationTokenSource.Token);
            }
            catch (TaskCanceledException) { }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled) _log.Error("{0}: Failed to update the UI collection.", "ASYNC", ex.Message);
            }

            return _updateCollectionTask;
        }

        public void Dispose()
        {
            _cancellationTokenSource?.Cancel();
        }
    }
}

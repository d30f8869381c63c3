// Stand-in for the parts of the CommunityToolkit.WinUI packages (Extensions, Helpers, DataGrid) that the
// generation-11 UI calls; those packages are not on the package registry this project builds from.
// Called members only, written from the callers; WinUI (Windows App SDK) underneath.
using System.Collections;
using System.Reflection;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace CommunityToolkit.WinUI
{
    /// <summary>Runs work on a dispatcher queue and lets the caller await it.</summary>
    public static class DispatcherQueueExtensions
    {
        public static Task EnqueueAsync(this DispatcherQueue dispatcher, Action function, DispatcherQueuePriority priority = DispatcherQueuePriority.Normal) =>
            EnqueueAsync(dispatcher, () => { function(); return true; }, priority);

        public static Task<T> EnqueueAsync<T>(this DispatcherQueue dispatcher, Func<T> function, DispatcherQueuePriority priority = DispatcherQueuePriority.Normal)
        {
            if (dispatcher.HasThreadAccess)
            {
                try
                {
                    return Task.FromResult(function());
                }
                catch (Exception ex)
                {
                    return Task.FromException<T>(ex);
                }
            }
            var tcs = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            if (!dispatcher.TryEnqueue(priority, () =>
                {
                    try
                    {
                        tcs.SetResult(function());
                    }
                    catch (Exception ex)
                    {
                        tcs.SetException(ex);
                    }
                }))
                tcs.SetException(new InvalidOperationException("Failed to enqueue the operation"));
            return tcs.Task;
        }

        public static Task EnqueueAsync(this DispatcherQueue dispatcher, Func<Task> function, DispatcherQueuePriority priority = DispatcherQueuePriority.Normal) =>
            EnqueueAsync(dispatcher, async () => { await function(); return true; }, priority);

        public static Task<T> EnqueueAsync<T>(this DispatcherQueue dispatcher, Func<Task<T>> function, DispatcherQueuePriority priority = DispatcherQueuePriority.Normal) =>
            EnqueueAsync<Task<T>>(dispatcher, function, priority).Unwrap();
    }
}

namespace CommunityToolkit.WinUI.Helpers
{
    /// <summary>Forwards an event to an instance held by a weak reference, so the source does not keep it alive.</summary>
    public sealed class WeakEventListener<TInstance, TSource, TEventArgs>
        where TInstance : class
    {
        private readonly WeakReference<TInstance> _weakInstance;

        public WeakEventListener(TInstance instance)
        {
            ArgumentNullException.ThrowIfNull(instance);
            _weakInstance = new WeakReference<TInstance>(instance);
        }

        public Action<TInstance, TSource, TEventArgs>? OnEventAction { get; set; }

        public Action<WeakEventListener<TInstance, TSource, TEventArgs>>? OnDetachAction { get; set; }

        /// <summary>Calls OnEventAction while the instance lives; detaches once it has been collected.</summary>
        public void OnEvent(TSource source, TEventArgs eventArgs)
        {
            if (_weakInstance.TryGetTarget(out var target))
                OnEventAction?.Invoke(target, source, eventArgs);
            else
                Detach();
        }

        public void Detach()
        {
            OnDetachAction?.Invoke(this);
            OnDetachAction = null;
        }
    }
}

namespace CommunityToolkit.WinUI.UI.Controls
{
    /// <summary>
    /// A read-only grid of items: one row per item, one column per public readable property of the
    /// item (the DataGrid's auto-generated columns).
    /// </summary>
    public class DataGrid : ListView
    {
        public DataGrid()
        {
            SelectionMode = ListViewSelectionMode.Single;
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            if (element is not ListViewItem container || item is null)
                return;
            var row = new Grid { ColumnSpacing = 12 };
            var column = 0;
            foreach (var property in item.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!property.CanRead || property.GetIndexParameters().Length > 0)
                    continue;
                row.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                var value = property.GetValue(item);
                var cell = new TextBlock { Text = value is IEnumerable and not string ? string.Join(", ", ((IEnumerable)value).Cast<object>()) : value?.ToString() ?? string.Empty };
                Grid.SetColumn(cell, column++);
                row.Children.Add(cell);
            }
            container.Content = row;
        }
    }
}

namespace CommunityToolkit.WinUI.Animations
{
    /// <summary>Connected-animation helpers of a navigation frame.</summary>
    public static class ConnectedAnimationHelper
    {
        /// <summary>The list item the next connected animation of a frame starts from.</summary>
        public static readonly DependencyProperty ListDataItemForNextConnectedAnimationProperty =
            DependencyProperty.RegisterAttached("ListDataItemForNextConnectedAnimation", typeof(object), typeof(ConnectedAnimationHelper), new PropertyMetadata(null));

        public static void SetListDataItemForNextConnectedAnimation(this Frame frame, object item) =>
            frame.SetValue(ListDataItemForNextConnectedAnimationProperty, item);

        public static object? GetListDataItemForNextConnectedAnimation(this Frame frame) =>
            frame.GetValue(ListDataItemForNextConnectedAnimationProperty);
    }
}

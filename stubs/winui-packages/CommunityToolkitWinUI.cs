// Stand-in for the parts of the CommunityToolkit.WinUI packages (Extensions, Helpers, DataGrid and its
// columns, MarkdownTextBlock, RangeSelector) that the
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
    /// A grid of items: one row per item. With columns given, one cell per column (a template
    /// column shows its cell template for the item) under a header row; without, one column per
    /// public readable property of the item (the DataGrid's auto-generated columns).
    /// </summary>
    public class DataGrid : ListView
    {
        public DataGrid()
        {
            SelectionMode = ListViewSelectionMode.Single;
            Columns.CollectionChanged += (_, _) => Header = HeaderRow();
        }

        public System.Collections.ObjectModel.ObservableCollection<DataGridColumn> Columns { get; } = new();

        public bool AutoGenerateColumns { get; set; } = true;

        public bool IsReadOnly { get; set; }

        private Grid? HeaderRow()
        {
            if (Columns.Count == 0) return null;
            var row = NewRow(Columns.Count);
            for (var i = 0; i < Columns.Count; i++)
                AddCell(row, i, new TextBlock { Text = Columns[i].Header?.ToString() ?? string.Empty, FontWeight = Microsoft.UI.Text.FontWeights.SemiBold });
            return row;
        }

        private static Grid NewRow(int columns)
        {
            var row = new Grid { ColumnSpacing = 12 };
            for (var i = 0; i < columns; i++)
                row.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            return row;
        }

        private static void AddCell(Grid row, int column, FrameworkElement cell)
        {
            Grid.SetColumn(cell, column);
            row.Children.Add(cell);
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            if (element is not ListViewItem container || item is null)
                return;
            if (Columns.Count > 0)
            {
                var cells = NewRow(Columns.Count);
                for (var i = 0; i < Columns.Count; i++)
                    AddCell(cells, i, Columns[i].CreateCell(item, IsReadOnly));
                container.Content = cells;
                return;
            }
            if (!AutoGenerateColumns)
                return;
            var properties = item.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0).ToList();
            var row = NewRow(properties.Count);
            for (var i = 0; i < properties.Count; i++)
            {
                var value = properties[i].GetValue(item);
                AddCell(row, i, new TextBlock { Text = value is IEnumerable and not string ? string.Join(", ", ((IEnumerable)value).Cast<object>()) : value?.ToString() ?? string.Empty });
            }
            container.Content = row;
        }
    }

    /// <summary>A column of a <see cref="DataGrid"/>.</summary>
    public abstract class DataGridColumn : DependencyObject
    {
        public object? Header { get; set; }

        internal abstract FrameworkElement CreateCell(object item, bool isReadOnly);
    }

    /// <summary>A column whose cells show a data template for the row's item (the editing template when the grid is editable).</summary>
    public class DataGridTemplateColumn : DataGridColumn
    {
        public DataTemplate? CellTemplate { get; set; }

        public DataTemplate? CellEditingTemplate { get; set; }

        internal override FrameworkElement CreateCell(object item, bool isReadOnly) =>
            new ContentControl
            {
                Content = item,
                ContentTemplate = !isReadOnly && CellEditingTemplate is not null ? CellEditingTemplate : CellTemplate,
                HorizontalContentAlignment = HorizontalAlignment.Stretch,
            };
    }

    /// <summary>
    /// Shows markdown text: headings ("#") in bold, list items with a bullet, and the emphasis
    /// markers (*, _, `) removed from the text.
    /// </summary>
    public class MarkdownTextBlock : UserControl
    {
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register(nameof(Text), typeof(string), typeof(MarkdownTextBlock),
                new PropertyMetadata(string.Empty, (d, _) => ((MarkdownTextBlock)d).Render()));

        private readonly StackPanel _lines = new() { Spacing = 4 };

        public MarkdownTextBlock()
        {
            Content = _lines;
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        private void Render()
        {
            _lines.Children.Clear();
            foreach (var raw in (Text ?? string.Empty).Replace("\r", string.Empty).Split('\n'))
            {
                var line = raw.TrimEnd();
                var heading = line.TrimStart().StartsWith('#');
                var trimmed = line.TrimStart();
                if (heading) line = trimmed.TrimStart('#').Trim();
                else if (trimmed.StartsWith("- ") || trimmed.StartsWith("* ")) line = "\u2022 " + trimmed[2..];
                line = System.Text.RegularExpressions.Regex.Replace(line, @"(\*\*|__|\*|_|`)(.+?)\1", "$2");
                _lines.Children.Add(new TextBlock
                {
                    Text = line,
                    TextWrapping = TextWrapping.Wrap,
                    FontWeight = heading ? Microsoft.UI.Text.FontWeights.SemiBold : Microsoft.UI.Text.FontWeights.Normal,
                });
            }
        }
    }
}

namespace CommunityToolkit.WinUI.Controls
{
    /// <summary>
    /// Picks a range between <see cref="Minimum"/> and <see cref="Maximum"/> with two sliders, one
    /// for each end; the start never passes the end.
    /// </summary>
    public class RangeSelector : UserControl
    {
        public static readonly DependencyProperty RangeStartProperty =
            DependencyProperty.Register(nameof(RangeStart), typeof(double), typeof(RangeSelector),
                new PropertyMetadata(0.0, (d, e) => ((RangeSelector)d)._start.Value = (double)e.NewValue));

        public static readonly DependencyProperty RangeEndProperty =
            DependencyProperty.Register(nameof(RangeEnd), typeof(double), typeof(RangeSelector),
                new PropertyMetadata(100.0, (d, e) => ((RangeSelector)d)._end.Value = (double)e.NewValue));

        private readonly Slider _start = new() { Minimum = 0, Maximum = 100 };
        private readonly Slider _end = new() { Minimum = 0, Maximum = 100, Value = 100 };

        public RangeSelector()
        {
            _start.ValueChanged += (_, e) =>
            {
                if (e.NewValue > RangeEnd) { _start.Value = RangeEnd; return; }
                RangeStart = e.NewValue;
            };
            _end.ValueChanged += (_, e) =>
            {
                if (e.NewValue < RangeStart) { _end.Value = RangeStart; return; }
                RangeEnd = e.NewValue;
            };
            Content = new StackPanel { Children = { _start, _end } };
        }

        public double Minimum
        {
            get => _start.Minimum;
            set { _start.Minimum = value; _end.Minimum = value; }
        }

        public double Maximum
        {
            get => _start.Maximum;
            set { _start.Maximum = value; _end.Maximum = value; }
        }

        public double RangeStart
        {
            get => (double)GetValue(RangeStartProperty);
            set => SetValue(RangeStartProperty, value);
        }

        public double RangeEnd
        {
            get => (double)GetValue(RangeEndProperty);
            set => SetValue(RangeEndProperty, value);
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

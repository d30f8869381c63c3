using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using Microsoft.UI;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using AlbeNex.LR.UI11.ViewModels;

namespace AlbeNex.LR.UI11.Controls;

/// <summary>
/// The device page's health list (its XAML is not in the sources; built in code): the health
/// summary of the HealthStatusViewModel given as DataContext, then one line per active health
/// code description with its codes, errors in red.
/// </summary>
internal sealed partial class HealthStatusListView : UserControl
{
    private readonly TextBlock _summary = new() { TextWrapping = TextWrapping.Wrap };
    private readonly StackPanel _codes = new() { Spacing = 4 };
    private HealthStatusViewModel? _viewModel;

    public HealthStatusListView()
    {
        Content = new StackPanel { Spacing = 8, Children = { _summary, _codes } };
        DataContextChanged += (_, e) => Attach(e.NewValue as HealthStatusViewModel);
    }

    /// <summary>The active health codes shown, grouped by description.</summary>
    public ObservableCollection<HealthCodeVM>? HealthCodes => _viewModel?.HealthCodes;

    private void Attach(HealthStatusViewModel? viewModel)
    {
        if (_viewModel is not null)
        {
            _viewModel.PropertyChanged -= OnViewModelPropertyChanged;
            _viewModel.HealthCodes.CollectionChanged -= OnHealthCodesChanged;
        }
        _viewModel = viewModel;
        if (_viewModel is not null)
        {
            _viewModel.PropertyChanged += OnViewModelPropertyChanged;
            _viewModel.HealthCodes.CollectionChanged += OnHealthCodesChanged;
        }
        Refresh();
    }

    private void OnViewModelPropertyChanged(object? sender, PropertyChangedEventArgs e) => Refresh();

    private void OnHealthCodesChanged(object? sender, NotifyCollectionChangedEventArgs e) => Refresh();

    private void Refresh()
    {
        _summary.Text = _viewModel?.HealthSummary ?? string.Empty;
        _codes.Children.Clear();
        foreach (var code in _viewModel?.HealthCodes ?? [])
        {
            _codes.Children.Add(new TextBlock
            {
                Text = $"{code.Description} ({string.Join(", ", code.Codes.Keys)})",
                TextWrapping = TextWrapping.Wrap,
                Foreground = code.IsErrorSeverity ? new SolidColorBrush(Colors.Red) : new SolidColorBrush(Colors.Orange),
            });
        }
    }
}

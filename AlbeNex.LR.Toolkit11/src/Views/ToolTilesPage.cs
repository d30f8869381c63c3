using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;
using AlbeNex.LR.Toolkit11.ViewModels;
using AlbeNex.LR.UI11.Contracts.ViewModels;

namespace AlbeNex.LR.Toolkit11.Views;

/// <summary>
/// A page of tool tiles, built in code: one button per tile of the view model's Source (symbol,
/// name, description as tool tip) that opens the tool; the tiles follow Source as it changes.
/// Navigation is passed on to the view model.
/// </summary>
public abstract class ToolTilesPage : Page
{
    private readonly VariableSizedWrapGrid _tiles = new() { Orientation = Orientation.Horizontal, ItemWidth = 180, ItemHeight = 120, Margin = new Thickness(12) };

    private protected ToolTilesPage(INavigationAware viewModel, ObservableCollection<ToolDefinitionViewModel> source)
    {
        PageViewModel = viewModel;
        Source = source;
        Content = new ScrollViewer { Content = _tiles };
        Source.CollectionChanged += OnSourceChanged;
        Rebuild();
    }

    private INavigationAware PageViewModel { get; }

    private ObservableCollection<ToolDefinitionViewModel> Source { get; }

    protected override void OnNavigatedTo(NavigationEventArgs e)
    {
        base.OnNavigatedTo(e);
        PageViewModel.OnNavigatedTo(e.Parameter);
    }

    protected override void OnNavigatedFrom(NavigationEventArgs e)
    {
        base.OnNavigatedFrom(e);
        PageViewModel.OnNavigatedFrom();
    }

    private void OnSourceChanged(object? sender, NotifyCollectionChangedEventArgs e) => Rebuild();

    private void Rebuild()
    {
        _tiles.Children.Clear();
        foreach (var tool in Source)
        {
            var panel = new StackPanel { Spacing = 6, HorizontalAlignment = HorizontalAlignment.Center };
            panel.Children.Add(new FontIcon { Glyph = tool.Symbol.ToString(), FontSize = 32 });
            panel.Children.Add(new TextBlock { Text = tool.Name, TextWrapping = TextWrapping.Wrap, TextAlignment = TextAlignment.Center });
            var button = new Button
            {
                Content = panel,
                Command = tool.NavigateCommand,
                Width = 168,
                Height = 108,
                Margin = new Thickness(6),
            };
            ToolTipService.SetToolTip(button, tool.Description);
            _tiles.Children.Add(button);
        }
    }
}

/// <summary>The Tools page of the shell.</summary>
public sealed class ToolsPage : ToolTilesPage
{
    public ToolsPage()
        : this(App.GetService<ToolsViewModel>())
    {
    }

    private ToolsPage(ToolsViewModel viewModel)
        : base(viewModel, viewModel.Source)
    {
    }
}

/// <summary>The Measure page of the shell.</summary>
public sealed class MeasurePage : ToolTilesPage
{
    public MeasurePage()
        : this(App.GetService<MeasureViewModel>())
    {
    }

    private MeasurePage(MeasureViewModel viewModel)
        : base(viewModel, viewModel.Source)
    {
    }
}

/// <summary>The Health page of the shell.</summary>
public sealed class HealthPage : ToolTilesPage
{
    public HealthPage()
        : this(App.GetService<HealthViewModel>())
    {
    }

    private HealthPage(HealthViewModel viewModel)
        : base(viewModel, viewModel.Source)
    {
    }
}

using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Markup;
using AlbeNex.LR.Common11;
using AlbeNex.LR.UI11.ViewModels;

namespace AlbeNex.LR.UI11.Pages;

/// <summary>Environment sensor readings of the controller (name, value, state), refreshed by its view model.</summary>
internal sealed class EnvironmentPage : Page
{
    private const string SensorTemplate =
        "<DataTemplate xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">" +
        "<Grid ColumnSpacing=\"12\"><Grid.ColumnDefinitions><ColumnDefinition Width=\"220\"/><ColumnDefinition Width=\"140\"/><ColumnDefinition Width=\"*\"/></Grid.ColumnDefinitions>" +
        "<TextBlock Text=\"{Binding Name}\"/><TextBlock Grid.Column=\"1\" Text=\"{Binding Value}\"/><TextBlock Grid.Column=\"2\" Text=\"{Binding State}\"/></Grid>" +
        "</DataTemplate>";

    public EnvironmentPageViewModel ViewModel { get; } =
        Lib.CurrentServices.GetService<EnvironmentPageViewModel>() ?? throw new Exception("Improper initialization.").Log();

    public EnvironmentPage()
    {
        ViewModel.DispatcherQueue = DispatcherQueue;
        DataContext = ViewModel;

        var warning = new InfoBar
        {
            Severity = InfoBarSeverity.Warning,
            IsClosable = false,
            Message = "A HygroClip sensor is connected.",
        };
        warning.SetBinding(InfoBar.IsOpenProperty, new Binding { Path = new PropertyPath(nameof(EnvironmentPageViewModel.ShowHygroClipConnectedWarning)) });

        var list = new ListView
        {
            ItemsSource = ViewModel.SensorList,
            ItemTemplate = (DataTemplate)XamlReader.Load(SensorTemplate),
            SelectionMode = ListViewSelectionMode.None,
        };

        var panel = new StackPanel { Padding = new Thickness(12), Spacing = 8 };
        panel.Children.Add(warning);
        panel.Children.Add(list);
        Content = panel;
    }
}

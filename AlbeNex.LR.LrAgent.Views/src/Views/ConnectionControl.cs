using System.ComponentModel;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Markup;
using AlbeNex.LR.LrAgent.ViewModels;

namespace AlbeNex.LR.LrAgent.Views;

/// <summary>The content of a connection tab: address, client and state, and the connection's message log.</summary>
internal sealed class ConnectionControl : UserControl
{
    private const string MessageTemplate =
        "<DataTemplate xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">" +
        "<Grid ColumnSpacing=\"12\"><Grid.ColumnDefinitions><ColumnDefinition Width=\"110\"/><ColumnDefinition Width=\"90\"/><ColumnDefinition Width=\"*\"/></Grid.ColumnDefinitions>" +
        "<TextBlock Text=\"{Binding Time}\"/><TextBlock Grid.Column=\"1\" Text=\"{Binding Kind}\"/><TextBlock Grid.Column=\"2\" Text=\"{Binding Message}\" TextWrapping=\"Wrap\"/></Grid>" +
        "</DataTemplate>";

    public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(
        nameof(ViewModel), typeof(ConnectionViewModel), typeof(ConnectionControl), new PropertyMetadata(null, OnViewModelChanged));

    private readonly TextBlock _header = new() { Style = null, TextWrapping = TextWrapping.Wrap };
    private readonly ListView _messages = new() { SelectionMode = ListViewSelectionMode.None };

    public ConnectionControl()
    {
        _messages.ItemTemplate = (DataTemplate)XamlReader.Load(MessageTemplate);
        var grid = new Grid { Padding = new Thickness(12), RowSpacing = 8 };
        grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
        Grid.SetRow(_messages, 1);
        grid.Children.Add(_header);
        grid.Children.Add(_messages);
        Content = grid;
    }

    public ConnectionViewModel? ViewModel
    {
        get => (ConnectionViewModel?)GetValue(ViewModelProperty);
        set => SetValue(ViewModelProperty, value);
    }

    private static void OnViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var control = (ConnectionControl)d;
        if (e.OldValue is ConnectionViewModel oldVm)
            oldVm.PropertyChanged -= control.ViewModel_PropertyChanged;
        if (e.NewValue is ConnectionViewModel newVm)
            newVm.PropertyChanged += control.ViewModel_PropertyChanged;
        control._messages.ItemsSource = (e.NewValue as ConnectionViewModel)?.Messages;
        control.UpdateHeader();
    }

    private void ViewModel_PropertyChanged(object? sender, PropertyChangedEventArgs e) => UpdateHeader();

    private void UpdateHeader()
    {
        var vm = ViewModel;
        _header.Text = vm is null ? string.Empty : $"Laser radar {vm.Address} - client {vm.Client} - {vm.State}";
    }
}

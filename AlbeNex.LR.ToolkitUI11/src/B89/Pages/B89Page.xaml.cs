/*
 * Code-behind for a page that takes its view model from the host's service container and only runs
 * the report command once an operator name has been typed, otherwise marking the name box in red.
 */
using CommunityToolkit.WinUI.UI.Controls;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using AlbeNex.LR.Common11;
using AlbeNex.LR.ToolkitUI11.B89.ViewModels;
using System;
using static AlbeNex.LR.UI11.Lib;
using AlbeNex.LR.UI11.ViewModels;

namespace AlbeNex.LR.ToolkitUI11.B89.Pages;

public sealed partial class B89Page
{
    internal B89PageViewModel ViewModel { get; }

    public B89Page()
    {
        // Throws if the service lookup returns null, so the rest of the page can rely on ViewModel
        // being set.
        ViewModel = Host.Services.GetService<B89PageViewModel>() ?? throw new Exception(@"Improper initialization.").Log();
        ViewModel.DispatcherQueue = this.DispatcherQueue;
        InitializeComponent();
    }
    
    private void BtnGenerateReport_OnClick(object sender, RoutedEventArgs e)
    {
        if (this.TxtOperatorName.Text != string.Empty)
        {
            // The name is copied into the report data before the command runs, so the command
            // reads the current text.
            ViewModel.B89Data.OperatorName = this.TxtOperatorName.Text;
            
            ViewModel.GenerateB89ReportCommand.Execute(null);
            this.BtnReportFlyout.Flyout.Hide();
        }
        else
        {
            this.BorderOperatorName.BorderBrush = new SolidColorBrush(Colors.Red);
            this.TxtOperatorName.Focus(FocusState.Programmatic);
        }
    }

    private void FlyoutBase_OnOpened(object sender, object e)
    {
        // Resets the marker on each opening, clearing an earlier red border once a name is
        // present.
        this.BorderOperatorName.BorderBrush = this.TxtOperatorName.Text == string.Empty ? new SolidColorBrush(Colors.Red) : new SolidColorBrush(Colors.Transparent);
    }
}

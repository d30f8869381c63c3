/*
 * Builds a page whose view model is resolved from the application's service host and handed the
 * page's dispatcher queue before the markup is initialized.
 */
using Microsoft.Extensions.DependencyInjection;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.ToolkitUI11.ViewModels;
using AlbeNex.LR.UI11;
using System;

namespace AlbeNex.LR.ToolkitUI11.Pages;

public sealed partial class AutofocusPage
{
    internal AutofocusPageViewModel ViewModel { get; }

    /// <summary>
    /// Constructor .
    /// </summary>
    public AutofocusPage()
    {
        // Throws a logged exception if the host is absent or the view model is unregistered.
        ViewModel = Lib.Host?.Services.GetService<AutofocusPageViewModel>() ?? throw new Exception("Improper initialization.").Log();
        ViewModel.DispatcherQueue = DispatcherQueue;
        InitializeComponent();
    }
}

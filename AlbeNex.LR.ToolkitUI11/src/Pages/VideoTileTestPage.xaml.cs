using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using AlbeNex.LR.ToolkitUI11.ViewModels;
using AlbeNex.LR.UI11;
using System;
using System.ComponentModel;

namespace AlbeNex.LR.ToolkitUI11.Pages;

internal sealed partial class VideoTileTestPage : Page
{
    public VideoTileTestPageViewModel ViewModel { get; }

    public VideoTileTestPage()
    {
        ViewModel = Lib.Host?.Services.GetService<VideoTileTestPageViewModel>() ?? throw new Exception("Improper initialization.");
        // The view model is given the page's dispatcher queue before InitializeComponent runs the
        // x:Bind setup.
        ViewModel.DispatcherQueue = DispatcherQueue;
        InitializeComponent();
        Loaded += OnPageLoaded;
        ViewModel.PropertyChanged += OnViewModelPropertyChanged;
    }

    private void OnPageLoaded(object sender, RoutedEventArgs e)
    {
        UpdateGridLayout();
    }

    private void OnViewModelPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(ViewModel.NumColumns))
        {
            UpdateGridLayout();
        }
    }

    private void OnScrollViewerSizeChanged(object sender, SizeChangedEventArgs e)
    {
        UpdateGridLayout();
    }

    /// <summary>
    /// Sets the ItemsWrapGrid's <c>ItemWidth</c> and <c>ItemHeight</c> to the available viewport
    /// width divided evenly across <c>NumColumns</c>, and forces <c>MaximumRowsOrColumns</c> to
    /// match the column count, so changing <c>NumColumns</c> alone is enough for the cells to
    /// fit horizontally.
    /// </summary>
    private void UpdateGridLayout()
    {
        // ItemsPanelRoot is null until the ItemsControl has been templated, so a call before that
        // does nothing and the Loaded handler applies the layout later.
        if (ImageItemsControl.ItemsPanelRoot is not ItemsWrapGrid iWrapGrid)
        {
            return;
        }

        // Clamping to at least one column avoids dividing by zero when NumColumns is zero or
        // negative.
        int columns = Math.Max(1, ViewModel.NumColumns);
        iWrapGrid.MaximumRowsOrColumns = columns;

        // ViewportWidth can still be zero before the first layout pass, so the ScrollViewer's own
        // width is used as a fallback.
        double iViewportWidth = ImageScrollViewer.ViewportWidth > 0 ? ImageScrollViewer.ViewportWidth : ImageScrollViewer.ActualWidth;
        if (iViewportWidth <= 0)
        {
            return;
        }

        // Subtract a small epsilon (0.5 px) before dividing. Measurement floats and rounded
        // viewport widths can otherwise push N cells marginally wider than the viewport,
        // which wraps the panel.
        double iCellSize = Math.Max(1, iViewportWidth / columns - 0.5);
        // Width and height are set alike so every tile stays square.
        iWrapGrid.ItemWidth = iCellSize;
        iWrapGrid.ItemHeight = iCellSize;
    }
}

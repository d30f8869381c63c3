/*
 * Shows a status bar built from a bindable collection of pane view models, and disposes panes that
 * implement IDisposable when they are removed, replaced, dropped along with a replaced list, or
 * still present on unload. Panes that supply hover content show it in one shared popup placed just
 * above the hovered button. Leaving the button or the popup starts a 250 ms timer, and entering
 * either one stops it. This lets the pointer cross from button to popup without the popup closing.
 * The open-target and open-content fields hold the popup's state, and CloseHoverPopup resets both.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Input;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace AlbeNex.LR.UI11.Controls;
public sealed partial class StatusBarControl : UserControl
{
    public static readonly DependencyProperty PanesProperty =
        DependencyProperty.Register(
            nameof(Panes),
            typeof(ObservableCollection<IStatusBarPaneViewModel>),
            typeof(StatusBarControl),
            new PropertyMetadata(null, OnPanesPropertyChanged));

    private readonly DispatcherTimer _hoverHideTimer = new() { Interval = TimeSpan.FromMilliseconds(250) };
    private FrameworkElement? _openHoverTarget;
    private UIElement? _openHoverContent;
    private const double VerticalGap = 4.0;

    public StatusBarControl()
    {
        // Setting the property here runs OnPanesPropertyChanged, which subscribes to this empty
        // list. A later binding then unhooks the list and disposes it.
        Panes = [];
        InitializeComponent();

        _hoverHideTimer.Tick += (_, _) =>
        {
            _hoverHideTimer.Stop();
            CloseHoverPopup();
        };

        Unloaded += (_, _) =>
        {
            CloseHoverPopup();
            // Panes that are still in the list are disposed here, but the list's CollectionChanged
            // subscription stays in place.
            DisposePanes(Panes);
        };
    }

    public ObservableCollection<IStatusBarPaneViewModel> Panes
    {
        get => (ObservableCollection<IStatusBarPaneViewModel>)GetValue(PanesProperty);
        set => SetValue(PanesProperty, value);
    }

    private static void OnPanesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not StatusBarControl c)
            return;

        if (e.OldValue is ObservableCollection<IStatusBarPaneViewModel> oldList)
        {
            // The old list is unhooked first, so later changes to it no longer dispose panes
            // through this control.
            oldList.CollectionChanged -= c.OnPanesCollectionChanged;
            DisposePanes(oldList);
        }

        if (e.NewValue is ObservableCollection<IStatusBarPaneViewModel> newList)
            newList.CollectionChanged += c.OnPanesCollectionChanged;
    }

    private void OnPanesCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // Adds leave OldItems null, so only removed or replaced items reach DisposePanes.
        if (e.OldItems is not null)
            DisposePanes(e.OldItems);
    }

    private static void DisposePanes(IEnumerable? panes)
    {
        if (panes is null)
            return;

        foreach (var item in panes)
        {
            if (item is IDisposable disposable)
                disposable.Dispose();
        }
    }

    private void PaneButton_PointerEntered(object sender, PointerRoutedEventArgs e)
    {
        if (sender is not FrameworkElement button || button.DataContext is not IStatusBarPaneViewModel paneVm)
            return;

        if (paneVm.HoverFlyoutContent is not { } hoverContent)
            return;

        _hoverHideTimer.Stop();

        // Re-entering the button that already has an open popup keeps it open. The timer was
        // stopped just above, so any pending close is cancelled.
        if (ReferenceEquals(_openHoverTarget, button) && HoverPopup.IsOpen)
            return;

        // Closing first detaches the pointer handlers from the previous content, so they are never
        // attached to two contents at once.
        CloseHoverPopup();

        _openHoverTarget = button;
        _openHoverContent = hoverContent;

        hoverContent.PointerEntered += HoverFlyoutContent_PointerEntered;
        hoverContent.PointerExited += HoverFlyoutContent_PointerExited;

        HoverPopup.Child = hoverContent;
        PositionAndShowHoverPopup(button, hoverContent);
    }

    private void PaneButton_PointerExited(object sender, PointerRoutedEventArgs e)
    {
        if (sender is FrameworkElement button &&
            button.DataContext is IStatusBarPaneViewModel paneVm &&
            paneVm.HoverFlyoutContent is not null)
        {
            StartHoverHideTimer();
        }
    }

    private void HoverFlyoutContent_PointerEntered(object sender, PointerRoutedEventArgs e)
    {
        _hoverHideTimer.Stop();
    }

    private void HoverFlyoutContent_PointerExited(object sender, PointerRoutedEventArgs e)
    {
        StartHoverHideTimer();
    }

    private void StartHoverHideTimer()
    {
        _hoverHideTimer.Stop();
        _hoverHideTimer.Start();
    }

    private void PositionAndShowHoverPopup(FrameworkElement button, UIElement content)
    {
        // Offsets are relative to the control's Content root. If there is no UIElement root, the
        // popup stays closed even though its Child is already set.
        if (Content is not UIElement rootElement)
            return;

        // Measuring with unlimited space gives the content's natural height before the popup
        // opens. For example, a button top at Y=600 and content height 80 give an offset of
        // 600-80-4=516.
        content.Measure(new Windows.Foundation.Size(double.PositiveInfinity, double.PositiveInfinity));
        var desiredSize = content.DesiredSize;

        var point = button
            .TransformToVisual(rootElement)
            .TransformPoint(new Windows.Foundation.Point(0, 0));

        HoverPopup.HorizontalOffset = point.X;
        HoverPopup.VerticalOffset = point.Y - desiredSize.Height - VerticalGap;
        HoverPopup.IsOpen = true;
    }

    private void CloseHoverPopup()
    {
        _hoverHideTimer.Stop();
        HoverPopup.IsOpen = false;

        if (_openHoverContent is not null)
        {
            // The handlers are detached before the field is cleared, so content that the view
            // model keeps cannot restart this control's timer later.
            _openHoverContent.PointerEntered -= HoverFlyoutContent_PointerEntered;
            _openHoverContent.PointerExited -= HoverFlyoutContent_PointerExited;
        }

        HoverPopup.Child = null;
        _openHoverContent = null;
        _openHoverTarget = null;
    }
}

/*
 * Shows device health codes in a status bar pane, as a badge and as a hover panel. Codes are
 * grouped by description into HealthCodeVM entries in HealthCodes. The list is seeded in the
 * constructor and rebuilt in full when the controller reports updated descriptions. It is changed
 * one code at a time through the OnHealthCodeAdded and OnHealthCodeRemoved overrides, and cleared
 * on disconnect. After each change NotifyChanged refreshes the badge bindings. The hover panel is
 * rebuilt from HealthCodes every time it is requested, and Dispose undoes the constructor's
 * activation and subscription.
 */
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Imaging;
using Microsoft.UI.Xaml.Shapes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Windows.UI.ViewManagement;
using AlbeNex.LR.Comm11.Core;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Windows.ApplicationModel.Resources;
using AlbeNex.LR.UI11.Controls;
using CommunityToolkit.WinUI;
using AlbeNex.LR.UI11.Utils;

namespace AlbeNex.LR.UI11.ViewModels;
internal sealed class HealthStatusPaneViewModel : ControllerViewModel, IStatusBarPaneViewModel
{
    const string ErrorGlyph = "\uE783";
    const string WarningGlyph = "\uE7BA";
    const string CautionGlyph = "\uE7BA";

    public List<HealthCodeVM> HealthCodes { get; } = new List<HealthCodeVM>();

    /// <summary>
    /// DispatcherQueue is captured from the constructing thread, which is the thread the
    /// descriptions-updated handler later marshals its rebuild to.
    /// </summary>
    public HealthStatusPaneViewModel() : base()
    {
        // assume UI is created on main thread
        DispatcherQueue = DispatcherQueue.GetForCurrentThread();

        foreach (ActiveHealthCodeEventArgs ev in Controller.HealthStatus.GetActiveCodes())
        {
            AddOrUpdateCode(ev.Description, ev.Code, ev.IsError);
        }

        OnActivated();
        Controller.HealthStatus.OnHealthCodeDescriptionsUpdated += HealthStatus_OnHealthCodeDescriptionsUpdated;
    }

    private void HealthStatus_OnHealthCodeDescriptionsUpdated(object sender, EventArgs e)
    {
        // May be called on background thread, so marshal to main thread for UI updates
        if (DispatcherQueue == null) return;

        DispatcherQueue.TryRunOrEnqueue(() =>
        {
            // A full rebuild regroups every active code under its current description, rather than
            // patching the existing groups.
            HealthCodes.Clear();
            foreach (ActiveHealthCodeEventArgs ev in Controller.HealthStatus.GetActiveCodes())
            {
                AddOrUpdateCode(ev.Description, ev.Code, ev.IsError);
            }
            NotifyChanged();
        });
    }

    public void Dispose()
    {
        OnDeactivated();
        Controller.HealthStatus.OnHealthCodeDescriptionsUpdated -= HealthStatus_OnHealthCodeDescriptionsUpdated;
    }

    // === Badge ===

    /// <summary>
    /// Badge severity drives colored dot on status bar icon.
    /// </summary>
    public InfoBarSeverity? BadgeSeverity => IsDisconnected ? InfoBarSeverity.Informational : (NumberOfCodes == 0) ? InfoBarSeverity.Success : InfoBarSeverity.Error;

    /// <summary>
    /// Counts individual codes, not groups. Groups holding 2 and 1 codes give 3, so BadgeSeverity
    /// is Error and the summary reads "There are 3 active health warnings:". BadgeSeverity is Error
    /// whenever any code is active, whatever each code's error flag.
    /// </summary>
    private int NumberOfCodes => HealthCodes.Sum(c => c.Codes.Count);

    // === IStatusBarPaneViewModel ===

    public string? Glyph => CautionGlyph;

    public string? Text => null;

    public InfoBarSeverity Severity => InfoBarSeverity.Informational;

    public object? ToolTipContent => null;

    public FlyoutBase FlyoutContent => null;

    public FlyoutBase ContextFlyoutContent => null;

    /// <summary>
    /// Each read builds a new control tree, so it reflects HealthCodes at the moment the flyout
    /// opens.
    /// </summary>
    public UIElement HoverFlyoutContent => BuildHoverContent();

    // ---- Hover flyout content ---------------------------------------------

    private string HealthSummary => IsDisconnected
        ? "Cannot perform health check because there is no connection."
        : (NumberOfCodes) switch
        {
            0 => "System is healthy. There are no active health warnings.",
            1 => "There is 1 active health warning:",
            _ => $"There are {NumberOfCodes} active health warnings:"
        };

    /// <summary>
    /// The panel has a summary line, then one row per description group. The ScrollViewer caps its
    /// height at 400 so that a long list scrolls.
    /// </summary>
    private UIElement BuildHoverContent()
    {
        var panel = new StackPanel
        {
            Spacing = 8,
            Padding = new Thickness(4),
            Width = 360
        };

        panel.Children.Add(new TextBlock
        {
            Text = HealthSummary,
            FontWeight = Microsoft.UI.Text.FontWeights.SemiBold,
            TextWrapping = TextWrapping.Wrap,
        });

        foreach (var code in HealthCodes)
        {
            var row = new Grid { ColumnSpacing = 6 };
            row.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            row.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            // The error glyph appears when any code in the group is flagged as an error.
            var icon = new FontIcon
            {
                Glyph = code.IsErrorSeverity ? ErrorGlyph : CautionGlyph,
                FontSize = 14,
                Margin = new Thickness(0, 2, 0, 0),
                VerticalAlignment = VerticalAlignment.Top
            };
            Grid.SetColumn(icon, 0);

            // The codes appear in ascending order because Codes is a SortedList, for example
            // "Description (3, 7)".
            var label = new TextBlock
            {
                Text = code.Description + " (" + string.Join(", ", code.Codes.Keys) + ")",
                TextWrapping = TextWrapping.Wrap
            };
            Grid.SetColumn(label, 1);

            row.Children.Add(icon);
            row.Children.Add(label);
            panel.Children.Add(row);
        }

        return new ScrollViewer
        {
            Content = panel,
            MaxHeight = 400,
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
            Background = (Brush)Microsoft.UI.Xaml.Application.Current.Resources["AcrylicBackgroundFillColorDefaultBrush"],
            BorderBrush = (Brush)Microsoft.UI.Xaml.Application.Current.Resources["SurfaceStrokeColorDefaultBrush"],
            BorderThickness = new Thickness(1),
            CornerRadius = new CornerRadius(4)
        };
    }

    // ---- Telemetry maintenance --------------------------------------------

    private void AddOrUpdateCode(string description, int code, bool isError)
    {
        // Groups match on the exact description string. The same code reported under two different
        // descriptions therefore ends up in two separate groups.
        var code_vm = HealthCodes.FirstOrDefault(c => c.Description == description);
        if (code_vm == null)
        {
            code_vm = new HealthCodeVM(description, code, isError);
            HealthCodes.Add(code_vm);
        }
        else
        {
            code_vm.AddCode(code, isError);
        }
    }

    private void RemoveCode(string description, int code)
    {
        // The preferred match is the group with this description that holds the code. Otherwise
        // any group holding the code is used, so a removal with a different description than the
        // add still finds it. An unknown code is ignored.
        HealthCodeVM? code_vm = HealthCodes.FirstOrDefault(c => c.Description == description && c.Codes.ContainsKey(code))
            ?? HealthCodes.FirstOrDefault(c => c.Codes.ContainsKey(code));
        if (code_vm == null)
        {
            return;
        }
            
        code_vm.RemoveCode(code);
        // Empty groups are removed so that no row without codes is shown.
        if (code_vm.Codes.Count == 0)
        {
            HealthCodes.Remove(code_vm);
        }
    }

    /// <summary>
    /// HoverFlyoutContent is not notified, because it is rebuilt on every read anyway.
    /// </summary>
    private void NotifyChanged()
    {
        OnPropertyChanged(nameof(Glyph));
        OnPropertyChanged(nameof(Severity));
        OnPropertyChanged(nameof(BadgeSeverity));
    }

    /// <summary>
    /// Notifies on every state change because BadgeSeverity depends on IsDisconnected. The list is
    /// cleared on disconnect because codes from a lost connection are no longer current.
    /// </summary>
    protected override void OnControllerStateChanged(DeviceState oldState, DeviceState newState)
    {
        base.OnControllerStateChanged(oldState, newState);

        if (newState == DeviceState.Disconnected)
        {
            HealthCodes.Clear();
        }

        NotifyChanged();
    }

    protected override void OnHealthCodeAdded(int code, string description, bool isError)
    {
        AddOrUpdateCode(description, code, isError);
        NotifyChanged();
    }

    protected override void OnHealthCodeRemoved(int code, string description, bool isError)
    {
        RemoveCode(description, code);
        NotifyChanged();
    }
}

/// <summary>
/// A set of health codes that share one description, with change notification for the code text and
/// the error flag.
/// </summary>
public class HealthCodeVM : ObservableObject
{
    /// <summary>
    /// Maps each code to its error flag, keeping the codes sorted by value.
    /// </summary>
    public SortedList<int, bool> Codes = new SortedList<int, bool>();

    public HealthCodeVM(string description, int code, bool isError)
    {
        Description = description;
        AddCode(code, isError);
    }

    public string Description { get; }

    public bool IsErrorSeverity => Codes.Any(s => s.Value);

    public void AddCode(int code, bool isError)
    {
        // A code already present is ignored and keeps its first error flag, and no notification is
        // raised.
        if (Codes.TryAdd(code, isError))
        {
            OnPropertyChanged(nameof(CodesString));
            OnPropertyChanged(nameof(IsErrorSeverity));
        }
    }

    public void RemoveCode(int code)
    {
        if (Codes.ContainsKey(code))
        {
            Codes.Remove(code);
            OnPropertyChanged(nameof(CodesString));
            OnPropertyChanged(nameof(IsErrorSeverity));
        }
    }

    /// <summary>
    /// One code gives "Code: 3", two give "Codes: 3, 7", and an empty set gives "Codes: ".
    /// </summary>
    public string CodesString => 
        $"Code{(Codes.Count == 1 ? ": " : "s: ")}" + 
        string.Join(", ", Codes.Select(s => s.Key.ToString()));
}

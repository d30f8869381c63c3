using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using AlbeNex.LR.Comm11.Operations;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.UI11.ViewModels;

namespace AlbeNex.LR.ToolkitUI11.ViewModels;

/// <summary>
/// Autofocus debug page: runs the focused LR's autofocus (a range scan, then a move to the range of
/// best quality), shows its outcome, and can stop it.
/// </summary>
internal partial class AutofocusPageViewModel : ControllerViewModel
{
    /// <summary>Points shown by the page's autofocus chart.</summary>
    [ObservableProperty]
    private IReadOnlyList<ScanPoint> _points = new List<ScanPoint>();

    [ObservableProperty]
    private string _autofocusMessage = string.Empty;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(StopCommand))]
    private bool _isAutofocusing;

    [RelayCommand]
    private async Task Autofocus()
    {
        IsAutofocusing = true;
        AutofocusMessage = "Autofocus running...";
        try
        {
            double bestRange = await Controller.AutofocusAsync();
            AutofocusMessage = $"Autofocus done: best range {bestRange:F6} m.";
        }
        catch (SynchronizationLockException)
        {
            AutofocusMessage = "Autofocus not started: the LR is in use.";
        }
        catch (OperationCanceledException)
        {
            AutofocusMessage = "Autofocus cancelled.";
        }
        catch (Exception ex)
        {
            AutofocusMessage = $"Autofocus failed: {ex.Message}";
        }
        finally
        {
            IsAutofocusing = false;
        }
    }

    [RelayCommand(CanExecute = nameof(IsAutofocusing))]
    private void Stop() => Controller.Stop();
}

/*
 * Lets the operator pick JSON drive files for angle calibration through the UI service's open-file
 * dialog. Each handler resolves IUiService from Host.Services, opens the dialog, then stores the
 * full path in a dependency property and shows only the file name in the matching text box.
 * RequiresFbpDriveFile defaults to false, so the FBP choice is optional unless a caller sets it.
 */
using System;
using System.IO;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

using Microsoft.Extensions.DependencyInjection;
using AlbeNex.LR.UI11.Contracts.Services;
using static AlbeNex.LR.UI11.Lib;
using AlbeNex.LR.Common11.Utils;

namespace AlbeNex.LR.ToolkitUI11.Calibration.Pages;

/// <summary>
/// Drive-file selection page for the angle-calibration flow.
///
/// Asks the operator to pick the InnerView drive file and, when required,
/// the FBP drive file too. Exposes the result via two string properties
/// (<see cref="InnerViewDriveFile"/> and <see cref="FbpDriveFile"/>).
/// </summary>
public sealed partial class AngleCalDriveFileSelectPage : Page
{
    /// <summary>
    /// Dependency property that toggles the FBP-picker UI.
    /// When <see langword="false"/>, the FBP row collapses.
    /// </summary>
    public static readonly DependencyProperty RequiresFbpDriveFileProperty =
        DependencyProperty.Register(
            nameof(RequiresFbpDriveFile),
            typeof(bool),
            typeof(AngleCalDriveFileSelectPage),
            new PropertyMetadata(false));

    public bool RequiresFbpDriveFile
    {
        get => (bool)GetValue(RequiresFbpDriveFileProperty);
        set => SetValue(RequiresFbpDriveFileProperty, value);
    }

    /// <summary>
    /// Defaults to null, so a null value means no InnerView file has been chosen on this page yet.
    /// </summary>
    public static readonly DependencyProperty InnerViewDriveFileProperty =
        DependencyProperty.Register(
            nameof(InnerViewDriveFile),
            typeof(string),
            typeof(AngleCalDriveFileSelectPage),
            new PropertyMetadata(null));

    public string InnerViewDriveFile
    {
        get => (string)GetValue(InnerViewDriveFileProperty);
        set => SetValue(InnerViewDriveFileProperty, value);
    }

    public static readonly DependencyProperty FbpDriveFileProperty =
        DependencyProperty.Register(
            nameof(FbpDriveFile),
            typeof(string),
            typeof(AngleCalDriveFileSelectPage),
            new PropertyMetadata(null));

    public string FbpDriveFile
    {
        get => (string)GetValue(FbpDriveFileProperty);
        set => SetValue(FbpDriveFileProperty, value);
    }

    public static readonly DependencyProperty ErrorMessageProperty =
        DependencyProperty.Register(
            nameof(ErrorMessage),
            typeof(string),
            typeof(AngleCalDriveFileSelectPage),
            new PropertyMetadata(null));

    /// <summary>
    /// Error text displayed by the XAML error row.
    /// </summary>
    public string ErrorMessage
    {
        get => (string)GetValue(ErrorMessageProperty);
        set => SetValue(ErrorMessageProperty, value);
    }

    /// <summary>
    /// InitializeComponent creates TextBoxInnerView and TextBoxFbp, which the click handlers write
    /// to, so it must run first.
    /// </summary>
    public AngleCalDriveFileSelectPage()
    {
        InitializeComponent();
    }

    private async void OnClickedSelectInnerViewDriveFile(object sender, RoutedEventArgs e)
    {
        // The service is looked up on every click rather than cached; a missing registration
        // throws instead of opening a dialog.
        var ioSvc = Host.Services.GetService<IUiService>() ?? throw new Exception("Improper initialization");
        OpenFileDialogOptions op = new()
        {
            Folder = PathHelper.UserRootFolder(null),
            Filters = new System.Collections.Generic.List<string> { "JSON Drive Files (*.json)|*.json" },
        };

        var path = await ioSvc.OpenFile(op);
        // An empty result means the dialog was cancelled, so the property and text box keep any
        // earlier selection.
        if (path == string.Empty)
        {
            return; // user cancelled
        }
        // The property holds the full path and the text box holds only its name, e.g.
        // D:\cal\iv.json is stored while iv.json is shown.
        InnerViewDriveFile = path;
        TextBoxInnerView.Text = Path.GetFileName(path);
    }

    /// <summary>
    /// Follows the same flow as the InnerView handler but fills FbpDriveFile and TextBoxFbp.
    /// </summary>
    private async void OnClickedSelectFbpDriveFile(object sender, RoutedEventArgs e)
    {
        var ioSvc = Host.Services.GetService<IUiService>() ?? throw new Exception("Improper initialization");
        OpenFileDialogOptions op = new()
        {
            Folder = PathHelper.UserRootFolder(null),
            Filters = new System.Collections.Generic.List<string> { "JSON Drive Files (*.json)|*.json" },
        };

        var path = await ioSvc.OpenFile(op);
        // Cancelling leaves any earlier FBP selection in place.
        if (path == string.Empty)
        {
            return;
        }
        FbpDriveFile = path;
        TextBoxFbp.Text = Path.GetFileName(path);
    }
}

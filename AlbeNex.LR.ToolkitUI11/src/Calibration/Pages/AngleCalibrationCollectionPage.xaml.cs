/*
 * A WinUI page for starting a new angle calibration. Radio-button handlers record the chosen
 * calibration type, and the number box records a custom view count, in page state. The New
 * button's handler reads that state, looks up the type's settings, and shows a dialog for picking
 * drive files. The dialog's Ok button checks the files before it lets the dialog close. The page's
 * view model then starts the calibration, and it can also open and close this page's popup through
 * the page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Compensation;
using AlbeNex.LR.ToolkitUI11.Calibration.ViewModels;
using AlbeNex.LR.UI11;
using static AlbeNex.LR.UI11.Lib;

namespace AlbeNex.LR.ToolkitUI11.Calibration.Pages;

public sealed partial class AngleCalibrationCollectionPage : Page, IPopup
{
    /// <summary>
    /// Starts at -1 and holds the custom view count once the custom radio button or the number box
    /// sets it.
    /// </summary>
    static readonly DependencyProperty CustomAngleCalNumViewsProperty =
        DependencyProperty.Register(nameof(CustomAngleCalNumViews), typeof(int), typeof(AngleCalibrationCollectionPage),
            new PropertyMetadata(-1));

    public int CustomAngleCalNumViews
    {
        get => (int)GetValue(CustomAngleCalNumViewsProperty);
        set => SetValue(CustomAngleCalNumViewsProperty, value);
    }

    /// <summary>
    /// Gives each calibration type its default view count, whether it has an FBB, and whether an
    /// FBB drive file must be chosen. The value -1 stands for the user's custom count; for example,
    /// QuickAngleCalib gives 9 views, with an FBB and no FBB drive file.
    /// </summary>
    static readonly Dictionary<AngleCalType, (int defaultNumViews, bool hasFbb, bool requiresFbbDriveFile)> AngleCalInfoMap = new()
    {
        { AngleCalType.Full, (18, true, true) },
        { AngleCalType.BackSphereViewsOnly, (12, true, false) },
        { AngleCalType.QuickAngleCalib, (9, true, false) },
        { AngleCalType.InsertionPointCalib, (9, false, false) },
        { AngleCalType.CustomNumViews, (-1, false, false) }
    };

    AngleCalType AngleCalType { get; set; }

    internal AngleCalCollectionPageViewModel ViewModel { get; }

    public AngleCalibrationCollectionPage()
    {
        // The view model comes from the host's service container, and construction fails with a
        // logged exception if it is not registered.
        ViewModel = Host.Services.GetService<AngleCalCollectionPageViewModel>() ?? throw ExceptionHelper.Log(new Exception("Improper initialization."));
        ViewModel.DispatcherQueue = DispatcherQueue;
        InitializeComponent();
        RadioButtonFac.IsChecked = true;
        // The number box starts disabled, and only the custom radio handler enables it.
        NumberBoxCustomNumViews.IsEnabled = false;
        // The page registers itself as the view model's popup interface, so the view model can
        // call OpenPopUp and ClosePopUp.
        ViewModel.PopupInterface = this;
    }

    private void OnRadioFullAngleCal(object sender, RoutedEventArgs e)
    {
        AngleCalType = AngleCalType.Full;
        NumberBoxCustomNumViews.IsEnabled = false;
    }
    private void OnRadioAngleCal(object sender, RoutedEventArgs e)
    {
        AngleCalType = AngleCalType.BackSphereViewsOnly;
        NumberBoxCustomNumViews.IsEnabled = false;
    }
    private void OnRadioQuickAngleCal(object sender, RoutedEventArgs e)
    {
        AngleCalType = AngleCalType.QuickAngleCalib;
        NumberBoxCustomNumViews.IsEnabled = false;
    }
    private void OnRadioInsertionPoint(object sender, RoutedEventArgs e)
    {
        AngleCalType = AngleCalType.InsertionPointCalib;
        NumberBoxCustomNumViews.IsEnabled = false;
    }
    private void OnRadioCustomNumViews(object sender, RoutedEventArgs e)
    {
        AngleCalType = AngleCalType.CustomNumViews;
        // Reads the box's current value when the custom option is selected, because the
        // value-changed handler only runs on later edits.
        CustomAngleCalNumViews = (int)NumberBoxCustomNumViews.Value;
        NumberBoxCustomNumViews.IsEnabled = true;
    }

    private void NumberBoxCustomNumViewsValueChanged(NumberBox sender, NumberBoxValueChangedEventArgs args)
    {
        // The double value is cast to int, which drops any fraction.
        CustomAngleCalNumViews = (int)args.NewValue;
    }

    async void OnNewAngleCalClicked(object sender, RoutedEventArgs e)
    {
        try
        {
            // A type missing from the map throws here, and the catch below dismisses the
            // exception.
            var (defaultNumViews, hasFbb, isBbFbpRequired) = AngleCalInfoMap[AngleCalType];
            // The -1 value marks the custom type, so a box value of 24 sends 24 views.
            if (defaultNumViews == -1)
            {
                defaultNumViews = CustomAngleCalNumViews;
            }
            var dialog = new ContentDialog
            {
                XamlRoot = XamlRoot,
                Style = Application.Current.Resources["DefaultContentDialogStyle"] as Style,
                Title = "Select Drive File(s) for new calibration...",
                PrimaryButtonText = "Ok",
                CloseButtonText = "Cancel",
                DefaultButton = ContentDialogButton.Primary,
                Content = new AngleCalDriveFileSelectPage { RequiresFbpDriveFile = isBbFbpRequired }
            };
            // The handler can cancel the Ok click, which keeps the dialog open until the chosen
            // files pass its checks.
            dialog.PrimaryButtonClick += Dialog_PrimaryButtonClick;
            if (await dialog.ShowAsync() is ContentDialogResult.Primary)
            {
                var content = (AngleCalDriveFileSelectPage)dialog.Content;
                await ViewModel.NewAngleCal(AngleCalType, (defaultNumViews, hasFbb, isBbFbpRequired), content.InnerViewDriveFile, content.FbpDriveFile);
            }
        }
        catch(Exception ex) { ExceptionHelper.Dismiss(ex, "Dismissing Exception"); }
    }

    /// <summary>
    /// Checks the inner view file first. The FBB file is checked only when the page says it is
    /// required, and each failure shows a message on the page and cancels the close.
    /// </summary>
    static void Dialog_PrimaryButtonClick(ContentDialog sender, ContentDialogButtonClickEventArgs args)
    {
        if (sender.Content is not AngleCalDriveFileSelectPage content)
        {
            throw new Exception("Invalid initialization");
        }
        else if (!File.Exists(content.InnerViewDriveFile))
        {
            content.ErrorMessage = "You must select an inner view drive file.";
            args.Cancel = true;
        }
        else if (!content.RequiresFbpDriveFile)
        {
            //do nothing
        }
        else if (!File.Exists(content.FbpDriveFile))
        {
            content.ErrorMessage = "You must select a FBB drive file.";
            args.Cancel = true;
        }
    }
    /// <summary>
    /// These two methods are the IPopup members that the view model calls to show or hide
    /// StandardPopup.
    /// </summary>
    public void OpenPopUp() => StandardPopup.IsOpen = true;
    public void ClosePopUp() => StandardPopup.IsOpen = false;
}

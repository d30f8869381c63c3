/*
 * Page whose constructor gets its view model from the current service container, gives it the
 * page's dispatcher queue, and only then loads the XAML markup.
 */
using System;

using Microsoft.UI;
using Microsoft.UI.Input;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Navigation;
using Microsoft.Extensions.DependencyInjection;
using Windows.Foundation;
using Windows.Foundation.Collections;

using Bitmap = System.Drawing.Bitmap;
using Newtonsoft.Json;

using AlbeNex.LR.Common11;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.UI11.ViewModels;

using SysColor = System.Drawing.Color;
using SysPoint = System.Drawing.Point;
using SysRect = System.Drawing.Rectangle;

using Visibility = Microsoft.UI.Xaml.Visibility;

namespace AlbeNex.LR.UI11.Pages;

/// <summary>
/// Page that shows and edits the targets of the drive file.
/// </summary>
internal sealed partial class DriveFilePage : Page
{
    /// <summary>
    /// Set once in the constructor and never replaced, so it always refers to the same view model
    /// instance.
    /// </summary>
    public DriveFilePageViewModel ViewModel { get; }

    public DriveFilePage()
    {
        // If the container returns null, an exception goes through Log and is thrown, so the page
        // is never built without a view model.
        ViewModel = Lib.CurrentServices.GetService<DriveFilePageViewModel>() ?? throw new Exception("Improper initialization.").Log();

        // Done before InitializeComponent, so the view model already holds the queue when the
        // markup loads.
        ViewModel.DispatcherQueue = DispatcherQueue;
       
        InitializeComponent();
    }
}

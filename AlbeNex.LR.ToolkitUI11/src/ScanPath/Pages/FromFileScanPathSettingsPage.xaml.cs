/*
 * Lets the user pick a trajectory file and a transform file for a scan path and stores each chosen
 * path on the page's view model. Navigation supplies the view model, so picks made after that land
 * on the caller's instance. Each click handler looks up the UI service, opens a file dialog in the
 * user's root folder and writes back a non-empty result.
 */
using System;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Navigation;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.ToolkitUI11.ScanPath.ViewModels;
using AlbeNex.LR.UI11.Contracts.Services;
using static AlbeNex.LR.UI11.Lib;

namespace AlbeNex.LR.ToolkitUI11.ScanPath.Pages
{
    public sealed partial class FromFileScanPathSettingsPage : Page
    {
        /// <summary>
        /// Starts with its own instance so the property is non-null before navigation replaces it.
        /// </summary>
        private FromFileScanPathSettingsViewModel ViewModel { get; set; } = new();

        public FromFileScanPathSettingsPage()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // The cast throws if the parameter is another type, and a null parameter leaves the
            // property null.
            ViewModel = (FromFileScanPathSettingsViewModel)e.Parameter;
            base.OnNavigatedTo(e);
        }

        private async void SelectTrajectoryFile_OnClick(object sender, RoutedEventArgs e)
        {
            var ui = Host.Services.GetService(typeof(IUiService)) as IUiService;
            if (ui == null)
            {
                // Thrown inside an async void handler, so no caller can catch it.
                throw new Exception("Improper Initialization");
            }

            var openFileDialogOptions = new OpenFileDialogOptions()
            {
                Folder = PathHelper.UserRootFolder(null),
                Filters = new()
                {
                    "Trajectory File (*.csv;*.json)|*.csv;*.json",
                    "All Files (*.*)|*.*",
                }
            };

            var results = await ui.OpenFile(openFileDialogOptions);
            // An empty result leaves the stored name unchanged.
            if (results.Length > 0)
            {
                ViewModel.TrajectoryFileName = results;
            }
        }

        private async void SelectTransformFile_OnClick(object sender, RoutedEventArgs e)
        {
            var ui = Host.Services.GetService(typeof(IUiService)) as IUiService;
            if (ui == null)
            {
                throw new Exception("Improper Initialization");
            }

            var openFileDialogOptions = new OpenFileDialogOptions()
            {
                Folder = PathHelper.UserRootFolder(null),
                Filters = new()
                {
                    "Transform File (*.txt)|*.txt",
                    "All Files (*.*)|*.*",
                }
            };

            var results = await ui.OpenFile(openFileDialogOptions);
            if (results.Length > 0)
            {
                ViewModel.TransformFileName = results;
            }
        }
    }
}

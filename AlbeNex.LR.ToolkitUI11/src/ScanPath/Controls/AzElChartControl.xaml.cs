using System;
using System.Linq;
using CommunityToolkit.Mvvm.Messaging;
using AlbeNex.LR.UI11.Helpers;

namespace AlbeNex.LR.ToolkitUI11.ScanPath.Controls
{
    /// <summary>
    /// AzElChartControl
    /// </summary>
    public sealed partial class AzElChartControl : global::Microsoft.UI.Xaml.Controls.UserControl, global::CommunityToolkit.Mvvm.Messaging.IRecipient<global::AlbeNex.LR.UI11.Messages.UnitsChangedMessage>, global::CommunityToolkit.Mvvm.Messaging.IRecipient<global::AlbeNex.LR.ToolkitUI11.ScanPath.ViewModels.ScanPathDataChangedMessage>
    {
        internal global::AlbeNex.LR.ToolkitUI11.ScanPath.ViewModels.IScanPathData ScanPathData
        {
            get { return DataContext as global::AlbeNex.LR.ToolkitUI11.ScanPath.ViewModels.IScanPathData; }
        }

        private bool _newDataArrived;
        private readonly global::System.Object _lockObj = new();
        private readonly global::Microsoft.UI.Xaml.DispatcherTimer _timerUpdate = new() { Interval = global::System.TimeSpan.FromMilliseconds(250) };

        /// <summary>
        /// AzElChartControl Constructor
        /// </summary>
        public AzElChartControl()
        {
            InitializeComponent();
            Loaded += (_, _) =>
            {
                global::CommunityToolkit.Mvvm.Messaging.IMessenger messenger = global::Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetService<global::CommunityToolkit.Mvvm.Messaging.IMessenger>(global::AlbeNex.LR.UI11.Lib.Host.Services);
                if (messenger is null)
                {
                    return;
                }

                messenger.RegisterAll(this);
            };

            Unloaded += (_, _) =>
            {
                global::CommunityToolkit.Mvvm.Messaging.IMessenger messenger = global::Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetService<global::CommunityToolkit.Mvvm.Messaging.IMessenger>(global::AlbeNex.LR.UI11.Lib.Host.Services);
                messenger?.UnregisterAll(this);
                EnableUpdateTimers(false);
            };

            // Initial plot
            Update();
        }

        /// <summary>
        /// OnSizeChanged
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event data for the event.</param>
        private void OnSizeChanged(
            object sender,
            global::Microsoft.UI.Xaml.SizeChangedEventArgs e) => Chart.Refresh();

        /// <summary>
        /// Plot
        /// </summary>
        private ScottPlot.Plot Plot => Chart.Plot;

        /// <summary>
        /// EnableUpdateTimers
        /// </summary>
        /// <param name="start">True to start</param>
        private void EnableUpdateTimers(bool start)
        {
            if (start)
            {
                _timerUpdate.Tick += OnUpdateTick;
                _timerUpdate.Start();
            }
            else
            {
                // Force a final update when we stop
                OnUpdateTick(this, new());

                _timerUpdate.Tick -= OnUpdateTick;
                _timerUpdate.Stop();
            }
        }

        /// <summary>
        /// OnUpdateTick
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event data for the event.</param>
        private void OnUpdateTick(
            object sender,
            object e)
        {
            bool updateData;
            lock (_lockObj)
            {
                updateData = _newDataArrived;
                _newDataArrived = false;
            }

            if (updateData)
            {
                Update();
            }
        }

        /// <summary>
        /// Update
        /// </summary>
        public void Update()
        {
            try
            {
                Plot.Clear();
                Plot.AdjustColorsForTheme();

                double[] azValues = [];
                double[] elValues = [];

                global::AlbeNex.LR.ToolkitUI11.ScanPath.ViewModels.IScanPathData? data = ScanPathData;
                if (data is not null)
                {
                    lock (data.DataLock)
                    {
                        if (data.AzValues.Count > 0 && data.AzValues.Count == data.ElValues.Count)
                        {
                            double factor = global::AlbeNex.LR.UI11.Helpers.UnitsHelper.AngularToUserFactor;

                            azValues = [.. data.AzValues.Select(a => factor * a)];
                            elValues = [.. data.ElValues.Select(e => factor * e)];
                        }
                    }
                }

                Plot.Title($"Last Scan - Azimuth and Elevation ({azValues.Length} Points)");
                Plot.XLabel($"Az ({AlbeNex.LR.UI11.Helpers.UnitsHelper.AngularAbbrev})");
                Plot.YLabel($"El ({AlbeNex.LR.UI11.Helpers.UnitsHelper.AngularAbbrev})");
                if (azValues.Length > 0)
                {
                    Plot.Add.Scatter(azValues, elValues);
                }

                Plot.Axes.AutoScale();
                Plot.Axes.SquareUnits();
                Chart.Refresh();
            }
            catch (Exception ex)
            {
                global::AlbeNex.LR.Common11.ExceptionHelper.Dismiss(ex);
            }
        }

        public void Receive(global::AlbeNex.LR.UI11.Messages.UnitsChangedMessage message)
        {
            if (message.Unit == global::AlbeNex.LR.Common11.Settings.Config.UnitType.Angular)
            {
                Update();
            }
        }

        public void Receive(global::AlbeNex.LR.ToolkitUI11.ScanPath.ViewModels.ScanPathDataChangedMessage message)
        {
            if (message.Reason != global::AlbeNex.LR.ToolkitUI11.ScanPath.ViewModels.ScanPathDataChangedMessage.ChangeType.Stopping)
            {
                lock (_lockObj)
                {
                    _newDataArrived = true;
                }

                if (message.Reason == global::AlbeNex.LR.ToolkitUI11.ScanPath.ViewModels.ScanPathDataChangedMessage.ChangeType.NewData)
                {
                    return;
                }
            }

            if (!DispatcherQueue.HasThreadAccess)
            {
                _ = DispatcherQueue.TryEnqueue(
                    () => EnableUpdateTimers(message.Reason == global::AlbeNex.LR.ToolkitUI11.ScanPath.ViewModels.ScanPathDataChangedMessage.ChangeType.Starting));
            }
            else
            {
                EnableUpdateTimers(message.Reason == global::AlbeNex.LR.ToolkitUI11.ScanPath.ViewModels.ScanPathDataChangedMessage.ChangeType.Starting);
            }
        }
    }
}

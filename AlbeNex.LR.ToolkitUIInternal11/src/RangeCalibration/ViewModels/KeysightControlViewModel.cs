/*
 * Lets the user connect, disconnect, zero and read the measuring device through the injected
 * controller, running each device call with Task.Run so the UI thread stays responsive. Navigating
 * to the page starts a half-second timer that copies the controller's Connected flag into
 * KeysightConnected, and navigating away stops it. Each command reports its outcome through
 * ErrorMessage, which also carries "Success", and logs any exception. Disconnect and SetZero first
 * try the controller's lock and abort if it is not obtained, while Connect and Measure call the
 * controller without it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.UI.Xaml;
using AlbeNex.LR.Common11;
using AlbeNex.LR.KeysightClient.Core;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using AlbeNex.LR.UI11.ViewModels;

namespace AlbeNex.LR.ToolkitUIInternal11.RangeCalibration.ViewModels
{
    internal partial class KeysightControlViewModel : ControllerViewModel, INavigationAware
    {
        /// <summary>
        /// Resolved once from the shared toolkit context when the view model is built, and every
        /// command acts on this one instance.
        /// </summary>
        private readonly KeysightController _keysightController = ToolkitToolProvider.TkContext.GetService<KeysightController>();
        private readonly DispatcherTimer _timer = new DispatcherTimer();

        [ObservableProperty] private bool keysightConnected;
        [ObservableProperty] private string errorMessage = string.Empty;
        /// <summary>
        /// Stays NaN until a Measure call succeeds, so the view has no reading to show before then.
        /// </summary>
        [ObservableProperty] private double measureDistance = double.NaN;

        public KeysightControlViewModel()
        {
        }

        public void OnNavigatedTo(object parameter)
        {
            OnActivated();
            _timer.Interval = TimeSpan.FromSeconds(0.5);
            // The handler is added on each navigation to the page and removed on navigation away,
            // so the two calls stay paired and the handler is not attached twice.
            _timer.Tick += TimerOnTick;
            _timer.Start();
        }
        
        private void TimerOnTick(object sender, object e)
        {
            // The flag is polled rather than pushed, so the indicator can lag the real state by up
            // to half a second.
            KeysightConnected = _keysightController.Connected;
        }

        public void OnNavigatedFrom()
        {
            OnDeactivated();
            _timer.Stop();
            _timer.Tick -= TimerOnTick;
        }

        [RelayCommand]
        public async Task Connect()
        {
            try
            {
                // The value 1024 is passed as is, and there is no cancellation.
                var bConnected = await Task.Run(() => _keysightController.Connect(1024, CancellationToken.None));
                if (bConnected)
                {
                    ErrorMessage = "Success";
                }
                else
                {
                    ErrorMessage = "Did not succeed";
                }
            }
            catch (Exception ex)
            {

                ex.Log();
                ErrorMessage = ex.Message;
            }
        }

        [RelayCommand]
        public async Task Disconnect()
        {
            try
            {
                // The using declaration releases the lock when the method exits, whether
                // Disconnect completes or throws.
                using var keysightLock = _keysightController.TryLock();
                if (!keysightLock.IsLocked)
                {
                    ErrorMessage = "Could not get exclusive access to Keysight, aborting.";
                    return;
                }
                await Task.Run(() => _keysightController.Disconnect(keysightLock));
                ErrorMessage = "Success";
            }
            catch (Exception ex)
            {
                ex.Log();
                ErrorMessage = ex.Message;
            }
        }

        [RelayCommand]
        public async Task SetZero()
        {
            try
            {
                using var keysightLock = _keysightController.TryLock();
                if (!keysightLock.IsLocked)
                {
                    ErrorMessage = "Could not get exclusive access to Keysight, aborting.";
                    return;
                }
                // Position 0 becomes home, and a false result is shown as a failure instead of
                // being thrown.
                var bSet = await Task.Run(() => _keysightController.SetHome(0, keysightLock));
                if (bSet)
                {
                    ErrorMessage = "Success";
                }
                else
                {
                    ErrorMessage = "Did not succeed";
                }
            }
            catch (Exception ex)
            {
                ex.Log();
                ErrorMessage = ex.Message;
            }
        }

        [RelayCommand]
        public async Task Measure()
        {
            try
            {
                // If the call throws, MeasureDistance keeps its previous value.
                MeasureDistance = await Task.Run(() => _keysightController.Measure());
                ErrorMessage = "Success";
            }
            catch (Exception ex)
            {
                ex.Log();
                ErrorMessage = ex.Message;
            }
        }
    }
}

/*
 * Exposes manual controls for an Aries rail: connect, disconnect, jog by a set distance in either
 * direction, reset, clear a kill request and stop motion. Each command clears the stop flag,
 * usually takes the controller's lock, and runs the blocking controller call on a background task.
 * It then writes the outcome to ErrorMessage. A timer that runs only while the view is shown
 * copies the controller's connection state into AriesConnected. KillMotion sets the stop flag,
 * which a command whose call returns false reads to report a stop rather than a plain failure.
 */
using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.UI.Xaml;
using AlbeNex.LR.AriesClient.Core;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Comm11.Utils;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using AlbeNex.LR.UI11.ViewModels;

namespace AlbeNex.LR.ToolkitUIInternal11.RangeCalibration.ViewModels;

internal partial class AriesControlViewModel : ControllerViewModel, INavigationAware
{
    /// <summary>
    /// Set to true only by KillMotion, after StopMotion returns, and cleared at the start of every
    /// command, so a stale stop does not colour a later failure.
    /// </summary>
    private bool _stopRequested = false;

    /// <summary>
    /// Resolved once, when the view model is built; all commands share this instance.
    /// </summary>
    private readonly AriesController _ariesController = ToolkitToolProvider.TkContext.GetService<AriesController>();
    private readonly DispatcherTimer _timer = new DispatcherTimer();

    [ObservableProperty]
    private bool _ariesConnected;

    [ObservableProperty]
    private string _ariesRailAddress = "192.168.0.1";

    [ObservableProperty]
    private int _moveDistance = 200;

    [ObservableProperty]
    private double _desiredVelocity = 20;

    #region INavigationAware implementation

    public void OnNavigatedTo(object parameter)
    {
        OnActivated();

        _timer.Interval = TimeSpan.FromSeconds(0.5);
        _timer.Tick += TimerOnTick;
        _timer.Start();
    }

    /// <summary>
    /// Polls rather than being told, so the indicator can lag the real state by up to one interval.
    /// </summary>
    private void TimerOnTick(object? sender, object e)
    {
        AriesConnected = _ariesController.Connected;
    }

    /// <summary>
    /// Removing the handler matters: each visit to the view subscribes again, so without this a
    /// second visit would run the poll twice per tick.
    /// </summary>
    public void OnNavigatedFrom()
    {
        OnDeactivated();

        _timer.Stop();
        _timer.Tick -= TimerOnTick;
    }

    #endregion

    #region Commands

    /// <summary>
    /// Carries success text as well as errors, so it serves as the general status line.
    /// </summary>
    [ObservableProperty]
    private string _errorMessage = string.Empty;

    /// <summary>
    /// Takes no lock. The message depends only on whether an exception is thrown, because the value
    /// that Connect returns is not checked.
    /// </summary>
    [RelayCommand]
    public async Task Connect()
    {
        _stopRequested = false;
        try
        {
            await Task.Run(() =>
            {
                return _ariesController.Connect(AriesRailAddress, null);
            }
            );
            ErrorMessage = "Success";
        }
        catch (Exception e)
        {
            e.Log();
            ErrorMessage = e.Message;
        }
    }

    [RelayCommand]
    public async Task Disconnect()
    {
        _stopRequested = false;
        try
        {
            // The using declaration holds the lock until the method ends, which is after the
            // awaited background call, so the lock covers the whole operation.
            using var ariesLock = _ariesController.TryLock();
            if (!ariesLock.IsLocked)
            {
                ErrorMessage = "Could not get exclusive access to Aries Rail, aborting.";
                return;
            }
            // The lock object acquired on the UI thread is passed into the background call, which
            // may then act under it.
            var result = await Task.Run(() =>
            {
                return _ariesController.Disconnect(ariesLock);
            }
            );
            ErrorMessage = result ?
                           "Success" :
                           "Did not succeed";
        }
        catch (Exception e)
        {
            e.Log();
            ErrorMessage = e.Message;
        }
    }

    [RelayCommand]
    public async Task JogPositive()
    {
        _stopRequested = false;
        try
        {
            using var ariesLock = _ariesController.TryLock();
            if (!ariesLock.IsLocked)
            {
                ErrorMessage = "Could not get exclusive access to Aries Rail, aborting.";
                return;
            }
            // Runs synchronously on the UI thread before the move starts, so the move uses the
            // velocity set here.
            _ariesController.SetMoveVelocity(DesiredVelocity, ariesLock);
            var result = await Task.Run(() =>
            {
                return _ariesController.Move(MoveDistance, ariesLock);
            }
            );
            if (result)
            {
                ErrorMessage = "Success";
                return;
            }
            // A false result is reported as a stop only if KillMotion finished while the move was
            // still in flight.
            ErrorMessage = _stopRequested ?
                            "Stop requested." :
                            "Did not succeed";
        }
        catch (Exception e)
        {
            e.Log();
            ErrorMessage = e.Message;
        }
    }

    [RelayCommand]
    public async Task JogNegative()
    {
        _stopRequested = false;
        try
        {
            using var ariesLock = _ariesController.TryLock();
            if (!ariesLock.IsLocked)
            {
                ErrorMessage = "Could not get exclusive access to Aries Rail, aborting.";
                return;
            }
            _ariesController.SetMoveVelocity(DesiredVelocity, ariesLock);
            var result = await Task.Run(() =>
            {
                // Same as JogPositive with the distance negated; with the default of 200 this
                // moves by -200.
                return _ariesController.Move(-1 * MoveDistance, ariesLock);
            }
            );
            if (result)
            {
                ErrorMessage = "Success";
                return;
            }
            ErrorMessage = _stopRequested ?
                            "Stop requested." :
                            "Did not succeed";
        }
        catch (Exception e)
        {
            e.Log();
            ErrorMessage = e.Message;
        }
    }

    [RelayCommand]
    public async Task Reset()
    {
        _stopRequested = false;
        try
        {
            using var ariesLock = _ariesController.TryLock();
            if (!ariesLock.IsLocked)
            {
                ErrorMessage = "Could not get exclusive access to Aries Rail, aborting.";
                return;
            }
            var result = await Task.Run(() =>
            {
                // Uses the same desired velocity as the jogs, together with a fixed second
                // argument of 50.
                return _ariesController.Reset(DesiredVelocity, 50, ariesLock);
            }
            );
            if (result)
            {
                ErrorMessage = "Success";
                return;
            }
            ErrorMessage = _stopRequested ?
                            "Stop requested." :
                            "Did not succeed";
        }
        catch (Exception e)
        {
            e.Log();
            ErrorMessage = e.Message;
        }
    }

    [RelayCommand]
    public async Task ClearKillRequest()
    {
        _stopRequested = false;
        try
        {
            using var ariesLock = _ariesController.TryLock();
            if (!ariesLock.IsLocked)
            {
                ErrorMessage = "Could not get exclusive access to Aries Rail, aborting.";
                return;
            }
            var result = await Task.Run(() =>
            {
                return _ariesController.ClearKillAllMotionRequest(ariesLock);
            }
            );
            if (result)
            {
                ErrorMessage = "Success";
                return;
            }
            ErrorMessage = _stopRequested ?
                            "Stop requested." :
                            "Did not succeed";
        }
        catch (Exception e)
        {
            e.Log();
            ErrorMessage = e.Message;
        }
    }

    /// <summary>
    /// Takes no lock, unlike the other rail commands. Its own command can therefore still start
    /// while another command holds the lock.
    /// </summary>
    [RelayCommand]
    public async Task KillMotion()
    {
        _stopRequested = false;
        try
        {
            var result = await Task.Run(() =>
            {
                return _ariesController.StopMotion();
            }
            );
            ErrorMessage = result ?
                "Success" :
                "Did not succeed";
            // Set only after StopMotion returns without throwing, whatever its result. A command
            // still awaiting its call then reports "Stop requested." if that call returns false.
            _stopRequested = true;
        }
        catch (Exception e)
        {
            e.Log();
            ErrorMessage = e.Message;
        }
    }
    #endregion
}

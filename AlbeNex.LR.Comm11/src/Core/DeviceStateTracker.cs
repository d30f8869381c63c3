using System;
using System.Collections.Generic;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Utils;

namespace AlbeNex.LR.Comm11.Core
{
    internal class StateTransitionException : Exception
    {
        public StateTransitionException(DeviceState currentState, DeviceState desiredState, string msg) : base(msg)
        {
            CurrentState = currentState;
            DesiredState = desiredState;
        }

        public DeviceState CurrentState { get; }
        public DeviceState DesiredState { get; }
    }

    /// <summary>
    /// Holds the current DeviceState for a device and only allows the moves listed in
    /// AllowableTransitions. The device is passed as the sender of change events.
    /// </summary>
    internal class DeviceStateTracker<T>
    {
        public DeviceStateTracker(T device)
        {
            _device = device;
        }

        private readonly T _device;
        /// <summary>
        /// Starts at the enum's default value, which must be a key in AllowableTransitions or the
        /// first transition throws.
        /// </summary>
        private DeviceState _currentState;
        public DeviceState CurrentState => _currentState;
        public static implicit operator DeviceState(DeviceStateTracker<T> dst) => dst.CurrentState;

        /// <summary>
        /// Every state reached must be a key here, or the lookup throws KeyNotFoundException
        /// instead of StateTransitionException. A stop starts from Busy, and the stopped command
        /// moves Stopping back to Ready.
        /// </summary>
        private static readonly Dictionary<DeviceState, HashSet<DeviceState>> AllowableTransitions = new()
        {
            { DeviceState.NotInitialized, new HashSet<DeviceState>()
            {
                DeviceState.Disconnected,
                DeviceState.Connecting,
            } },
            { DeviceState.Disconnected, new HashSet<DeviceState>()
            {
                DeviceState.Connecting, //A connect (first or again) starts.
                DeviceState.Ready, //Means connection was established.
                DeviceState.Error, //Connection attempt failed or connection dropped when there was an error
                DeviceState.Disconnected,
            } },
            { DeviceState.Connecting, new HashSet<DeviceState>()
            {
                DeviceState.Ready, //Success
                DeviceState.Busy,
                DeviceState.Error,
                DeviceState.Disconnected,
            } },
            { DeviceState.Ready, new HashSet<DeviceState>()
            {
                DeviceState.Ready,
                DeviceState.Busy, //Every command and move runs in Busy.
                DeviceState.Scanning, 
                DeviceState.Error,
                DeviceState.Disconnected,
            } },
            { DeviceState.Scanning, new HashSet<DeviceState>()
            {
                DeviceState.Ready,
                DeviceState.Stopping,
                DeviceState.Error,
                DeviceState.Disconnected,
            } },
            { DeviceState.Busy, new HashSet<DeviceState>()
            {
                DeviceState.Ready,
                DeviceState.Stopping,
                DeviceState.Error,
                DeviceState.Disconnected,
            } },
            { DeviceState.Stopping, new HashSet<DeviceState>()
            {
                DeviceState.Ready,
                DeviceState.Error,
                DeviceState.Disconnected,
            } },
            { DeviceState.Error, new HashSet<DeviceState>()
            {
                DeviceState.Disconnected, //PreConnect and Disconnect leave an error this way.
            } },
        };

        public event EventHandler<ValueChangedEventArgs<DeviceState>> DeviceStateChanged;

        private readonly object _lock = new();

        #region Methods

        /// <summary>
        /// Transition to a new state if valid transition.
        /// </summary>
        /// <param name="desiredState">The new state to transition to.</param>
        /// <returns>True if the state was changed.</returns>
        /// <exception cref="Exception">StateTransitionException if the transition is not allowed.</exception>
        public bool TransitionTo(DeviceState desiredState)
        {
            lock (_lock)
            {
                // A same-state request counts as allowed only when the state lists itself, as
                // Ready and Disconnected do.
                if (AllowableTransitions[_currentState].Contains(desiredState))
                {
                    LogManager.GetLogger().Debug($"Device State Transition: {_currentState}->{desiredState}");
                    // An allowed same-state request raises no event and returns false.
                    if (_currentState != desiredState)
                    {
                        var oldValue = _currentState;
                        _currentState = desiredState;
                        // Handlers run while the lock is held, so a handler that calls
                        // TransitionTo from another thread would deadlock; a call on the same
                        // thread re-enters.
                        DeviceStateChanged?.Invoke(_device, new ValueChangedEventArgs<DeviceState>(oldValue, _currentState));
                        return true;
                    }
                    return false;
                }

                throw new StateTransitionException(_currentState, desiredState, $"Cannot change from {_currentState} to {desiredState}.");
            }
        }

        /// <summary>
        /// Returns true when the transition was allowed, even if the state did not change. Any
        /// exception is swallowed, including one thrown by a handler.
        /// </summary>
        public bool TryTransitionTo(DeviceState desiredState)
        {
            try
            {
                TransitionTo(desiredState);
            }
            catch (Exception ex)
            {
                ex.Dismiss("Dismissing Exception");
                return false;
            }

            return true;
        }

        #endregion
    }
}

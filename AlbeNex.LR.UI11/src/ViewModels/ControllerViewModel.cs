/*
 * Gives view models a base class that reads a Controller from the injected context and exposes its
 * position and device state as read-only properties. Controller events are relayed onto a UI
 * DispatcherQueue as property-change notifications and virtual hooks for derived classes. A caller
 * should set DispatcherQueue and then call OnActivated, which subscribes the handlers and pushes
 * the current state, and should call OnDeactivated to unsubscribe. Any event that arrives while no
 * queue is set is dropped.
 */
using System;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.WinUI;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Dispatching;

using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.Core;
using AlbeNex.LR.UI11.Contracts.Services;

namespace AlbeNex.LR.UI11.ViewModels;

internal class ControllerViewModel : ObservableObject
{
	/// <summary>
	/// This stays null until a caller assigns it, and every handler checks for null before using
	/// it.
	/// </summary>
	private DispatcherQueue _dispatcherQueue = null!;

	/// <summary>
	/// Resolves the context from Lib.CurrentServices, and GetRequiredService throws if no
	/// IControllerContext is registered.
	/// </summary>
	protected ControllerViewModel()
		: this(Lib.CurrentServices.GetRequiredService<IControllerContext>())
	{

	}

	protected ControllerViewModel(IControllerContext controllerContext)
	{
		// A null context or a context with a null Controller both throw ArgumentNullException
		// naming controllerContext.
		Controller controller = controllerContext?.Controller
			?? throw new ArgumentNullException(nameof(controllerContext));

		Controller = controller;
	}

	public Controller Controller { get; }

	public double CurrentAzimuth => Controller.CurrentPosition.Az;

	public double CurrentElevation => Controller.CurrentPosition.El;

	public double CurrentRange => Controller.CurrentPosition.Range;

	public double CurrentQuality => Controller.CurrentPosition.Quality;

	public bool CurrentScanFlag => Controller.CurrentScanFlag;

	public int CurrentFocusStage => Controller.CurrentFocusStagePosition;

	/// <summary>
	/// This is true for every state except Disconnected, so Connecting, Busy and Error all count as
	/// connected.
	/// </summary>
	public bool IsConnected => Controller.State is not DeviceState.Disconnected;

	public bool IsDisconnected => Controller.State is DeviceState.Disconnected;

	public bool IsConnecting => Controller.State is DeviceState.Connecting;

	public bool IsAvailable => Controller.State is DeviceState.Ready;

	public bool IsBusy => Controller.State is DeviceState.Busy;

	public bool IsScanning => Controller.State is DeviceState.Scanning;

	public bool IsStopping => Controller.State is DeviceState.Stopping;

	public bool IsError => Controller.State is DeviceState.Error;

	public DeviceState State => Controller.State;

	public DateTime? ConnectionTime => Controller.ConnectionTime;

	public DispatcherQueue DispatcherQueue
	{
		get => _dispatcherQueue; 
		set
		{
			// Assigning the same queue again returns before either hook runs.
			if (_dispatcherQueue == value)
			{
				return;
			}

			// The Changing hook still sees the old queue, and the Changed hook sees the new one.
			OnDispatcherQueueChanging();
			_dispatcherQueue = value;
			OnDispatcherQueueChanged();
		}
	}

	protected virtual void OnDispatcherQueueChanging()
	{

	}

	protected virtual void OnDispatcherQueueChanged()
	{

	}

	private void Controller_OnPositionChanged(object? sender, EventArgs e)
	{
		DispatcherQueue? dispatcherQueue = DispatcherQueue;

		// With no queue there is no later catch-up for this update apart from the state push in
		// OnActivated.
		if (dispatcherQueue is null)
			return;

		// EnqueueAsync returns a task that is not awaited, so this handler returns before the
		// notifications run on the queue's thread.
		dispatcherQueue.EnqueueAsync(() =>
		{
			OnPropertyChanged(nameof(CurrentAzimuth));
			OnPropertyChanged(nameof(CurrentElevation));
			OnPropertyChanged(nameof(CurrentRange));
			OnPropertyChanged(nameof(CurrentQuality));
			OnPropertyChanged(nameof(CurrentScanFlag));
			OnPropertyChanged(nameof(CurrentFocusStage));

			OnPositionChanged();
		});
	}

	protected virtual void OnPositionChanged()
	{

	}

	private void Controller_OnDeviceStateChanged(object? sender, Common11.Utils.ValueChangedEventArgs<DeviceState> e)
	{
		DispatcherQueue? dispatcherQueue = DispatcherQueue;

		if (dispatcherQueue is null)
			return;

		dispatcherQueue.EnqueueAsync(() =>
		{
			// A state change also re-raises the position values, because they are read from the
			// same CurrentPosition.
			OnPropertyChanged(nameof(CurrentAzimuth));
			OnPropertyChanged(nameof(CurrentElevation));
			OnPropertyChanged(nameof(CurrentRange));
			OnPropertyChanged(nameof(CurrentQuality));
			OnPropertyChanged(nameof(IsConnected));
			OnPropertyChanged(nameof(IsAvailable));
			OnPropertyChanged(nameof(IsDisconnected));
			OnPropertyChanged(nameof(IsConnecting));
			OnPropertyChanged(nameof(IsBusy));
			OnPropertyChanged(nameof(IsScanning));
			OnPropertyChanged(nameof(IsStopping));
			OnPropertyChanged(nameof(IsError));
			OnPropertyChanged(nameof(State));

			// The OnActivated push passes equal old and new values, so bindings refresh while this
			// hook is skipped.
			if (e.OldValue != e.NewValue)
			{
				OnControllerStateChanged(e.OldValue, e.NewValue);
			}
		});
	}

	protected virtual void OnControllerStateChanged(DeviceState oldState, DeviceState newState)
	{

	}

	private void HealthStatus_OnHealthCodeAdded(object? sender, ActiveHealthCodeEventArgs e)
	{
		DispatcherQueue? dispatcherQueue = DispatcherQueue;

		if (dispatcherQueue is null)
			return;

		dispatcherQueue.EnqueueAsync(() =>
		{
			OnHealthCodeAdded(e.Code, e.Description, e.IsError);
		});
	}

	protected virtual void OnHealthCodeAdded(int code, string description, bool isError)
	{

	}

	private void HealthStatus_OnHealthCodeRemoved(object? sender, ActiveHealthCodeEventArgs e)
	{
		DispatcherQueue? dispatcherQueue = DispatcherQueue;

		if (dispatcherQueue is null)
			return;

		dispatcherQueue.EnqueueAsync(() =>
		{
			OnHealthCodeRemoved(e.Code, e.Description, e.IsError);
		});
	}

	protected virtual void OnHealthCodeRemoved(int code, string description, bool isError)
	{

	}

	/// <summary>
	/// Each call adds one more set of handlers, so it should be paired with OnDeactivated.
	/// </summary>
	public void OnActivated()
	{
		Controller.OnPositionChanged += Controller_OnPositionChanged;
		Controller.OnDeviceStateChanged += Controller_OnDeviceStateChanged;

		Controller.HealthStatus.OnHealthCodeAdded += HealthStatus_OnHealthCodeAdded;
		Controller.HealthStatus.OnHealthCodeRemoved += HealthStatus_OnHealthCodeRemoved;
		// This synthetic event uses State as both old and new value to push current values to
		// bindings, and it only has effect if DispatcherQueue is already set.
		Controller_OnDeviceStateChanged(this, new Common11.Utils.ValueChangedEventArgs<DeviceState>(State, State));
	}

	public void OnDeactivated()
	{
		Controller.OnPositionChanged -= Controller_OnPositionChanged;
		Controller.OnDeviceStateChanged -= Controller_OnDeviceStateChanged;

		Controller.HealthStatus.OnHealthCodeAdded -= HealthStatus_OnHealthCodeAdded;
		Controller.HealthStatus.OnHealthCodeRemoved -= HealthStatus_OnHealthCodeRemoved;
	}

	public void SendMessage<T>(T message) where T : class
	{
		// The messenger is resolved from Lib.Host.Services on every call, and if none is
		// registered nothing is sent.
		var messenger = Lib.Host.Services.GetService<CommunityToolkit.Mvvm.Messaging.IMessenger>();

		// On the queue's thread the message is sent at once, and from other threads it is queued.
		// With no queue set, HasThreadAccess compares as false and TryEnqueue is skipped, so
		// nothing is sent.
		if (DispatcherQueue?.HasThreadAccess == true)
		{
			messenger?.Send(message);
		}
		else
		{
			DispatcherQueue?.TryEnqueue(() =>
			{
				messenger?.Send(message);
			});
		}
	}
}

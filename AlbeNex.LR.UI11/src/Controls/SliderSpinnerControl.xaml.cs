/*
 * Keeps a Slider and a NumberBox in step and publishes their shared integer through the Value
 * dependency property. An edit in either child updates the other at once and restarts a 250 ms
 * timer. Value is written from the slider only when the timer ticks while no arrow key or pointer
 * is held. The pointer and key flags come from handlers registered with handledEventsToo, so they
 * are seen even when a child handles the event. A change to Value from outside pushes the number
 * into both children.
 */
using Windows.System;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Input;

namespace AlbeNex.LR.UI11.Controls;

public sealed partial class SliderSpinnerControl : UserControl
{
    private bool _keyDown;
    private bool _pointerPressed;

    public int MaxValue
    {
        get => (int)GetValue(MaxValueProperty);
        set => SetValue(MaxValueProperty, value);
    }

    public int MinValue
    {
        get => (int)GetValue(MinValueProperty);
        set => SetValue(MinValueProperty, value);
    }

    public int ChangeValue
    {
        get => (int)GetValue(ChangeValueProperty);
        set => SetValue(ChangeValueProperty, value);
    }

    public int Value
    {
        get => (int)GetValue(ValueProperty);
        set
        {
            // don't change value when key or pointer pressed
            if (_pointerPressed || _keyDown)
            {
                // Writes made while a key or pointer is held are dropped, not queued; the timer
                // later writes the slider's value instead.
                return;
            }

            SetValue(ValueProperty, value);
        }
    }

    /// <summary>
    /// Only MaxValue has a callback, so TickFrequency is recalculated when MaxValue changes but not
    /// when MinValue does.
    /// </summary>
    public static readonly DependencyProperty MaxValueProperty =
        DependencyProperty.Register(
            nameof(MaxValue),
            typeof(int),
            typeof(SliderSpinnerControl),
            new PropertyMetadata(100, OnDependencyMaxValueChangedCallback));

    public static readonly DependencyProperty MinValueProperty =
        DependencyProperty.Register(
            nameof(MinValue),
            typeof(int),
            typeof(SliderSpinnerControl),
            new PropertyMetadata(0));

    public static readonly DependencyProperty ChangeValueProperty =
        DependencyProperty.Register(
            nameof(ChangeValue),
            typeof(int),
            typeof(SliderSpinnerControl),
            new PropertyMetadata(0));

    public static readonly DependencyProperty ValueProperty =
        DependencyProperty.Register(
            nameof(Value),
            typeof(int),
            typeof(SliderSpinnerControl),
            new PropertyMetadata(0, OnDependencyValueChangedCallback));

    // Its purpose is to stop the updating of one control updating other and get passed back/forwards
    private readonly DispatcherTimer _valueChangedTimer = new()
    {
        Interval = TimeSpan.FromSeconds(0.250),
    };

    public SliderSpinnerControl()
    {
        InitializeComponent();

        _valueChangedTimer.Tick += ValueChangedTimerOnTick;

        Slider.Value = Value;
        NumberBox.Value = Value;

        // Stays 500 until MaxValue changes, since the default of 100 raises no callback.
        Slider.TickFrequency = 500;

        AddHandler(PointerPressedEvent, new PointerEventHandler(OnPointerPressed), true);
        AddHandler(PointerReleasedEvent, new PointerEventHandler(OnPointerReleased), true);

        AddHandler(KeyDownEvent, new KeyEventHandler(OnKeyDown), true);
        AddHandler(KeyUpEvent, new KeyEventHandler(OnKeyUp), true);
    }

    /// <summary>
    /// Stop then Start restarts the full interval, so each edit pushes the commit another 250 ms
    /// away.
    /// </summary>
    private void ResetTimer()
    {
        _valueChangedTimer.Stop();
        _valueChangedTimer.Start();
    }

    private void Slider_OnValueChanged(object sender, RangeBaseValueChangedEventArgs e)
    {
        ResetTimer();
        // The cast truncates, so a slider position of 42.7 shows as 42.
        NumberBox.Value = (int)Slider.Value;
    }

    private void NumberBox_OnValueChanged(NumberBox sender, NumberBoxValueChangedEventArgs args)
    {
        // Skips NaN and any value equal to the current Value, so numbers pushed in by
        // OnValueChanged do not restart the timer.
        if (double.IsNaN(args.NewValue) || Math.Abs(args.NewValue - Value) == 0)
        {
            return;
        }

        ResetTimer();
        Slider.Value = (int)NumberBox.Value;
    }

    private void ValueChangedTimerOnTick(object sender, object e)
    {
        // Returning without stopping the timer lets it tick again every 250 ms until the key or
        // pointer is released.
        if (_keyDown || _pointerPressed)
        {
            return;
        }

        _valueChangedTimer.Stop();
        // Setting Value raises OnValueChanged when the number differs, which writes the same
        // number back to both children.
        Value = (int)Slider.Value;
    }

    private static void OnDependencyValueChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        (sender as SliderSpinnerControl)?.OnValueChanged();
    }

    private void OnValueChanged()
    {
        Slider.Value = Value;
        NumberBox.Value = Value;
    }

    private static void OnDependencyMaxValueChangedCallback(
        DependencyObject sender,
        DependencyPropertyChangedEventArgs e)
    {
        (sender as SliderSpinnerControl)?.OnMaxValueChanged();
    }

    private void OnMaxValueChanged()
    {
        // For example, MinValue 0 and MaxValue 1000 give a tick every 10.
        Slider.TickFrequency = (MaxValue - MinValue) / 100.0;
    }

    private void OnPointerPressed(object sender, PointerRoutedEventArgs args)
    {
        _pointerPressed = true;
    }

    private void OnPointerReleased(object sender, PointerRoutedEventArgs args)
    {
        _pointerPressed = false;
    }

    private void OnKeyDown(object sender, KeyRoutedEventArgs args)
    {
        // Only the four arrow keys set the flag, and any other key leaves it unchanged.
        _keyDown = args.Key switch
        {
            VirtualKey.Left or VirtualKey.Down or
                VirtualKey.Right or VirtualKey.Up => true,
            _ => _keyDown,
        };
    }

    private void OnKeyUp(object sender, KeyRoutedEventArgs args)
    {
        // Releasing an arrow key clears the flag even if another arrow key is still held.
        _keyDown = args.Key switch
        {
            VirtualKey.Left or VirtualKey.Down or
                VirtualKey.Right or VirtualKey.Up => false,
            _ => _keyDown,
        };
    }
}

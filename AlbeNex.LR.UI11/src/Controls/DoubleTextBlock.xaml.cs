/*
 * Displays a numeric value converted from system units to user units, with a separate block for
 * the unit abbreviation. Changes to Value or Format re-render the number, and a UnitType change
 * also refreshes the abbreviation. While loaded, the control listens on the messenger and redraws
 * when a unit-change message names its unit type.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.UI11.Helpers;
using AlbeNex.LR.UI11.Messages;

namespace AlbeNex.LR.UI11.Controls;

public sealed partial class DoubleTextBlock : UserControl, IRecipient<UnitsChangedMessage>
{
    /// <summary>
    /// The change callback fires only when the value actually changes, so the default 0.0 is not
    /// rendered until a different value is assigned.
    /// </summary>
    public static readonly DependencyProperty ValueProperty =
    DependencyProperty.Register(nameof(Value), typeof(double), typeof(DoubleTextBlock), new PropertyMetadata(0.0, OnValueChangedCallback));

    public double Value
    {
        get => (double)GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }

    public static readonly DependencyProperty UnitTypeProperty =
    DependencyProperty.Register(nameof(UnitType), typeof(UnitType), typeof(DoubleTextBlock), new PropertyMetadata(UnitType.Linear, OnUnitTypeChangedCallback));

    public UnitType UnitType
    {
        get => (UnitType)GetValue(UnitTypeProperty);
        set => SetValue(UnitTypeProperty, value);
    }

    public static readonly DependencyProperty FormatProperty =
        DependencyProperty.Register(nameof(Format), typeof(string), typeof(DoubleTextBlock), new PropertyMetadata(string.Empty, OnFormatChangedCallback));

    public string Format
    {
        get => (string)GetValue(FormatProperty);
        set => SetValue(FormatProperty, value);
    }

    public DoubleTextBlock()
    {
        InitializeComponent();

        // Subscribing on Loaded and unsubscribing on Unloaded limits unit messages to the time the
        // control is in the visual tree; the null-conditional skips both when no messenger service
        // is registered.
        Loaded += delegate { Lib.Host.Services.GetService<IMessenger>()?.RegisterAll(this); };
        Unloaded += delegate { Lib.Host.Services.GetService<IMessenger>()?.UnregisterAll(this); };
    }

    public static void OnValueChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        => (sender as DoubleTextBlock)?.OnValueChanged();

    private static void OnFormatChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        => (sender as DoubleTextBlock)?.OnValueChanged();

    private void OnValueChanged()
    {
        var displayValue = UnitsHelper.SystemToUserUnits(UnitType, Value);
        // NaN is tested on the raw Value and shown as "N/A"; otherwise the converted value fills
        // the format string chosen from UnitType and Format.
        TextBlock.Text = double.IsNaN(Value) ? "N/A" : string.Format(UnitsHelper.FormatString(UnitType, Format), displayValue);
    }

    public static void OnUnitTypeChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        if (e.NewValue is UnitType newUnitType)
            (sender as DoubleTextBlock)?.OnUnitTypeChanged(newUnitType);
    }

    private void OnUnitTypeChanged(UnitType type)
    {
        OnValueChanged();
        UnitBlock.Text = UnitsHelper.UnitsToAbbreviation(type);
    }

    public void Receive(UnitsChangedMessage message)
    {
        // Messages for other unit types are ignored; a match rebuilds both number and
        // abbreviation.
        if (message.Unit != UnitType)
            return;

        OnUnitTypeChanged(message.Unit);
    }
}

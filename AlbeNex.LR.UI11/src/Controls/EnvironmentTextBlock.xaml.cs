/*
 * Shows a numeric value held in system units as text in the user's units, with the unit
 * abbreviation beside it, both taken from UnitsHelper for the current UnitType. While loaded, the
 * control is registered with the messenger, so a UnitsChangedMessage for its own unit type redraws
 * the number and abbreviation.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.UI11.Helpers;
using AlbeNex.LR.UI11.Messages;

namespace AlbeNex.LR.UI11.Controls;

public sealed partial class EnvironmentTextBlock : IRecipient<UnitsChangedMessage>
{
    public EnvironmentTextBlock()
    {
        InitializeComponent();
        // Registration is tied to Loaded and Unloaded so the messenger stops delivering to the
        // control once it leaves the visual tree; RegisterAll picks up the
        // IRecipient<UnitsChangedMessage> interface.
        Loaded += (_, _) =>
        {
            Lib.Host.Services.GetService<IMessenger>()?.RegisterAll(this);
        };
        Unloaded += (_, _) =>
        {
            Lib.Host.Services.GetService<IMessenger>()?.UnregisterAll(this);
        };
    }

    public static readonly DependencyProperty ValueProperty =
        DependencyProperty.Register(
            nameof(Value),
            typeof(double),
            typeof(EnvironmentTextBlock),
            new PropertyMetadata(0.0, OnValueChangedCallback));

    /// <summary>
    /// Treated as system units; conversion happens only for display.
    /// </summary>
    public double Value
    {
        get => (double)GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }


    public static readonly DependencyProperty UnitTypeProperty =
        DependencyProperty.Register(
            nameof(UnitType),
            typeof(UnitType),
            typeof(EnvironmentTextBlock),
            new PropertyMetadata(default(UnitType), OnUnitTypeChangedCallback));

    public UnitType UnitType
    {
        get => (UnitType)GetValue(UnitTypeProperty);
        set => SetValue(UnitTypeProperty, value);
    }


    public static readonly DependencyProperty BorderProperty =
        DependencyProperty.Register(
            nameof(Border),
            typeof(SolidColorBrush),
            typeof(EnvironmentTextBlock),
            new PropertyMetadata(new SolidColorBrush(Colors.Transparent), OnBorderChangedCallback));

    public SolidColorBrush Border
    {
        get => (SolidColorBrush)GetValue(BorderProperty);
        set => SetValue(BorderProperty, value);
    }

    private static void OnBorderChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        if(e.NewValue is SolidColorBrush brush)
        {
            (sender as EnvironmentTextBlock)?.OnBorderChanged(brush);
        }
    }

    private void OnBorderChanged(Brush newBrush)
    {
        TbBorder.BorderBrush = newBrush;
    }

    public static void OnValueChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        (sender as EnvironmentTextBlock)?.OnValueChanged();
    }

    private void OnValueChanged()
    {
        // Converts from system to user units, then formats with the pattern UnitsHelper returns
        // for this unit type.
        double value = UnitsHelper.SystemToUserUnits(UnitType, Value);
        TextBlockValue.Text = string.Format(UnitsHelper.FormatString(UnitType, ""), value);
    }

    public static void OnUnitTypeChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        if(e.NewValue is UnitType type)
        {
            (sender as EnvironmentTextBlock)?.OnUnitTypeChanged(type);
        }
    }

    private void OnUnitTypeChanged(UnitType type)
    {
        // Reformats the number because both the conversion and the format string depend on the
        // unit type.
        OnValueChanged();
        UnitBlock.Text = UnitsHelper.UnitsToAbbreviation(type);
    }

    public void Receive(UnitsChangedMessage message)
    {
        // Messages for other unit types are ignored; a matching one repeats the unit-type refresh
        // so the current Value is shown in the newly chosen units.
        if(message.Unit == UnitType)
        {
            OnUnitTypeChanged(message.Unit);
        }
    }
}

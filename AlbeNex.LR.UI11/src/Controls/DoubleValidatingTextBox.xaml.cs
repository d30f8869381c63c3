/*
 * A numeric entry control that shows a double Value, held in system units, as text in the user's
 * units. It writes edited text back only after the text parses and passes the Limits check.
 * Dependency-property callbacks send Value, Format, UnitType and Limits changes into one refresh
 * path, which reformats the text and rebuilds the tooltip. While the user types, each change is
 * parsed and validated to set ErrorMessage and a red border. On losing focus or Enter, the text is
 * committed, or reverted to what it held when focus arrived, and the control joins the messenger
 * while loaded so unit-change messages can refresh it.
 */
using System;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Input;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.UI11.Helpers;
using AlbeNex.LR.UI11.Messages;
using Windows.System;

namespace AlbeNex.LR.UI11.Controls;

public sealed partial class DoubleValidatingTextBox : UserControl, IRecipient<UnitsChangedMessage>
{
    /// <summary>
    /// Value is stored in system units, and the callback reformats the shown text whenever the
    /// stored value changes.
    /// </summary>
    public static readonly DependencyProperty ValueProperty =
        DependencyProperty.Register(nameof(Value), typeof(double), typeof(DoubleValidatingTextBox),
            new PropertyMetadata(0.0, OnValueChangedCallback));

    public static readonly DependencyProperty UnitTypeProperty =
        DependencyProperty.Register(nameof(UnitType), typeof(UnitType), typeof(DoubleValidatingTextBox),
            new PropertyMetadata(UnitType.Linear, OnUnitTypeChangedCallback));

    public static readonly DependencyProperty IsReadOnlyProperty =
        DependencyProperty.Register(nameof(IsReadOnly), typeof(bool), typeof(DoubleValidatingTextBox),
            new PropertyMetadata(false));

    /// <summary>
    /// True from focus to lost focus unless IsReadOnly is set; while it is true, unit changes do
    /// not overwrite the text being typed.
    /// </summary>
    public static readonly DependencyProperty IsEditingProperty =
        DependencyProperty.Register(nameof(IsEditing), typeof(bool), typeof(DoubleValidatingTextBox),
            new PropertyMetadata(false));

    /// <summary>
    /// The Limits string is passed as it stands to ValidationHelper and UnitsHelper, which read it
    /// in system units; it is empty by default.
    /// </summary>
    public static readonly DependencyProperty LimitsProperty =
        DependencyProperty.Register(nameof(Limits), typeof(string), typeof(DoubleValidatingTextBox),
            new PropertyMetadata(string.Empty, OnLimitsChangedCallback));

    /// <summary>
    /// This border is used when there is no error, and OnBorderChanged replaces it with red while
    /// ErrorMessage is non-empty.
    /// </summary>
    public static readonly DependencyProperty BorderOverrideProperty =
        DependencyProperty.Register(nameof(BorderOverride), typeof(SolidColorBrush), typeof(DoubleValidatingTextBox),
            new PropertyMetadata(new SolidColorBrush(Microsoft.UI.Colors.Transparent), OnBorderOverrideChangedCallback));

    /// <summary>
    /// Non-empty only while the typed text fails parsing or validation, and cleared whenever focus
    /// leaves the box.
    /// </summary>
    public static readonly DependencyProperty ErrorMessageProperty =
        DependencyProperty.Register(nameof(ErrorMessage), typeof(string), typeof(DoubleValidatingTextBox),
            new PropertyMetadata(string.Empty));

    public static readonly DependencyProperty FormatProperty =
        DependencyProperty.Register(nameof(Format), typeof(string), typeof(DoubleValidatingTextBox),
            new PropertyMetadata(string.Empty, OnFormatChangedCallback));

    /// <summary>
    /// The text at the moment focus arrives, restored when the committed text is invalid and
    /// compared against to decide whether Value must be set.
    /// </summary>
    private string _currentText = string.Empty;

    public DoubleValidatingTextBox()
    {
        InitializeComponent();

        // The messenger comes from the host's service container; if none is registered, the
        // control receives no UnitsChangedMessage.
        Loaded += (_, _) => { Lib.Host.Services.GetService<IMessenger>()?.RegisterAll(this); };

        Unloaded += (_, _) => { Lib.Host.Services.GetService<IMessenger>()?.UnregisterAll(this); };

        // Shows the default Value, formatted, before any binding applies.
        OnValueChanged();
    }

    public double Value
    {
        get => (double)GetValue(ValueProperty);
        set
        {
            OnValueChanged();
            SetValue(ValueProperty, value);
        }
    }

    public UnitType UnitType
    {
        get => (UnitType)GetValue(UnitTypeProperty);
        set => SetValue(UnitTypeProperty, value);
    }

    public bool IsReadOnly
    {
        get => (bool)GetValue(IsReadOnlyProperty);
        set => SetValue(IsReadOnlyProperty, value);
    }

    public bool IsEditing
    {
        get => (bool)GetValue(IsEditingProperty);
        set => SetValue(IsEditingProperty, value);
    }

    public string Limits
    {
        get => (string)GetValue(LimitsProperty);
        set => SetValue(LimitsProperty, value);
    }

    public SolidColorBrush BorderOverride
    {
        get => (SolidColorBrush)GetValue(BorderOverrideProperty);
        set => SetValue(BorderOverrideProperty, value);
    }

    public string ErrorMessage
    {
        get => (string)GetValue(ErrorMessageProperty);
        set => SetValue(ErrorMessageProperty, value);
    }

    public string Format
    {
        get => (string)GetValue(FormatProperty);
        set => SetValue(FormatProperty, value);
    }

    private static void OnLimitsChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        (sender as DoubleValidatingTextBox)?.OnLimitsChanged();
    }

    private void OnLimitsChanged()
    {
        // Limits are converted into user units before being made readable; an empty result means
        // no limits and gives the unconstrained tooltip.
        var limits = ValidationHelper.FormatReadableLimits(UnitsHelper.FormatSystemToUserLimits(UnitType, Limits));
        var toolTip = new ToolTip
        {
            Content = limits.Length > 0
                ? $"Accepts numerical values {limits[0]} {limits[1]} and {limits[2]} {limits[3]} {UnitsHelper.UnitsToAbbreviation(UnitType)}."
                : "Accepts any numerical values."
        };

        ToolTipService.SetToolTip(TextBox, toolTip);
    }

    private static void OnBorderOverrideChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        if (e.NewValue is SolidColorBrush border) (sender as DoubleValidatingTextBox)?.OnBorderChanged(border);
    }

    private void OnBorderChanged(Brush e)
    {
        // ErrorMessage takes precedence, so an override brush set while the text is invalid does
        // not hide the red error border.
        TextBox.BorderBrush = ErrorMessage != string.Empty ? new SolidColorBrush(Microsoft.UI.Colors.Red) : e;
    }

    private static void OnUnitTypeChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        (sender as DoubleValidatingTextBox)?.UnitTypeChanged((UnitType)e.NewValue);
    }

    private void UnitTypeChanged(UnitType type)
    {
        UnitBox.Text = UnitsHelper.UnitsToAbbreviation(type);

        // Skipped while editing, so switching units does not replace text the user is still
        // typing.
        if (IsEditing == false) OnValueChanged();
    }

    /// <summary>
    /// Returns the value converted to system units when it lies within Limits; any failure from
    /// conversion or validation is rethrown as ArgumentException carrying the readable range in
    /// user units.
    /// </summary>
    private double UnitValidation(double value)
    {
        try
        {
            var newVal = UnitsHelper.UserToSystemUnits(UnitType, value);
            ValidationHelper.ValidateValue(newVal, Limits, false);

            return newVal;
        }
        catch
        {
            var limits = ValidationHelper.FormatReadableLimits(UnitsHelper.FormatSystemToUserLimits(UnitType, Limits));
            throw new ArgumentException(limits.Length >= 4
                ? $"Expects a numerical value {limits[0]} {limits[1]} and {limits[2]} {limits[3]} {UnitsHelper.UnitsToAbbreviation(UnitType)}."
                : "Expects a numerical value.");
        }
    }

    private void TextBox_OnTextChanging(UIElement sender, TextBoxTextChangingEventArgs args)
    {
        try
        {
            // Double.Parse uses the current culture, and a parse failure lands in the same catch
            // as a range failure.
            UnitValidation(Double.Parse(TextBox.Text));

            TextBox.BorderBrush = BorderOverride;
            ErrorMessage = string.Empty;
        }
        catch
        {
            TextBox.BorderBrush = new SolidColorBrush(Microsoft.UI.Colors.Red);

            var limits = ValidationHelper.FormatReadableLimits(UnitsHelper.FormatSystemToUserLimits(UnitType, Limits));

            ErrorMessage = limits is { Length: >= 4 }
                ? $"A value {limits[0]} {limits[1]} and {limits[2]} {limits[3]} is expected."
                : "A numeric value is expected";
        }

        // Reapplies the border through the shared rule, so red is kept whenever ErrorMessage is
        // set.
        OnBorderChanged(TextBox.BorderBrush);
    }

    private void TextBox_OnGettingFocus(UIElement sender, GettingFocusEventArgs args)
    {
        _currentText = TextBox.Text;
    }

    private void TextBox_OnGotFocus(object sender, RoutedEventArgs e)
    {
        // A read-only box never enters the editing state, yet its text is still selected.
        IsEditing = !IsReadOnly;
        TextBox.SelectAll();
    }

    private void TextBox_OnLosingFocus(UIElement sender, LosingFocusEventArgs args)
    {
        try
        {
            // The same parse and check as while typing, but here the result is committed.
            var newVal = UnitValidation(Double.Parse(TextBox.Text));

            // Value is set only if the text differs from the text at focus, so tabbing through the
            // box leaves Value untouched.
            if (TextBox.Text != _currentText) Value = newVal;

        }
        catch
        {
            // Invalid text is discarded and the focus-time text restored, which is why the error
            // state can be cleared below.
            TextBox.Text = _currentText;
        }

        ErrorMessage = string.Empty;
        TextBox.BorderBrush = BorderOverride;

        OnBorderChanged(TextBox.BorderBrush);
    }

    private void TextBox_OnLostFocus(object sender, RoutedEventArgs e)
    {
        IsEditing = false;
    }

    private static void OnValueChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        (sender as DoubleValidatingTextBox)?.OnValueChanged();
    }

    private static void OnFormatChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        (sender as DoubleValidatingTextBox)?.OnValueChanged();
    }

    private void OnValueChanged()
    {
        // Despite its name, sysValue holds Value converted into user units for display.
        var sysValue = UnitsHelper.SystemToUserUnits(UnitType, Value);
        var sysText = string.Format(UnitsHelper.FormatString(UnitType, Format), sysValue);

        // Writing only a differing string avoids raising TextChanging again when nothing changed;
        // the tooltip is rebuilt because units or format may have changed along with it.
        if (sysText != TextBox.Text)
        {
            TextBox.Text = sysText;
            OnLimitsChanged();
        }
    }

    private void TextBox_OnKeyDown(object sender, KeyRoutedEventArgs e)
    {
        if (e.Key != VirtualKey.Enter) return;

        // Enter commits the text the same way leaving the box does; the handler never reads its
        // args, so null is passed, and focus stays in place.
        TextBox_OnLosingFocus((TextBox)sender, null);
    }

    public void Receive(UnitsChangedMessage message)
    {
        // Only messages for this control's unit type matter; rerunning UnitTypeChanged with the
        // same unit refreshes the label and, when not editing, the text.
        if (message.Unit == UnitType) UnitTypeChanged(message.Unit);
    }
}

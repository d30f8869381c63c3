/*
 * A user control that shows a limits string, stored in Value in system units, as text in the
 * user's units and lets the user edit it. Every text change is checked against
 * ValidationHelper.LimitsRegex and converted back into Value; a failure turns the border red and
 * sets ErrorMessage. Losing focus or pressing Enter either commits the text or restores the text
 * captured when focus arrived, then clears the error state. Changes to Value, Format or UnitType,
 * and UnitsChangedMessage broadcasts for the same unit, redraw the text through OnValueChanged,
 * while Limits only drives the tooltip.
 */
using System;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.UI11.Helpers;
using AlbeNex.LR.UI11.Messages;

namespace AlbeNex.LR.UI11.Controls;

public sealed partial class LimitsTextBox : UserControl, IRecipient<UnitsChangedMessage>
{
    /// <summary>
    /// Text captured when focus arrives; TextBox_OnLosingFocus restores it for rejected input and
    /// compares against it to decide whether Value needs writing.
    /// </summary>
    private string _currentText = string.Empty;
    /// <summary>
    /// Last text handled by TextBox_OnTextChanging, so a repeated event with the same text returns
    /// early instead of revalidating.
    /// </summary>
    private string _lastString = string.Empty;

    public LimitsTextBox()
    {
        InitializeComponent();

        // Messages are received only between Loaded and Unloaded, since registration and
        // unregistration are tied to those events.
        Loaded += (_, _) =>
        {
            // Register all the messages of this class
            var messenger = Lib.Host.Services.GetService<IMessenger>();

            if (messenger is not null)
                messenger.RegisterAll(this);
        };
        Unloaded += (_, _) =>
        {
            Lib.Host.Services.GetService<IMessenger>()?.UnregisterAll(this);
        };

        // The next sequence will update the controlled Text.
        // So, call it after the TextBox is initialized.
        OnValueChanged();
    }

    public string Value
    {
        get => (string)GetValue(ValueProperty);
        set
        {
            // OnValueChanged runs before SetValue, so it still reads the old Value; the new value
            // reaches the text through OnValueChangedCallback, which fires only when the stored
            // value actually changes.
            OnValueChanged(); // This is not a mistake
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

    /// <summary>
    /// Holds the limits in system units; the displayed text is always derived from it through
    /// UnitsHelper.
    /// </summary>
    public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
        nameof(Value), typeof(string), typeof(LimitsTextBox), new PropertyMetadata(string.Empty, OnValueChangedCallback));

    /// <summary>
    /// The default unit is Linear; changing it relabels UnitBox and redraws the text unless the
    /// user is editing.
    /// </summary>
    public static readonly DependencyProperty UnitTypeProperty =
        DependencyProperty.Register(nameof(UnitType), typeof(UnitType), typeof(LimitsTextBox),
            new PropertyMetadata(UnitType.Linear, OnUnitTypeChangedCallback));

    public static readonly DependencyProperty IsReadOnlyProperty =
        DependencyProperty.Register(nameof(IsReadOnly), typeof(bool), typeof(LimitsTextBox),
            new PropertyMetadata(false));

    public static readonly DependencyProperty IsEditingProperty =
        DependencyProperty.Register(nameof(IsEditing), typeof(bool), typeof(LimitsTextBox),
            new PropertyMetadata(false));

    public static readonly DependencyProperty LimitsProperty =
        DependencyProperty.Register(nameof(Limits), typeof(string), typeof(LimitsTextBox),
            new PropertyMetadata(string.Empty, OnLimitsChangedCallback));

    /// <summary>
    /// The callback reacts only to SolidColorBrush values; any other brush type is stored but never
    /// applied.
    /// </summary>
    public static readonly DependencyProperty BorderOverrideProperty = DependencyProperty.Register(
        nameof(BorderOverride), typeof(SolidColorBrush), typeof(LimitsTextBox),
        new PropertyMetadata(new SolidColorBrush(Colors.Transparent), OnBorderOverrideChangedCallback));

    public static readonly DependencyProperty ErrorMessageProperty =
        DependencyProperty.Register(nameof(ErrorMessage), typeof(string), typeof(LimitsTextBox),
            new PropertyMetadata(string.Empty));

    public static readonly DependencyProperty FormatProperty =
        DependencyProperty.Register(nameof(Format), typeof(string), typeof(LimitsTextBox),
            new PropertyMetadata(string.Empty, OnFormatChangedCallback));

    private static void OnLimitsChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e) =>
        (sender as LimitsTextBox)?.OnLimitsChanged();

    private void OnLimitsChanged()
    {
        // An empty result means no limits, giving the "any values" tooltip; otherwise entries 0 to
        // 3 fill the sentence, followed by the unit abbreviation.
        var limits = ValidationHelper.FormatReadableLimits(UnitsHelper.FormatSystemToUserLimits(UnitType, Limits));
        var tt = new ToolTip
        {
            Content = limits.Length == 0 ? "Accepts any numerical values." :
                $"Accepts numerical values {limits[0]} {limits[1]} and {limits[2]} {limits[3]} {UnitsHelper.UnitsToAbbreviation(UnitType)}."
        };
        ToolTipService.SetToolTip(TextBox, tt);
    }

    private static void OnBorderOverrideChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        if (e.NewValue is SolidColorBrush newBrush)
            (sender as LimitsTextBox)?.OnBorderChanged(newBrush);
    }

    private void OnBorderChanged(Brush e)
    {
        // A non-empty ErrorMessage forces red whatever brush is passed in, so BorderOverride
        // cannot mask an error.
        TextBox.BorderBrush = ErrorMessage != string.Empty ? new SolidColorBrush(Colors.Red) : e;
    }

    private static void OnUnitTypeChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e) =>
        (sender as LimitsTextBox)?.UnitTypeChanged((UnitType)e.NewValue);

    private void UnitTypeChanged(UnitType type)
    {
        UnitBox.Text = UnitsHelper.UnitsToAbbreviation(type);

        // While editing, the redraw is skipped so a unit change does not overwrite what the user
        // is typing.
        if (!IsEditing)
            OnValueChanged();
    }

    private static void LimitValidation(string value)
    {
        // Failure is raised as an ArgumentException so both text handlers route it through their
        // catch blocks.
        if (!ValidationHelper.LimitsRegex.Match(value).Success)
            throw new ArgumentException($"{value} is not a valid set of limits.");
    }

    private void TextBox_OnTextChanging(UIElement sender, TextBoxTextChangingEventArgs args)
    {
        var textbox = (TextBox)sender;
        if (textbox.Text == _lastString)
            return;

        _lastString = textbox.Text;

        try
        {
            LimitValidation(_lastString);
            // Every valid keystroke is committed at once, converted to system units; a conversion
            // exception also lands in the catch below and leaves Value unchanged.
            Value = UnitsHelper.FormatUserToSystemLimits(UnitType, _lastString);
        }
        catch (Exception exception)
        {
            TextBox.BorderBrush = new SolidColorBrush(Colors.Red);
            ErrorMessage = exception.Message;
        }

        // ErrorMessage is cleared only in TextBox_OnLosingFocus, so once set the border stays red
        // through later valid keystrokes until focus leaves or Enter is pressed.
        OnBorderChanged(TextBox.BorderBrush);
    }

    private void TextBox_OnGettingFocus(UIElement sender, GettingFocusEventArgs args)
    {
        _currentText = TextBox.Text;
    }

    private void TextBox_OnGotFocus(object sender, RoutedEventArgs e)
    {
        // A read-only control never enters the editing state.
        IsEditing = !IsReadOnly;
        TextBox.SelectAll();
    }

    private void TextBox_OnLosingFocus(UIElement sender, LosingFocusEventArgs args)
    {
        try
        {
            LimitValidation(TextBox.Text);
            // Conversion runs before the comparison, so text that fails conversion is replaced by
            // _currentText even if unchanged.
            var value = UnitsHelper.FormatUserToSystemLimits(UnitType, TextBox.Text);
            if (TextBox.Text != _currentText)
                Value = value;
        }
        catch
        {
            TextBox.Text = _currentText;
        }

        // After either commit or restore, the error state is cleared and the border returns to
        // BorderOverride.
        ErrorMessage = string.Empty;
        TextBox.BorderBrush = BorderOverride;
        OnBorderChanged(TextBox.BorderBrush);
    }

    private void TextBox_OnLostFocus(object sender, RoutedEventArgs e)
    {
        IsEditing = false;
    }

    private static void OnValueChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e) =>
        (sender as LimitsTextBox)?.OnValueChanged();

    private static void OnFormatChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e) =>
        (sender as LimitsTextBox)?.OnValueChanged();

    private void OnValueChanged()
    {
        // The assignment is guarded so an identical text does not raise another TextChanging pass.
        var text = UnitsHelper.FormatSystemToUserLimits(UnitType, Value);

        if (text != TextBox.Text)
            TextBox.Text = text;
    }

    private void TextBox_OnKeyDown(object sender, KeyRoutedEventArgs e)
    {
        if (e.Key != Windows.System.VirtualKey.Enter)
            return;

        // Enter reuses the commit path with null arguments, which that handler never reads; focus
        // stays and _currentText is not refreshed, so a later loss of focus still compares against
        // the text from when focus arrived.
        TextBox_OnLosingFocus((TextBox)sender, null);
    }

    public void Receive(UnitsChangedMessage message)
    {
        // Only broadcasts for this control's own unit type trigger a relabel and redraw.
        if (message.Unit == UnitType)
            UnitTypeChanged(message.Unit);
    }
}

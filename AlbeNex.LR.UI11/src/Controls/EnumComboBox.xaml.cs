/*
 * Wraps a ComboBox whose choices come from a limits string. Setting Limits parses it with
 * ValidationHelper.LimitsRegex and fills the list. Each user selection is checked by
 * ValidationHelper.ValidateValue against the same Limits before it is written back to Value, and
 * Value and the inner selection mirror each other through the property callbacks. A failed check
 * turns the border red and puts the exception text in ErrorMessage, while a selection that passes
 * is re-raised as SelectionChanged with this control as sender.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.UI;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using AlbeNex.LR.Common11.Utils;

namespace AlbeNex.LR.UI11.Controls;

public sealed partial class EnumComboBox
{
    /// <summary>
    /// Re-raised from the inner ComboBox's drop-down event, with this control as sender.
    /// </summary>
    public event EventHandler<object>? DropDownOpened;

    public event SelectionChangedEventHandler? SelectionChanged;

    /// <summary>
    /// Typed as object with a default of the integer 0, so until a selection is made it matches
    /// none of the string items that OnLimitsChanged adds.
    /// </summary>
    public static readonly DependencyProperty ValueProperty =
        DependencyProperty.Register(
            "Value",
            typeof(object),
            typeof(EnumComboBox),
            new PropertyMetadata(0, OnValueChangedCallback));

    public object Value
    {
        get => GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }


    /// <summary>
    /// Parsed only when it changes; a string that LimitsRegex does not match leaves the current
    /// items untouched.
    /// </summary>
    public static readonly DependencyProperty LimitsProperty =
        DependencyProperty.Register(
            "Limits",
            typeof(string),
            typeof(EnumComboBox),
            new PropertyMetadata(string.Empty, OnLimitsChangedCallback));

    public string Limits
    {
        get => (string)GetValue(LimitsProperty);
        set => SetValue(LimitsProperty, value);
    }

    /// <summary>
    /// A transparent override means no custom border; the selection handler checks for that to
    /// restore a transparent brush once an error is cleared.
    /// </summary>
    public static readonly DependencyProperty BorderOverrideProperty =
        DependencyProperty.Register(
            "BorderOverride",
            typeof(SolidColorBrush),
            typeof(EnumComboBox),
            new PropertyMetadata(new SolidColorBrush(Colors.Transparent), OnBorderChangedCallback));

    public SolidColorBrush BorderOverride
    {
        get => (SolidColorBrush)GetValue(BorderOverrideProperty);
        set => SetValue(BorderOverrideProperty, value);
    }

    public static readonly DependencyProperty ErrorMessageProperty =
        DependencyProperty.Register(
            "ErrorMessage",
            typeof(string),
            typeof(EnumComboBox),
            new PropertyMetadata(string.Empty));

    public string ErrorMessage
    {
        get => (string)GetValue(ErrorMessageProperty);
        set => SetValue(ErrorMessageProperty, value);
    }

    /// <summary>
    /// Integer mirror of the inner ComboBox width, default 150.
    /// </summary>
    public static readonly DependencyProperty WidthProperty =
        DependencyProperty.Register(
            "Width",
            typeof(int),
            typeof(EnumComboBox),
            new PropertyMetadata(150, OnWidthChangedCallback));

    public int Width
    {
        get => (int)GetValue(WidthProperty);
        set => SetValue(WidthProperty, value);
    }

    public EnumComboBox()
    {
        InitializeComponent();
        // The change callback does not run for the default value, so the initial 150 is copied
        // here by hand.
        _comboBox.Width = Width;
    }

    private void _comboBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if(sender is not ComboBox comboBox)
        {
            return;
        }

        // A null or empty selection is ignored rather than validated.
        var value = comboBox.SelectedItem?.ToString();
        if(string.IsNullOrEmpty(value))
        {
            return;
        }

        try
        {
            // Any exception from validation counts as a rejection: Value keeps its old content and
            // SelectionChanged is not raised.
            ValidationHelper.ValidateValue(value, Limits);
            // Writing Value fires OnValueChanged, which sets SelectedItem to the same string, so
            // no further selection change follows.
            Value = value;
            _comboBox.BorderBrush = BorderOverride.Color.Equals(Colors.Transparent)
                ? new SolidColorBrush(Colors.Transparent)
                : BorderOverride;
            ErrorMessage = string.Empty;
            SelectionChanged?.Invoke(this, e);
        }
        catch(Exception exception)
        {
            _comboBox.BorderBrush = new SolidColorBrush(Colors.Red);
            ErrorMessage = exception.Message;
        }
    }

    private void _comboBox_OnDropDownOpened(object? sender, object e)
    {
        DropDownOpened?.Invoke(this, e);
    }

    private static void OnWidthChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        (sender as EnumComboBox)?.OnWidthChanged();
    }

    private void OnWidthChanged()
    {
        _comboBox.Width = Width;
    }

    private static void OnBorderChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        if(e.NewValue is SolidColorBrush brush)
        {
            (sender as EnumComboBox)?.OnBorderChanged(brush);
        }
    }

    private void OnBorderChanged(Brush e)
    {
        _comboBox.BorderBrush = e;
    }

    private static void OnValueChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        (sender as EnumComboBox)?.OnValueChanged();
    }

    private void OnValueChanged()
    {
        _comboBox.SelectedItem = Value;
    }

    private static void OnLimitsChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        (sender as EnumComboBox)?.OnLimitsChanged();
    }

    private void OnLimitsChanged()
    {
        var match = ValidationHelper.LimitsRegex.Match(Limits);

        if(!match.Success)
        {
            return;
        }

        _comboBox.Items.Clear();
        // Takes the group at index 6 of the match, strips braces and splits on '|'; a group value
        // of {Low|High} yields the items Low and High.
        foreach(var item in match.Groups.Skip<Group>(6).Take(1).ToList()[0].Value
                    .Replace("{", "")
                    .Replace("}", "")
                    .Split("|")
                    .ToList())
        {
            _comboBox.Items.Add(item);
        }

        // Keeps the current Value if it is still one of the new items; otherwise the first item is
        // selected, which runs the selection handler and validates it.
        if(_comboBox.Items.Contains(Value))
        {
            _comboBox.SelectedItem = Value;
        }
        else if(_comboBox.Items.Count > 0)
        {
            _comboBox.SelectedIndex = 0;
        }
    }
}

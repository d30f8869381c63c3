using Microsoft.UI;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using AlbeNex.LR.Common11.Utils;

namespace AlbeNex.LR.UI11.Controls;

/// <summary> A text box which makes sure the value going into it is valid. Updates if the value is different from what is in there. </summary>
public sealed partial class IntValidatingTextBox
{
    /// <summary> Dependency property for the value. </summary>
    public static readonly DependencyProperty ValueProperty = 
        DependencyProperty.Register(
            nameof(Value),
            typeof(int),
            typeof(IntValidatingTextBox),
            new PropertyMetadata(0, OnValueChangedCallback));

    /// <summary> The value to display, or the value to update the text to. </summary>
    public int Value
    {
        get => (int)GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }

    /// <summary> Dependency property for the read only state. </summary>
    public static readonly DependencyProperty IsReadOnlyProperty =
        DependencyProperty.Register(
            nameof(IsReadOnly),
            typeof(bool),
            typeof(IntValidatingTextBox),
            new PropertyMetadata(false));

    /// <summary> Flags whether this text box should be read only or not. </summary>
    public bool IsReadOnly
    {
        get => (bool)GetValue(IsReadOnlyProperty);
        set => SetValue(IsReadOnlyProperty, value);
    }

    /// <summary> Dependency property for the editable state. </summary>
    public static readonly DependencyProperty IsEditingProperty = 
        DependencyProperty.Register(
            nameof(IsEditing),
            typeof(bool),
            typeof(IntValidatingTextBox),
            new PropertyMetadata(false));

    /// <summary> Flags whether this text box is currently being edited. </summary>
    public bool IsEditing
    {
        get => (bool)GetValue(IsEditingProperty);
        set => SetValue(IsEditingProperty, value);
    }

    /// <summary> Dependency property for the limits string. </summary>
    public static readonly DependencyProperty LimitsProperty = 
        DependencyProperty.Register(
            nameof(Limits),
            typeof(string),
            typeof(IntValidatingTextBox),
            new PropertyMetadata(string.Empty, OnLimitsChangedCallback));

    /// <summary> The accepted values. </summary>
    public string Limits
    {
        get => (string)GetValue(LimitsProperty);
        set => SetValue(LimitsProperty, value);
    }

    /// <summary> Dependency property for the border override. </summary>
    public static readonly DependencyProperty BorderOverrideProperty =
        DependencyProperty.Register(
            nameof(BorderOverride),
            typeof(SolidColorBrush),
            typeof(IntValidatingTextBox),
            new PropertyMetadata(new SolidColorBrush(Colors.Transparent), OnBorderOverrideChangedCallback));

    /// <summary> The brush to use for the border when no error is shown. </summary>
    public SolidColorBrush BorderOverride
    {
        get => (SolidColorBrush)GetValue(BorderOverrideProperty);
        set => SetValue(BorderOverrideProperty, value);
    }

    /// <summary> Dependency property for the error message. </summary>
    public static readonly DependencyProperty ErrorMessageProperty =
        DependencyProperty.Register(
            nameof(ErrorMessage),
            typeof(string),
            typeof(IntValidatingTextBox),
            new PropertyMetadata(string.Empty));

    /// <summary> In case the value is incorrect, this error message will be displayed. </summary>
    public string ErrorMessage
    {
        get => (string)GetValue(ErrorMessageProperty);
        set => SetValue(ErrorMessageProperty, value);
    }

    /// <summary> The old text from when focus was last gained. </summary>
    private string _currentText = string.Empty;
    
    /// <summary> Creates a new instance of the <see cref="IntValidatingTextBox" />.</summary>
    public IntValidatingTextBox()
    {
        InitializeComponent();

        // Runs once after InitializeComponent so the box shows the default Value of 0, since the
        // property callback does not fire for a default value.
        OnValueChanged();
    }

    /// <summary> Whenever the limits property changes, this callback gets hit first. </summary>
    private static void OnLimitsChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        (sender as IntValidatingTextBox)?.OnLimitsChanged();
    }

    /// <summary> Updates the control whenever the limits have changed. </summary>
    private void OnLimitsChanged()
    {
        // FormatReadableLimits is expected to return four parts, used as two operator/value pairs,
        // for example "≥ 0 and ≤ 100".
        var limits = ValidationHelper.FormatReadableLimits(Limits);
        var limitsTooltip = new ToolTip
        {
            Content = limits.Length < 4 
                ? "Accepts any integer value." 
                : $"Accepts integer values {limits[0]} {limits[1]} and {limits[2]} {limits[3]}."
        };
        ToolTipService.SetToolTip(TextBox, limitsTooltip);
    }

    /// <summary> Whenever the border override property changes, this callback gets hit first. </summary>
    private static void OnBorderOverrideChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        if (e.NewValue is SolidColorBrush brush)
        {
            (sender as IntValidatingTextBox)?.OnBorderChanged(brush);
        }
    }

    /// <summary> Whenever the border color changes, update the border brush. </summary>
    private void OnBorderChanged(Brush e) => TextBox.BorderBrush = e;

    /// <summary> Validates the text box contents before it changes. </summary>
    private void TextBox_OnTextChanging(object sender, TextBoxTextChangingEventArgs args)
    {
        try
        {
            // TextBox.Text is read instead of the event args; a parse failure, overflow beyond int
            // range, empty text or a limits violation all land in the catch, so any exception
            // marks the input invalid.
            var value = int.Parse(TextBox.Text);
            // Validation runs before Value is assigned, so Value only ever receives numbers
            // accepted by Limits.
            ValidationHelper.ValidateValue(value, Limits, true);

            ErrorMessage = string.Empty;
            // Setting Value re-enters OnValueChanged, but the text there already matches
            // Value.ToString() for plain digits, so TextBox.Text is not rewritten mid-typing.
            // Input such as "007" or "+5" differs from its formatted form and will be replaced
            // with "7" or "5".
            Value = value;

            // The red error border is only cleared here when the override brush is transparent;
            // with a coloured override the red stays until focus leaves.
            if (BorderOverride.Color == Colors.Transparent)
            {
                TextBox.BorderBrush = BorderOverride;
            }
        }
        catch
        {
            var limits = ValidationHelper.FormatReadableLimits(Limits);
            // The limits text needs at least four parts; with fewer, the message falls back to a
            // plain integer request, matching the tooltip's "any integer" wording.
            ErrorMessage = limits.Length < 4 ? "An integer is expected" : $"An integer that is {limits[0]} {limits[1]} and {limits[2]} {limits[3]} is expected.";
            TextBox.BorderBrush = new SolidColorBrush(Colors.Red);
        }
    }

    /// <summary> Saves the old value. </summary>
    private void TextBox_OnGettingFocus(UIElement sender, GettingFocusEventArgs args)
    {
        // The text is captured before focus arrives so that losing focus can restore exactly what
        // was shown before editing began.
        _currentText = TextBox.Text;
    }

    /// <summary> Selects all the text. </summary>
    private void TextBox_OnGotFocus(object sender, RoutedEventArgs e)
    {
        // A read-only box never reports itself as being edited.
        IsEditing = !IsReadOnly;
        TextBox.SelectAll();
    }

    /// <summary> Validates the input and reverts any invalid value. </summary>
    private void TextBox_OnLosingFocus(UIElement sender, LosingFocusEventArgs args)
    {
        try
        {
            var value = int.Parse(TextBox.Text);
            ValidationHelper.ValidateValue(value, Limits, true);

            // Value is only written when the text actually changed during this focus, which avoids
            // raising a property change for an unchanged entry.
            if (TextBox.Text != _currentText)
            {
                Value = value;
            }
        }
        catch
        {
            // Invalid or unparsable input is discarded by putting back the text captured when
            // focus was gained; Value was never changed by that invalid text.
            TextBox.Text = _currentText;
        }

        // The error state is always cleared on leaving, whether the input was kept or reverted.
        ErrorMessage = string.Empty;
        TextBox.BorderBrush = BorderOverride;
        OnBorderChanged(TextBox.BorderBrush);
    }

    /// <summary> Removes the focus again without making the app crash. </summary>
    private void TextBox_OnLostFocus(object sender, RoutedEventArgs e)
    {
        IsEditing = false;
    }

    /// <summary> Whenever the value changes, this callback gets hit first. </summary>
    private static void OnValueChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        (sender as IntValidatingTextBox)?.OnValueChanged();
    }

    /// <summary> Updates the control whenever the value has changed. </summary>
    private void OnValueChanged()
    {
        var text = Value.ToString();

        // The comparison prevents rewriting identical text, which would raise TextChanging again
        // and move the caret.
        if (text != TextBox.Text)
        {
            TextBox.Text = text;
            // The tooltip is rebuilt here too, so it exists even if Limits was never set and its
            // callback never ran.
            OnLimitsChanged();
        }
    }
}

/*
 * A spin box for whole numbers whose Value is kept between Minimum and Maximum and shown in
 * NUDTextBox using FormatString. The up and down buttons parse the current text, add or subtract
 * Increment, clamp the result and assign Value. Typed text is stripped to digits and minus signs,
 * then parsed, clamped and assigned the same way. Every change to Value, whether from the setter,
 * a binding or the handlers, reaches the text box through OnValueChanged, which rewrites the text
 * in formatted form. When AllowTextInput is true, the arrow keys also drive the buttons.
 */
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;

namespace AlbeNex.LR.UI10.Controls
{
	/// <summary>
	/// Interaction logic for IntegerUpDown.xaml
	/// </summary>
	public partial class IntegerUpDown : UserControl
	{
		#region Dependency Properties
		public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(int), typeof(IntegerUpDown), new PropertyMetadata(0));
		public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(int), typeof(IntegerUpDown), new PropertyMetadata(100));
		/// <summary>
		/// Value binds two-way by default. No coercion is registered, so clamping to Minimum and
		/// Maximum happens only in the click and text handlers.
		/// </summary>
		public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(int), typeof(IntegerUpDown), new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));
		public static readonly DependencyProperty DefaultValueProperty = DependencyProperty.Register("DefaultValue", typeof(int), typeof(IntegerUpDown), new PropertyMetadata(1));
		public static readonly DependencyProperty AllowTextInputProperty = DependencyProperty.Register("AllowTextInput", typeof(bool), typeof(IntegerUpDown), new PropertyMetadata(false));
		public static readonly DependencyProperty IncrementProperty = DependencyProperty.Register("Increment", typeof(int), typeof(IntegerUpDown), new PropertyMetadata(1));
		/// <summary>
		/// N0 adds group separators and no decimals, so 1234 shows as "1,234" in an en-US culture.
		/// This is why parsing allows thousands separators.
		/// </summary>
		public static readonly DependencyProperty FormatStringProperty = DependencyProperty.Register("FormatString", typeof(string), typeof(IntegerUpDown), new PropertyMetadata("N0"));
		#endregion

		public IntegerUpDown()
		{
			this.InitializeComponent();

			// During construction Value is still its default of 0, so the unformatted text matches
			// what N0 would produce.
			this.NUDTextBox.Text = this.Value.ToString();
		}

		public int Minimum
		{
			get { return (int)GetValue(MinimumProperty); }
			set { SetValue(MinimumProperty, value); }
		}

		public int Maximum
		{
			get { return (int)GetValue(MaximumProperty); }
			set { SetValue(MaximumProperty, value); }
		}

		public int Value
		{
			get { return (int)GetValue(ValueProperty); }
			set
			{
				SetValue(ValueProperty, value);
				// SetValue fires OnValueChanged only when the number differs, so this line also
				// refreshes text that clamped back to the same value. For example, with Maximum
				// 100 and Value 100, typing 150 leaves Value unchanged, and the text is reset to
				// "100" here.
				this.NUDTextBox.Text = Value.ToString(FormatString);
			}
		}

		/// <summary>
		/// Bindings and XAML set the property without going through the CLR setter, so this
		/// callback is what keeps the text in step for those paths.
		/// </summary>
		private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			IntegerUpDown integerUpDown = d as IntegerUpDown;
			if (integerUpDown != null)
			{
				integerUpDown.NUDTextBox.Text = ((int)e.NewValue).ToString(integerUpDown.FormatString);
			}
		}

		public int DefaultValue
		{
			get { return (int)GetValue(DefaultValueProperty); }
			set { SetValue(DefaultValueProperty, value); }
		}

		public bool AllowTextInput
		{
			get { return (bool)GetValue(AllowTextInputProperty); }
			set { SetValue(AllowTextInputProperty, value); }
		}

		public int Increment
		{
			get { return (int)GetValue(IncrementProperty); }
			set { SetValue(IncrementProperty, value); }
		}

		public string FormatString
		{
			get { return (string)GetValue(FormatStringProperty); }
			set { SetValue(FormatStringProperty, value); }
		}

		private void NUDButtonUP_Click(object sender, RoutedEventArgs e)
		{
			int valStr;
			// A failed TryParse leaves valStr at 0, so text that cannot be parsed steps from 0.
			// With Increment 1, "abc" becomes 1, then it is clamped.
			if (this.NUDTextBox.Text == "")
				valStr = 0;
			else
				int.TryParse(this.NUDTextBox.Text, NumberStyles.Integer | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out valStr);
			valStr += this.Increment;
			// Min is applied before Max, so if Minimum is greater than Maximum the result always
			// ends up at Minimum.
			valStr = System.Math.Min(valStr, Maximum);
			valStr = System.Math.Max(valStr, Minimum);
			this.Value = valStr;
		}

		private void NUDButtonDown_Click(object sender, RoutedEventArgs e)
		{
			int valStr;
			if (this.NUDTextBox.Text == "")
				valStr = 0;
			else
				int.TryParse(this.NUDTextBox.Text, NumberStyles.Integer | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out valStr);
			// This mirrors the up handler, subtracting Increment before the same clamp.
			valStr -= this.Increment;
			valStr = System.Math.Min(valStr, Maximum);
			valStr = System.Math.Max(valStr, Minimum);
			this.Value = valStr;
		}

		private void NUDTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Arrow keys are handled only when text input is allowed, and e.Handled is never set,
			// so the key still reaches the TextBox.
			if (!this.AllowTextInput)
				return;

			switch (e.Key)
			{
				case Key.Up:
					// Raising Click runs the button's Click handlers as if the button had been
					// clicked.
					this.NUDButtonUP.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
					// The IsPressed setter is not public, so reflection is used to show the button
					// as pressed until PreviewKeyUp clears it. If the method is not found, the
					// null-conditional call only skips the pressed look.
					typeof(Button)
						.GetMethod("set_IsPressed", BindingFlags.Instance | BindingFlags.NonPublic)
						?.Invoke(this.NUDButtonUP, new object[] { true });
					break;
				case Key.Down:
					this.NUDButtonDown.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
					typeof(Button)
						.GetMethod("set_IsPressed", BindingFlags.Instance | BindingFlags.NonPublic)
						?.Invoke(this.NUDButtonDown, new object[] { true });
					break;
			}
		}

		private void NUDTextBox_PreviewKeyUp(object sender, KeyEventArgs e)
		{
			if (!this.AllowTextInput)
				return;

			switch (e.Key)
			{
				case Key.Up:
					typeof(Button)
						.GetMethod("set_IsPressed", BindingFlags.Instance | BindingFlags.NonPublic)
						?.Invoke(this.NUDButtonUP, new object[] { false });
					break;
				case Key.Down:
					typeof(Button)
						.GetMethod("set_IsPressed", BindingFlags.Instance | BindingFlags.NonPublic)
						?.Invoke(this.NUDButtonDown, new object[] { false });
					break;
			}
		}

		private void NUDTextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			// A lone minus sign is the start of a negative number, so it is left as typed.
			if (this.Minimum < 0 && this.NUDTextBox.Text == "-")
				return;
			int valStr;
			if (this.NUDTextBox.Text == "")
				valStr = 0;
			else
				int.TryParse(Regex.Replace(this.NUDTextBox.Text, @"[^0-9\-]", ""), NumberStyles.Integer | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out valStr);
			valStr = System.Math.Min(valStr, this.Maximum);
			valStr = System.Math.Max(valStr, this.Minimum);
			this.Value = valStr;
			// Assigning Value rewrites the text in formatted form, so the caret is moved to the
			// end to let typing continue to append.
			this.NUDTextBox.SelectionStart = this.NUDTextBox.Text.Length;
		}
	}
}

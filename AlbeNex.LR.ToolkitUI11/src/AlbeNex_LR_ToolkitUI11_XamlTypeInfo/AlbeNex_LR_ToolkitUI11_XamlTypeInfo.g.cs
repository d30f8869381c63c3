#pragma warning disable 1591
namespace AlbeNex.LR.ToolkitUI11.AlbeNex_LR_ToolkitUI11_XamlTypeInfo
{
    internal partial class XamlTypeInfoProvider
    {
        private global::Microsoft.UI.Xaml.Markup.IXamlMember CreateXamlMember(string longMemberName)
        {
            XamlMember xamlMember = null;
            switch(longMemberName)
            {
#pragma warning disable 8361
                case "AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox.UnitType":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox");
                    xamlMember = new XamlMember(this, "UnitType",
                        "AlbeNex.LR.Common11.Settings.Config.UnitType");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox)o).UnitType;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox)o).UnitType = (global::AlbeNex.LR.Common11.Settings.Config.UnitType)value;
                    break;
                case "AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox.Limits":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox");
                    xamlMember = new XamlMember(this, "Limits",
                        "String");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox)o).Limits;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox)o).Limits = (global::System.String)value;
                    break;
                case "AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox.Value":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox");
                    xamlMember = new XamlMember(this, "Value",
                        "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox)o).Value;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox)o).Value = (global::System.Double)value;
                    break;
                case "AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox.IsReadOnly":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox");
                    xamlMember = new XamlMember(this, "IsReadOnly",
                        "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox)o).IsReadOnly;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox)o).IsReadOnly = (global::System.Boolean)value;
                    break;
                case "AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox.IsEditing":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox");
                    xamlMember = new XamlMember(this, "IsEditing",
                        "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox)o).IsEditing;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox)o).IsEditing = (global::System.Boolean)value;
                    break;
                case "AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox.BorderOverride":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox");
                    xamlMember = new XamlMember(this, "BorderOverride",
                        "Microsoft.UI.Xaml.Media.SolidColorBrush");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox)o).BorderOverride;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox)o).BorderOverride = (global::Microsoft.UI.Xaml.Media.SolidColorBrush)value;
                    break;
                case "AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox.ErrorMessage":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox");
                    xamlMember = new XamlMember(this, "ErrorMessage",
                        "String");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox)o).ErrorMessage;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox)o).ErrorMessage = (global::System.String)value;
                    break;
                case "AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox.Format":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox");
                    xamlMember = new XamlMember(this, "Format",
                        "String");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox)o).Format;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox)o).Format = (global::System.String)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.NumberBox.Minimum":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new XamlMember(this, "Minimum",
                        "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.NumberBox)o).Minimum;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.NumberBox)o).Minimum = (global::System.Double)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.NumberBox.SpinButtonPlacementMode":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new XamlMember(this, "SpinButtonPlacementMode",
                        "Microsoft.UI.Xaml.Controls.NumberBoxSpinButtonPlacementMode");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.NumberBox)o).SpinButtonPlacementMode;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.NumberBox)o).SpinButtonPlacementMode = (global::Microsoft.UI.Xaml.Controls.NumberBoxSpinButtonPlacementMode)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.NumberBox.Value":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new XamlMember(this, "Value",
                        "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.NumberBox)o).Value;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.NumberBox)o).Value = (global::System.Double)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.NumberBox.AcceptsExpression":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new XamlMember(this, "AcceptsExpression",
                        "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.NumberBox)o).AcceptsExpression;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.NumberBox)o).AcceptsExpression = (global::System.Boolean)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.NumberBox.Description":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new XamlMember(this, "Description",
                        "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.NumberBox)o).Description;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.NumberBox)o).Description = (global::System.Object)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.NumberBox.Header":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new XamlMember(this, "Header",
                        "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.NumberBox)o).Header;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.NumberBox)o).Header = (global::System.Object)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.NumberBox.HeaderTemplate":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new XamlMember(this, "HeaderTemplate",
                        "Microsoft.UI.Xaml.DataTemplate");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.NumberBox)o).HeaderTemplate;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.NumberBox)o).HeaderTemplate = (global::Microsoft.UI.Xaml.DataTemplate)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.NumberBox.IsWrapEnabled":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new XamlMember(this, "IsWrapEnabled",
                        "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.NumberBox)o).IsWrapEnabled;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.NumberBox)o).IsWrapEnabled = (global::System.Boolean)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.NumberBox.LargeChange":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new XamlMember(this, "LargeChange",
                        "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.NumberBox)o).LargeChange;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.NumberBox)o).LargeChange = (global::System.Double)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.NumberBox.Maximum":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new XamlMember(this, "Maximum",
                        "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.NumberBox)o).Maximum;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.NumberBox)o).Maximum = (global::System.Double)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.NumberBox.NumberFormatter":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new XamlMember(this, "NumberFormatter",
                        "Windows.Globalization.NumberFormatting.INumberFormatter2");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.NumberBox)o).NumberFormatter;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.NumberBox)o).NumberFormatter = (global::Windows.Globalization.NumberFormatting.INumberFormatter2)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.NumberBox.PlaceholderText":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new XamlMember(this, "PlaceholderText",
                        "String");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.NumberBox)o).PlaceholderText;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.NumberBox)o).PlaceholderText = (global::System.String)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.NumberBox.PreventKeyboardDisplayOnProgrammaticFocus":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new XamlMember(this, "PreventKeyboardDisplayOnProgrammaticFocus",
                        "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.NumberBox)o).PreventKeyboardDisplayOnProgrammaticFocus;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.NumberBox)o).PreventKeyboardDisplayOnProgrammaticFocus = (global::System.Boolean)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.NumberBox.SelectionFlyout":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new XamlMember(this, "SelectionFlyout",
                        "Microsoft.UI.Xaml.Controls.Primitives.FlyoutBase");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.NumberBox)o).SelectionFlyout;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.NumberBox)o).SelectionFlyout = (global::Microsoft.UI.Xaml.Controls.Primitives.FlyoutBase)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.NumberBox.SelectionHighlightColor":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new XamlMember(this, "SelectionHighlightColor",
                        "Microsoft.UI.Xaml.Media.SolidColorBrush");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.NumberBox)o).SelectionHighlightColor;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.NumberBox)o).SelectionHighlightColor = (global::Microsoft.UI.Xaml.Media.SolidColorBrush)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.NumberBox.SmallChange":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new XamlMember(this, "SmallChange",
                        "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.NumberBox)o).SmallChange;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.NumberBox)o).SmallChange = (global::System.Double)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.NumberBox.Text":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new XamlMember(this, "Text",
                        "String");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.NumberBox)o).Text;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.NumberBox)o).Text = (global::System.String)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.NumberBox.TextReadingOrder":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new XamlMember(this, "TextReadingOrder",
                        "Microsoft.UI.Xaml.TextReadingOrder");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.NumberBox)o).TextReadingOrder;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.NumberBox)o).TextReadingOrder = (global::Microsoft.UI.Xaml.TextReadingOrder)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.NumberBox.ValidationMode":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new XamlMember(this, "ValidationMode",
                        "Microsoft.UI.Xaml.Controls.NumberBoxValidationMode");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.NumberBox)o).ValidationMode;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.NumberBox)o).ValidationMode = (global::Microsoft.UI.Xaml.Controls.NumberBoxValidationMode)value;
                    break;
                case "AlbeNex.LR.UI11.Controls.IntValidatingTextBox.Limits":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.UI11.Controls.IntValidatingTextBox");
                    xamlMember = new XamlMember(this, "Limits",
                        "String");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.UI11.Controls.IntValidatingTextBox)o).Limits;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.UI11.Controls.IntValidatingTextBox)o).Limits = (global::System.String)value;
                    break;
                case "AlbeNex.LR.UI11.Controls.IntValidatingTextBox.Value":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.UI11.Controls.IntValidatingTextBox");
                    xamlMember = new XamlMember(this, "Value",
                        "Int32");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.UI11.Controls.IntValidatingTextBox)o).Value;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.UI11.Controls.IntValidatingTextBox)o).Value = (global::System.Int32)value;
                    break;
                case "AlbeNex.LR.UI11.Controls.IntValidatingTextBox.IsReadOnly":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.UI11.Controls.IntValidatingTextBox");
                    xamlMember = new XamlMember(this, "IsReadOnly",
                        "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.UI11.Controls.IntValidatingTextBox)o).IsReadOnly;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.UI11.Controls.IntValidatingTextBox)o).IsReadOnly = (global::System.Boolean)value;
                    break;
                case "AlbeNex.LR.UI11.Controls.IntValidatingTextBox.IsEditing":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.UI11.Controls.IntValidatingTextBox");
                    xamlMember = new XamlMember(this, "IsEditing",
                        "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.UI11.Controls.IntValidatingTextBox)o).IsEditing;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.UI11.Controls.IntValidatingTextBox)o).IsEditing = (global::System.Boolean)value;
                    break;
                case "AlbeNex.LR.UI11.Controls.IntValidatingTextBox.BorderOverride":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.UI11.Controls.IntValidatingTextBox");
                    xamlMember = new XamlMember(this, "BorderOverride",
                        "Microsoft.UI.Xaml.Media.SolidColorBrush");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.UI11.Controls.IntValidatingTextBox)o).BorderOverride;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.UI11.Controls.IntValidatingTextBox)o).BorderOverride = (global::Microsoft.UI.Xaml.Media.SolidColorBrush)value;
                    break;
                case "AlbeNex.LR.UI11.Controls.IntValidatingTextBox.ErrorMessage":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.UI11.Controls.IntValidatingTextBox");
                    xamlMember = new XamlMember(this, "ErrorMessage",
                        "String");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.UI11.Controls.IntValidatingTextBox)o).ErrorMessage;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.UI11.Controls.IntValidatingTextBox)o).ErrorMessage = (global::System.String)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.SelectorBar.Items":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.SelectorBar");
                    xamlMember = new XamlMember(this, "Items",
                        "System.Collections.Generic.IList`1<Microsoft.UI.Xaml.Controls.SelectorBarItem>");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.SelectorBar)o).Items;
                    xamlMember.SetIsReadOnly();
                    break;
                case "Microsoft.UI.Xaml.Controls.ItemContainer.Child":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ItemContainer");
                    xamlMember = new XamlMember(this, "Child",
                        "Microsoft.UI.Xaml.UIElement");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.ItemContainer)o).Child;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.ItemContainer)o).Child = (global::Microsoft.UI.Xaml.UIElement)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.SelectorBarItem.Text":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.SelectorBarItem");
                    xamlMember = new XamlMember(this, "Text",
                        "String");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.SelectorBarItem)o).Text;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.SelectorBarItem)o).Text = (global::System.String)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.ItemContainer.IsSelected":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ItemContainer");
                    xamlMember = new XamlMember(this, "IsSelected",
                        "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.ItemContainer)o).IsSelected;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.ItemContainer)o).IsSelected = (global::System.Boolean)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.SelectorBarItem.Icon":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.SelectorBarItem");
                    xamlMember = new XamlMember(this, "Icon",
                        "Microsoft.UI.Xaml.Controls.IconElement");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.SelectorBarItem)o).Icon;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.SelectorBarItem)o).Icon = (global::Microsoft.UI.Xaml.Controls.IconElement)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.SelectorBar.SelectedItem":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.SelectorBar");
                    xamlMember = new XamlMember(this, "SelectedItem",
                        "Microsoft.UI.Xaml.Controls.SelectorBarItem");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.SelectorBar)o).SelectedItem;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.SelectorBar)o).SelectedItem = (global::Microsoft.UI.Xaml.Controls.SelectorBarItem)value;
                    break;
                case "AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior.DefaultHeaderTemplate":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior");
                    xamlMember = new XamlMember(this, "DefaultHeaderTemplate",
                        "Microsoft.UI.Xaml.DataTemplate");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior)o).DefaultHeaderTemplate;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior)o).DefaultHeaderTemplate = (global::Microsoft.UI.Xaml.DataTemplate)value;
                    break;
                case "AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior.DefaultHeader":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior");
                    xamlMember = new XamlMember(this, "DefaultHeader",
                        "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior)o).DefaultHeader;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior)o).DefaultHeader = (global::System.Object)value;
                    break;
                case "Microsoft.Xaml.Interactivity.Behavior`1<Microsoft.UI.Xaml.Controls.NavigationView>.AssociatedObject":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.Xaml.Interactivity.Behavior`1<Microsoft.UI.Xaml.Controls.NavigationView>");
                    xamlMember = new XamlMember(this, "AssociatedObject",
                        "Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember.Getter = (o) => ((global::Microsoft.Xaml.Interactivity.Behavior<global::Microsoft.UI.Xaml.Controls.NavigationView>)o).AssociatedObject;
                    xamlMember.SetIsReadOnly();
                    break;
                case "AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior.HeaderContext":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior");
                    xamlMember = new XamlMember(this, "HeaderContext",
                        "Object");
                    xamlMember.SetTargetTypeName("Microsoft.UI.Xaml.Controls.Page");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.SetIsAttachable();
                    xamlMember.Getter = (o) => global::AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior.GetHeaderContext((global::Microsoft.UI.Xaml.Controls.Page)o);
                    xamlMember.Setter = (o, value) => global::AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior.SetHeaderContext((global::Microsoft.UI.Xaml.Controls.Page)o, (global::System.Object)value);
                    break;
                case "AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior.HeaderMode":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior");
                    xamlMember = new XamlMember(this, "HeaderMode",
                        "AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderMode");
                    xamlMember.SetTargetTypeName("Microsoft.UI.Xaml.Controls.Page");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.SetIsAttachable();
                    xamlMember.Getter = (o) => global::AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior.GetHeaderMode((global::Microsoft.UI.Xaml.Controls.Page)o);
                    xamlMember.Setter = (o, value) => global::AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior.SetHeaderMode((global::Microsoft.UI.Xaml.Controls.Page)o, (global::AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderMode)value);
                    break;
                case "AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior.HeaderTemplate":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior");
                    xamlMember = new XamlMember(this, "HeaderTemplate",
                        "Microsoft.UI.Xaml.DataTemplate");
                    xamlMember.SetTargetTypeName("Microsoft.UI.Xaml.Controls.Page");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.SetIsAttachable();
                    xamlMember.Getter = (o) => global::AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior.GetHeaderTemplate((global::Microsoft.UI.Xaml.Controls.Page)o);
                    xamlMember.Setter = (o, value) => global::AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior.SetHeaderTemplate((global::Microsoft.UI.Xaml.Controls.Page)o, (global::Microsoft.UI.Xaml.DataTemplate)value);
                    break;
                case "AlbeNex.LR.UI11.Services.WindowService.PopOutWidth":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.UI11.Services.WindowService");
                    xamlMember = new XamlMember(this, "PopOutWidth",
                        "Int32");
                    xamlMember.SetTargetTypeName("Microsoft.UI.Xaml.DependencyObject");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.SetIsAttachable();
                    xamlMember.Getter = (o) => global::AlbeNex.LR.UI11.Services.WindowService.GetPopOutWidth((global::Microsoft.UI.Xaml.DependencyObject)o);
                    xamlMember.Setter = (o, value) => global::AlbeNex.LR.UI11.Services.WindowService.SetPopOutWidth((global::Microsoft.UI.Xaml.DependencyObject)o, (global::System.Int32)value);
                    break;
                case "AlbeNex.LR.UI11.Services.WindowService.PopOutHeight":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.UI11.Services.WindowService");
                    xamlMember = new XamlMember(this, "PopOutHeight",
                        "Int32");
                    xamlMember.SetTargetTypeName("Microsoft.UI.Xaml.DependencyObject");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.SetIsAttachable();
                    xamlMember.Getter = (o) => global::AlbeNex.LR.UI11.Services.WindowService.GetPopOutHeight((global::Microsoft.UI.Xaml.DependencyObject)o);
                    xamlMember.Setter = (o, value) => global::AlbeNex.LR.UI11.Services.WindowService.SetPopOutHeight((global::Microsoft.UI.Xaml.DependencyObject)o, (global::System.Int32)value);
                    break;
                case "CommunityToolkit.WinUI.Controls.GridSplitter.ResizeDirection":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.Controls.GridSplitter");
                    xamlMember = new XamlMember(this, "ResizeDirection",
                        "CommunityToolkit.WinUI.Controls.GridSplitter.GridResizeDirection");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.Controls.GridSplitter)o).ResizeDirection;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.Controls.GridSplitter)o).ResizeDirection = (global::CommunityToolkit.WinUI.Controls.GridSplitter.GridResizeDirection)value;
                    break;
                case "CommunityToolkit.WinUI.Controls.GridSplitter.ResizeBehavior":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.Controls.GridSplitter");
                    xamlMember = new XamlMember(this, "ResizeBehavior",
                        "CommunityToolkit.WinUI.Controls.GridSplitter.GridResizeBehavior");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.Controls.GridSplitter)o).ResizeBehavior;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.Controls.GridSplitter)o).ResizeBehavior = (global::CommunityToolkit.WinUI.Controls.GridSplitter.GridResizeBehavior)value;
                    break;
                case "CommunityToolkit.WinUI.Controls.GridSplitter.ParentLevel":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.Controls.GridSplitter");
                    xamlMember = new XamlMember(this, "ParentLevel",
                        "Int32");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.Controls.GridSplitter)o).ParentLevel;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.Controls.GridSplitter)o).ParentLevel = (global::System.Int32)value;
                    break;
                case "CommunityToolkit.WinUI.Controls.SizerBase.Cursor":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.Controls.SizerBase");
                    xamlMember = new XamlMember(this, "Cursor",
                        "Microsoft.UI.Input.InputSystemCursorShape");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.Controls.SizerBase)o).Cursor;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.Controls.SizerBase)o).Cursor = (global::Microsoft.UI.Input.InputSystemCursorShape)value;
                    break;
                case "CommunityToolkit.WinUI.Controls.SizerBase.DragIncrement":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.Controls.SizerBase");
                    xamlMember = new XamlMember(this, "DragIncrement",
                        "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.Controls.SizerBase)o).DragIncrement;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.Controls.SizerBase)o).DragIncrement = (global::System.Double)value;
                    break;
                case "CommunityToolkit.WinUI.Controls.SizerBase.KeyboardIncrement":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.Controls.SizerBase");
                    xamlMember = new XamlMember(this, "KeyboardIncrement",
                        "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.Controls.SizerBase)o).KeyboardIncrement;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.Controls.SizerBase)o).KeyboardIncrement = (global::System.Double)value;
                    break;
                case "CommunityToolkit.WinUI.Controls.SizerBase.Orientation":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.Controls.SizerBase");
                    xamlMember = new XamlMember(this, "Orientation",
                        "Microsoft.UI.Xaml.Controls.Orientation");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.Controls.SizerBase)o).Orientation;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.Controls.SizerBase)o).Orientation = (global::Microsoft.UI.Xaml.Controls.Orientation)value;
                    break;
                case "CommunityToolkit.WinUI.Controls.SizerBase.IsThumbVisible":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.Controls.SizerBase");
                    xamlMember = new XamlMember(this, "IsThumbVisible",
                        "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.Controls.SizerBase)o).IsThumbVisible;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.Controls.SizerBase)o).IsThumbVisible = (global::System.Boolean)value;
                    break;
                case "AlbeNex.LR.UI11.Controls.ChartControl.ChartFileName":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.UI11.Controls.ChartControl");
                    xamlMember = new XamlMember(this, "ChartFileName",
                        "String");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.UI11.Controls.ChartControl)o).ChartFileName;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.UI11.Controls.ChartControl)o).ChartFileName = (global::System.String)value;
                    break;
                case "AlbeNex.LR.UI11.Controls.ChartControl.Plot":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.UI11.Controls.ChartControl");
                    xamlMember = new XamlMember(this, "Plot",
                        "ScottPlot.Plot");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.UI11.Controls.ChartControl)o).Plot;
                    xamlMember.SetIsReadOnly();
                    break;
                case "AlbeNex.LR.ToolkitUI11.AutoMeasure.Pages.AutoMeasureResultsDeviationPage.DeviationType":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.AutoMeasure.Pages.AutoMeasureResultsDeviationPage");
                    xamlMember = new XamlMember(this, "DeviationType",
                        "AlbeNex.LR.ToolkitUI11.AutoMeasure.Pages.AutoMeasureResultsDeviationType");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Pages.AutoMeasureResultsDeviationPage)o).DeviationType;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Pages.AutoMeasureResultsDeviationPage)o).DeviationType = (global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Pages.AutoMeasureResultsDeviationType)value;
                    break;
                case "AlbeNex.LR.ToolkitUI11.B89.Controls.B89ResultsControl.SelectedView":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.B89.Controls.B89ResultsControl");
                    xamlMember = new XamlMember(this, "SelectedView",
                        "AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.B89.Controls.B89ResultsControl)o).SelectedView;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.ToolkitUI11.B89.Controls.B89ResultsControl)o).SelectedView = (global::AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm)value;
                    break;
                case "AlbeNex.LR.ToolkitUI11.B89.Controls.B89ResultsControl.B89Data":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.B89.Controls.B89ResultsControl");
                    xamlMember = new XamlMember(this, "B89Data",
                        "AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89DataVm");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.B89.Controls.B89ResultsControl)o).B89Data;
                    xamlMember.SetIsReadOnly();
                    break;
                case "AlbeNex.LR.UI11.Controls.TriStateGlyph.Value":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.UI11.Controls.TriStateGlyph");
                    xamlMember = new XamlMember(this, "Value",
                        "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.UI11.Controls.TriStateGlyph)o).Value;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.UI11.Controls.TriStateGlyph)o).Value = (global::System.Object)value;
                    break;
                case "AlbeNex.LR.ToolkitUI11.B89.Controls.B89ViewListControl.Views":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.B89.Controls.B89ViewListControl");
                    xamlMember = new XamlMember(this, "Views",
                        "System.Collections.ObjectModel.ObservableCollection`1<AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm>");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.B89.Controls.B89ViewListControl)o).Views;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.ToolkitUI11.B89.Controls.B89ViewListControl)o).Views = (global::System.Collections.ObjectModel.ObservableCollection<global::AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm>)value;
                    break;
                case "AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm.Name":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm");
                    xamlMember = new XamlMember(this, "Name",
                        "String");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm)o).Name;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm)o).Name = (global::System.String)value;
                    break;
                case "AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm.ViewType":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm");
                    xamlMember = new XamlMember(this, "ViewType",
                        "AlbeNex.LR.ToolkitUI11.B89.Models.B89View.B89ViewType");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm)o).ViewType;
                    xamlMember.SetIsReadOnly();
                    break;
                case "AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm.RequiresTrihedralMeasurement":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm");
                    xamlMember = new XamlMember(this, "RequiresTrihedralMeasurement",
                        "Boolean");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm)o).RequiresTrihedralMeasurement;
                    xamlMember.SetIsReadOnly();
                    break;
                case "AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm.ViewSummaryStr":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm");
                    xamlMember = new XamlMember(this, "ViewSummaryStr",
                        "String");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm)o).ViewSummaryStr;
                    xamlMember.SetIsReadOnly();
                    break;
                case "AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm.ViewSummaryStr2":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm");
                    xamlMember = new XamlMember(this, "ViewSummaryStr2",
                        "String");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm)o).ViewSummaryStr2;
                    xamlMember.SetIsReadOnly();
                    break;
                case "AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm.ViewSummaryStatus":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm");
                    xamlMember = new XamlMember(this, "ViewSummaryStatus",
                        "System.Nullable`1<Boolean>");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm)o).ViewSummaryStatus;
                    xamlMember.SetIsReadOnly();
                    break;
                case "AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm.TrihedralQuality":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm");
                    xamlMember = new XamlMember(this, "TrihedralQuality",
                        "Double");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm)o).TrihedralQuality;
                    xamlMember.SetIsReadOnly();
                    break;
                case "AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm.BarPosition":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm");
                    xamlMember = new XamlMember(this, "BarPosition",
                        "String");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm)o).BarPosition;
                    xamlMember.SetIsReadOnly();
                    break;
                case "AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm.LrRotation":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm");
                    xamlMember = new XamlMember(this, "LrRotation",
                        "String");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm)o).LrRotation;
                    xamlMember.SetIsReadOnly();
                    break;
                case "AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm.NumTargetsMeasured":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm");
                    xamlMember = new XamlMember(this, "NumTargetsMeasured",
                        "Int32");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm)o).NumTargetsMeasured;
                    xamlMember.SetIsReadOnly();
                    break;
                case "AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm.MeasureTrihedralEnabled":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm");
                    xamlMember = new XamlMember(this, "MeasureTrihedralEnabled",
                        "Boolean");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm)o).MeasureTrihedralEnabled;
                    xamlMember.SetIsReadOnly();
                    break;
                case "AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm.MeasureAllRemainingEnabled":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm");
                    xamlMember = new XamlMember(this, "MeasureAllRemainingEnabled",
                        "Boolean");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm)o).MeasureAllRemainingEnabled;
                    xamlMember.SetIsReadOnly();
                    break;
                case "AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm.MoveToNextViewEnabled":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm");
                    xamlMember = new XamlMember(this, "MoveToNextViewEnabled",
                        "Boolean");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm)o).MoveToNextViewEnabled;
                    xamlMember.SetIsReadOnly();
                    break;
                case "AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm.ClearViewEnabled":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm");
                    xamlMember = new XamlMember(this, "ClearViewEnabled",
                        "Boolean");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm)o).ClearViewEnabled;
                    xamlMember.SetIsReadOnly();
                    break;
                case "AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm.ErrorPercentages":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm");
                    xamlMember = new XamlMember(this, "ErrorPercentages",
                        "System.Collections.Generic.IReadOnlyList`1<Double>");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm)o).ErrorPercentages;
                    xamlMember.SetIsReadOnly();
                    break;
                case "AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm.MaxAbsViewErrorPercentage":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm");
                    xamlMember = new XamlMember(this, "MaxAbsViewErrorPercentage",
                        "Double");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm)o).MaxAbsViewErrorPercentage;
                    xamlMember.SetIsReadOnly();
                    break;
                case "AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm.MoveToNextViewVisible":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm");
                    xamlMember = new XamlMember(this, "MoveToNextViewVisible",
                        "Boolean");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm)o).MoveToNextViewVisible;
                    xamlMember.SetIsReadOnly();
                    break;
                case "AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm.MeasureTrihedralCommand":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm");
                    xamlMember = new XamlMember(this, "MeasureTrihedralCommand",
                        "CommunityToolkit.Mvvm.Input.IAsyncRelayCommand");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm)o).MeasureTrihedralCommand;
                    xamlMember.SetIsReadOnly();
                    break;
                case "AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm.MeasureAllRemainingCommand":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm");
                    xamlMember = new XamlMember(this, "MeasureAllRemainingCommand",
                        "CommunityToolkit.Mvvm.Input.IAsyncRelayCommand");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm)o).MeasureAllRemainingCommand;
                    xamlMember.SetIsReadOnly();
                    break;
                case "AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm.MoveToNextViewCommand":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm");
                    xamlMember = new XamlMember(this, "MoveToNextViewCommand",
                        "CommunityToolkit.Mvvm.Input.IAsyncRelayCommand");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm)o).MoveToNextViewCommand;
                    xamlMember.SetIsReadOnly();
                    break;
                case "AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm.ClearViewCommand":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm");
                    xamlMember = new XamlMember(this, "ClearViewCommand",
                        "CommunityToolkit.Mvvm.Input.IAsyncRelayCommand");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm)o).ClearViewCommand;
                    xamlMember.SetIsReadOnly();
                    break;
                case "AlbeNex.LR.ToolkitUI11.B89.Controls.B89ViewListControl.SelectedView":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.B89.Controls.B89ViewListControl");
                    xamlMember = new XamlMember(this, "SelectedView",
                        "AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.B89.Controls.B89ViewListControl)o).SelectedView;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.ToolkitUI11.B89.Controls.B89ViewListControl)o).SelectedView = (global::AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm)value;
                    break;
                case "AlbeNex.LR.ToolkitUI11.B89.Controls.B89ViewMeasurementControl.View":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.B89.Controls.B89ViewMeasurementControl");
                    xamlMember = new XamlMember(this, "View",
                        "AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.B89.Controls.B89ViewMeasurementControl)o).View;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.ToolkitUI11.B89.Controls.B89ViewMeasurementControl)o).View = (global::AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm)value;
                    break;
                case "AlbeNex.LR.ToolkitUI11.B89.Pages.B89EndOnResultsChartPage.RefreshCounter":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.B89.Pages.B89EndOnResultsChartPage");
                    xamlMember = new XamlMember(this, "RefreshCounter",
                        "Int32");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.B89.Pages.B89EndOnResultsChartPage)o).RefreshCounter;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.ToolkitUI11.B89.Pages.B89EndOnResultsChartPage)o).RefreshCounter = (global::System.Int32)value;
                    break;
                case "AlbeNex.LR.ToolkitUI11.B89.Pages.B89ResultsChartPage.RefreshCounter":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.B89.Pages.B89ResultsChartPage");
                    xamlMember = new XamlMember(this, "RefreshCounter",
                        "Int32");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.B89.Pages.B89ResultsChartPage)o).RefreshCounter;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.ToolkitUI11.B89.Pages.B89ResultsChartPage)o).RefreshCounter = (global::System.Int32)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGrid.AutoGenerateColumns":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    xamlMember = new XamlMember(this, "AutoGenerateColumns",
                        "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).AutoGenerateColumns;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).AutoGenerateColumns = (global::System.Boolean)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGrid.ItemsSource":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    xamlMember = new XamlMember(this, "ItemsSource",
                        "System.Collections.IEnumerable");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).ItemsSource;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).ItemsSource = (global::System.Collections.IEnumerable)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGrid.GridLinesVisibility":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    xamlMember = new XamlMember(this, "GridLinesVisibility",
                        "CommunityToolkit.WinUI.UI.Controls.DataGridGridLinesVisibility");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).GridLinesVisibility;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).GridLinesVisibility = (global::CommunityToolkit.WinUI.UI.Controls.DataGridGridLinesVisibility)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGrid.Columns":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    xamlMember = new XamlMember(this, "Columns",
                        "System.Collections.ObjectModel.ObservableCollection`1<CommunityToolkit.WinUI.UI.Controls.DataGridColumn>");
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).Columns;
                    xamlMember.SetIsReadOnly();
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGridColumn.ActualWidth":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGridColumn");
                    xamlMember = new XamlMember(this, "ActualWidth",
                        "Double");
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGridColumn)o).ActualWidth;
                    xamlMember.SetIsReadOnly();
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGridColumn.CanUserReorder":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGridColumn");
                    xamlMember = new XamlMember(this, "CanUserReorder",
                        "Boolean");
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGridColumn)o).CanUserReorder;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGridColumn)o).CanUserReorder = (global::System.Boolean)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGridColumn.CanUserResize":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGridColumn");
                    xamlMember = new XamlMember(this, "CanUserResize",
                        "Boolean");
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGridColumn)o).CanUserResize;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGridColumn)o).CanUserResize = (global::System.Boolean)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGridColumn.CanUserSort":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGridColumn");
                    xamlMember = new XamlMember(this, "CanUserSort",
                        "Boolean");
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGridColumn)o).CanUserSort;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGridColumn)o).CanUserSort = (global::System.Boolean)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGridColumn.CellStyle":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGridColumn");
                    xamlMember = new XamlMember(this, "CellStyle",
                        "Microsoft.UI.Xaml.Style");
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGridColumn)o).CellStyle;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGridColumn)o).CellStyle = (global::Microsoft.UI.Xaml.Style)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGridColumn.ClipboardContentBinding":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGridColumn");
                    xamlMember = new XamlMember(this, "ClipboardContentBinding",
                        "Microsoft.UI.Xaml.Data.Binding");
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGridColumn)o).ClipboardContentBinding;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGridColumn)o).ClipboardContentBinding = (global::Microsoft.UI.Xaml.Data.Binding)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGridColumn.DisplayIndex":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGridColumn");
                    xamlMember = new XamlMember(this, "DisplayIndex",
                        "Int32");
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGridColumn)o).DisplayIndex;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGridColumn)o).DisplayIndex = (global::System.Int32)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGridColumn.DragIndicatorStyle":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGridColumn");
                    xamlMember = new XamlMember(this, "DragIndicatorStyle",
                        "Microsoft.UI.Xaml.Style");
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGridColumn)o).DragIndicatorStyle;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGridColumn)o).DragIndicatorStyle = (global::Microsoft.UI.Xaml.Style)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGridColumn.HeaderStyle":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGridColumn");
                    xamlMember = new XamlMember(this, "HeaderStyle",
                        "Microsoft.UI.Xaml.Style");
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGridColumn)o).HeaderStyle;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGridColumn)o).HeaderStyle = (global::Microsoft.UI.Xaml.Style)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGridColumn.Header":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGridColumn");
                    xamlMember = new XamlMember(this, "Header",
                        "Object");
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGridColumn)o).Header;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGridColumn)o).Header = (global::System.Object)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGridColumn.IsAutoGenerated":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGridColumn");
                    xamlMember = new XamlMember(this, "IsAutoGenerated",
                        "Boolean");
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGridColumn)o).IsAutoGenerated;
                    xamlMember.SetIsReadOnly();
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGridColumn.IsFrozen":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGridColumn");
                    xamlMember = new XamlMember(this, "IsFrozen",
                        "Boolean");
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGridColumn)o).IsFrozen;
                    xamlMember.SetIsReadOnly();
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGridColumn.IsReadOnly":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGridColumn");
                    xamlMember = new XamlMember(this, "IsReadOnly",
                        "Boolean");
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGridColumn)o).IsReadOnly;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGridColumn)o).IsReadOnly = (global::System.Boolean)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGridColumn.MaxWidth":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGridColumn");
                    xamlMember = new XamlMember(this, "MaxWidth",
                        "Double");
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGridColumn)o).MaxWidth;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGridColumn)o).MaxWidth = (global::System.Double)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGridColumn.MinWidth":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGridColumn");
                    xamlMember = new XamlMember(this, "MinWidth",
                        "Double");
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGridColumn)o).MinWidth;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGridColumn)o).MinWidth = (global::System.Double)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGridColumn.SortDirection":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGridColumn");
                    xamlMember = new XamlMember(this, "SortDirection",
                        "System.Nullable`1<CommunityToolkit.WinUI.UI.Controls.DataGridSortDirection>");
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGridColumn)o).SortDirection;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGridColumn)o).SortDirection = (global::System.Nullable<global::CommunityToolkit.WinUI.UI.Controls.DataGridSortDirection>)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGridColumn.Tag":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGridColumn");
                    xamlMember = new XamlMember(this, "Tag",
                        "Object");
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGridColumn)o).Tag;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGridColumn)o).Tag = (global::System.Object)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGridColumn.Visibility":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGridColumn");
                    xamlMember = new XamlMember(this, "Visibility",
                        "Microsoft.UI.Xaml.Visibility");
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGridColumn)o).Visibility;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGridColumn)o).Visibility = (global::Microsoft.UI.Xaml.Visibility)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGridColumn.Width":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGridColumn");
                    xamlMember = new XamlMember(this, "Width",
                        "CommunityToolkit.WinUI.UI.Controls.DataGridLength");
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGridColumn)o).Width;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGridColumn)o).Width = (global::CommunityToolkit.WinUI.UI.Controls.DataGridLength)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGrid.AlternatingRowBackground":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    xamlMember = new XamlMember(this, "AlternatingRowBackground",
                        "Microsoft.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).AlternatingRowBackground;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).AlternatingRowBackground = (global::Microsoft.UI.Xaml.Media.Brush)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGrid.AlternatingRowForeground":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    xamlMember = new XamlMember(this, "AlternatingRowForeground",
                        "Microsoft.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).AlternatingRowForeground;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).AlternatingRowForeground = (global::Microsoft.UI.Xaml.Media.Brush)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGrid.AreRowDetailsFrozen":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    xamlMember = new XamlMember(this, "AreRowDetailsFrozen",
                        "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).AreRowDetailsFrozen;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).AreRowDetailsFrozen = (global::System.Boolean)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGrid.AreRowGroupHeadersFrozen":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    xamlMember = new XamlMember(this, "AreRowGroupHeadersFrozen",
                        "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).AreRowGroupHeadersFrozen;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).AreRowGroupHeadersFrozen = (global::System.Boolean)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGrid.CanUserReorderColumns":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    xamlMember = new XamlMember(this, "CanUserReorderColumns",
                        "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).CanUserReorderColumns;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).CanUserReorderColumns = (global::System.Boolean)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGrid.CanUserResizeColumns":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    xamlMember = new XamlMember(this, "CanUserResizeColumns",
                        "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).CanUserResizeColumns;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).CanUserResizeColumns = (global::System.Boolean)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGrid.CanUserSortColumns":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    xamlMember = new XamlMember(this, "CanUserSortColumns",
                        "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).CanUserSortColumns;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).CanUserSortColumns = (global::System.Boolean)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGrid.CellStyle":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    xamlMember = new XamlMember(this, "CellStyle",
                        "Microsoft.UI.Xaml.Style");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).CellStyle;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).CellStyle = (global::Microsoft.UI.Xaml.Style)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGrid.ClipboardCopyMode":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    xamlMember = new XamlMember(this, "ClipboardCopyMode",
                        "CommunityToolkit.WinUI.UI.Controls.DataGridClipboardCopyMode");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).ClipboardCopyMode;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).ClipboardCopyMode = (global::CommunityToolkit.WinUI.UI.Controls.DataGridClipboardCopyMode)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGrid.ColumnHeaderHeight":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    xamlMember = new XamlMember(this, "ColumnHeaderHeight",
                        "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).ColumnHeaderHeight;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).ColumnHeaderHeight = (global::System.Double)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGrid.ColumnHeaderStyle":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    xamlMember = new XamlMember(this, "ColumnHeaderStyle",
                        "Microsoft.UI.Xaml.Style");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).ColumnHeaderStyle;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).ColumnHeaderStyle = (global::Microsoft.UI.Xaml.Style)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGrid.ColumnWidth":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    xamlMember = new XamlMember(this, "ColumnWidth",
                        "CommunityToolkit.WinUI.UI.Controls.DataGridLength");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).ColumnWidth;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).ColumnWidth = (global::CommunityToolkit.WinUI.UI.Controls.DataGridLength)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGrid.DataFetchSize":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    xamlMember = new XamlMember(this, "DataFetchSize",
                        "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).DataFetchSize;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).DataFetchSize = (global::System.Double)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGrid.DragIndicatorStyle":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    xamlMember = new XamlMember(this, "DragIndicatorStyle",
                        "Microsoft.UI.Xaml.Style");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).DragIndicatorStyle;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).DragIndicatorStyle = (global::Microsoft.UI.Xaml.Style)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGrid.DropLocationIndicatorStyle":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    xamlMember = new XamlMember(this, "DropLocationIndicatorStyle",
                        "Microsoft.UI.Xaml.Style");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).DropLocationIndicatorStyle;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).DropLocationIndicatorStyle = (global::Microsoft.UI.Xaml.Style)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGrid.FrozenColumnCount":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    xamlMember = new XamlMember(this, "FrozenColumnCount",
                        "Int32");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).FrozenColumnCount;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).FrozenColumnCount = (global::System.Int32)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGrid.HeadersVisibility":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    xamlMember = new XamlMember(this, "HeadersVisibility",
                        "CommunityToolkit.WinUI.UI.Controls.DataGridHeadersVisibility");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).HeadersVisibility;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).HeadersVisibility = (global::CommunityToolkit.WinUI.UI.Controls.DataGridHeadersVisibility)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGrid.HorizontalGridLinesBrush":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    xamlMember = new XamlMember(this, "HorizontalGridLinesBrush",
                        "Microsoft.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).HorizontalGridLinesBrush;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).HorizontalGridLinesBrush = (global::Microsoft.UI.Xaml.Media.Brush)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGrid.HorizontalScrollBarVisibility":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    xamlMember = new XamlMember(this, "HorizontalScrollBarVisibility",
                        "Microsoft.UI.Xaml.Controls.ScrollBarVisibility");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).HorizontalScrollBarVisibility;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).HorizontalScrollBarVisibility = (global::Microsoft.UI.Xaml.Controls.ScrollBarVisibility)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGrid.IsReadOnly":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    xamlMember = new XamlMember(this, "IsReadOnly",
                        "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).IsReadOnly;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).IsReadOnly = (global::System.Boolean)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGrid.IsValid":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    xamlMember = new XamlMember(this, "IsValid",
                        "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).IsValid;
                    xamlMember.SetIsReadOnly();
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGrid.IncrementalLoadingThreshold":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    xamlMember = new XamlMember(this, "IncrementalLoadingThreshold",
                        "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).IncrementalLoadingThreshold;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).IncrementalLoadingThreshold = (global::System.Double)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGrid.IncrementalLoadingTrigger":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    xamlMember = new XamlMember(this, "IncrementalLoadingTrigger",
                        "Microsoft.UI.Xaml.Controls.IncrementalLoadingTrigger");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).IncrementalLoadingTrigger;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).IncrementalLoadingTrigger = (global::Microsoft.UI.Xaml.Controls.IncrementalLoadingTrigger)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGrid.MaxColumnWidth":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    xamlMember = new XamlMember(this, "MaxColumnWidth",
                        "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).MaxColumnWidth;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).MaxColumnWidth = (global::System.Double)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGrid.MinColumnWidth":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    xamlMember = new XamlMember(this, "MinColumnWidth",
                        "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).MinColumnWidth;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).MinColumnWidth = (global::System.Double)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGrid.RowBackground":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    xamlMember = new XamlMember(this, "RowBackground",
                        "Microsoft.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).RowBackground;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).RowBackground = (global::Microsoft.UI.Xaml.Media.Brush)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGrid.RowDetailsTemplate":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    xamlMember = new XamlMember(this, "RowDetailsTemplate",
                        "Microsoft.UI.Xaml.DataTemplate");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).RowDetailsTemplate;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).RowDetailsTemplate = (global::Microsoft.UI.Xaml.DataTemplate)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGrid.RowDetailsVisibilityMode":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    xamlMember = new XamlMember(this, "RowDetailsVisibilityMode",
                        "CommunityToolkit.WinUI.UI.Controls.DataGridRowDetailsVisibilityMode");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).RowDetailsVisibilityMode;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).RowDetailsVisibilityMode = (global::CommunityToolkit.WinUI.UI.Controls.DataGridRowDetailsVisibilityMode)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGrid.RowForeground":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    xamlMember = new XamlMember(this, "RowForeground",
                        "Microsoft.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).RowForeground;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).RowForeground = (global::Microsoft.UI.Xaml.Media.Brush)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGrid.RowHeight":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    xamlMember = new XamlMember(this, "RowHeight",
                        "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).RowHeight;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).RowHeight = (global::System.Double)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGrid.RowHeaderWidth":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    xamlMember = new XamlMember(this, "RowHeaderWidth",
                        "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).RowHeaderWidth;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).RowHeaderWidth = (global::System.Double)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGrid.RowHeaderStyle":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    xamlMember = new XamlMember(this, "RowHeaderStyle",
                        "Microsoft.UI.Xaml.Style");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).RowHeaderStyle;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).RowHeaderStyle = (global::Microsoft.UI.Xaml.Style)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGrid.RowStyle":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    xamlMember = new XamlMember(this, "RowStyle",
                        "Microsoft.UI.Xaml.Style");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).RowStyle;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).RowStyle = (global::Microsoft.UI.Xaml.Style)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGrid.SelectionMode":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    xamlMember = new XamlMember(this, "SelectionMode",
                        "CommunityToolkit.WinUI.UI.Controls.DataGridSelectionMode");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).SelectionMode;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).SelectionMode = (global::CommunityToolkit.WinUI.UI.Controls.DataGridSelectionMode)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGrid.SelectedIndex":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    xamlMember = new XamlMember(this, "SelectedIndex",
                        "Int32");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).SelectedIndex;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).SelectedIndex = (global::System.Int32)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGrid.SelectedItem":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    xamlMember = new XamlMember(this, "SelectedItem",
                        "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).SelectedItem;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).SelectedItem = (global::System.Object)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGrid.VerticalGridLinesBrush":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    xamlMember = new XamlMember(this, "VerticalGridLinesBrush",
                        "Microsoft.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).VerticalGridLinesBrush;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).VerticalGridLinesBrush = (global::Microsoft.UI.Xaml.Media.Brush)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGrid.VerticalScrollBarVisibility":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    xamlMember = new XamlMember(this, "VerticalScrollBarVisibility",
                        "Microsoft.UI.Xaml.Controls.ScrollBarVisibility");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).VerticalScrollBarVisibility;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).VerticalScrollBarVisibility = (global::Microsoft.UI.Xaml.Controls.ScrollBarVisibility)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGrid.CurrentColumn":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    xamlMember = new XamlMember(this, "CurrentColumn",
                        "CommunityToolkit.WinUI.UI.Controls.DataGridColumn");
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).CurrentColumn;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).CurrentColumn = (global::CommunityToolkit.WinUI.UI.Controls.DataGridColumn)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGrid.RowGroupHeaderPropertyNameAlternative":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    xamlMember = new XamlMember(this, "RowGroupHeaderPropertyNameAlternative",
                        "String");
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).RowGroupHeaderPropertyNameAlternative;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).RowGroupHeaderPropertyNameAlternative = (global::System.String)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGrid.RowGroupHeaderStyles":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    xamlMember = new XamlMember(this, "RowGroupHeaderStyles",
                        "System.Collections.ObjectModel.ObservableCollection`1<Microsoft.UI.Xaml.Style>");
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).RowGroupHeaderStyles;
                    xamlMember.SetIsReadOnly();
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGrid.SelectedItems":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    xamlMember = new XamlMember(this, "SelectedItems",
                        "System.Collections.IList");
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGrid)o).SelectedItems;
                    xamlMember.SetIsReadOnly();
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGridTemplateColumn.CellTemplate":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGridTemplateColumn");
                    xamlMember = new XamlMember(this, "CellTemplate",
                        "Microsoft.UI.Xaml.DataTemplate");
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGridTemplateColumn)o).CellTemplate;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGridTemplateColumn)o).CellTemplate = (global::Microsoft.UI.Xaml.DataTemplate)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.DataGridTemplateColumn.CellEditingTemplate":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGridTemplateColumn");
                    xamlMember = new XamlMember(this, "CellEditingTemplate",
                        "Microsoft.UI.Xaml.DataTemplate");
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGridTemplateColumn)o).CellEditingTemplate;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.DataGridTemplateColumn)o).CellEditingTemplate = (global::Microsoft.UI.Xaml.DataTemplate)value;
                    break;
                case "AlbeNex.LR.UI11.Controls.DoubleTextBlock.Value":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.UI11.Controls.DoubleTextBlock");
                    xamlMember = new XamlMember(this, "Value",
                        "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.UI11.Controls.DoubleTextBlock)o).Value;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.UI11.Controls.DoubleTextBlock)o).Value = (global::System.Double)value;
                    break;
                case "AlbeNex.LR.UI11.Controls.DoubleTextBlock.UnitType":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.UI11.Controls.DoubleTextBlock");
                    xamlMember = new XamlMember(this, "UnitType",
                        "AlbeNex.LR.Common11.Settings.Config.UnitType");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.UI11.Controls.DoubleTextBlock)o).UnitType;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.UI11.Controls.DoubleTextBlock)o).UnitType = (global::AlbeNex.LR.Common11.Settings.Config.UnitType)value;
                    break;
                case "AlbeNex.LR.UI11.Controls.DoubleTextBlock.Format":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.UI11.Controls.DoubleTextBlock");
                    xamlMember = new XamlMember(this, "Format",
                        "String");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.UI11.Controls.DoubleTextBlock)o).Format;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.UI11.Controls.DoubleTextBlock)o).Format = (global::System.String)value;
                    break;
                case "AlbeNex.LR.UI11.Controls.PassFailGlyph.Value":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.UI11.Controls.PassFailGlyph");
                    xamlMember = new XamlMember(this, "Value",
                        "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.UI11.Controls.PassFailGlyph)o).Value;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.UI11.Controls.PassFailGlyph)o).Value = (global::System.Boolean)value;
                    break;
                case "AlbeNex.LR.ToolkitUI11.B89.Pages.B89ViewMeasurementPage.View":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.B89.Pages.B89ViewMeasurementPage");
                    xamlMember = new XamlMember(this, "View",
                        "AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.B89.Pages.B89ViewMeasurementPage)o).View;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.ToolkitUI11.B89.Pages.B89ViewMeasurementPage)o).View = (global::AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm)value;
                    break;
                case "AlbeNex.LR.ToolkitUI11.Calibration.Controls.AngleCalViewListControl.Views":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.Calibration.Controls.AngleCalViewListControl");
                    xamlMember = new XamlMember(this, "Views",
                        "System.Collections.ObjectModel.ObservableCollection`1<AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm>");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.Calibration.Controls.AngleCalViewListControl)o).Views;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.ToolkitUI11.Calibration.Controls.AngleCalViewListControl)o).Views = (global::System.Collections.ObjectModel.ObservableCollection<global::AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm>)value;
                    break;
                case "AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm.Name":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm");
                    xamlMember = new XamlMember(this, "Name",
                        "String");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm)o).Name;
                    xamlMember.SetIsReadOnly();
                    break;
                case "AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm.ViewType":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm");
                    xamlMember = new XamlMember(this, "ViewType",
                        "AlbeNex.LR.ToolkitUI11.Calibration.Models.AngleCalView.AngleCalViewType");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm)o).ViewType;
                    xamlMember.SetIsReadOnly();
                    break;
                case "AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm.ViewSummaryStr":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm");
                    xamlMember = new XamlMember(this, "ViewSummaryStr",
                        "String");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm)o).ViewSummaryStr;
                    xamlMember.SetIsReadOnly();
                    break;
                case "AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm.HealthCodes":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm");
                    xamlMember = new XamlMember(this, "HealthCodes",
                        "System.Collections.Generic.HashSet`1<AlbeNex.LR.Comm11.Core.ActiveHealthCodeEventArgs>");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm)o).HealthCodes;
                    xamlMember.SetIsReadOnly();
                    break;
                case "AlbeNex.LR.Comm11.Core.ActiveHealthCodeEventArgs.Code":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.Comm11.Core.ActiveHealthCodeEventArgs");
                    xamlMember = new XamlMember(this, "Code",
                        "Int32");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.Comm11.Core.ActiveHealthCodeEventArgs)o).Code;
                    xamlMember.SetIsReadOnly();
                    break;
                case "AlbeNex.LR.Comm11.Core.ActiveHealthCodeEventArgs.IsError":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.Comm11.Core.ActiveHealthCodeEventArgs");
                    xamlMember = new XamlMember(this, "IsError",
                        "Boolean");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.Comm11.Core.ActiveHealthCodeEventArgs)o).IsError;
                    xamlMember.SetIsReadOnly();
                    break;
                case "AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm.MeasureTrihedralEnabled":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm");
                    xamlMember = new XamlMember(this, "MeasureTrihedralEnabled",
                        "Boolean");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm)o).MeasureTrihedralEnabled;
                    xamlMember.SetIsReadOnly();
                    break;
                case "AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm.MeasureAllRemainingEnabled":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm");
                    xamlMember = new XamlMember(this, "MeasureAllRemainingEnabled",
                        "Boolean");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm)o).MeasureAllRemainingEnabled;
                    xamlMember.SetIsReadOnly();
                    break;
                case "AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm.MoveToNextViewEnabled":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm");
                    xamlMember = new XamlMember(this, "MoveToNextViewEnabled",
                        "Boolean");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm)o).MoveToNextViewEnabled;
                    xamlMember.SetIsReadOnly();
                    break;
                case "AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm.ClearViewCommand":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm");
                    xamlMember = new XamlMember(this, "ClearViewCommand",
                        "CommunityToolkit.Mvvm.Input.IRelayCommand");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm)o).ClearViewCommand;
                    xamlMember.SetIsReadOnly();
                    break;
                case "AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm.MeasureTrihedralCommand":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm");
                    xamlMember = new XamlMember(this, "MeasureTrihedralCommand",
                        "CommunityToolkit.Mvvm.Input.IAsyncRelayCommand");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm)o).MeasureTrihedralCommand;
                    xamlMember.SetIsReadOnly();
                    break;
                case "AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm.MeasureAllRemainingCommand":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm");
                    xamlMember = new XamlMember(this, "MeasureAllRemainingCommand",
                        "CommunityToolkit.Mvvm.Input.IAsyncRelayCommand");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm)o).MeasureAllRemainingCommand;
                    xamlMember.SetIsReadOnly();
                    break;
                case "AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm.MoveToNextViewCommand":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm");
                    xamlMember = new XamlMember(this, "MoveToNextViewCommand",
                        "CommunityToolkit.Mvvm.Input.IAsyncRelayCommand");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm)o).MoveToNextViewCommand;
                    xamlMember.SetIsReadOnly();
                    break;
                case "AlbeNex.LR.ToolkitUI11.Calibration.Controls.AngleCalViewListControl.SelectedView":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.Calibration.Controls.AngleCalViewListControl");
                    xamlMember = new XamlMember(this, "SelectedView",
                        "AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.Calibration.Controls.AngleCalViewListControl)o).SelectedView;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.ToolkitUI11.Calibration.Controls.AngleCalViewListControl)o).SelectedView = (global::AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm)value;
                    break;
                case "AlbeNex.LR.ToolkitUI11.Calibration.Controls.AngleCalViewMeasurementControl.View":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.Calibration.Controls.AngleCalViewMeasurementControl");
                    xamlMember = new XamlMember(this, "View",
                        "AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.Calibration.Controls.AngleCalViewMeasurementControl)o).View;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.ToolkitUI11.Calibration.Controls.AngleCalViewMeasurementControl)o).View = (global::AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm)value;
                    break;
                case "AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalDriveFileSelectPage.RequiresFbpDriveFile":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalDriveFileSelectPage");
                    xamlMember = new XamlMember(this, "RequiresFbpDriveFile",
                        "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalDriveFileSelectPage)o).RequiresFbpDriveFile;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalDriveFileSelectPage)o).RequiresFbpDriveFile = (global::System.Boolean)value;
                    break;
                case "AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalDriveFileSelectPage.InnerViewDriveFile":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalDriveFileSelectPage");
                    xamlMember = new XamlMember(this, "InnerViewDriveFile",
                        "String");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalDriveFileSelectPage)o).InnerViewDriveFile;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalDriveFileSelectPage)o).InnerViewDriveFile = (global::System.String)value;
                    break;
                case "AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalDriveFileSelectPage.FbpDriveFile":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalDriveFileSelectPage");
                    xamlMember = new XamlMember(this, "FbpDriveFile",
                        "String");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalDriveFileSelectPage)o).FbpDriveFile;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalDriveFileSelectPage)o).FbpDriveFile = (global::System.String)value;
                    break;
                case "AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalDriveFileSelectPage.ErrorMessage":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalDriveFileSelectPage");
                    xamlMember = new XamlMember(this, "ErrorMessage",
                        "String");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalDriveFileSelectPage)o).ErrorMessage;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalDriveFileSelectPage)o).ErrorMessage = (global::System.String)value;
                    break;
                case "AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalFbpViewMeasurementPage.View":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalFbpViewMeasurementPage");
                    xamlMember = new XamlMember(this, "View",
                        "AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalFbpViewMeasurementPage)o).View;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalFbpViewMeasurementPage)o).View = (global::AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.ProgressBar.IsIndeterminate":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ProgressBar");
                    xamlMember = new XamlMember(this, "IsIndeterminate",
                        "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.ProgressBar)o).IsIndeterminate;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.ProgressBar)o).IsIndeterminate = (global::System.Boolean)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.ProgressBar.ShowPaused":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ProgressBar");
                    xamlMember = new XamlMember(this, "ShowPaused",
                        "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.ProgressBar)o).ShowPaused;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.ProgressBar)o).ShowPaused = (global::System.Boolean)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.ProgressBar.ShowError":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ProgressBar");
                    xamlMember = new XamlMember(this, "ShowError",
                        "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.ProgressBar)o).ShowError;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.ProgressBar)o).ShowError = (global::System.Boolean)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.ProgressBar.TemplateSettings":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ProgressBar");
                    xamlMember = new XamlMember(this, "TemplateSettings",
                        "Microsoft.UI.Xaml.Controls.ProgressBarTemplateSettings");
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.ProgressBar)o).TemplateSettings;
                    xamlMember.SetIsReadOnly();
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.TextWrapping":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "TextWrapping",
                        "Microsoft.UI.Xaml.TextWrapping");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).TextWrapping;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).TextWrapping = (global::Microsoft.UI.Xaml.TextWrapping)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Text":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "Text",
                        "String");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Text;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Text = (global::System.String)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.ImageMaxWidth":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "ImageMaxWidth",
                        "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).ImageMaxWidth;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).ImageMaxWidth = (global::System.Double)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.ImageMaxHeight":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "ImageMaxHeight",
                        "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).ImageMaxHeight;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).ImageMaxHeight = (global::System.Double)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.ImageStretch":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "ImageStretch",
                        "Microsoft.UI.Xaml.Media.Stretch");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).ImageStretch;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).ImageStretch = (global::Microsoft.UI.Xaml.Media.Stretch)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.CodeBorderThickness":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "CodeBorderThickness",
                        "Microsoft.UI.Xaml.Thickness");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).CodeBorderThickness;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).CodeBorderThickness = (global::Microsoft.UI.Xaml.Thickness)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.InlineCodeBorderThickness":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "InlineCodeBorderThickness",
                        "Microsoft.UI.Xaml.Thickness");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).InlineCodeBorderThickness;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).InlineCodeBorderThickness = (global::Microsoft.UI.Xaml.Thickness)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.InlineCodePadding":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "InlineCodePadding",
                        "Microsoft.UI.Xaml.Thickness");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).InlineCodePadding;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).InlineCodePadding = (global::Microsoft.UI.Xaml.Thickness)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.InlineCodeMargin":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "InlineCodeMargin",
                        "Microsoft.UI.Xaml.Thickness");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).InlineCodeMargin;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).InlineCodeMargin = (global::Microsoft.UI.Xaml.Thickness)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.CodeMargin":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "CodeMargin",
                        "Microsoft.UI.Xaml.Thickness");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).CodeMargin;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).CodeMargin = (global::Microsoft.UI.Xaml.Thickness)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.CodePadding":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "CodePadding",
                        "Microsoft.UI.Xaml.Thickness");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).CodePadding;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).CodePadding = (global::Microsoft.UI.Xaml.Thickness)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header1FontSize":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "Header1FontSize",
                        "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header1FontSize;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header1FontSize = (global::System.Double)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header1Margin":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "Header1Margin",
                        "Microsoft.UI.Xaml.Thickness");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header1Margin;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header1Margin = (global::Microsoft.UI.Xaml.Thickness)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header2FontSize":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "Header2FontSize",
                        "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header2FontSize;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header2FontSize = (global::System.Double)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header2Margin":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "Header2Margin",
                        "Microsoft.UI.Xaml.Thickness");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header2Margin;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header2Margin = (global::Microsoft.UI.Xaml.Thickness)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header3FontSize":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "Header3FontSize",
                        "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header3FontSize;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header3FontSize = (global::System.Double)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header3Margin":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "Header3Margin",
                        "Microsoft.UI.Xaml.Thickness");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header3Margin;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header3Margin = (global::Microsoft.UI.Xaml.Thickness)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header4FontSize":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "Header4FontSize",
                        "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header4FontSize;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header4FontSize = (global::System.Double)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header4Margin":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "Header4Margin",
                        "Microsoft.UI.Xaml.Thickness");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header4Margin;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header4Margin = (global::Microsoft.UI.Xaml.Thickness)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header5FontSize":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "Header5FontSize",
                        "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header5FontSize;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header5FontSize = (global::System.Double)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header5Margin":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "Header5Margin",
                        "Microsoft.UI.Xaml.Thickness");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header5Margin;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header5Margin = (global::Microsoft.UI.Xaml.Thickness)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header6FontSize":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "Header6FontSize",
                        "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header6FontSize;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header6FontSize = (global::System.Double)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header6Margin":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "Header6Margin",
                        "Microsoft.UI.Xaml.Thickness");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header6Margin;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header6Margin = (global::Microsoft.UI.Xaml.Thickness)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.HorizontalRuleMargin":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "HorizontalRuleMargin",
                        "Microsoft.UI.Xaml.Thickness");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).HorizontalRuleMargin;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).HorizontalRuleMargin = (global::Microsoft.UI.Xaml.Thickness)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.HorizontalRuleThickness":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "HorizontalRuleThickness",
                        "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).HorizontalRuleThickness;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).HorizontalRuleThickness = (global::System.Double)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.ListMargin":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "ListMargin",
                        "Microsoft.UI.Xaml.Thickness");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).ListMargin;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).ListMargin = (global::Microsoft.UI.Xaml.Thickness)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.ListGutterWidth":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "ListGutterWidth",
                        "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).ListGutterWidth;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).ListGutterWidth = (global::System.Double)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.ListBulletSpacing":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "ListBulletSpacing",
                        "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).ListBulletSpacing;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).ListBulletSpacing = (global::System.Double)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.ParagraphMargin":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "ParagraphMargin",
                        "Microsoft.UI.Xaml.Thickness");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).ParagraphMargin;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).ParagraphMargin = (global::Microsoft.UI.Xaml.Thickness)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.ParagraphLineHeight":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "ParagraphLineHeight",
                        "Int32");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).ParagraphLineHeight;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).ParagraphLineHeight = (global::System.Int32)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.QuoteBorderThickness":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "QuoteBorderThickness",
                        "Microsoft.UI.Xaml.Thickness");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).QuoteBorderThickness;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).QuoteBorderThickness = (global::Microsoft.UI.Xaml.Thickness)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.QuoteMargin":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "QuoteMargin",
                        "Microsoft.UI.Xaml.Thickness");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).QuoteMargin;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).QuoteMargin = (global::Microsoft.UI.Xaml.Thickness)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.QuotePadding":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "QuotePadding",
                        "Microsoft.UI.Xaml.Thickness");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).QuotePadding;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).QuotePadding = (global::Microsoft.UI.Xaml.Thickness)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.YamlBorderThickness":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "YamlBorderThickness",
                        "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).YamlBorderThickness;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).YamlBorderThickness = (global::System.Double)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.TableBorderThickness":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "TableBorderThickness",
                        "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).TableBorderThickness;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).TableBorderThickness = (global::System.Double)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.TableCellPadding":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "TableCellPadding",
                        "Microsoft.UI.Xaml.Thickness");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).TableCellPadding;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).TableCellPadding = (global::Microsoft.UI.Xaml.Thickness)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.TableMargin":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "TableMargin",
                        "Microsoft.UI.Xaml.Thickness");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).TableMargin;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).TableMargin = (global::Microsoft.UI.Xaml.Thickness)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.UseSyntaxHighlighting":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "UseSyntaxHighlighting",
                        "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).UseSyntaxHighlighting;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).UseSyntaxHighlighting = (global::System.Boolean)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.WrapCodeBlock":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "WrapCodeBlock",
                        "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).WrapCodeBlock;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).WrapCodeBlock = (global::System.Boolean)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.CodeStyling":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "CodeStyling",
                        "ColorCode.Styling.StyleDictionary");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).CodeStyling;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).CodeStyling = (global::ColorCode.Styling.StyleDictionary)value;
                    break;
                case "ColorCode.Styling.Style.Background":
                    _ = (XamlUserType) GetXamlTypeByName("ColorCode.Styling.Style");
                    xamlMember = new XamlMember(this, "Background",
                        "String");
                    xamlMember.Getter = (o) => ((global::ColorCode.Styling.Style)o).Background;
                    xamlMember.Setter = (o, value) => ((global::ColorCode.Styling.Style)o).Background = (global::System.String)value;
                    break;
                case "ColorCode.Styling.Style.Foreground":
                    _ = (XamlUserType) GetXamlTypeByName("ColorCode.Styling.Style");
                    xamlMember = new XamlMember(this, "Foreground",
                        "String");
                    xamlMember.Getter = (o) => ((global::ColorCode.Styling.Style)o).Foreground;
                    xamlMember.Setter = (o, value) => ((global::ColorCode.Styling.Style)o).Foreground = (global::System.String)value;
                    break;
                case "ColorCode.Styling.Style.ScopeName":
                    _ = (XamlUserType) GetXamlTypeByName("ColorCode.Styling.Style");
                    xamlMember = new XamlMember(this, "ScopeName",
                        "String");
                    xamlMember.Getter = (o) => ((global::ColorCode.Styling.Style)o).ScopeName;
                    xamlMember.Setter = (o, value) => ((global::ColorCode.Styling.Style)o).ScopeName = (global::System.String)value;
                    break;
                case "ColorCode.Styling.Style.ReferenceName":
                    _ = (XamlUserType) GetXamlTypeByName("ColorCode.Styling.Style");
                    xamlMember = new XamlMember(this, "ReferenceName",
                        "String");
                    xamlMember.Getter = (o) => ((global::ColorCode.Styling.Style)o).ReferenceName;
                    xamlMember.Setter = (o, value) => ((global::ColorCode.Styling.Style)o).ReferenceName = (global::System.String)value;
                    break;
                case "ColorCode.Styling.Style.Italic":
                    _ = (XamlUserType) GetXamlTypeByName("ColorCode.Styling.Style");
                    xamlMember = new XamlMember(this, "Italic",
                        "Boolean");
                    xamlMember.Getter = (o) => ((global::ColorCode.Styling.Style)o).Italic;
                    xamlMember.Setter = (o, value) => ((global::ColorCode.Styling.Style)o).Italic = (global::System.Boolean)value;
                    break;
                case "ColorCode.Styling.Style.Bold":
                    _ = (XamlUserType) GetXamlTypeByName("ColorCode.Styling.Style");
                    xamlMember = new XamlMember(this, "Bold",
                        "Boolean");
                    xamlMember.Getter = (o) => ((global::ColorCode.Styling.Style)o).Bold;
                    xamlMember.Setter = (o, value) => ((global::ColorCode.Styling.Style)o).Bold = (global::System.Boolean)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.IsTextSelectionEnabled":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "IsTextSelectionEnabled",
                        "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).IsTextSelectionEnabled;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).IsTextSelectionEnabled = (global::System.Boolean)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.LinkForeground":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "LinkForeground",
                        "Microsoft.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).LinkForeground;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).LinkForeground = (global::Microsoft.UI.Xaml.Media.Brush)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.CodeBackground":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "CodeBackground",
                        "Microsoft.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).CodeBackground;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).CodeBackground = (global::Microsoft.UI.Xaml.Media.Brush)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.CodeBorderBrush":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "CodeBorderBrush",
                        "Microsoft.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).CodeBorderBrush;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).CodeBorderBrush = (global::Microsoft.UI.Xaml.Media.Brush)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.CodeForeground":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "CodeForeground",
                        "Microsoft.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).CodeForeground;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).CodeForeground = (global::Microsoft.UI.Xaml.Media.Brush)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.CodeFontFamily":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "CodeFontFamily",
                        "Microsoft.UI.Xaml.Media.FontFamily");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).CodeFontFamily;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).CodeFontFamily = (global::Microsoft.UI.Xaml.Media.FontFamily)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.InlineCodeFontFamily":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "InlineCodeFontFamily",
                        "Microsoft.UI.Xaml.Media.FontFamily");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).InlineCodeFontFamily;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).InlineCodeFontFamily = (global::Microsoft.UI.Xaml.Media.FontFamily)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.InlineCodeBackground":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "InlineCodeBackground",
                        "Microsoft.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).InlineCodeBackground;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).InlineCodeBackground = (global::Microsoft.UI.Xaml.Media.Brush)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.InlineCodeForeground":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "InlineCodeForeground",
                        "Microsoft.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).InlineCodeForeground;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).InlineCodeForeground = (global::Microsoft.UI.Xaml.Media.Brush)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.InlineCodeBorderBrush":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "InlineCodeBorderBrush",
                        "Microsoft.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).InlineCodeBorderBrush;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).InlineCodeBorderBrush = (global::Microsoft.UI.Xaml.Media.Brush)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.EmojiFontFamily":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "EmojiFontFamily",
                        "Microsoft.UI.Xaml.Media.FontFamily");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).EmojiFontFamily;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).EmojiFontFamily = (global::Microsoft.UI.Xaml.Media.FontFamily)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header1FontWeight":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "Header1FontWeight",
                        "Windows.UI.Text.FontWeight");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header1FontWeight;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header1FontWeight = (global::Windows.UI.Text.FontWeight)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header1Foreground":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "Header1Foreground",
                        "Microsoft.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header1Foreground;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header1Foreground = (global::Microsoft.UI.Xaml.Media.Brush)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header2FontWeight":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "Header2FontWeight",
                        "Windows.UI.Text.FontWeight");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header2FontWeight;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header2FontWeight = (global::Windows.UI.Text.FontWeight)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header2Foreground":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "Header2Foreground",
                        "Microsoft.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header2Foreground;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header2Foreground = (global::Microsoft.UI.Xaml.Media.Brush)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header3FontWeight":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "Header3FontWeight",
                        "Windows.UI.Text.FontWeight");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header3FontWeight;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header3FontWeight = (global::Windows.UI.Text.FontWeight)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header3Foreground":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "Header3Foreground",
                        "Microsoft.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header3Foreground;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header3Foreground = (global::Microsoft.UI.Xaml.Media.Brush)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header4FontWeight":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "Header4FontWeight",
                        "Windows.UI.Text.FontWeight");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header4FontWeight;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header4FontWeight = (global::Windows.UI.Text.FontWeight)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header4Foreground":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "Header4Foreground",
                        "Microsoft.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header4Foreground;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header4Foreground = (global::Microsoft.UI.Xaml.Media.Brush)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header5FontWeight":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "Header5FontWeight",
                        "Windows.UI.Text.FontWeight");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header5FontWeight;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header5FontWeight = (global::Windows.UI.Text.FontWeight)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header5Foreground":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "Header5Foreground",
                        "Microsoft.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header5Foreground;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header5Foreground = (global::Microsoft.UI.Xaml.Media.Brush)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header6FontWeight":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "Header6FontWeight",
                        "Windows.UI.Text.FontWeight");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header6FontWeight;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header6FontWeight = (global::Windows.UI.Text.FontWeight)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header6Foreground":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "Header6Foreground",
                        "Microsoft.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header6Foreground;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).Header6Foreground = (global::Microsoft.UI.Xaml.Media.Brush)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.HorizontalRuleBrush":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "HorizontalRuleBrush",
                        "Microsoft.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).HorizontalRuleBrush;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).HorizontalRuleBrush = (global::Microsoft.UI.Xaml.Media.Brush)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.QuoteBackground":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "QuoteBackground",
                        "Microsoft.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).QuoteBackground;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).QuoteBackground = (global::Microsoft.UI.Xaml.Media.Brush)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.QuoteBorderBrush":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "QuoteBorderBrush",
                        "Microsoft.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).QuoteBorderBrush;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).QuoteBorderBrush = (global::Microsoft.UI.Xaml.Media.Brush)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.QuoteForeground":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "QuoteForeground",
                        "Microsoft.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).QuoteForeground;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).QuoteForeground = (global::Microsoft.UI.Xaml.Media.Brush)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.TableBorderBrush":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "TableBorderBrush",
                        "Microsoft.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).TableBorderBrush;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).TableBorderBrush = (global::Microsoft.UI.Xaml.Media.Brush)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.YamlBorderBrush":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "YamlBorderBrush",
                        "Microsoft.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).YamlBorderBrush;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).YamlBorderBrush = (global::Microsoft.UI.Xaml.Media.Brush)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.UriPrefix":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "UriPrefix",
                        "String");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).UriPrefix;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).UriPrefix = (global::System.String)value;
                    break;
                case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.SchemeList":
                    _ = (XamlUserType) GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                    xamlMember = new XamlMember(this, "SchemeList",
                        "String");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).SchemeList;
                    xamlMember.Setter = (o, value) => ((global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock)o).SchemeList = (global::System.String)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.ProgressRing.IsActive":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ProgressRing");
                    xamlMember = new XamlMember(this, "IsActive",
                        "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.ProgressRing)o).IsActive;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.ProgressRing)o).IsActive = (global::System.Boolean)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.ProgressRing.IsIndeterminate":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ProgressRing");
                    xamlMember = new XamlMember(this, "IsIndeterminate",
                        "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.ProgressRing)o).IsIndeterminate;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.ProgressRing)o).IsIndeterminate = (global::System.Boolean)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.ProgressRing.Maximum":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ProgressRing");
                    xamlMember = new XamlMember(this, "Maximum",
                        "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.ProgressRing)o).Maximum;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.ProgressRing)o).Maximum = (global::System.Double)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.ProgressRing.Minimum":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ProgressRing");
                    xamlMember = new XamlMember(this, "Minimum",
                        "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.ProgressRing)o).Minimum;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.ProgressRing)o).Minimum = (global::System.Double)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.ProgressRing.TemplateSettings":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ProgressRing");
                    xamlMember = new XamlMember(this, "TemplateSettings",
                        "Microsoft.UI.Xaml.Controls.ProgressRingTemplateSettings");
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.ProgressRing)o).TemplateSettings;
                    xamlMember.SetIsReadOnly();
                    break;
                case "Microsoft.UI.Xaml.Controls.ProgressRing.Value":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ProgressRing");
                    xamlMember = new XamlMember(this, "Value",
                        "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.ProgressRing)o).Value;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.ProgressRing)o).Value = (global::System.Double)value;
                    break;
                case "AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalibrationCollectionPage.CustomAngleCalNumViews":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalibrationCollectionPage");
                    xamlMember = new XamlMember(this, "CustomAngleCalNumViews",
                        "Int32");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalibrationCollectionPage)o).CustomAngleCalNumViews;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalibrationCollectionPage)o).CustomAngleCalNumViews = (global::System.Int32)value;
                    break;
                case "AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalInnerViewMeasurementPage.View":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalInnerViewMeasurementPage");
                    xamlMember = new XamlMember(this, "View",
                        "AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalInnerViewMeasurementPage)o).View;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalInnerViewMeasurementPage)o).View = (global::AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm)value;
                    break;
                case "AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalOuterViewMeasurementPage.View":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalOuterViewMeasurementPage");
                    xamlMember = new XamlMember(this, "View",
                        "AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalOuterViewMeasurementPage)o).View;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalOuterViewMeasurementPage)o).View = (global::AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.ItemsRepeater.ItemTemplate":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ItemsRepeater");
                    xamlMember = new XamlMember(this, "ItemTemplate",
                        "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)o).ItemTemplate;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)o).ItemTemplate = (global::System.Object)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.ItemsRepeater.ItemsSource":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ItemsRepeater");
                    xamlMember = new XamlMember(this, "ItemsSource",
                        "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)o).ItemsSource;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)o).ItemsSource = (global::System.Object)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.ItemsRepeater.Background":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ItemsRepeater");
                    xamlMember = new XamlMember(this, "Background",
                        "Microsoft.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)o).Background;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)o).Background = (global::Microsoft.UI.Xaml.Media.Brush)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.ItemsRepeater.HorizontalCacheLength":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ItemsRepeater");
                    xamlMember = new XamlMember(this, "HorizontalCacheLength",
                        "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)o).HorizontalCacheLength;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)o).HorizontalCacheLength = (global::System.Double)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.ItemsRepeater.ItemTransitionProvider":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ItemsRepeater");
                    xamlMember = new XamlMember(this, "ItemTransitionProvider",
                        "Microsoft.UI.Xaml.Controls.ItemCollectionTransitionProvider");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)o).ItemTransitionProvider;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)o).ItemTransitionProvider = (global::Microsoft.UI.Xaml.Controls.ItemCollectionTransitionProvider)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.ItemsRepeater.ItemsSourceView":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ItemsRepeater");
                    xamlMember = new XamlMember(this, "ItemsSourceView",
                        "Microsoft.UI.Xaml.Controls.ItemsSourceView");
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)o).ItemsSourceView;
                    xamlMember.SetIsReadOnly();
                    break;
                case "Microsoft.UI.Xaml.Controls.ItemsRepeater.Layout":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ItemsRepeater");
                    xamlMember = new XamlMember(this, "Layout",
                        "Microsoft.UI.Xaml.Controls.Layout");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)o).Layout;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)o).Layout = (global::Microsoft.UI.Xaml.Controls.Layout)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.ItemsRepeater.VerticalCacheLength":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ItemsRepeater");
                    xamlMember = new XamlMember(this, "VerticalCacheLength",
                        "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)o).VerticalCacheLength;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)o).VerticalCacheLength = (global::System.Double)value;
                    break;
                case "AlbeNex.LR.ToolkitUI11.Controls.FirmwareInstallSelectDialog.Items":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.Controls.FirmwareInstallSelectDialog");
                    xamlMember = new XamlMember(this, "Items",
                        "System.Collections.Generic.List`1<AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem>");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.Controls.FirmwareInstallSelectDialog)o).Items;
                    xamlMember.SetIsReadOnly();
                    break;
                case "AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem.Key":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem");
                    xamlMember = new XamlMember(this, "Key",
                        "String");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem)o).Key;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem)o).Key = (global::System.String)value;
                    break;
                case "AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem.DisplayName":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem");
                    xamlMember = new XamlMember(this, "DisplayName",
                        "String");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem)o).DisplayName;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem)o).DisplayName = (global::System.String)value;
                    break;
                case "AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem.CurrentDisplay":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem");
                    xamlMember = new XamlMember(this, "CurrentDisplay",
                        "AlbeNex.LR.ToolkitUI11.Firmware.VersionDisplay");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem)o).CurrentDisplay;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem)o).CurrentDisplay = (global::AlbeNex.LR.ToolkitUI11.Firmware.VersionDisplay)value;
                    break;
                case "AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem.NewDisplay":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem");
                    xamlMember = new XamlMember(this, "NewDisplay",
                        "AlbeNex.LR.ToolkitUI11.Firmware.VersionDisplay");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem)o).NewDisplay;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem)o).NewDisplay = (global::AlbeNex.LR.ToolkitUI11.Firmware.VersionDisplay)value;
                    break;
                case "AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem.VersionMessage":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem");
                    xamlMember = new XamlMember(this, "VersionMessage",
                        "String");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem)o).VersionMessage;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem)o).VersionMessage = (global::System.String)value;
                    break;
                case "AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem.HasVersionMessage":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem");
                    xamlMember = new XamlMember(this, "HasVersionMessage",
                        "Boolean");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem)o).HasVersionMessage;
                    xamlMember.SetIsReadOnly();
                    break;
                case "AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem.IsReadOnly":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem");
                    xamlMember = new XamlMember(this, "IsReadOnly",
                        "Boolean");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem)o).IsReadOnly;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem)o).IsReadOnly = (global::System.Boolean)value;
                    break;
                case "AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem.IsRollback":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem");
                    xamlMember = new XamlMember(this, "IsRollback",
                        "Boolean");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem)o).IsRollback;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem)o).IsRollback = (global::System.Boolean)value;
                    break;
                case "AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem.IsInformational":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem");
                    xamlMember = new XamlMember(this, "IsInformational",
                        "Boolean");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem)o).IsInformational;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem)o).IsInformational = (global::System.Boolean)value;
                    break;
                case "AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem.InfoMessage":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem");
                    xamlMember = new XamlMember(this, "InfoMessage",
                        "String");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem)o).InfoMessage;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem)o).InfoMessage = (global::System.String)value;
                    break;
                case "AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem.EstimatedSeconds":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem");
                    xamlMember = new XamlMember(this, "EstimatedSeconds",
                        "Int32");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem)o).EstimatedSeconds;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem)o).EstimatedSeconds = (global::System.Int32)value;
                    break;
                case "AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem.ShowRollbackWarning":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem");
                    xamlMember = new XamlMember(this, "ShowRollbackWarning",
                        "Boolean");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem)o).ShowRollbackWarning;
                    xamlMember.SetIsReadOnly();
                    break;
                case "AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem.IsSelected":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem");
                    xamlMember = new XamlMember(this, "IsSelected",
                        "Boolean");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem)o).IsSelected;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem)o).IsSelected = (global::System.Boolean)value;
                    break;
                case "AlbeNex.LR.ToolkitUI11.Controls.FirmwareInstallSelectDialog.EstimatedTimeText":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.Controls.FirmwareInstallSelectDialog");
                    xamlMember = new XamlMember(this, "EstimatedTimeText",
                        "String");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.Controls.FirmwareInstallSelectDialog)o).EstimatedTimeText;
                    xamlMember.SetIsReadOnly();
                    break;
                case "AlbeNex.LR.ToolkitUI11.Controls.FirmwareInstallSelectDialog.SelectedKeys":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.Controls.FirmwareInstallSelectDialog");
                    xamlMember = new XamlMember(this, "SelectedKeys",
                        "System.Collections.Generic.List`1<String>");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.Controls.FirmwareInstallSelectDialog)o).SelectedKeys;
                    xamlMember.SetIsReadOnly();
                    break;
                case "Microsoft.UI.Xaml.Controls.InfoBar.Content":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
                    xamlMember = new XamlMember(this, "Content",
                        "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.InfoBar)o).Content;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.InfoBar)o).Content = (global::System.Object)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.InfoBar.Severity":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
                    xamlMember = new XamlMember(this, "Severity",
                        "Microsoft.UI.Xaml.Controls.InfoBarSeverity");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.InfoBar)o).Severity;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.InfoBar)o).Severity = (global::Microsoft.UI.Xaml.Controls.InfoBarSeverity)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.InfoBar.IsOpen":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
                    xamlMember = new XamlMember(this, "IsOpen",
                        "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.InfoBar)o).IsOpen;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.InfoBar)o).IsOpen = (global::System.Boolean)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.InfoBar.Message":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
                    xamlMember = new XamlMember(this, "Message",
                        "String");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.InfoBar)o).Message;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.InfoBar)o).Message = (global::System.String)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.InfoBar.IsClosable":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
                    xamlMember = new XamlMember(this, "IsClosable",
                        "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.InfoBar)o).IsClosable;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.InfoBar)o).IsClosable = (global::System.Boolean)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.InfoBar.ActionButton":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
                    xamlMember = new XamlMember(this, "ActionButton",
                        "Microsoft.UI.Xaml.Controls.Primitives.ButtonBase");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.InfoBar)o).ActionButton;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.InfoBar)o).ActionButton = (global::Microsoft.UI.Xaml.Controls.Primitives.ButtonBase)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.InfoBar.CloseButtonCommand":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
                    xamlMember = new XamlMember(this, "CloseButtonCommand",
                        "System.Windows.Input.ICommand");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.InfoBar)o).CloseButtonCommand;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.InfoBar)o).CloseButtonCommand = (global::System.Windows.Input.ICommand)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.InfoBar.CloseButtonCommandParameter":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
                    xamlMember = new XamlMember(this, "CloseButtonCommandParameter",
                        "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.InfoBar)o).CloseButtonCommandParameter;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.InfoBar)o).CloseButtonCommandParameter = (global::System.Object)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.InfoBar.CloseButtonStyle":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
                    xamlMember = new XamlMember(this, "CloseButtonStyle",
                        "Microsoft.UI.Xaml.Style");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.InfoBar)o).CloseButtonStyle;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.InfoBar)o).CloseButtonStyle = (global::Microsoft.UI.Xaml.Style)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.InfoBar.ContentTemplate":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
                    xamlMember = new XamlMember(this, "ContentTemplate",
                        "Microsoft.UI.Xaml.DataTemplate");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.InfoBar)o).ContentTemplate;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.InfoBar)o).ContentTemplate = (global::Microsoft.UI.Xaml.DataTemplate)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.InfoBar.IconSource":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
                    xamlMember = new XamlMember(this, "IconSource",
                        "Microsoft.UI.Xaml.Controls.IconSource");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.InfoBar)o).IconSource;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.InfoBar)o).IconSource = (global::Microsoft.UI.Xaml.Controls.IconSource)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.InfoBar.IsIconVisible":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
                    xamlMember = new XamlMember(this, "IsIconVisible",
                        "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.InfoBar)o).IsIconVisible;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.InfoBar)o).IsIconVisible = (global::System.Boolean)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.InfoBar.TemplateSettings":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
                    xamlMember = new XamlMember(this, "TemplateSettings",
                        "Microsoft.UI.Xaml.Controls.InfoBarTemplateSettings");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.InfoBar)o).TemplateSettings;
                    xamlMember.SetIsReadOnly();
                    break;
                case "Microsoft.UI.Xaml.Controls.InfoBar.Title":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
                    xamlMember = new XamlMember(this, "Title",
                        "String");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.InfoBar)o).Title;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.InfoBar)o).Title = (global::System.String)value;
                    break;
                case "AlbeNex.LR.ToolkitUI11.Controls.StareStatsGridControl.ItemsSource":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.Controls.StareStatsGridControl");
                    xamlMember = new XamlMember(this, "ItemsSource",
                        "System.Collections.IEnumerable");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.Controls.StareStatsGridControl)o).ItemsSource;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.ToolkitUI11.Controls.StareStatsGridControl)o).ItemsSource = (global::System.Collections.IEnumerable)value;
                    break;
                case "AlbeNex.LR.UI11.Controls.AutofocusChartControl.Points":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.UI11.Controls.AutofocusChartControl");
                    xamlMember = new XamlMember(this, "Points",
                        "System.Collections.Generic.IReadOnlyList`1<AlbeNex.LR.Geom11.ScanPoint>");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.UI11.Controls.AutofocusChartControl)o).Points;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.UI11.Controls.AutofocusChartControl)o).Points = (global::System.Collections.Generic.IReadOnlyList<global::AlbeNex.LR.Geom11.ScanPoint>)value;
                    break;
                case "AlbeNex.LR.ToolkitUI11.Pages.FocusStagePage.ViewModel":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.Pages.FocusStagePage");
                    xamlMember = new XamlMember(this, "ViewModel",
                        "AlbeNex.LR.ToolkitUI11.ViewModels.FocusStagePageViewModel");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.Pages.FocusStagePage)o).ViewModel;
                    xamlMember.SetIsReadOnly();
                    break;
                case "AlbeNex.LR.UI11.Controls.LrSettingsControl.LabelColWidth":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.UI11.Controls.LrSettingsControl");
                    xamlMember = new XamlMember(this, "LabelColWidth",
                        "Microsoft.UI.Xaml.GridLength");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.UI11.Controls.LrSettingsControl)o).LabelColWidth;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.UI11.Controls.LrSettingsControl)o).LabelColWidth = (global::Microsoft.UI.Xaml.GridLength)value;
                    break;
                case "AlbeNex.LR.UI11.Controls.LrSettingsControl.ValueColWidth":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.UI11.Controls.LrSettingsControl");
                    xamlMember = new XamlMember(this, "ValueColWidth",
                        "Microsoft.UI.Xaml.GridLength");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.UI11.Controls.LrSettingsControl)o).ValueColWidth;
                    xamlMember.Setter = (o, value) => ((global::AlbeNex.LR.UI11.Controls.LrSettingsControl)o).ValueColWidth = (global::Microsoft.UI.Xaml.GridLength)value;
                    break;
                case "AlbeNex.LR.ToolkitUI11.Pages.MotionControlPage.ViewModel":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.Pages.MotionControlPage");
                    xamlMember = new XamlMember(this, "ViewModel",
                        "AlbeNex.LR.ToolkitUI11.ViewModels.MotionControlPageViewModel");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.Pages.MotionControlPage)o).ViewModel;
                    xamlMember.SetIsReadOnly();
                    break;
                case "AlbeNex.LR.ToolkitUI11.Pages.MultiPointTestPage.ViewModel":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.Pages.MultiPointTestPage");
                    xamlMember = new XamlMember(this, "ViewModel",
                        "AlbeNex.LR.ToolkitUI11.ViewModels.MultiPointTestPageViewModel");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.Pages.MultiPointTestPage)o).ViewModel;
                    xamlMember.SetIsReadOnly();
                    break;
                case "AlbeNex.LR.ToolkitUI11.Pages.VideoTileTestPage.ViewModel":
                    _ = (XamlUserType) GetXamlTypeByName("AlbeNex.LR.ToolkitUI11.Pages.VideoTileTestPage");
                    xamlMember = new XamlMember(this, "ViewModel",
                        "AlbeNex.LR.ToolkitUI11.ViewModels.VideoTileTestPageViewModel");
                    xamlMember.Getter = (o) => ((global::AlbeNex.LR.ToolkitUI11.Pages.VideoTileTestPage)o).ViewModel;
                    xamlMember.SetIsReadOnly();
                    break;
                case "Microsoft.UI.Xaml.Controls.TreeViewNode.Children":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                    xamlMember = new XamlMember(this, "Children",
                        "System.Collections.Generic.IList`1<Microsoft.UI.Xaml.Controls.TreeViewNode>");
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.TreeViewNode)o).Children;
                    xamlMember.SetIsReadOnly();
                    break;
                case "Microsoft.UI.Xaml.Controls.TreeViewNode.Content":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                    xamlMember = new XamlMember(this, "Content",
                        "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.TreeViewNode)o).Content;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.TreeViewNode)o).Content = (global::System.Object)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.TreeViewNode.Depth":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                    xamlMember = new XamlMember(this, "Depth",
                        "Int32");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.TreeViewNode)o).Depth;
                    xamlMember.SetIsReadOnly();
                    break;
                case "Microsoft.UI.Xaml.Controls.TreeViewNode.HasChildren":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                    xamlMember = new XamlMember(this, "HasChildren",
                        "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.TreeViewNode)o).HasChildren;
                    xamlMember.SetIsReadOnly();
                    break;
                case "Microsoft.UI.Xaml.Controls.TreeViewNode.HasUnrealizedChildren":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                    xamlMember = new XamlMember(this, "HasUnrealizedChildren",
                        "Boolean");
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.TreeViewNode)o).HasUnrealizedChildren;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.TreeViewNode)o).HasUnrealizedChildren = (global::System.Boolean)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.TreeViewNode.IsExpanded":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                    xamlMember = new XamlMember(this, "IsExpanded",
                        "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.TreeViewNode)o).IsExpanded;
                    xamlMember.Setter = (o, value) => ((global::Microsoft.UI.Xaml.Controls.TreeViewNode)o).IsExpanded = (global::System.Boolean)value;
                    break;
                case "Microsoft.UI.Xaml.Controls.TreeViewNode.Parent":
                    _ = (XamlUserType) GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                    xamlMember = new XamlMember(this, "Parent",
                        "Microsoft.UI.Xaml.Controls.TreeViewNode");
                    xamlMember.Getter = (o) => ((global::Microsoft.UI.Xaml.Controls.TreeViewNode)o).Parent;
                    xamlMember.SetIsReadOnly();
                    break;
#pragma warning restore 8361
            }
            return xamlMember;
        }
    }
}

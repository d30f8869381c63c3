#pragma warning disable 1591

namespace AlbeNex.LR.ToolkitUIInternal11.AlbeNex_LR_ToolkitUIInternal11_XamlTypeInfo
{
    internal partial class XamlTypeInfoProvider
    {
        private global::Microsoft.UI.Xaml.Markup.IXamlMember CreateXamlMember(string longMemberName)
        {
            XamlMember xamlMember = null;
            XamlUserType userType = null;

            switch (longMemberName)
            {
            case "AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior.DefaultHeaderTemplate":
                userType = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior");
                xamlMember = new XamlMember(this, "DefaultHeaderTemplate", "Microsoft.UI.Xaml.DataTemplate");
                xamlMember.Getter = get_0_NavigationViewHeaderBehavior_DefaultHeaderTemplate;
                xamlMember.Setter = set_0_NavigationViewHeaderBehavior_DefaultHeaderTemplate;
 				break;
            case "AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior.DefaultHeader":
                userType = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior");
                xamlMember = new XamlMember(this, "DefaultHeader", "Object");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_1_NavigationViewHeaderBehavior_DefaultHeader;
                xamlMember.Setter = set_1_NavigationViewHeaderBehavior_DefaultHeader;
 				break;
            case "Microsoft.Xaml.Interactivity.Behavior`1<Microsoft.UI.Xaml.Controls.NavigationView>.AssociatedObject":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.Xaml.Interactivity.Behavior`1<Microsoft.UI.Xaml.Controls.NavigationView>");
                xamlMember = new XamlMember(this, "AssociatedObject", "Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember.Getter = get_2_Behavior_AssociatedObject;
                xamlMember.SetIsReadOnly();
 				break;
            case "AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior.HeaderContext":
                userType = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior");
                xamlMember = new XamlMember(this, "HeaderContext", "Object");
                xamlMember.SetTargetTypeName("Microsoft.UI.Xaml.Controls.Page");
                xamlMember.SetIsDependencyProperty();
                xamlMember.SetIsAttachable();
                xamlMember.Getter = get_3_NavigationViewHeaderBehavior_HeaderContext;
                xamlMember.Setter = set_3_NavigationViewHeaderBehavior_HeaderContext;
 				break;
            case "AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior.HeaderMode":
                userType = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior");
                xamlMember = new XamlMember(this, "HeaderMode", "AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderMode");
                xamlMember.SetTargetTypeName("Microsoft.UI.Xaml.Controls.Page");
                xamlMember.SetIsDependencyProperty();
                xamlMember.SetIsAttachable();
                xamlMember.Getter = get_4_NavigationViewHeaderBehavior_HeaderMode;
                xamlMember.Setter = set_4_NavigationViewHeaderBehavior_HeaderMode;
 				break;
            case "AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior.HeaderTemplate":
                userType = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior");
                xamlMember = new XamlMember(this, "HeaderTemplate", "Microsoft.UI.Xaml.DataTemplate");
                xamlMember.SetTargetTypeName("Microsoft.UI.Xaml.Controls.Page");
                xamlMember.SetIsDependencyProperty();
                xamlMember.SetIsAttachable();
                xamlMember.Getter = get_5_NavigationViewHeaderBehavior_HeaderTemplate;
                xamlMember.Setter = set_5_NavigationViewHeaderBehavior_HeaderTemplate;
 				break;
            case "AlbeNex.LR.UI11.Services.WindowService.PopOutWidth":
                userType = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Services.WindowService");
                xamlMember = new XamlMember(this, "PopOutWidth", "Int32");
                xamlMember.SetTargetTypeName("Microsoft.UI.Xaml.DependencyObject");
                xamlMember.SetIsDependencyProperty();
                xamlMember.SetIsAttachable();
                xamlMember.Getter = get_6_WindowService_PopOutWidth;
                xamlMember.Setter = set_6_WindowService_PopOutWidth;
 				break;
            case "AlbeNex.LR.UI11.Services.WindowService.PopOutHeight":
                userType = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Services.WindowService");
                xamlMember = new XamlMember(this, "PopOutHeight", "Int32");
                xamlMember.SetTargetTypeName("Microsoft.UI.Xaml.DependencyObject");
                xamlMember.SetIsDependencyProperty();
                xamlMember.SetIsAttachable();
                xamlMember.Getter = get_7_WindowService_PopOutHeight;
                xamlMember.Setter = set_7_WindowService_PopOutHeight;
 				break;
            case "AlbeNex.LR.UI11.Controls.PassFailGlyph.Value":
                userType = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.PassFailGlyph");
                xamlMember = new XamlMember(this, "Value", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_8_PassFailGlyph_Value;
                xamlMember.Setter = set_8_PassFailGlyph_Value;
 				break;
            case "AlbeNex.LR.UI11.Controls.IntValidatingTextBox.Limits":
                userType = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.IntValidatingTextBox");
                xamlMember = new XamlMember(this, "Limits", "String");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_9_IntValidatingTextBox_Limits;
                xamlMember.Setter = set_9_IntValidatingTextBox_Limits;
 				break;
            case "AlbeNex.LR.UI11.Controls.IntValidatingTextBox.Value":
                userType = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.IntValidatingTextBox");
                xamlMember = new XamlMember(this, "Value", "Int32");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_10_IntValidatingTextBox_Value;
                xamlMember.Setter = set_10_IntValidatingTextBox_Value;
 				break;
            case "AlbeNex.LR.UI11.Controls.IntValidatingTextBox.IsReadOnly":
                userType = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.IntValidatingTextBox");
                xamlMember = new XamlMember(this, "IsReadOnly", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_11_IntValidatingTextBox_IsReadOnly;
                xamlMember.Setter = set_11_IntValidatingTextBox_IsReadOnly;
 				break;
            case "AlbeNex.LR.UI11.Controls.IntValidatingTextBox.IsEditing":
                userType = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.IntValidatingTextBox");
                xamlMember = new XamlMember(this, "IsEditing", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_12_IntValidatingTextBox_IsEditing;
                xamlMember.Setter = set_12_IntValidatingTextBox_IsEditing;
 				break;
            case "AlbeNex.LR.UI11.Controls.IntValidatingTextBox.BorderOverride":
                userType = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.IntValidatingTextBox");
                xamlMember = new XamlMember(this, "BorderOverride", "Microsoft.UI.Xaml.Media.SolidColorBrush");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_13_IntValidatingTextBox_BorderOverride;
                xamlMember.Setter = set_13_IntValidatingTextBox_BorderOverride;
 				break;
            case "AlbeNex.LR.UI11.Controls.IntValidatingTextBox.ErrorMessage":
                userType = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.IntValidatingTextBox");
                xamlMember = new XamlMember(this, "ErrorMessage", "String");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_14_IntValidatingTextBox_ErrorMessage;
                xamlMember.Setter = set_14_IntValidatingTextBox_ErrorMessage;
 				break;
            case "AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox.Limits":
                userType = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox");
                xamlMember = new XamlMember(this, "Limits", "String");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_15_DoubleValidatingTextBox_Limits;
                xamlMember.Setter = set_15_DoubleValidatingTextBox_Limits;
 				break;
            case "AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox.UnitType":
                userType = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox");
                xamlMember = new XamlMember(this, "UnitType", "AlbeNex.LR.Common11.Settings.Config.UnitType");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_16_DoubleValidatingTextBox_UnitType;
                xamlMember.Setter = set_16_DoubleValidatingTextBox_UnitType;
 				break;
            case "AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox.Value":
                userType = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox");
                xamlMember = new XamlMember(this, "Value", "Double");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_17_DoubleValidatingTextBox_Value;
                xamlMember.Setter = set_17_DoubleValidatingTextBox_Value;
 				break;
            case "AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox.IsReadOnly":
                userType = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox");
                xamlMember = new XamlMember(this, "IsReadOnly", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_18_DoubleValidatingTextBox_IsReadOnly;
                xamlMember.Setter = set_18_DoubleValidatingTextBox_IsReadOnly;
 				break;
            case "AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox.IsEditing":
                userType = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox");
                xamlMember = new XamlMember(this, "IsEditing", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_19_DoubleValidatingTextBox_IsEditing;
                xamlMember.Setter = set_19_DoubleValidatingTextBox_IsEditing;
 				break;
            case "AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox.BorderOverride":
                userType = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox");
                xamlMember = new XamlMember(this, "BorderOverride", "Microsoft.UI.Xaml.Media.SolidColorBrush");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_20_DoubleValidatingTextBox_BorderOverride;
                xamlMember.Setter = set_20_DoubleValidatingTextBox_BorderOverride;
 				break;
            case "AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox.ErrorMessage":
                userType = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox");
                xamlMember = new XamlMember(this, "ErrorMessage", "String");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_21_DoubleValidatingTextBox_ErrorMessage;
                xamlMember.Setter = set_21_DoubleValidatingTextBox_ErrorMessage;
 				break;
            case "AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox.Format":
                userType = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox");
                xamlMember = new XamlMember(this, "Format", "String");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_22_DoubleValidatingTextBox_Format;
                xamlMember.Setter = set_22_DoubleValidatingTextBox_Format;
 				break;
            case "AlbeNex.LR.UI11.Controls.EnvironmentTextBlock.UnitType":
                userType = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.EnvironmentTextBlock");
                xamlMember = new XamlMember(this, "UnitType", "AlbeNex.LR.Common11.Settings.Config.UnitType");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_23_EnvironmentTextBlock_UnitType;
                xamlMember.Setter = set_23_EnvironmentTextBlock_UnitType;
 				break;
            case "AlbeNex.LR.UI11.Controls.EnvironmentTextBlock.Value":
                userType = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.EnvironmentTextBlock");
                xamlMember = new XamlMember(this, "Value", "Double");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_24_EnvironmentTextBlock_Value;
                xamlMember.Setter = set_24_EnvironmentTextBlock_Value;
 				break;
            case "AlbeNex.LR.UI11.Controls.EnvironmentTextBlock.Border":
                userType = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.EnvironmentTextBlock");
                xamlMember = new XamlMember(this, "Border", "Microsoft.UI.Xaml.Media.SolidColorBrush");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_25_EnvironmentTextBlock_Border;
                xamlMember.Setter = set_25_EnvironmentTextBlock_Border;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.TextWrapping":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "TextWrapping", "Microsoft.UI.Xaml.TextWrapping");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_26_MarkdownTextBlock_TextWrapping;
                xamlMember.Setter = set_26_MarkdownTextBlock_TextWrapping;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Text":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "Text", "String");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_27_MarkdownTextBlock_Text;
                xamlMember.Setter = set_27_MarkdownTextBlock_Text;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.ImageMaxWidth":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "ImageMaxWidth", "Double");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_28_MarkdownTextBlock_ImageMaxWidth;
                xamlMember.Setter = set_28_MarkdownTextBlock_ImageMaxWidth;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.ImageMaxHeight":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "ImageMaxHeight", "Double");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_29_MarkdownTextBlock_ImageMaxHeight;
                xamlMember.Setter = set_29_MarkdownTextBlock_ImageMaxHeight;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.ImageStretch":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "ImageStretch", "Microsoft.UI.Xaml.Media.Stretch");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_30_MarkdownTextBlock_ImageStretch;
                xamlMember.Setter = set_30_MarkdownTextBlock_ImageStretch;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.CodeBorderThickness":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "CodeBorderThickness", "Microsoft.UI.Xaml.Thickness");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_31_MarkdownTextBlock_CodeBorderThickness;
                xamlMember.Setter = set_31_MarkdownTextBlock_CodeBorderThickness;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.InlineCodeBorderThickness":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "InlineCodeBorderThickness", "Microsoft.UI.Xaml.Thickness");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_32_MarkdownTextBlock_InlineCodeBorderThickness;
                xamlMember.Setter = set_32_MarkdownTextBlock_InlineCodeBorderThickness;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.InlineCodePadding":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "InlineCodePadding", "Microsoft.UI.Xaml.Thickness");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_33_MarkdownTextBlock_InlineCodePadding;
                xamlMember.Setter = set_33_MarkdownTextBlock_InlineCodePadding;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.InlineCodeMargin":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "InlineCodeMargin", "Microsoft.UI.Xaml.Thickness");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_34_MarkdownTextBlock_InlineCodeMargin;
                xamlMember.Setter = set_34_MarkdownTextBlock_InlineCodeMargin;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.CodeMargin":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "CodeMargin", "Microsoft.UI.Xaml.Thickness");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_35_MarkdownTextBlock_CodeMargin;
                xamlMember.Setter = set_35_MarkdownTextBlock_CodeMargin;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.CodePadding":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "CodePadding", "Microsoft.UI.Xaml.Thickness");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_36_MarkdownTextBlock_CodePadding;
                xamlMember.Setter = set_36_MarkdownTextBlock_CodePadding;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header1FontSize":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "Header1FontSize", "Double");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_37_MarkdownTextBlock_Header1FontSize;
                xamlMember.Setter = set_37_MarkdownTextBlock_Header1FontSize;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header1Margin":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "Header1Margin", "Microsoft.UI.Xaml.Thickness");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_38_MarkdownTextBlock_Header1Margin;
                xamlMember.Setter = set_38_MarkdownTextBlock_Header1Margin;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header2FontSize":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "Header2FontSize", "Double");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_39_MarkdownTextBlock_Header2FontSize;
                xamlMember.Setter = set_39_MarkdownTextBlock_Header2FontSize;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header2Margin":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "Header2Margin", "Microsoft.UI.Xaml.Thickness");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_40_MarkdownTextBlock_Header2Margin;
                xamlMember.Setter = set_40_MarkdownTextBlock_Header2Margin;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header3FontSize":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "Header3FontSize", "Double");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_41_MarkdownTextBlock_Header3FontSize;
                xamlMember.Setter = set_41_MarkdownTextBlock_Header3FontSize;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header3Margin":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "Header3Margin", "Microsoft.UI.Xaml.Thickness");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_42_MarkdownTextBlock_Header3Margin;
                xamlMember.Setter = set_42_MarkdownTextBlock_Header3Margin;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header4FontSize":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "Header4FontSize", "Double");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_43_MarkdownTextBlock_Header4FontSize;
                xamlMember.Setter = set_43_MarkdownTextBlock_Header4FontSize;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header4Margin":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "Header4Margin", "Microsoft.UI.Xaml.Thickness");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_44_MarkdownTextBlock_Header4Margin;
                xamlMember.Setter = set_44_MarkdownTextBlock_Header4Margin;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header5FontSize":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "Header5FontSize", "Double");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_45_MarkdownTextBlock_Header5FontSize;
                xamlMember.Setter = set_45_MarkdownTextBlock_Header5FontSize;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header5Margin":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "Header5Margin", "Microsoft.UI.Xaml.Thickness");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_46_MarkdownTextBlock_Header5Margin;
                xamlMember.Setter = set_46_MarkdownTextBlock_Header5Margin;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header6FontSize":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "Header6FontSize", "Double");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_47_MarkdownTextBlock_Header6FontSize;
                xamlMember.Setter = set_47_MarkdownTextBlock_Header6FontSize;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header6Margin":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "Header6Margin", "Microsoft.UI.Xaml.Thickness");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_48_MarkdownTextBlock_Header6Margin;
                xamlMember.Setter = set_48_MarkdownTextBlock_Header6Margin;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.HorizontalRuleMargin":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "HorizontalRuleMargin", "Microsoft.UI.Xaml.Thickness");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_49_MarkdownTextBlock_HorizontalRuleMargin;
                xamlMember.Setter = set_49_MarkdownTextBlock_HorizontalRuleMargin;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.HorizontalRuleThickness":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "HorizontalRuleThickness", "Double");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_50_MarkdownTextBlock_HorizontalRuleThickness;
                xamlMember.Setter = set_50_MarkdownTextBlock_HorizontalRuleThickness;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.ListMargin":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "ListMargin", "Microsoft.UI.Xaml.Thickness");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_51_MarkdownTextBlock_ListMargin;
                xamlMember.Setter = set_51_MarkdownTextBlock_ListMargin;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.ListGutterWidth":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "ListGutterWidth", "Double");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_52_MarkdownTextBlock_ListGutterWidth;
                xamlMember.Setter = set_52_MarkdownTextBlock_ListGutterWidth;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.ListBulletSpacing":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "ListBulletSpacing", "Double");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_53_MarkdownTextBlock_ListBulletSpacing;
                xamlMember.Setter = set_53_MarkdownTextBlock_ListBulletSpacing;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.ParagraphMargin":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "ParagraphMargin", "Microsoft.UI.Xaml.Thickness");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_54_MarkdownTextBlock_ParagraphMargin;
                xamlMember.Setter = set_54_MarkdownTextBlock_ParagraphMargin;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.ParagraphLineHeight":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "ParagraphLineHeight", "Int32");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_55_MarkdownTextBlock_ParagraphLineHeight;
                xamlMember.Setter = set_55_MarkdownTextBlock_ParagraphLineHeight;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.QuoteBorderThickness":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "QuoteBorderThickness", "Microsoft.UI.Xaml.Thickness");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_56_MarkdownTextBlock_QuoteBorderThickness;
                xamlMember.Setter = set_56_MarkdownTextBlock_QuoteBorderThickness;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.QuoteMargin":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "QuoteMargin", "Microsoft.UI.Xaml.Thickness");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_57_MarkdownTextBlock_QuoteMargin;
                xamlMember.Setter = set_57_MarkdownTextBlock_QuoteMargin;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.QuotePadding":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "QuotePadding", "Microsoft.UI.Xaml.Thickness");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_58_MarkdownTextBlock_QuotePadding;
                xamlMember.Setter = set_58_MarkdownTextBlock_QuotePadding;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.YamlBorderThickness":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "YamlBorderThickness", "Double");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_59_MarkdownTextBlock_YamlBorderThickness;
                xamlMember.Setter = set_59_MarkdownTextBlock_YamlBorderThickness;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.TableBorderThickness":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "TableBorderThickness", "Double");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_60_MarkdownTextBlock_TableBorderThickness;
                xamlMember.Setter = set_60_MarkdownTextBlock_TableBorderThickness;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.TableCellPadding":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "TableCellPadding", "Microsoft.UI.Xaml.Thickness");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_61_MarkdownTextBlock_TableCellPadding;
                xamlMember.Setter = set_61_MarkdownTextBlock_TableCellPadding;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.TableMargin":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "TableMargin", "Microsoft.UI.Xaml.Thickness");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_62_MarkdownTextBlock_TableMargin;
                xamlMember.Setter = set_62_MarkdownTextBlock_TableMargin;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.UseSyntaxHighlighting":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "UseSyntaxHighlighting", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_63_MarkdownTextBlock_UseSyntaxHighlighting;
                xamlMember.Setter = set_63_MarkdownTextBlock_UseSyntaxHighlighting;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.WrapCodeBlock":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "WrapCodeBlock", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_64_MarkdownTextBlock_WrapCodeBlock;
                xamlMember.Setter = set_64_MarkdownTextBlock_WrapCodeBlock;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.CodeStyling":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "CodeStyling", "ColorCode.Styling.StyleDictionary");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_65_MarkdownTextBlock_CodeStyling;
                xamlMember.Setter = set_65_MarkdownTextBlock_CodeStyling;
 				break;
            case "ColorCode.Styling.Style.Background":
                userType = (XamlUserType)GetXamlTypeByName("ColorCode.Styling.Style");
                xamlMember = new XamlMember(this, "Background", "String");
                xamlMember.Getter = get_66_Style_Background;
                xamlMember.Setter = set_66_Style_Background;
 				break;
            case "ColorCode.Styling.Style.Foreground":
                userType = (XamlUserType)GetXamlTypeByName("ColorCode.Styling.Style");
                xamlMember = new XamlMember(this, "Foreground", "String");
                xamlMember.Getter = get_67_Style_Foreground;
                xamlMember.Setter = set_67_Style_Foreground;
 				break;
            case "ColorCode.Styling.Style.ScopeName":
                userType = (XamlUserType)GetXamlTypeByName("ColorCode.Styling.Style");
                xamlMember = new XamlMember(this, "ScopeName", "String");
                xamlMember.Getter = get_68_Style_ScopeName;
                xamlMember.Setter = set_68_Style_ScopeName;
 				break;
            case "ColorCode.Styling.Style.ReferenceName":
                userType = (XamlUserType)GetXamlTypeByName("ColorCode.Styling.Style");
                xamlMember = new XamlMember(this, "ReferenceName", "String");
                xamlMember.Getter = get_69_Style_ReferenceName;
                xamlMember.Setter = set_69_Style_ReferenceName;
 				break;
            case "ColorCode.Styling.Style.Italic":
                userType = (XamlUserType)GetXamlTypeByName("ColorCode.Styling.Style");
                xamlMember = new XamlMember(this, "Italic", "Boolean");
                xamlMember.Getter = get_70_Style_Italic;
                xamlMember.Setter = set_70_Style_Italic;
 				break;
            case "ColorCode.Styling.Style.Bold":
                userType = (XamlUserType)GetXamlTypeByName("ColorCode.Styling.Style");
                xamlMember = new XamlMember(this, "Bold", "Boolean");
                xamlMember.Getter = get_71_Style_Bold;
                xamlMember.Setter = set_71_Style_Bold;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.IsTextSelectionEnabled":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "IsTextSelectionEnabled", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_72_MarkdownTextBlock_IsTextSelectionEnabled;
                xamlMember.Setter = set_72_MarkdownTextBlock_IsTextSelectionEnabled;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.LinkForeground":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "LinkForeground", "Microsoft.UI.Xaml.Media.Brush");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_73_MarkdownTextBlock_LinkForeground;
                xamlMember.Setter = set_73_MarkdownTextBlock_LinkForeground;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.CodeBackground":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "CodeBackground", "Microsoft.UI.Xaml.Media.Brush");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_74_MarkdownTextBlock_CodeBackground;
                xamlMember.Setter = set_74_MarkdownTextBlock_CodeBackground;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.CodeBorderBrush":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "CodeBorderBrush", "Microsoft.UI.Xaml.Media.Brush");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_75_MarkdownTextBlock_CodeBorderBrush;
                xamlMember.Setter = set_75_MarkdownTextBlock_CodeBorderBrush;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.CodeForeground":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "CodeForeground", "Microsoft.UI.Xaml.Media.Brush");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_76_MarkdownTextBlock_CodeForeground;
                xamlMember.Setter = set_76_MarkdownTextBlock_CodeForeground;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.CodeFontFamily":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "CodeFontFamily", "Microsoft.UI.Xaml.Media.FontFamily");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_77_MarkdownTextBlock_CodeFontFamily;
                xamlMember.Setter = set_77_MarkdownTextBlock_CodeFontFamily;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.InlineCodeFontFamily":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "InlineCodeFontFamily", "Microsoft.UI.Xaml.Media.FontFamily");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_78_MarkdownTextBlock_InlineCodeFontFamily;
                xamlMember.Setter = set_78_MarkdownTextBlock_InlineCodeFontFamily;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.InlineCodeBackground":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "InlineCodeBackground", "Microsoft.UI.Xaml.Media.Brush");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_79_MarkdownTextBlock_InlineCodeBackground;
                xamlMember.Setter = set_79_MarkdownTextBlock_InlineCodeBackground;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.InlineCodeForeground":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "InlineCodeForeground", "Microsoft.UI.Xaml.Media.Brush");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_80_MarkdownTextBlock_InlineCodeForeground;
                xamlMember.Setter = set_80_MarkdownTextBlock_InlineCodeForeground;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.InlineCodeBorderBrush":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "InlineCodeBorderBrush", "Microsoft.UI.Xaml.Media.Brush");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_81_MarkdownTextBlock_InlineCodeBorderBrush;
                xamlMember.Setter = set_81_MarkdownTextBlock_InlineCodeBorderBrush;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.EmojiFontFamily":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "EmojiFontFamily", "Microsoft.UI.Xaml.Media.FontFamily");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_82_MarkdownTextBlock_EmojiFontFamily;
                xamlMember.Setter = set_82_MarkdownTextBlock_EmojiFontFamily;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header1FontWeight":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "Header1FontWeight", "Windows.UI.Text.FontWeight");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_83_MarkdownTextBlock_Header1FontWeight;
                xamlMember.Setter = set_83_MarkdownTextBlock_Header1FontWeight;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header1Foreground":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "Header1Foreground", "Microsoft.UI.Xaml.Media.Brush");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_84_MarkdownTextBlock_Header1Foreground;
                xamlMember.Setter = set_84_MarkdownTextBlock_Header1Foreground;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header2FontWeight":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "Header2FontWeight", "Windows.UI.Text.FontWeight");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_85_MarkdownTextBlock_Header2FontWeight;
                xamlMember.Setter = set_85_MarkdownTextBlock_Header2FontWeight;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header2Foreground":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "Header2Foreground", "Microsoft.UI.Xaml.Media.Brush");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_86_MarkdownTextBlock_Header2Foreground;
                xamlMember.Setter = set_86_MarkdownTextBlock_Header2Foreground;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header3FontWeight":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "Header3FontWeight", "Windows.UI.Text.FontWeight");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_87_MarkdownTextBlock_Header3FontWeight;
                xamlMember.Setter = set_87_MarkdownTextBlock_Header3FontWeight;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header3Foreground":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "Header3Foreground", "Microsoft.UI.Xaml.Media.Brush");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_88_MarkdownTextBlock_Header3Foreground;
                xamlMember.Setter = set_88_MarkdownTextBlock_Header3Foreground;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header4FontWeight":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "Header4FontWeight", "Windows.UI.Text.FontWeight");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_89_MarkdownTextBlock_Header4FontWeight;
                xamlMember.Setter = set_89_MarkdownTextBlock_Header4FontWeight;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header4Foreground":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "Header4Foreground", "Microsoft.UI.Xaml.Media.Brush");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_90_MarkdownTextBlock_Header4Foreground;
                xamlMember.Setter = set_90_MarkdownTextBlock_Header4Foreground;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header5FontWeight":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "Header5FontWeight", "Windows.UI.Text.FontWeight");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_91_MarkdownTextBlock_Header5FontWeight;
                xamlMember.Setter = set_91_MarkdownTextBlock_Header5FontWeight;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header5Foreground":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "Header5Foreground", "Microsoft.UI.Xaml.Media.Brush");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_92_MarkdownTextBlock_Header5Foreground;
                xamlMember.Setter = set_92_MarkdownTextBlock_Header5Foreground;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header6FontWeight":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "Header6FontWeight", "Windows.UI.Text.FontWeight");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_93_MarkdownTextBlock_Header6FontWeight;
                xamlMember.Setter = set_93_MarkdownTextBlock_Header6FontWeight;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.Header6Foreground":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "Header6Foreground", "Microsoft.UI.Xaml.Media.Brush");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_94_MarkdownTextBlock_Header6Foreground;
                xamlMember.Setter = set_94_MarkdownTextBlock_Header6Foreground;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.HorizontalRuleBrush":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "HorizontalRuleBrush", "Microsoft.UI.Xaml.Media.Brush");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_95_MarkdownTextBlock_HorizontalRuleBrush;
                xamlMember.Setter = set_95_MarkdownTextBlock_HorizontalRuleBrush;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.QuoteBackground":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "QuoteBackground", "Microsoft.UI.Xaml.Media.Brush");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_96_MarkdownTextBlock_QuoteBackground;
                xamlMember.Setter = set_96_MarkdownTextBlock_QuoteBackground;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.QuoteBorderBrush":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "QuoteBorderBrush", "Microsoft.UI.Xaml.Media.Brush");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_97_MarkdownTextBlock_QuoteBorderBrush;
                xamlMember.Setter = set_97_MarkdownTextBlock_QuoteBorderBrush;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.QuoteForeground":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "QuoteForeground", "Microsoft.UI.Xaml.Media.Brush");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_98_MarkdownTextBlock_QuoteForeground;
                xamlMember.Setter = set_98_MarkdownTextBlock_QuoteForeground;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.TableBorderBrush":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "TableBorderBrush", "Microsoft.UI.Xaml.Media.Brush");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_99_MarkdownTextBlock_TableBorderBrush;
                xamlMember.Setter = set_99_MarkdownTextBlock_TableBorderBrush;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.YamlBorderBrush":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "YamlBorderBrush", "Microsoft.UI.Xaml.Media.Brush");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_100_MarkdownTextBlock_YamlBorderBrush;
                xamlMember.Setter = set_100_MarkdownTextBlock_YamlBorderBrush;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.UriPrefix":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "UriPrefix", "String");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_101_MarkdownTextBlock_UriPrefix;
                xamlMember.Setter = set_101_MarkdownTextBlock_UriPrefix;
 				break;
            case "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock.SchemeList":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock");
                xamlMember = new XamlMember(this, "SchemeList", "String");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_102_MarkdownTextBlock_SchemeList;
                xamlMember.Setter = set_102_MarkdownTextBlock_SchemeList;
 				break;
            case "AlbeNex.LR.UI11.Controls.ChartControl.ChartFileName":
                userType = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.ChartControl");
                xamlMember = new XamlMember(this, "ChartFileName", "String");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_103_ChartControl_ChartFileName;
                xamlMember.Setter = set_103_ChartControl_ChartFileName;
 				break;
            case "AlbeNex.LR.UI11.Controls.ChartControl.Plot":
                userType = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.ChartControl");
                xamlMember = new XamlMember(this, "Plot", "ScottPlot.Plot");
                xamlMember.Getter = get_104_ChartControl_Plot;
                xamlMember.SetIsReadOnly();
 				break;
            case "AlbeNex.LR.UI11.Controls.StatTableControl.CopyVisibility":
                userType = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.StatTableControl");
                xamlMember = new XamlMember(this, "CopyVisibility", "Microsoft.UI.Xaml.Visibility");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_105_StatTableControl_CopyVisibility;
                xamlMember.Setter = set_105_StatTableControl_CopyVisibility;
 				break;
            case "AlbeNex.LR.UI11.Controls.StatTableControl.ClearVisibility":
                userType = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.StatTableControl");
                xamlMember = new XamlMember(this, "ClearVisibility", "Microsoft.UI.Xaml.Visibility");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_106_StatTableControl_ClearVisibility;
                xamlMember.Setter = set_106_StatTableControl_ClearVisibility;
 				break;
            case "Microsoft.UI.Xaml.Controls.ProgressBar.IsIndeterminate":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ProgressBar");
                xamlMember = new XamlMember(this, "IsIndeterminate", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_107_ProgressBar_IsIndeterminate;
                xamlMember.Setter = set_107_ProgressBar_IsIndeterminate;
 				break;
            case "Microsoft.UI.Xaml.Controls.ProgressBar.ShowError":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ProgressBar");
                xamlMember = new XamlMember(this, "ShowError", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_108_ProgressBar_ShowError;
                xamlMember.Setter = set_108_ProgressBar_ShowError;
 				break;
            case "Microsoft.UI.Xaml.Controls.ProgressBar.ShowPaused":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ProgressBar");
                xamlMember = new XamlMember(this, "ShowPaused", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_109_ProgressBar_ShowPaused;
                xamlMember.Setter = set_109_ProgressBar_ShowPaused;
 				break;
            case "Microsoft.UI.Xaml.Controls.ProgressBar.TemplateSettings":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ProgressBar");
                xamlMember = new XamlMember(this, "TemplateSettings", "Microsoft.UI.Xaml.Controls.ProgressBarTemplateSettings");
                xamlMember.Getter = get_110_ProgressBar_TemplateSettings;
                xamlMember.SetIsReadOnly();
 				break;
            case "Microsoft.UI.Xaml.Controls.NumberBox.Value":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                xamlMember = new XamlMember(this, "Value", "Double");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_111_NumberBox_Value;
                xamlMember.Setter = set_111_NumberBox_Value;
 				break;
            case "Microsoft.UI.Xaml.Controls.NumberBox.SpinButtonPlacementMode":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                xamlMember = new XamlMember(this, "SpinButtonPlacementMode", "Microsoft.UI.Xaml.Controls.NumberBoxSpinButtonPlacementMode");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_112_NumberBox_SpinButtonPlacementMode;
                xamlMember.Setter = set_112_NumberBox_SpinButtonPlacementMode;
 				break;
            case "Microsoft.UI.Xaml.Controls.NumberBox.Minimum":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                xamlMember = new XamlMember(this, "Minimum", "Double");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_113_NumberBox_Minimum;
                xamlMember.Setter = set_113_NumberBox_Minimum;
 				break;
            case "Microsoft.UI.Xaml.Controls.NumberBox.Maximum":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                xamlMember = new XamlMember(this, "Maximum", "Double");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_114_NumberBox_Maximum;
                xamlMember.Setter = set_114_NumberBox_Maximum;
 				break;
            case "Microsoft.UI.Xaml.Controls.NumberBox.AcceptsExpression":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                xamlMember = new XamlMember(this, "AcceptsExpression", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_115_NumberBox_AcceptsExpression;
                xamlMember.Setter = set_115_NumberBox_AcceptsExpression;
 				break;
            case "Microsoft.UI.Xaml.Controls.NumberBox.Description":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                xamlMember = new XamlMember(this, "Description", "Object");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_116_NumberBox_Description;
                xamlMember.Setter = set_116_NumberBox_Description;
 				break;
            case "Microsoft.UI.Xaml.Controls.NumberBox.Header":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                xamlMember = new XamlMember(this, "Header", "Object");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_117_NumberBox_Header;
                xamlMember.Setter = set_117_NumberBox_Header;
 				break;
            case "Microsoft.UI.Xaml.Controls.NumberBox.HeaderTemplate":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                xamlMember = new XamlMember(this, "HeaderTemplate", "Microsoft.UI.Xaml.DataTemplate");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_118_NumberBox_HeaderTemplate;
                xamlMember.Setter = set_118_NumberBox_HeaderTemplate;
 				break;
            case "Microsoft.UI.Xaml.Controls.NumberBox.IsWrapEnabled":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                xamlMember = new XamlMember(this, "IsWrapEnabled", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_119_NumberBox_IsWrapEnabled;
                xamlMember.Setter = set_119_NumberBox_IsWrapEnabled;
 				break;
            case "Microsoft.UI.Xaml.Controls.NumberBox.LargeChange":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                xamlMember = new XamlMember(this, "LargeChange", "Double");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_120_NumberBox_LargeChange;
                xamlMember.Setter = set_120_NumberBox_LargeChange;
 				break;
            case "Microsoft.UI.Xaml.Controls.NumberBox.NumberFormatter":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                xamlMember = new XamlMember(this, "NumberFormatter", "Windows.Globalization.NumberFormatting.INumberFormatter2");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_121_NumberBox_NumberFormatter;
                xamlMember.Setter = set_121_NumberBox_NumberFormatter;
 				break;
            case "Microsoft.UI.Xaml.Controls.NumberBox.PlaceholderText":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                xamlMember = new XamlMember(this, "PlaceholderText", "String");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_122_NumberBox_PlaceholderText;
                xamlMember.Setter = set_122_NumberBox_PlaceholderText;
 				break;
            case "Microsoft.UI.Xaml.Controls.NumberBox.PreventKeyboardDisplayOnProgrammaticFocus":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                xamlMember = new XamlMember(this, "PreventKeyboardDisplayOnProgrammaticFocus", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_123_NumberBox_PreventKeyboardDisplayOnProgrammaticFocus;
                xamlMember.Setter = set_123_NumberBox_PreventKeyboardDisplayOnProgrammaticFocus;
 				break;
            case "Microsoft.UI.Xaml.Controls.NumberBox.SelectionFlyout":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                xamlMember = new XamlMember(this, "SelectionFlyout", "Microsoft.UI.Xaml.Controls.Primitives.FlyoutBase");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_124_NumberBox_SelectionFlyout;
                xamlMember.Setter = set_124_NumberBox_SelectionFlyout;
 				break;
            case "Microsoft.UI.Xaml.Controls.NumberBox.SelectionHighlightColor":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                xamlMember = new XamlMember(this, "SelectionHighlightColor", "Microsoft.UI.Xaml.Media.SolidColorBrush");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_125_NumberBox_SelectionHighlightColor;
                xamlMember.Setter = set_125_NumberBox_SelectionHighlightColor;
 				break;
            case "Microsoft.UI.Xaml.Controls.NumberBox.SmallChange":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                xamlMember = new XamlMember(this, "SmallChange", "Double");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_126_NumberBox_SmallChange;
                xamlMember.Setter = set_126_NumberBox_SmallChange;
 				break;
            case "Microsoft.UI.Xaml.Controls.NumberBox.Text":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                xamlMember = new XamlMember(this, "Text", "String");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_127_NumberBox_Text;
                xamlMember.Setter = set_127_NumberBox_Text;
 				break;
            case "Microsoft.UI.Xaml.Controls.NumberBox.TextReadingOrder":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                xamlMember = new XamlMember(this, "TextReadingOrder", "Microsoft.UI.Xaml.TextReadingOrder");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_128_NumberBox_TextReadingOrder;
                xamlMember.Setter = set_128_NumberBox_TextReadingOrder;
 				break;
            case "Microsoft.UI.Xaml.Controls.NumberBox.ValidationMode":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                xamlMember = new XamlMember(this, "ValidationMode", "Microsoft.UI.Xaml.Controls.NumberBoxValidationMode");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_129_NumberBox_ValidationMode;
                xamlMember.Setter = set_129_NumberBox_ValidationMode;
 				break;
            case "AlbeNex.LR.UI11.Controls.DoubleTextBlock.Value":
                userType = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.DoubleTextBlock");
                xamlMember = new XamlMember(this, "Value", "Double");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_130_DoubleTextBlock_Value;
                xamlMember.Setter = set_130_DoubleTextBlock_Value;
 				break;
            case "AlbeNex.LR.UI11.Controls.DoubleTextBlock.UnitType":
                userType = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.DoubleTextBlock");
                xamlMember = new XamlMember(this, "UnitType", "AlbeNex.LR.Common11.Settings.Config.UnitType");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_131_DoubleTextBlock_UnitType;
                xamlMember.Setter = set_131_DoubleTextBlock_UnitType;
 				break;
            case "AlbeNex.LR.UI11.Controls.DoubleTextBlock.Format":
                userType = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.DoubleTextBlock");
                xamlMember = new XamlMember(this, "Format", "String");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_132_DoubleTextBlock_Format;
                xamlMember.Setter = set_132_DoubleTextBlock_Format;
 				break;
            case "AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Controls.AutocollimatorChartControl.XValues":
                userType = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Controls.AutocollimatorChartControl");
                xamlMember = new XamlMember(this, "XValues", "System.Collections.Generic.IReadOnlyList`1<Double>");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_133_AutocollimatorChartControl_XValues;
                xamlMember.Setter = set_133_AutocollimatorChartControl_XValues;
 				break;
            case "AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Controls.AutocollimatorChartControl.YValues":
                userType = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Controls.AutocollimatorChartControl");
                xamlMember = new XamlMember(this, "YValues", "System.Collections.Generic.IReadOnlyList`1<Double>");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_134_AutocollimatorChartControl_YValues;
                xamlMember.Setter = set_134_AutocollimatorChartControl_YValues;
 				break;
            case "AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Controls.AutocollimatorChartControl.TValues":
                userType = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Controls.AutocollimatorChartControl");
                xamlMember = new XamlMember(this, "TValues", "System.Collections.Generic.IReadOnlyList`1<Double>");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_135_AutocollimatorChartControl_TValues;
                xamlMember.Setter = set_135_AutocollimatorChartControl_TValues;
 				break;
            case "AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Controls.AutocollimatorChartControl.TimeSeries":
                userType = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Controls.AutocollimatorChartControl");
                xamlMember = new XamlMember(this, "TimeSeries", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_136_AutocollimatorChartControl_TimeSeries;
                xamlMember.Setter = set_136_AutocollimatorChartControl_TimeSeries;
 				break;
            case "CommunityToolkit.WinUI.Controls.GridSplitter.ResizeDirection":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.Controls.GridSplitter");
                xamlMember = new XamlMember(this, "ResizeDirection", "CommunityToolkit.WinUI.Controls.GridSplitter.GridResizeDirection");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_137_GridSplitter_ResizeDirection;
                xamlMember.Setter = set_137_GridSplitter_ResizeDirection;
 				break;
            case "CommunityToolkit.WinUI.Controls.GridSplitter.ResizeBehavior":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.Controls.GridSplitter");
                xamlMember = new XamlMember(this, "ResizeBehavior", "CommunityToolkit.WinUI.Controls.GridSplitter.GridResizeBehavior");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_138_GridSplitter_ResizeBehavior;
                xamlMember.Setter = set_138_GridSplitter_ResizeBehavior;
 				break;
            case "CommunityToolkit.WinUI.Controls.GridSplitter.ParentLevel":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.Controls.GridSplitter");
                xamlMember = new XamlMember(this, "ParentLevel", "Int32");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_139_GridSplitter_ParentLevel;
                xamlMember.Setter = set_139_GridSplitter_ParentLevel;
 				break;
            case "CommunityToolkit.WinUI.Controls.SizerBase.Cursor":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.Controls.SizerBase");
                xamlMember = new XamlMember(this, "Cursor", "Microsoft.UI.Input.InputSystemCursorShape");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_140_SizerBase_Cursor;
                xamlMember.Setter = set_140_SizerBase_Cursor;
 				break;
            case "CommunityToolkit.WinUI.Controls.SizerBase.DragIncrement":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.Controls.SizerBase");
                xamlMember = new XamlMember(this, "DragIncrement", "Double");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_141_SizerBase_DragIncrement;
                xamlMember.Setter = set_141_SizerBase_DragIncrement;
 				break;
            case "CommunityToolkit.WinUI.Controls.SizerBase.KeyboardIncrement":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.Controls.SizerBase");
                xamlMember = new XamlMember(this, "KeyboardIncrement", "Double");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_142_SizerBase_KeyboardIncrement;
                xamlMember.Setter = set_142_SizerBase_KeyboardIncrement;
 				break;
            case "CommunityToolkit.WinUI.Controls.SizerBase.Orientation":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.Controls.SizerBase");
                xamlMember = new XamlMember(this, "Orientation", "Microsoft.UI.Xaml.Controls.Orientation");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_143_SizerBase_Orientation;
                xamlMember.Setter = set_143_SizerBase_Orientation;
 				break;
            case "CommunityToolkit.WinUI.Controls.SizerBase.IsThumbVisible":
                userType = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.Controls.SizerBase");
                xamlMember = new XamlMember(this, "IsThumbVisible", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_144_SizerBase_IsThumbVisible;
                xamlMember.Setter = set_144_SizerBase_IsThumbVisible;
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationView.PaneDisplayMode":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "PaneDisplayMode", "Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_145_NavigationView_PaneDisplayMode;
                xamlMember.Setter = set_145_NavigationView_PaneDisplayMode;
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationView.IsSettingsVisible":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "IsSettingsVisible", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_146_NavigationView_IsSettingsVisible;
                xamlMember.Setter = set_146_NavigationView_IsSettingsVisible;
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationView.IsBackButtonVisible":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "IsBackButtonVisible", "Microsoft.UI.Xaml.Controls.NavigationViewBackButtonVisible");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_147_NavigationView_IsBackButtonVisible;
                xamlMember.Setter = set_147_NavigationView_IsBackButtonVisible;
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationView.MenuItems":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "MenuItems", "System.Collections.Generic.IList`1<Object>");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_148_NavigationView_MenuItems;
                xamlMember.SetIsReadOnly();
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationView.PaneFooter":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "PaneFooter", "Microsoft.UI.Xaml.UIElement");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_149_NavigationView_PaneFooter;
                xamlMember.Setter = set_149_NavigationView_PaneFooter;
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationView.AlwaysShowHeader":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "AlwaysShowHeader", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_150_NavigationView_AlwaysShowHeader;
                xamlMember.Setter = set_150_NavigationView_AlwaysShowHeader;
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationView.AutoSuggestBox":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "AutoSuggestBox", "Microsoft.UI.Xaml.Controls.AutoSuggestBox");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_151_NavigationView_AutoSuggestBox;
                xamlMember.Setter = set_151_NavigationView_AutoSuggestBox;
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationView.CompactModeThresholdWidth":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "CompactModeThresholdWidth", "Double");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_152_NavigationView_CompactModeThresholdWidth;
                xamlMember.Setter = set_152_NavigationView_CompactModeThresholdWidth;
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationView.CompactPaneLength":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "CompactPaneLength", "Double");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_153_NavigationView_CompactPaneLength;
                xamlMember.Setter = set_153_NavigationView_CompactPaneLength;
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationView.ContentOverlay":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "ContentOverlay", "Microsoft.UI.Xaml.UIElement");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_154_NavigationView_ContentOverlay;
                xamlMember.Setter = set_154_NavigationView_ContentOverlay;
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationView.DisplayMode":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "DisplayMode", "Microsoft.UI.Xaml.Controls.NavigationViewDisplayMode");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_155_NavigationView_DisplayMode;
                xamlMember.SetIsReadOnly();
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationView.ExpandedModeThresholdWidth":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "ExpandedModeThresholdWidth", "Double");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_156_NavigationView_ExpandedModeThresholdWidth;
                xamlMember.Setter = set_156_NavigationView_ExpandedModeThresholdWidth;
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationView.FooterMenuItems":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "FooterMenuItems", "System.Collections.Generic.IList`1<Object>");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_157_NavigationView_FooterMenuItems;
                xamlMember.SetIsReadOnly();
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationView.FooterMenuItemsSource":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "FooterMenuItemsSource", "Object");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_158_NavigationView_FooterMenuItemsSource;
                xamlMember.Setter = set_158_NavigationView_FooterMenuItemsSource;
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationView.Header":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "Header", "Object");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_159_NavigationView_Header;
                xamlMember.Setter = set_159_NavigationView_Header;
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationView.HeaderTemplate":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "HeaderTemplate", "Microsoft.UI.Xaml.DataTemplate");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_160_NavigationView_HeaderTemplate;
                xamlMember.Setter = set_160_NavigationView_HeaderTemplate;
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationView.IsBackEnabled":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "IsBackEnabled", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_161_NavigationView_IsBackEnabled;
                xamlMember.Setter = set_161_NavigationView_IsBackEnabled;
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationView.IsPaneOpen":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "IsPaneOpen", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_162_NavigationView_IsPaneOpen;
                xamlMember.Setter = set_162_NavigationView_IsPaneOpen;
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationView.IsPaneToggleButtonVisible":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "IsPaneToggleButtonVisible", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_163_NavigationView_IsPaneToggleButtonVisible;
                xamlMember.Setter = set_163_NavigationView_IsPaneToggleButtonVisible;
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationView.IsPaneVisible":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "IsPaneVisible", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_164_NavigationView_IsPaneVisible;
                xamlMember.Setter = set_164_NavigationView_IsPaneVisible;
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationView.IsTitleBarAutoPaddingEnabled":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "IsTitleBarAutoPaddingEnabled", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_165_NavigationView_IsTitleBarAutoPaddingEnabled;
                xamlMember.Setter = set_165_NavigationView_IsTitleBarAutoPaddingEnabled;
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationView.MenuItemContainerStyle":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "MenuItemContainerStyle", "Microsoft.UI.Xaml.Style");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_166_NavigationView_MenuItemContainerStyle;
                xamlMember.Setter = set_166_NavigationView_MenuItemContainerStyle;
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationView.MenuItemContainerStyleSelector":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "MenuItemContainerStyleSelector", "Microsoft.UI.Xaml.Controls.StyleSelector");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_167_NavigationView_MenuItemContainerStyleSelector;
                xamlMember.Setter = set_167_NavigationView_MenuItemContainerStyleSelector;
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationView.MenuItemTemplate":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "MenuItemTemplate", "Microsoft.UI.Xaml.DataTemplate");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_168_NavigationView_MenuItemTemplate;
                xamlMember.Setter = set_168_NavigationView_MenuItemTemplate;
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationView.MenuItemTemplateSelector":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "MenuItemTemplateSelector", "Microsoft.UI.Xaml.Controls.DataTemplateSelector");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_169_NavigationView_MenuItemTemplateSelector;
                xamlMember.Setter = set_169_NavigationView_MenuItemTemplateSelector;
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationView.MenuItemsSource":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "MenuItemsSource", "Object");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_170_NavigationView_MenuItemsSource;
                xamlMember.Setter = set_170_NavigationView_MenuItemsSource;
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationView.OpenPaneLength":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "OpenPaneLength", "Double");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_171_NavigationView_OpenPaneLength;
                xamlMember.Setter = set_171_NavigationView_OpenPaneLength;
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationView.OverflowLabelMode":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "OverflowLabelMode", "Microsoft.UI.Xaml.Controls.NavigationViewOverflowLabelMode");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_172_NavigationView_OverflowLabelMode;
                xamlMember.Setter = set_172_NavigationView_OverflowLabelMode;
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationView.PaneCustomContent":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "PaneCustomContent", "Microsoft.UI.Xaml.UIElement");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_173_NavigationView_PaneCustomContent;
                xamlMember.Setter = set_173_NavigationView_PaneCustomContent;
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationView.PaneHeader":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "PaneHeader", "Microsoft.UI.Xaml.UIElement");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_174_NavigationView_PaneHeader;
                xamlMember.Setter = set_174_NavigationView_PaneHeader;
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationView.PaneTitle":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "PaneTitle", "String");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_175_NavigationView_PaneTitle;
                xamlMember.Setter = set_175_NavigationView_PaneTitle;
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationView.PaneToggleButtonStyle":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "PaneToggleButtonStyle", "Microsoft.UI.Xaml.Style");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_176_NavigationView_PaneToggleButtonStyle;
                xamlMember.Setter = set_176_NavigationView_PaneToggleButtonStyle;
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationView.SelectedItem":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "SelectedItem", "Object");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_177_NavigationView_SelectedItem;
                xamlMember.Setter = set_177_NavigationView_SelectedItem;
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationView.SelectionFollowsFocus":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "SelectionFollowsFocus", "Microsoft.UI.Xaml.Controls.NavigationViewSelectionFollowsFocus");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_178_NavigationView_SelectionFollowsFocus;
                xamlMember.Setter = set_178_NavigationView_SelectionFollowsFocus;
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationView.SettingsItem":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "SettingsItem", "Object");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_179_NavigationView_SettingsItem;
                xamlMember.SetIsReadOnly();
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationView.ShoulderNavigationEnabled":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "ShoulderNavigationEnabled", "Microsoft.UI.Xaml.Controls.NavigationViewShoulderNavigationEnabled");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_180_NavigationView_ShoulderNavigationEnabled;
                xamlMember.Setter = set_180_NavigationView_ShoulderNavigationEnabled;
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationView.TemplateSettings":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "TemplateSettings", "Microsoft.UI.Xaml.Controls.NavigationViewTemplateSettings");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_181_NavigationView_TemplateSettings;
                xamlMember.SetIsReadOnly();
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationViewItem.CompactPaneLength":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationViewItem");
                xamlMember = new XamlMember(this, "CompactPaneLength", "Double");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_182_NavigationViewItem_CompactPaneLength;
                xamlMember.SetIsReadOnly();
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationViewItem.HasUnrealizedChildren":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationViewItem");
                xamlMember = new XamlMember(this, "HasUnrealizedChildren", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_183_NavigationViewItem_HasUnrealizedChildren;
                xamlMember.Setter = set_183_NavigationViewItem_HasUnrealizedChildren;
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationViewItem.Icon":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationViewItem");
                xamlMember = new XamlMember(this, "Icon", "Microsoft.UI.Xaml.Controls.IconElement");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_184_NavigationViewItem_Icon;
                xamlMember.Setter = set_184_NavigationViewItem_Icon;
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationViewItem.InfoBadge":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationViewItem");
                xamlMember = new XamlMember(this, "InfoBadge", "Microsoft.UI.Xaml.Controls.InfoBadge");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_185_NavigationViewItem_InfoBadge;
                xamlMember.Setter = set_185_NavigationViewItem_InfoBadge;
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationViewItem.IsChildSelected":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationViewItem");
                xamlMember = new XamlMember(this, "IsChildSelected", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_186_NavigationViewItem_IsChildSelected;
                xamlMember.Setter = set_186_NavigationViewItem_IsChildSelected;
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationViewItem.IsExpanded":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationViewItem");
                xamlMember = new XamlMember(this, "IsExpanded", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_187_NavigationViewItem_IsExpanded;
                xamlMember.Setter = set_187_NavigationViewItem_IsExpanded;
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationViewItem.MenuItems":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationViewItem");
                xamlMember = new XamlMember(this, "MenuItems", "System.Collections.Generic.IList`1<Object>");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_188_NavigationViewItem_MenuItems;
                xamlMember.SetIsReadOnly();
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationViewItem.MenuItemsSource":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationViewItem");
                xamlMember = new XamlMember(this, "MenuItemsSource", "Object");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_189_NavigationViewItem_MenuItemsSource;
                xamlMember.Setter = set_189_NavigationViewItem_MenuItemsSource;
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationViewItem.SelectsOnInvoked":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationViewItem");
                xamlMember = new XamlMember(this, "SelectsOnInvoked", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_190_NavigationViewItem_SelectsOnInvoked;
                xamlMember.Setter = set_190_NavigationViewItem_SelectsOnInvoked;
 				break;
            case "Microsoft.UI.Xaml.Controls.NavigationViewItemBase.IsSelected":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationViewItemBase");
                xamlMember = new XamlMember(this, "IsSelected", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_191_NavigationViewItemBase_IsSelected;
                xamlMember.Setter = set_191_NavigationViewItemBase_IsSelected;
 				break;
            case "Microsoft.UI.Xaml.Controls.TreeViewNode.Children":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                xamlMember = new XamlMember(this, "Children", "System.Collections.Generic.IList`1<Microsoft.UI.Xaml.Controls.TreeViewNode>");
                xamlMember.Getter = get_192_TreeViewNode_Children;
                xamlMember.SetIsReadOnly();
 				break;
            case "Microsoft.UI.Xaml.Controls.TreeViewNode.Content":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                xamlMember = new XamlMember(this, "Content", "Object");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_193_TreeViewNode_Content;
                xamlMember.Setter = set_193_TreeViewNode_Content;
 				break;
            case "Microsoft.UI.Xaml.Controls.TreeViewNode.Depth":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                xamlMember = new XamlMember(this, "Depth", "Int32");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_194_TreeViewNode_Depth;
                xamlMember.SetIsReadOnly();
 				break;
            case "Microsoft.UI.Xaml.Controls.TreeViewNode.HasChildren":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                xamlMember = new XamlMember(this, "HasChildren", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_195_TreeViewNode_HasChildren;
                xamlMember.SetIsReadOnly();
 				break;
            case "Microsoft.UI.Xaml.Controls.TreeViewNode.HasUnrealizedChildren":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                xamlMember = new XamlMember(this, "HasUnrealizedChildren", "Boolean");
                xamlMember.Getter = get_196_TreeViewNode_HasUnrealizedChildren;
                xamlMember.Setter = set_196_TreeViewNode_HasUnrealizedChildren;
 				break;
            case "Microsoft.UI.Xaml.Controls.TreeViewNode.IsExpanded":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                xamlMember = new XamlMember(this, "IsExpanded", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_197_TreeViewNode_IsExpanded;
                xamlMember.Setter = set_197_TreeViewNode_IsExpanded;
 				break;
            case "Microsoft.UI.Xaml.Controls.TreeViewNode.Parent":
                userType = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                xamlMember = new XamlMember(this, "Parent", "Microsoft.UI.Xaml.Controls.TreeViewNode");
                xamlMember.Getter = get_198_TreeViewNode_Parent;
                xamlMember.SetIsReadOnly();
 				break;
 			}
			return xamlMember;
        }
    }
}

namespace AlbeNex.LR.ToolkitUIInternal11.AlbeNex_LR_ToolkitUIInternal11_XamlTypeInfo
{
    using global::System;
    using global::Microsoft.UI.Xaml;
    using global::Microsoft.UI.Xaml.Data;
    using global::Microsoft.UI.Xaml.Media;
    using global::AlbeNex.LR.UI11.Behaviors;
    using global::AlbeNex.LR.ToolkitUIInternal11;
    using global::AlbeNex.LR.ToolkitUIInternal11.Examples;
    using global::AlbeNex.LR.Common11.Settings.Config;
    using global::Microsoft.UI.Xaml.Controls;
    using global::Microsoft.UI.Input;
    using global::System.Collections.ObjectModel;
    using global::System.Collections.Specialized;
    using global::Microsoft.UI.Xaml.Controls.Primitives;
    using global::ColorCode.Styling;
    using global::CommunityToolkit.WinUI.UI.Controls;
    using global::ScottPlot;
    using global::SkiaSharp;


    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.UI.Xaml.Markup.Compiler"," 3.0.0.2602")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    internal partial class XamlTypeInfoProvider
    {
        private global::Microsoft.UI.Xaml.Markup.IXamlType CreateXamlType(int typeIndex)
        {
            global::Microsoft.UI.Xaml.Markup.IXamlType xamlType = null;
            XamlUserType xamlUserType = null;

            string typeName = _typeNameTable[typeIndex];
            Type userType = _typeTable[typeIndex];
            
            switch (typeIndex)
            {
                case 0: // AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.Xaml.Interactivity.Behavior`1<Microsoft.UI.Xaml.Controls.NavigationView>"));
                    xamlUserType.Activator = Activate_0_NavigationViewHeaderBehavior;
                    xamlUserType.StaticInitializer = StaticInitializer_0_NavigationViewHeaderBehavior;
                    xamlUserType.AddMemberName("DefaultHeaderTemplate");
                    xamlUserType.AddMemberName("DefaultHeader");
                    xamlUserType.AddMemberName("HeaderContext");
                    xamlUserType.AddMemberName("HeaderMode");
                    xamlUserType.AddMemberName("HeaderTemplate");
                    xamlType = xamlUserType;
                    break;
                case 1: // Microsoft.Xaml.Interactivity.Behavior`1<Microsoft.UI.Xaml.Controls.NavigationView>
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.Xaml.Interactivity.Behavior"));
                    xamlUserType.StaticInitializer = StaticInitializer_1_Behavior;
                    xamlUserType.AddMemberName("AssociatedObject");
                    xamlType = xamlUserType;
                    break;
                case 2: // Microsoft.Xaml.Interactivity.Behavior
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
                    xamlUserType.StaticInitializer = StaticInitializer_2_Behavior;
                    xamlType = xamlUserType;
                    break;
                case 3:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 4:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 5:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 6: // Microsoft.UI.Xaml.Controls.NavigationView
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentControl"));
                    xamlUserType.Activator = Activate_6_NavigationView;
                    xamlUserType.StaticInitializer = StaticInitializer_6_NavigationView;
                    xamlUserType.AddMemberName("PaneDisplayMode");
                    xamlUserType.AddMemberName("IsSettingsVisible");
                    xamlUserType.AddMemberName("IsBackButtonVisible");
                    xamlUserType.AddMemberName("MenuItems");
                    xamlUserType.AddMemberName("PaneFooter");
                    xamlUserType.AddMemberName("AlwaysShowHeader");
                    xamlUserType.AddMemberName("AutoSuggestBox");
                    xamlUserType.AddMemberName("CompactModeThresholdWidth");
                    xamlUserType.AddMemberName("CompactPaneLength");
                    xamlUserType.AddMemberName("ContentOverlay");
                    xamlUserType.AddMemberName("DisplayMode");
                    xamlUserType.AddMemberName("ExpandedModeThresholdWidth");
                    xamlUserType.AddMemberName("FooterMenuItems");
                    xamlUserType.AddMemberName("FooterMenuItemsSource");
                    xamlUserType.AddMemberName("Header");
                    xamlUserType.AddMemberName("HeaderTemplate");
                    xamlUserType.AddMemberName("IsBackEnabled");
                    xamlUserType.AddMemberName("IsPaneOpen");
                    xamlUserType.AddMemberName("IsPaneToggleButtonVisible");
                    xamlUserType.AddMemberName("IsPaneVisible");
                    xamlUserType.AddMemberName("IsTitleBarAutoPaddingEnabled");
                    xamlUserType.AddMemberName("MenuItemContainerStyle");
                    xamlUserType.AddMemberName("MenuItemContainerStyleSelector");
                    xamlUserType.AddMemberName("MenuItemTemplate");
                    xamlUserType.AddMemberName("MenuItemTemplateSelector");
                    xamlUserType.AddMemberName("MenuItemsSource");
                    xamlUserType.AddMemberName("OpenPaneLength");
                    xamlUserType.AddMemberName("OverflowLabelMode");
                    xamlUserType.AddMemberName("PaneCustomContent");
                    xamlUserType.AddMemberName("PaneHeader");
                    xamlUserType.AddMemberName("PaneTitle");
                    xamlUserType.AddMemberName("PaneToggleButtonStyle");
                    xamlUserType.AddMemberName("SelectedItem");
                    xamlUserType.AddMemberName("SelectionFollowsFocus");
                    xamlUserType.AddMemberName("SettingsItem");
                    xamlUserType.AddMemberName("ShoulderNavigationEnabled");
                    xamlUserType.AddMemberName("TemplateSettings");
                    xamlType = xamlUserType;
                    break;
                case 7:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 8:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 9: // AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderMode
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                    xamlUserType.StaticInitializer = StaticInitializer_9_NavigationViewHeaderMode;
                    xamlUserType.AddEnumValue("Always", global::AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderMode.Always);
                    xamlUserType.AddEnumValue("Never", global::AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderMode.Never);
                    xamlUserType.AddEnumValue("Minimal", global::AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderMode.Minimal);
                    xamlType = xamlUserType;
                    break;
                case 10: // System.Enum
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.ValueType"));
                    xamlUserType.StaticInitializer = StaticInitializer_10_Enum;
                    return xamlUserType;
                case 11: // System.ValueType
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    xamlUserType.StaticInitializer = StaticInitializer_11_ValueType;
                    return xamlUserType;
                case 12: // AlbeNex.LR.UI11.Services.WindowService
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
                    xamlUserType.Activator = Activate_12_WindowService;
                    xamlUserType.StaticInitializer = StaticInitializer_12_WindowService;
                    xamlUserType.AddMemberName("PopOutWidth");
                    xamlUserType.AddMemberName("PopOutHeight");
                    xamlType = xamlUserType;
                    break;
                case 13:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 14: // AlbeNex.LR.UI11.Controls.PassFailGlyph
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    xamlUserType.Activator = Activate_14_PassFailGlyph;
                    xamlUserType.StaticInitializer = StaticInitializer_14_PassFailGlyph;
                    xamlUserType.AddMemberName("Value");
                    xamlType = xamlUserType;
                    break;
                case 15:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 16:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 17: // AlbeNex.LR.ToolkitUIInternal11.AmpControlPage
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    xamlUserType.Activator = Activate_17_AmpControlPage;
                    xamlUserType.StaticInitializer = StaticInitializer_17_AmpControlPage;
                    xamlUserType.SetIsLocalType();
                    xamlType = xamlUserType;
                    break;
                case 18: // AlbeNex.LR.ToolkitUIInternal11.Controls.LrStatusControl
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    xamlUserType.Activator = Activate_18_LrStatusControl;
                    xamlUserType.StaticInitializer = StaticInitializer_18_LrStatusControl;
                    xamlType = xamlUserType;
                    break;
                case 19: // AlbeNex.LR.ToolkitUIInternal11.Controls.StatusMessagesControl
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    xamlUserType.Activator = Activate_19_StatusMessagesControl;
                    xamlUserType.StaticInitializer = StaticInitializer_19_StatusMessagesControl;
                    xamlType = xamlUserType;
                    break;
                case 20: // AlbeNex.LR.ToolkitUIInternal11.AxisExercisePage
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    xamlUserType.Activator = Activate_20_AxisExercisePage;
                    xamlUserType.StaticInitializer = StaticInitializer_20_AxisExercisePage;
                    xamlUserType.SetIsLocalType();
                    xamlType = xamlUserType;
                    break;
                case 21: // AlbeNex.LR.ToolkitUIInternal11.HomePage
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    xamlUserType.Activator = Activate_21_HomePage;
                    xamlUserType.StaticInitializer = StaticInitializer_21_HomePage;
                    xamlUserType.SetIsLocalType();
                    xamlType = xamlUserType;
                    break;
                case 22: // AlbeNex.LR.ToolkitUIInternal11.Examples.InverseBooleanConverter
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    xamlUserType.Activator = Activate_22_InverseBooleanConverter;
                    xamlUserType.StaticInitializer = StaticInitializer_22_InverseBooleanConverter;
                    xamlType = xamlUserType;
                    break;
                case 23: // AlbeNex.LR.ToolkitUIInternal11.Examples.IntValidatingTextBox
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    xamlUserType.Activator = Activate_23_IntValidatingTextBox;
                    xamlUserType.StaticInitializer = StaticInitializer_23_IntValidatingTextBox;
                    xamlUserType.AddMemberName("Limits");
                    xamlUserType.AddMemberName("Value");
                    xamlUserType.AddMemberName("IsReadOnly");
                    xamlUserType.AddMemberName("IsEditing");
                    xamlUserType.AddMemberName("BorderOverride");
                    xamlUserType.AddMemberName("ErrorMessage");
                    xamlType = xamlUserType;
                    break;
                case 24:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 25:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 26: // AlbeNex.LR.ToolkitUIInternal11.Examples.DoubleValidatingTextBox
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    xamlUserType.Activator = Activate_26_DoubleValidatingTextBox;
                    xamlUserType.StaticInitializer = StaticInitializer_26_DoubleValidatingTextBox;
                    xamlUserType.AddMemberName("Limits");
                    xamlUserType.AddMemberName("UnitType");
                    xamlUserType.AddMemberName("Value");
                    xamlUserType.AddMemberName("IsReadOnly");
                    xamlUserType.AddMemberName("IsEditing");
                    xamlUserType.AddMemberName("BorderOverride");
                    xamlUserType.AddMemberName("ErrorMessage");
                    xamlUserType.AddMemberName("Format");
                    xamlType = xamlUserType;
                    break;
                case 27: // AlbeNex.LR.Common11.Settings.Config.UnitType
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                    xamlUserType.StaticInitializer = StaticInitializer_27_UnitType;
                    xamlUserType.AddEnumValue("None", global::AlbeNex.LR.Common11.Settings.Config.UnitType.None);
                    xamlUserType.AddEnumValue("Angular", global::AlbeNex.LR.Common11.Settings.Config.UnitType.Angular);
                    xamlUserType.AddEnumValue("Linear", global::AlbeNex.LR.Common11.Settings.Config.UnitType.Linear);
                    xamlUserType.AddEnumValue("Temperature", global::AlbeNex.LR.Common11.Settings.Config.UnitType.Temperature);
                    xamlUserType.AddEnumValue("Pressure", global::AlbeNex.LR.Common11.Settings.Config.UnitType.Pressure);
                    xamlUserType.AddEnumValue("Frequency", global::AlbeNex.LR.Common11.Settings.Config.UnitType.Frequency);
                    xamlUserType.AddEnumValue("Humidity", global::AlbeNex.LR.Common11.Settings.Config.UnitType.Humidity);
                    xamlUserType.AddEnumValue("Decibel", global::AlbeNex.LR.Common11.Settings.Config.UnitType.Decibel);
                    xamlUserType.AddEnumValue("Voltage", global::AlbeNex.LR.Common11.Settings.Config.UnitType.Voltage);
                    xamlUserType.AddEnumValue("LinearAcceleration", global::AlbeNex.LR.Common11.Settings.Config.UnitType.LinearAcceleration);
                    xamlUserType.AddEnumValue("AngularVelocity", global::AlbeNex.LR.Common11.Settings.Config.UnitType.AngularVelocity);
                    xamlType = xamlUserType;
                    break;
                case 28:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 29: // AlbeNex.LR.ToolkitUIInternal11.PowerCycleControlPage
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    xamlUserType.Activator = Activate_29_PowerCycleControlPage;
                    xamlUserType.StaticInitializer = StaticInitializer_29_PowerCycleControlPage;
                    xamlUserType.SetIsLocalType();
                    xamlType = xamlUserType;
                    break;
                case 30: // AlbeNex.LR.ToolkitUIInternal11.Controls.EnvironmentTextBlock
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    xamlUserType.Activator = Activate_30_EnvironmentTextBlock;
                    xamlUserType.StaticInitializer = StaticInitializer_30_EnvironmentTextBlock;
                    xamlUserType.AddMemberName("UnitType");
                    xamlUserType.AddMemberName("Value");
                    xamlUserType.AddMemberName("Border");
                    xamlType = xamlUserType;
                    break;
                case 31: // AlbeNex.LR.ToolkitUIInternal11.Controls.NmInfoBarControl
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    xamlUserType.Activator = Activate_31_NmInfoBarControl;
                    xamlUserType.StaticInitializer = StaticInitializer_31_NmInfoBarControl;
                    xamlType = xamlUserType;
                    break;
                case 32: // AlbeNex.LR.ToolkitUIInternal11.RobotTestReportPage
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    xamlUserType.Activator = Activate_32_RobotTestReportPage;
                    xamlUserType.StaticInitializer = StaticInitializer_32_RobotTestReportPage;
                    xamlUserType.SetIsLocalType();
                    xamlType = xamlUserType;
                    break;
                case 33: // CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Control"));
                    xamlUserType.Activator = Activate_33_MarkdownTextBlock;
                    xamlUserType.StaticInitializer = StaticInitializer_33_MarkdownTextBlock;
                    xamlUserType.AddMemberName("TextWrapping");
                    xamlUserType.AddMemberName("Text");
                    xamlUserType.AddMemberName("ImageMaxWidth");
                    xamlUserType.AddMemberName("ImageMaxHeight");
                    xamlUserType.AddMemberName("ImageStretch");
                    xamlUserType.AddMemberName("CodeBorderThickness");
                    xamlUserType.AddMemberName("InlineCodeBorderThickness");
                    xamlUserType.AddMemberName("InlineCodePadding");
                    xamlUserType.AddMemberName("InlineCodeMargin");
                    xamlUserType.AddMemberName("CodeMargin");
                    xamlUserType.AddMemberName("CodePadding");
                    xamlUserType.AddMemberName("Header1FontSize");
                    xamlUserType.AddMemberName("Header1Margin");
                    xamlUserType.AddMemberName("Header2FontSize");
                    xamlUserType.AddMemberName("Header2Margin");
                    xamlUserType.AddMemberName("Header3FontSize");
                    xamlUserType.AddMemberName("Header3Margin");
                    xamlUserType.AddMemberName("Header4FontSize");
                    xamlUserType.AddMemberName("Header4Margin");
                    xamlUserType.AddMemberName("Header5FontSize");
                    xamlUserType.AddMemberName("Header5Margin");
                    xamlUserType.AddMemberName("Header6FontSize");
                    xamlUserType.AddMemberName("Header6Margin");
                    xamlUserType.AddMemberName("HorizontalRuleMargin");
                    xamlUserType.AddMemberName("HorizontalRuleThickness");
                    xamlUserType.AddMemberName("ListMargin");
                    xamlUserType.AddMemberName("ListGutterWidth");
                    xamlUserType.AddMemberName("ListBulletSpacing");
                    xamlUserType.AddMemberName("ParagraphMargin");
                    xamlUserType.AddMemberName("ParagraphLineHeight");
                    xamlUserType.AddMemberName("QuoteBorderThickness");
                    xamlUserType.AddMemberName("QuoteMargin");
                    xamlUserType.AddMemberName("QuotePadding");
                    xamlUserType.AddMemberName("YamlBorderThickness");
                    xamlUserType.AddMemberName("TableBorderThickness");
                    xamlUserType.AddMemberName("TableCellPadding");
                    xamlUserType.AddMemberName("TableMargin");
                    xamlUserType.AddMemberName("UseSyntaxHighlighting");
                    xamlUserType.AddMemberName("WrapCodeBlock");
                    xamlUserType.AddMemberName("CodeStyling");
                    xamlUserType.AddMemberName("IsTextSelectionEnabled");
                    xamlUserType.AddMemberName("LinkForeground");
                    xamlUserType.AddMemberName("CodeBackground");
                    xamlUserType.AddMemberName("CodeBorderBrush");
                    xamlUserType.AddMemberName("CodeForeground");
                    xamlUserType.AddMemberName("CodeFontFamily");
                    xamlUserType.AddMemberName("InlineCodeFontFamily");
                    xamlUserType.AddMemberName("InlineCodeBackground");
                    xamlUserType.AddMemberName("InlineCodeForeground");
                    xamlUserType.AddMemberName("InlineCodeBorderBrush");
                    xamlUserType.AddMemberName("EmojiFontFamily");
                    xamlUserType.AddMemberName("Header1FontWeight");
                    xamlUserType.AddMemberName("Header1Foreground");
                    xamlUserType.AddMemberName("Header2FontWeight");
                    xamlUserType.AddMemberName("Header2Foreground");
                    xamlUserType.AddMemberName("Header3FontWeight");
                    xamlUserType.AddMemberName("Header3Foreground");
                    xamlUserType.AddMemberName("Header4FontWeight");
                    xamlUserType.AddMemberName("Header4Foreground");
                    xamlUserType.AddMemberName("Header5FontWeight");
                    xamlUserType.AddMemberName("Header5Foreground");
                    xamlUserType.AddMemberName("Header6FontWeight");
                    xamlUserType.AddMemberName("Header6Foreground");
                    xamlUserType.AddMemberName("HorizontalRuleBrush");
                    xamlUserType.AddMemberName("QuoteBackground");
                    xamlUserType.AddMemberName("QuoteBorderBrush");
                    xamlUserType.AddMemberName("QuoteForeground");
                    xamlUserType.AddMemberName("TableBorderBrush");
                    xamlUserType.AddMemberName("YamlBorderBrush");
                    xamlUserType.AddMemberName("UriPrefix");
                    xamlUserType.AddMemberName("SchemeList");
                    xamlType = xamlUserType;
                    break;
                case 34:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 35:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 36:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 37: // Microsoft.UI.Xaml.Thickness
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.ValueType"));
                    xamlUserType.StaticInitializer = StaticInitializer_37_Thickness;
                    xamlUserType.SetIsReturnTypeStub();
                    return xamlUserType;

                case 38: // ColorCode.Styling.StyleDictionary
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Collections.ObjectModel.KeyedCollection`2<String, ColorCode.Styling.Style>"));
                    xamlUserType.SetIsReturnTypeStub();
                    xamlUserType.StaticInitializer = StaticInitializer_38_StyleDictionary;
                    xamlUserType.CollectionAdd = VectorAdd_38_StyleDictionary;
                    return xamlUserType;

                case 39: // System.Collections.ObjectModel.KeyedCollection`2<String, ColorCode.Styling.Style>
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Collections.ObjectModel.Collection`1<ColorCode.Styling.Style>"));
                    xamlUserType.StaticInitializer = StaticInitializer_39_KeyedCollection;
                    xamlUserType.CollectionAdd = VectorAdd_39_KeyedCollection;
                    return xamlUserType;

                case 40: // System.Collections.ObjectModel.Collection`1<ColorCode.Styling.Style>
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    xamlUserType.Activator = Activate_40_Collection;
                    xamlUserType.StaticInitializer = StaticInitializer_40_Collection;
                    xamlUserType.CollectionAdd = VectorAdd_40_Collection;
                    return xamlUserType;

                case 41: // ColorCode.Styling.Style
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    xamlUserType.StaticInitializer = StaticInitializer_41_Style;
                    xamlUserType.AddMemberName("Background");
                    xamlUserType.AddMemberName("Foreground");
                    xamlUserType.AddMemberName("ScopeName");
                    xamlUserType.AddMemberName("ReferenceName");
                    xamlUserType.AddMemberName("Italic");
                    xamlUserType.AddMemberName("Bold");
                    xamlType = xamlUserType;
                    break;
                case 42:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 43:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 44: // Windows.UI.Text.FontWeight
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.ValueType"));
                    xamlUserType.StaticInitializer = StaticInitializer_44_FontWeight;
                    xamlUserType.SetIsReturnTypeStub();
                    return xamlUserType;

                case 45: // AlbeNex.LR.ToolkitUIInternal11.Controls.ChartControl
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    xamlUserType.Activator = Activate_45_ChartControl;
                    xamlUserType.StaticInitializer = StaticInitializer_45_ChartControl;
                    xamlUserType.AddMemberName("ChartFileName");
                    xamlUserType.AddMemberName("Plot");
                    xamlType = xamlUserType;
                    break;
                case 46: // ScottPlot.Plot
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    xamlUserType.StaticInitializer = StaticInitializer_46_Plot;
                    xamlUserType.SetIsReturnTypeStub();
                    return xamlUserType;

                case 47: // AlbeNex.LR.ToolkitUIInternal11.SpectrumCalibratePage
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    xamlUserType.Activator = Activate_47_SpectrumCalibratePage;
                    xamlUserType.StaticInitializer = StaticInitializer_47_SpectrumCalibratePage;
                    xamlUserType.SetIsLocalType();
                    xamlType = xamlUserType;
                    break;
                case 48: // AlbeNex.LR.ToolkitUIInternal11.TmvAnalysisPage
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    xamlUserType.Activator = Activate_48_TmvAnalysisPage;
                    xamlUserType.StaticInitializer = StaticInitializer_48_TmvAnalysisPage;
                    xamlUserType.SetIsLocalType();
                    xamlType = xamlUserType;
                    break;
                case 49: // AlbeNex.LR.ToolkitUIInternal11.Examples.StatTableControl
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    xamlUserType.Activator = Activate_49_StatTableControl;
                    xamlUserType.StaticInitializer = StaticInitializer_49_StatTableControl;
                    xamlUserType.AddMemberName("CopyVisibility");
                    xamlUserType.AddMemberName("ClearVisibility");
                    xamlType = xamlUserType;
                    break;
                case 50:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 51: // Microsoft.UI.Xaml.Controls.ProgressBar
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Primitives.RangeBase"));
                    xamlUserType.Activator = Activate_51_ProgressBar;
                    xamlUserType.StaticInitializer = StaticInitializer_51_ProgressBar;
                    xamlUserType.AddMemberName("IsIndeterminate");
                    xamlUserType.AddMemberName("ShowError");
                    xamlUserType.AddMemberName("ShowPaused");
                    xamlUserType.AddMemberName("TemplateSettings");
                    xamlType = xamlUserType;
                    break;
                case 52:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 53: // Microsoft.UI.Xaml.Controls.ProgressBarTemplateSettings
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
                    xamlUserType.StaticInitializer = StaticInitializer_53_ProgressBarTemplateSettings;
                    xamlUserType.SetIsReturnTypeStub();
                    return xamlUserType;

                case 54: // Microsoft.UI.Xaml.Controls.NumberBox
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Control"));
                    xamlUserType.Activator = Activate_54_NumberBox;
                    xamlUserType.StaticInitializer = StaticInitializer_54_NumberBox;
                    xamlUserType.AddMemberName("Value");
                    xamlUserType.AddMemberName("SpinButtonPlacementMode");
                    xamlUserType.AddMemberName("Minimum");
                    xamlUserType.AddMemberName("Maximum");
                    xamlUserType.AddMemberName("AcceptsExpression");
                    xamlUserType.AddMemberName("Description");
                    xamlUserType.AddMemberName("Header");
                    xamlUserType.AddMemberName("HeaderTemplate");
                    xamlUserType.AddMemberName("IsWrapEnabled");
                    xamlUserType.AddMemberName("LargeChange");
                    xamlUserType.AddMemberName("NumberFormatter");
                    xamlUserType.AddMemberName("PlaceholderText");
                    xamlUserType.AddMemberName("PreventKeyboardDisplayOnProgrammaticFocus");
                    xamlUserType.AddMemberName("SelectionFlyout");
                    xamlUserType.AddMemberName("SelectionHighlightColor");
                    xamlUserType.AddMemberName("SmallChange");
                    xamlUserType.AddMemberName("Text");
                    xamlUserType.AddMemberName("TextReadingOrder");
                    xamlUserType.AddMemberName("ValidationMode");
                    xamlType = xamlUserType;
                    break;
                case 55: // Microsoft.UI.Xaml.Controls.NumberBoxSpinButtonPlacementMode
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                    xamlUserType.StaticInitializer = StaticInitializer_55_NumberBoxSpinButtonPlacementMode;
                    xamlUserType.AddEnumValue("Hidden", global::Microsoft.UI.Xaml.Controls.NumberBoxSpinButtonPlacementMode.Hidden);
                    xamlUserType.AddEnumValue("Compact", global::Microsoft.UI.Xaml.Controls.NumberBoxSpinButtonPlacementMode.Compact);
                    xamlUserType.AddEnumValue("Inline", global::Microsoft.UI.Xaml.Controls.NumberBoxSpinButtonPlacementMode.Inline);
                    xamlType = xamlUserType;
                    break;
                case 56: // Windows.Globalization.NumberFormatting.INumberFormatter2
                    xamlUserType = new XamlUserType(this, typeName, userType, null);
                    xamlUserType.StaticInitializer = StaticInitializer_56_INumberFormatter2;
                    xamlUserType.SetIsReturnTypeStub();
                    return xamlUserType;

                case 57:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 58:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 59: // Microsoft.UI.Xaml.Controls.NumberBoxValidationMode
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                    xamlUserType.StaticInitializer = StaticInitializer_59_NumberBoxValidationMode;
                    xamlUserType.AddEnumValue("InvalidInputOverwritten", global::Microsoft.UI.Xaml.Controls.NumberBoxValidationMode.InvalidInputOverwritten);
                    xamlUserType.AddEnumValue("Disabled", global::Microsoft.UI.Xaml.Controls.NumberBoxValidationMode.Disabled);
                    xamlType = xamlUserType;
                    break;
                case 60: // AlbeNex.LR.ToolkitUIInternal11.ToolingBallStudyPage
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    xamlUserType.Activator = Activate_60_ToolingBallStudyPage;
                    xamlUserType.StaticInitializer = StaticInitializer_60_ToolingBallStudyPage;
                    xamlUserType.SetIsLocalType();
                    xamlType = xamlUserType;
                    break;
                case 61: // AlbeNex.LR.ToolkitUIInternal11.TrihedralStudyPage
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    xamlUserType.Activator = Activate_61_TrihedralStudyPage;
                    xamlUserType.StaticInitializer = StaticInitializer_61_TrihedralStudyPage;
                    xamlUserType.SetIsLocalType();
                    xamlType = xamlUserType;
                    break;
                case 62: // AlbeNex.LR.ToolkitUIInternal11.AriesControlPage
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    xamlUserType.Activator = Activate_62_AriesControlPage;
                    xamlUserType.StaticInitializer = StaticInitializer_62_AriesControlPage;
                    xamlUserType.SetIsLocalType();
                    xamlType = xamlUserType;
                    break;
                case 63: // AlbeNex.LR.ToolkitUIInternal11.Controls.DoubleTextBlock
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    xamlUserType.Activator = Activate_63_DoubleTextBlock;
                    xamlUserType.StaticInitializer = StaticInitializer_63_DoubleTextBlock;
                    xamlUserType.AddMemberName("Value");
                    xamlUserType.AddMemberName("UnitType");
                    xamlUserType.AddMemberName("Format");
                    xamlType = xamlUserType;
                    break;
                case 64: // AlbeNex.LR.ToolkitUIInternal11.KeysightControlPage
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    xamlUserType.Activator = Activate_64_KeysightControlPage;
                    xamlUserType.StaticInitializer = StaticInitializer_64_KeysightControlPage;
                    xamlUserType.SetIsLocalType();
                    xamlType = xamlUserType;
                    break;
                case 65: // AlbeNex.LR.ToolkitUIInternal11.RangeCalibrationPage
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    xamlUserType.Activator = Activate_65_RangeCalibrationPage;
                    xamlUserType.StaticInitializer = StaticInitializer_65_RangeCalibrationPage;
                    xamlUserType.SetIsLocalType();
                    xamlType = xamlUserType;
                    break;
                case 66: // AlbeNex.LR.UI11.Converters.BooleanToVisibilityConverter
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    xamlUserType.Activator = Activate_66_BooleanToVisibilityConverter;
                    xamlUserType.StaticInitializer = StaticInitializer_66_BooleanToVisibilityConverter;
                    xamlType = xamlUserType;
                    break;
                case 67: // AlbeNex.LR.ToolkitUIInternal11.AccuracyTestControl/TestStatusToDisplayStringConverter
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    xamlUserType.Activator = Activate_67_TestStatusToDisplayStringConverter;
                    xamlUserType.StaticInitializer = StaticInitializer_67_TestStatusToDisplayStringConverter;
                    xamlUserType.SetIsLocalType();
                    xamlType = xamlUserType;
                    break;
                case 68: // AlbeNex.LR.ToolkitUIInternal11.AccuracyTestControl
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    xamlUserType.Activator = Activate_68_AccuracyTestControl;
                    xamlUserType.StaticInitializer = StaticInitializer_68_AccuracyTestControl;
                    xamlUserType.SetIsLocalType();
                    xamlType = xamlUserType;
                    break;
                case 69: // AlbeNex.LR.ToolkitUIInternal11.AutocollimatorChartControl
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    xamlUserType.Activator = Activate_69_AutocollimatorChartControl;
                    xamlUserType.StaticInitializer = StaticInitializer_69_AutocollimatorChartControl;
                    xamlUserType.AddMemberName("XValues");
                    xamlUserType.AddMemberName("YValues");
                    xamlUserType.AddMemberName("TValues");
                    xamlUserType.AddMemberName("TimeSeries");
                    xamlUserType.SetIsLocalType();
                    xamlType = xamlUserType;
                    break;
                case 70: // System.Collections.Generic.IReadOnlyList`1<System.Double>
                    xamlUserType = new XamlUserType(this, typeName, userType, null);
                    xamlUserType.StaticInitializer = StaticInitializer_70_IReadOnlyList;
                    xamlUserType.SetIsReturnTypeStub();
                    return xamlUserType;

                case 71: // AlbeNex.LR.ToolkitUIInternal11.BacklashTestControl
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    xamlUserType.Activator = Activate_71_BacklashTestControl;
                    xamlUserType.StaticInitializer = StaticInitializer_71_BacklashTestControl;
                    xamlUserType.SetIsLocalType();
                    xamlType = xamlUserType;
                    break;
                case 72: // AlbeNex.LR.ToolkitUIInternal11.AccuracyTestsPage
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    xamlUserType.Activator = Activate_72_AccuracyTestsPage;
                    xamlUserType.StaticInitializer = StaticInitializer_72_AccuracyTestsPage;
                    xamlUserType.SetIsLocalType();
                    xamlType = xamlUserType;
                    break;
                case 73: // AlbeNex.LR.ToolkitUIInternal11.Alpha3TestsPage
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    xamlUserType.Activator = Activate_73_Alpha3TestsPage;
                    xamlUserType.StaticInitializer = StaticInitializer_73_Alpha3TestsPage;
                    xamlUserType.SetIsLocalType();
                    xamlType = xamlUserType;
                    break;
                case 74: // CommunityToolkit.WinUI.Controls.GridSplitter
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("CommunityToolkit.WinUI.Controls.SizerBase"));
                    xamlUserType.Activator = Activate_74_GridSplitter;
                    xamlUserType.StaticInitializer = StaticInitializer_74_GridSplitter;
                    xamlUserType.AddMemberName("ResizeDirection");
                    xamlUserType.AddMemberName("ResizeBehavior");
                    xamlUserType.AddMemberName("ParentLevel");
                    xamlType = xamlUserType;
                    break;
                case 75: // CommunityToolkit.WinUI.Controls.SizerBase
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Control"));
                    xamlUserType.StaticInitializer = StaticInitializer_75_SizerBase;
                    xamlUserType.AddMemberName("Cursor");
                    xamlUserType.AddMemberName("DragIncrement");
                    xamlUserType.AddMemberName("KeyboardIncrement");
                    xamlUserType.AddMemberName("Orientation");
                    xamlUserType.AddMemberName("IsThumbVisible");
                    xamlType = xamlUserType;
                    break;
                case 76: // CommunityToolkit.WinUI.Controls.GridSplitter.GridResizeDirection
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                    xamlUserType.StaticInitializer = StaticInitializer_76_GridResizeDirection;
                    xamlUserType.AddEnumValue("Auto", global::CommunityToolkit.WinUI.Controls.GridSplitter.GridResizeDirection.Auto);
                    xamlUserType.AddEnumValue("Columns", global::CommunityToolkit.WinUI.Controls.GridSplitter.GridResizeDirection.Columns);
                    xamlUserType.AddEnumValue("Rows", global::CommunityToolkit.WinUI.Controls.GridSplitter.GridResizeDirection.Rows);
                    xamlType = xamlUserType;
                    break;
                case 77: // CommunityToolkit.WinUI.Controls.GridSplitter.GridResizeBehavior
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                    xamlUserType.StaticInitializer = StaticInitializer_77_GridResizeBehavior;
                    xamlUserType.AddEnumValue("BasedOnAlignment", global::CommunityToolkit.WinUI.Controls.GridSplitter.GridResizeBehavior.BasedOnAlignment);
                    xamlUserType.AddEnumValue("CurrentAndNext", global::CommunityToolkit.WinUI.Controls.GridSplitter.GridResizeBehavior.CurrentAndNext);
                    xamlUserType.AddEnumValue("PreviousAndCurrent", global::CommunityToolkit.WinUI.Controls.GridSplitter.GridResizeBehavior.PreviousAndCurrent);
                    xamlUserType.AddEnumValue("PreviousAndNext", global::CommunityToolkit.WinUI.Controls.GridSplitter.GridResizeBehavior.PreviousAndNext);
                    xamlType = xamlUserType;
                    break;
                case 78: // Microsoft.UI.Input.InputSystemCursorShape
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                    xamlUserType.StaticInitializer = StaticInitializer_78_InputSystemCursorShape;
                    xamlUserType.AddEnumValue("Arrow", global::Microsoft.UI.Input.InputSystemCursorShape.Arrow);
                    xamlUserType.AddEnumValue("Cross", global::Microsoft.UI.Input.InputSystemCursorShape.Cross);
                    xamlUserType.AddEnumValue("Hand", global::Microsoft.UI.Input.InputSystemCursorShape.Hand);
                    xamlUserType.AddEnumValue("Help", global::Microsoft.UI.Input.InputSystemCursorShape.Help);
                    xamlUserType.AddEnumValue("IBeam", global::Microsoft.UI.Input.InputSystemCursorShape.IBeam);
                    xamlUserType.AddEnumValue("SizeAll", global::Microsoft.UI.Input.InputSystemCursorShape.SizeAll);
                    xamlUserType.AddEnumValue("SizeNortheastSouthwest", global::Microsoft.UI.Input.InputSystemCursorShape.SizeNortheastSouthwest);
                    xamlUserType.AddEnumValue("SizeNorthSouth", global::Microsoft.UI.Input.InputSystemCursorShape.SizeNorthSouth);
                    xamlUserType.AddEnumValue("SizeNorthwestSoutheast", global::Microsoft.UI.Input.InputSystemCursorShape.SizeNorthwestSoutheast);
                    xamlUserType.AddEnumValue("SizeWestEast", global::Microsoft.UI.Input.InputSystemCursorShape.SizeWestEast);
                    xamlUserType.AddEnumValue("UniversalNo", global::Microsoft.UI.Input.InputSystemCursorShape.UniversalNo);
                    xamlUserType.AddEnumValue("UpArrow", global::Microsoft.UI.Input.InputSystemCursorShape.UpArrow);
                    xamlUserType.AddEnumValue("Wait", global::Microsoft.UI.Input.InputSystemCursorShape.Wait);
                    xamlUserType.AddEnumValue("Pin", global::Microsoft.UI.Input.InputSystemCursorShape.Pin);
                    xamlUserType.AddEnumValue("Person", global::Microsoft.UI.Input.InputSystemCursorShape.Person);
                    xamlUserType.AddEnumValue("AppStarting", global::Microsoft.UI.Input.InputSystemCursorShape.AppStarting);
                    xamlType = xamlUserType;
                    break;
                case 79:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 80: // AlbeNex.LR.ToolkitUIInternal11.AutocollimatorPage
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    xamlUserType.Activator = Activate_80_AutocollimatorPage;
                    xamlUserType.StaticInitializer = StaticInitializer_80_AutocollimatorPage;
                    xamlUserType.SetIsLocalType();
                    xamlType = xamlUserType;
                    break;
                case 81: // AlbeNex.LR.ToolkitUIInternal11.BacklashTestsPage
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    xamlUserType.Activator = Activate_81_BacklashTestsPage;
                    xamlUserType.StaticInitializer = StaticInitializer_81_BacklashTestsPage;
                    xamlUserType.SetIsLocalType();
                    xamlType = xamlUserType;
                    break;
                case 82: // AlbeNex.LR.ToolkitUIInternal11.HomingTestsPage
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    xamlUserType.Activator = Activate_82_HomingTestsPage;
                    xamlUserType.StaticInitializer = StaticInitializer_82_HomingTestsPage;
                    xamlUserType.SetIsLocalType();
                    xamlType = xamlUserType;
                    break;
                case 83: // AlbeNex.LR.ToolkitUIInternal11.MainPage
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    xamlUserType.Activator = Activate_83_MainPage;
                    xamlUserType.StaticInitializer = StaticInitializer_83_MainPage;
                    xamlUserType.SetIsLocalType();
                    xamlType = xamlUserType;
                    break;
                case 84: // AlbeNex.LR.ToolkitUIInternal11.RepeatabilityTestsPage
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    xamlUserType.Activator = Activate_84_RepeatabilityTestsPage;
                    xamlUserType.StaticInitializer = StaticInitializer_84_RepeatabilityTestsPage;
                    xamlUserType.SetIsLocalType();
                    xamlType = xamlUserType;
                    break;
                case 85: // Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                    xamlUserType.StaticInitializer = StaticInitializer_85_NavigationViewPaneDisplayMode;
                    xamlUserType.AddEnumValue("Auto", global::Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode.Auto);
                    xamlUserType.AddEnumValue("Left", global::Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode.Left);
                    xamlUserType.AddEnumValue("Top", global::Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode.Top);
                    xamlUserType.AddEnumValue("LeftCompact", global::Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode.LeftCompact);
                    xamlUserType.AddEnumValue("LeftMinimal", global::Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode.LeftMinimal);
                    xamlType = xamlUserType;
                    break;
                case 86: // Microsoft.UI.Xaml.Controls.NavigationViewBackButtonVisible
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                    xamlUserType.StaticInitializer = StaticInitializer_86_NavigationViewBackButtonVisible;
                    xamlUserType.AddEnumValue("Collapsed", global::Microsoft.UI.Xaml.Controls.NavigationViewBackButtonVisible.Collapsed);
                    xamlUserType.AddEnumValue("Visible", global::Microsoft.UI.Xaml.Controls.NavigationViewBackButtonVisible.Visible);
                    xamlUserType.AddEnumValue("Auto", global::Microsoft.UI.Xaml.Controls.NavigationViewBackButtonVisible.Auto);
                    xamlType = xamlUserType;
                    break;
                case 87:
                    xamlUserType = new XamlUserType(this, typeName, userType, null);
                    xamlUserType.StaticInitializer = StaticInitializer_87_IList;
                    xamlUserType.CollectionAdd = VectorAdd_87_IList;
                    xamlUserType.SetIsReturnTypeStub();
                    return xamlUserType;

                case 88:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 89:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 90: // Microsoft.UI.Xaml.Controls.NavigationViewDisplayMode
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                    xamlUserType.StaticInitializer = StaticInitializer_90_NavigationViewDisplayMode;
                    xamlUserType.AddEnumValue("Minimal", global::Microsoft.UI.Xaml.Controls.NavigationViewDisplayMode.Minimal);
                    xamlUserType.AddEnumValue("Compact", global::Microsoft.UI.Xaml.Controls.NavigationViewDisplayMode.Compact);
                    xamlUserType.AddEnumValue("Expanded", global::Microsoft.UI.Xaml.Controls.NavigationViewDisplayMode.Expanded);
                    xamlType = xamlUserType;
                    break;
                case 91:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 92:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 93:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 94: // Microsoft.UI.Xaml.Controls.NavigationViewOverflowLabelMode
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                    xamlUserType.StaticInitializer = StaticInitializer_94_NavigationViewOverflowLabelMode;
                    xamlUserType.AddEnumValue("MoreLabel", global::Microsoft.UI.Xaml.Controls.NavigationViewOverflowLabelMode.MoreLabel);
                    xamlUserType.AddEnumValue("NoLabel", global::Microsoft.UI.Xaml.Controls.NavigationViewOverflowLabelMode.NoLabel);
                    xamlType = xamlUserType;
                    break;
                case 95: // Microsoft.UI.Xaml.Controls.NavigationViewSelectionFollowsFocus
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                    xamlUserType.StaticInitializer = StaticInitializer_95_NavigationViewSelectionFollowsFocus;
                    xamlUserType.AddEnumValue("Disabled", global::Microsoft.UI.Xaml.Controls.NavigationViewSelectionFollowsFocus.Disabled);
                    xamlUserType.AddEnumValue("Enabled", global::Microsoft.UI.Xaml.Controls.NavigationViewSelectionFollowsFocus.Enabled);
                    xamlType = xamlUserType;
                    break;
                case 96: // Microsoft.UI.Xaml.Controls.NavigationViewShoulderNavigationEnabled
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                    xamlUserType.StaticInitializer = StaticInitializer_96_NavigationViewShoulderNavigationEnabled;
                    xamlUserType.AddEnumValue("WhenSelectionFollowsFocus", global::Microsoft.UI.Xaml.Controls.NavigationViewShoulderNavigationEnabled.WhenSelectionFollowsFocus);
                    xamlUserType.AddEnumValue("Always", global::Microsoft.UI.Xaml.Controls.NavigationViewShoulderNavigationEnabled.Always);
                    xamlUserType.AddEnumValue("Never", global::Microsoft.UI.Xaml.Controls.NavigationViewShoulderNavigationEnabled.Never);
                    xamlType = xamlUserType;
                    break;
                case 97: // Microsoft.UI.Xaml.Controls.NavigationViewTemplateSettings
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
                    xamlUserType.StaticInitializer = StaticInitializer_97_NavigationViewTemplateSettings;
                    xamlUserType.SetIsReturnTypeStub();
                    return xamlUserType;

                case 98: // Microsoft.UI.Xaml.Controls.NavigationViewItem
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationViewItemBase"));
                    xamlUserType.Activator = Activate_98_NavigationViewItem;
                    xamlUserType.StaticInitializer = StaticInitializer_98_NavigationViewItem;
                    xamlUserType.AddMemberName("CompactPaneLength");
                    xamlUserType.AddMemberName("HasUnrealizedChildren");
                    xamlUserType.AddMemberName("Icon");
                    xamlUserType.AddMemberName("InfoBadge");
                    xamlUserType.AddMemberName("IsChildSelected");
                    xamlUserType.AddMemberName("IsExpanded");
                    xamlUserType.AddMemberName("MenuItems");
                    xamlUserType.AddMemberName("MenuItemsSource");
                    xamlUserType.AddMemberName("SelectsOnInvoked");
                    xamlType = xamlUserType;
                    break;
                case 99: // Microsoft.UI.Xaml.Controls.NavigationViewItemBase
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentControl"));
                    xamlUserType.StaticInitializer = StaticInitializer_99_NavigationViewItemBase;
                    xamlUserType.AddMemberName("IsSelected");
                    xamlType = xamlUserType;
                    break;
                case 100:
                    xamlType = new XamlSystemBaseType(typeName, userType);
                    break;
                case 101: // Microsoft.UI.Xaml.Controls.InfoBadge
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Control"));
                    xamlUserType.StaticInitializer = StaticInitializer_101_InfoBadge;
                    xamlUserType.SetIsReturnTypeStub();
                    return xamlUserType;

                case 102: // AlbeNex.LR.ToolkitUIInternal11.ScannerTesterPage
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    xamlUserType.Activator = Activate_102_ScannerTesterPage;
                    xamlUserType.StaticInitializer = StaticInitializer_102_ScannerTesterPage;
                    xamlUserType.SetIsLocalType();
                    xamlType = xamlUserType;
                    break;
                case 103: // AlbeNex.LR.ToolkitUIInternal11.WobbleTestsPage
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    xamlUserType.Activator = Activate_103_WobbleTestsPage;
                    xamlUserType.StaticInitializer = StaticInitializer_103_WobbleTestsPage;
                    xamlUserType.SetIsLocalType();
                    xamlType = xamlUserType;
                    break;
                case 104: // Microsoft.UI.Xaml.Controls.TreeViewNode
                    xamlUserType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
                    xamlUserType.Activator = Activate_104_TreeViewNode;
                    xamlUserType.StaticInitializer = StaticInitializer_104_TreeViewNode;
                    xamlUserType.AddMemberName("Children");
                    xamlUserType.AddMemberName("Content");
                    xamlUserType.AddMemberName("Depth");
                    xamlUserType.AddMemberName("HasChildren");
                    xamlUserType.AddMemberName("HasUnrealizedChildren");
                    xamlUserType.AddMemberName("IsExpanded");
                    xamlUserType.AddMemberName("Parent");
                    xamlUserType.SetIsBindable();
                    xamlType = xamlUserType;
                    break;
                case 105:
                    xamlUserType = new XamlUserType(this, typeName, userType, null);
                    xamlUserType.StaticInitializer = StaticInitializer_105_IList;
                    xamlUserType.CollectionAdd = VectorAdd_105_IList;
                    xamlUserType.SetIsReturnTypeStub();
                    return xamlUserType;

            }
            return xamlType;
        }
    }
}

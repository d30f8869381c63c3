#pragma warning disable 1591

namespace AlbeNex.LR.UI11.AlbeNex_LR_UI11_XamlTypeInfo
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.UI.Xaml.Markup.Compiler"," 3.0.0.2602")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal partial class XamlTypeInfoProvider
    {
        private global::Microsoft.UI.Xaml.Markup.IXamlMember CreateXamlMember(string longMemberName)
        {
            XamlMember xamlMember = null;
            switch (longMemberName)
            {
            case "AlbeNex.LR.UI11.Controls.ChartControl.ChartFileName":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.ChartControl");
                    XamlMember member = new XamlMember(this, "ChartFileName", "String");
                    member.SetIsDependencyProperty();
                    member.Getter = get_0_ChartControl_ChartFileName;
                    member.Setter = set_0_ChartControl_ChartFileName;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.ChartControl.Plot":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.ChartControl");
                    XamlMember member = new XamlMember(this, "Plot", "ScottPlot.Plot");
                    member.Getter = get_1_ChartControl_Plot;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.AutofocusChartControl.Points":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.AutofocusChartControl");
                    XamlMember member = new XamlMember(this, "Points", "System.Collections.Generic.IReadOnlyList`1<AlbeNex.LR.Geom11.ScanPoint>");
                    member.SetIsDependencyProperty();
                    member.Getter = get_2_AutofocusChartControl_Points;
                    member.Setter = set_2_AutofocusChartControl_Points;
                    xamlMember = member;
                    break;
                }
            case "ScottPlot.WinUI.WinUIPlot.Plot":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("ScottPlot.WinUI.WinUIPlot");
                    XamlMember member = new XamlMember(this, "Plot", "ScottPlot.Plot");
                    member.Getter = get_3_WinUIPlot_Plot;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "ScottPlot.WinUI.WinUIPlot.Multiplot":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("ScottPlot.WinUI.WinUIPlot");
                    XamlMember member = new XamlMember(this, "Multiplot", "ScottPlot.IMultiplot");
                    member.Getter = get_4_WinUIPlot_Multiplot;
                    member.Setter = set_4_WinUIPlot_Multiplot;
                    xamlMember = member;
                    break;
                }
            case "ScottPlot.WinUI.WinUIPlot.GRContext":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("ScottPlot.WinUI.WinUIPlot");
                    XamlMember member = new XamlMember(this, "GRContext", "SkiaSharp.GRContext");
                    member.Getter = get_5_WinUIPlot_GRContext;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "ScottPlot.WinUI.WinUIPlot.Menu":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("ScottPlot.WinUI.WinUIPlot");
                    XamlMember member = new XamlMember(this, "Menu", "ScottPlot.IPlotMenu");
                    member.Getter = get_6_WinUIPlot_Menu;
                    member.Setter = set_6_WinUIPlot_Menu;
                    xamlMember = member;
                    break;
                }
            case "ScottPlot.WinUI.WinUIPlot.UserInputProcessor":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("ScottPlot.WinUI.WinUIPlot");
                    XamlMember member = new XamlMember(this, "UserInputProcessor", "ScottPlot.Interactivity.UserInputProcessor");
                    member.Getter = get_7_WinUIPlot_UserInputProcessor;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "ScottPlot.WinUI.WinUIPlot.AppWindow":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("ScottPlot.WinUI.WinUIPlot");
                    XamlMember member = new XamlMember(this, "AppWindow", "Microsoft.UI.Xaml.Window");
                    member.Getter = get_8_WinUIPlot_AppWindow;
                    member.Setter = set_8_WinUIPlot_AppWindow;
                    xamlMember = member;
                    break;
                }
            case "ScottPlot.WinUI.WinUIPlot.DisplayScale":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("ScottPlot.WinUI.WinUIPlot");
                    XamlMember member = new XamlMember(this, "DisplayScale", "Single");
                    member.Getter = get_9_WinUIPlot_DisplayScale;
                    member.Setter = set_9_WinUIPlot_DisplayScale;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.DoubleTextBlock.Value":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.DoubleTextBlock");
                    XamlMember member = new XamlMember(this, "Value", "Double");
                    member.SetIsDependencyProperty();
                    member.Getter = get_10_DoubleTextBlock_Value;
                    member.Setter = set_10_DoubleTextBlock_Value;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.DoubleTextBlock.UnitType":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.DoubleTextBlock");
                    XamlMember member = new XamlMember(this, "UnitType", "AlbeNex.LR.Common11.Settings.Config.UnitType");
                    member.SetIsDependencyProperty();
                    member.Getter = get_11_DoubleTextBlock_UnitType;
                    member.Setter = set_11_DoubleTextBlock_UnitType;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.DoubleTextBlock.Format":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.DoubleTextBlock");
                    XamlMember member = new XamlMember(this, "Format", "String");
                    member.SetIsDependencyProperty();
                    member.Getter = get_12_DoubleTextBlock_Format;
                    member.Setter = set_12_DoubleTextBlock_Format;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox.Value":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox");
                    XamlMember member = new XamlMember(this, "Value", "Double");
                    member.SetIsDependencyProperty();
                    member.Getter = get_13_DoubleValidatingTextBox_Value;
                    member.Setter = set_13_DoubleValidatingTextBox_Value;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox.UnitType":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox");
                    XamlMember member = new XamlMember(this, "UnitType", "AlbeNex.LR.Common11.Settings.Config.UnitType");
                    member.SetIsDependencyProperty();
                    member.Getter = get_14_DoubleValidatingTextBox_UnitType;
                    member.Setter = set_14_DoubleValidatingTextBox_UnitType;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox.IsReadOnly":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox");
                    XamlMember member = new XamlMember(this, "IsReadOnly", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_15_DoubleValidatingTextBox_IsReadOnly;
                    member.Setter = set_15_DoubleValidatingTextBox_IsReadOnly;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox.IsEditing":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox");
                    XamlMember member = new XamlMember(this, "IsEditing", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_16_DoubleValidatingTextBox_IsEditing;
                    member.Setter = set_16_DoubleValidatingTextBox_IsEditing;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox.Limits":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox");
                    XamlMember member = new XamlMember(this, "Limits", "String");
                    member.SetIsDependencyProperty();
                    member.Getter = get_17_DoubleValidatingTextBox_Limits;
                    member.Setter = set_17_DoubleValidatingTextBox_Limits;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox.BorderOverride":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox");
                    XamlMember member = new XamlMember(this, "BorderOverride", "Microsoft.UI.Xaml.Media.SolidColorBrush");
                    member.SetIsDependencyProperty();
                    member.Getter = get_18_DoubleValidatingTextBox_BorderOverride;
                    member.Setter = set_18_DoubleValidatingTextBox_BorderOverride;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox.ErrorMessage":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox");
                    XamlMember member = new XamlMember(this, "ErrorMessage", "String");
                    member.SetIsDependencyProperty();
                    member.Getter = get_19_DoubleValidatingTextBox_ErrorMessage;
                    member.Setter = set_19_DoubleValidatingTextBox_ErrorMessage;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox.Format":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox");
                    XamlMember member = new XamlMember(this, "Format", "String");
                    member.SetIsDependencyProperty();
                    member.Getter = get_20_DoubleValidatingTextBox_Format;
                    member.Setter = set_20_DoubleValidatingTextBox_Format;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.EnumComboBox.Value":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.EnumComboBox");
                    XamlMember member = new XamlMember(this, "Value", "Object");
                    member.SetIsDependencyProperty();
                    member.Getter = get_21_EnumComboBox_Value;
                    member.Setter = set_21_EnumComboBox_Value;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.EnumComboBox.Limits":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.EnumComboBox");
                    XamlMember member = new XamlMember(this, "Limits", "String");
                    member.SetIsDependencyProperty();
                    member.Getter = get_22_EnumComboBox_Limits;
                    member.Setter = set_22_EnumComboBox_Limits;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.EnumComboBox.BorderOverride":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.EnumComboBox");
                    XamlMember member = new XamlMember(this, "BorderOverride", "Microsoft.UI.Xaml.Media.SolidColorBrush");
                    member.SetIsDependencyProperty();
                    member.Getter = get_23_EnumComboBox_BorderOverride;
                    member.Setter = set_23_EnumComboBox_BorderOverride;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.EnumComboBox.ErrorMessage":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.EnumComboBox");
                    XamlMember member = new XamlMember(this, "ErrorMessage", "String");
                    member.SetIsDependencyProperty();
                    member.Getter = get_24_EnumComboBox_ErrorMessage;
                    member.Setter = set_24_EnumComboBox_ErrorMessage;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.EnumComboBox.Width":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.EnumComboBox");
                    XamlMember member = new XamlMember(this, "Width", "Int32");
                    member.SetIsDependencyProperty();
                    member.Getter = get_25_EnumComboBox_Width;
                    member.Setter = set_25_EnumComboBox_Width;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.EnvironmentTextBlock.Value":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.EnvironmentTextBlock");
                    XamlMember member = new XamlMember(this, "Value", "Double");
                    member.SetIsDependencyProperty();
                    member.Getter = get_26_EnvironmentTextBlock_Value;
                    member.Setter = set_26_EnvironmentTextBlock_Value;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.EnvironmentTextBlock.UnitType":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.EnvironmentTextBlock");
                    XamlMember member = new XamlMember(this, "UnitType", "AlbeNex.LR.Common11.Settings.Config.UnitType");
                    member.SetIsDependencyProperty();
                    member.Getter = get_27_EnvironmentTextBlock_UnitType;
                    member.Setter = set_27_EnvironmentTextBlock_UnitType;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.EnvironmentTextBlock.Border":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.EnvironmentTextBlock");
                    XamlMember member = new XamlMember(this, "Border", "Microsoft.UI.Xaml.Media.SolidColorBrush");
                    member.SetIsDependencyProperty();
                    member.Getter = get_28_EnvironmentTextBlock_Border;
                    member.Setter = set_28_EnvironmentTextBlock_Border;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.FrequencySpectrumChartControl.Spectrum":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.FrequencySpectrumChartControl");
                    XamlMember member = new XamlMember(this, "Spectrum", "AlbeNex.LR.UI11.ViewModels.SpectrumInfo");
                    member.SetIsDependencyProperty();
                    member.Getter = get_29_FrequencySpectrumChartControl_Spectrum;
                    member.Setter = set_29_FrequencySpectrumChartControl_Spectrum;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.FrequencySpectrumChartControl.XAxisIsRange":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.FrequencySpectrumChartControl");
                    XamlMember member = new XamlMember(this, "XAxisIsRange", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_30_FrequencySpectrumChartControl_XAxisIsRange;
                    member.Setter = set_30_FrequencySpectrumChartControl_XAxisIsRange;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.FrequencySpectrumChartControl.AutoscaleYAxis":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.FrequencySpectrumChartControl");
                    XamlMember member = new XamlMember(this, "AutoscaleYAxis", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_31_FrequencySpectrumChartControl_AutoscaleYAxis;
                    member.Setter = set_31_FrequencySpectrumChartControl_AutoscaleYAxis;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.FrequencySpectrumChartControl.StartBin":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.FrequencySpectrumChartControl");
                    XamlMember member = new XamlMember(this, "StartBin", "Int32");
                    member.SetIsDependencyProperty();
                    member.Getter = get_32_FrequencySpectrumChartControl_StartBin;
                    member.Setter = set_32_FrequencySpectrumChartControl_StartBin;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.FrequencySpectrumChartControl.EndBin":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.FrequencySpectrumChartControl");
                    XamlMember member = new XamlMember(this, "EndBin", "Int32");
                    member.SetIsDependencyProperty();
                    member.Getter = get_33_FrequencySpectrumChartControl_EndBin;
                    member.Setter = set_33_FrequencySpectrumChartControl_EndBin;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.FrequencySpectrumChartControl.ShowLaser1":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.FrequencySpectrumChartControl");
                    XamlMember member = new XamlMember(this, "ShowLaser1", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_34_FrequencySpectrumChartControl_ShowLaser1;
                    member.Setter = set_34_FrequencySpectrumChartControl_ShowLaser1;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.FrequencySpectrumChartControl.ShowLaser2":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.FrequencySpectrumChartControl");
                    XamlMember member = new XamlMember(this, "ShowLaser2", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_35_FrequencySpectrumChartControl_ShowLaser2;
                    member.Setter = set_35_FrequencySpectrumChartControl_ShowLaser2;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.FrequencySpectrumChartControl.GlobalAnnotations":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.FrequencySpectrumChartControl");
                    XamlMember member = new XamlMember(this, "GlobalAnnotations", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_36_FrequencySpectrumChartControl_GlobalAnnotations;
                    member.Setter = set_36_FrequencySpectrumChartControl_GlobalAnnotations;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.FrequencySpectrumChartControl.MirrorOffset":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.FrequencySpectrumChartControl");
                    XamlMember member = new XamlMember(this, "MirrorOffset", "Double");
                    member.SetIsDependencyProperty();
                    member.Getter = get_37_FrequencySpectrumChartControl_MirrorOffset;
                    member.Setter = set_37_FrequencySpectrumChartControl_MirrorOffset;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.HealthStatusListView.HealthCodes":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.HealthStatusListView");
                    XamlMember member = new XamlMember(this, "HealthCodes", "System.Collections.ObjectModel.ObservableCollection`1<AlbeNex.LR.UI11.ViewModels.HealthCodeVM>");
                    member.SetIsDependencyProperty();
                    member.Getter = get_38_HealthStatusListView_HealthCodes;
                    member.Setter = set_38_HealthStatusListView_HealthCodes;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.ViewModels.HealthCodeVM.Description":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.ViewModels.HealthCodeVM");
                    XamlMember member = new XamlMember(this, "Description", "String");
                    member.Getter = get_39_HealthCodeVM_Description;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.ViewModels.HealthCodeVM.IsErrorSeverity":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.ViewModels.HealthCodeVM");
                    XamlMember member = new XamlMember(this, "IsErrorSeverity", "Boolean");
                    member.Getter = get_40_HealthCodeVM_IsErrorSeverity;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.ViewModels.HealthCodeVM.CodesString":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.ViewModels.HealthCodeVM");
                    XamlMember member = new XamlMember(this, "CodesString", "String");
                    member.Getter = get_41_HealthCodeVM_CodesString;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.SplitButton.Flyout":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.SplitButton");
                    XamlMember member = new XamlMember(this, "Flyout", "Microsoft.UI.Xaml.Controls.Primitives.FlyoutBase");
                    member.SetIsDependencyProperty();
                    member.Getter = get_42_SplitButton_Flyout;
                    member.Setter = set_42_SplitButton_Flyout;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.SplitButton.Command":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.SplitButton");
                    XamlMember member = new XamlMember(this, "Command", "System.Windows.Input.ICommand");
                    member.SetIsDependencyProperty();
                    member.Getter = get_43_SplitButton_Command;
                    member.Setter = set_43_SplitButton_Command;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.SplitButton.CommandParameter":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.SplitButton");
                    XamlMember member = new XamlMember(this, "CommandParameter", "Object");
                    member.SetIsDependencyProperty();
                    member.Getter = get_44_SplitButton_CommandParameter;
                    member.Setter = set_44_SplitButton_CommandParameter;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.ColorPicker.IsMoreButtonVisible":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ColorPicker");
                    XamlMember member = new XamlMember(this, "IsMoreButtonVisible", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_45_ColorPicker_IsMoreButtonVisible;
                    member.Setter = set_45_ColorPicker_IsMoreButtonVisible;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.ColorPicker.IsHexInputVisible":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ColorPicker");
                    XamlMember member = new XamlMember(this, "IsHexInputVisible", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_46_ColorPicker_IsHexInputVisible;
                    member.Setter = set_46_ColorPicker_IsHexInputVisible;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.ColorPicker.IsColorChannelTextInputVisible":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ColorPicker");
                    XamlMember member = new XamlMember(this, "IsColorChannelTextInputVisible", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_47_ColorPicker_IsColorChannelTextInputVisible;
                    member.Setter = set_47_ColorPicker_IsColorChannelTextInputVisible;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.ColorPicker.Color":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ColorPicker");
                    XamlMember member = new XamlMember(this, "Color", "Windows.UI.Color");
                    member.SetIsDependencyProperty();
                    member.Getter = get_48_ColorPicker_Color;
                    member.Setter = set_48_ColorPicker_Color;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.ColorPicker.ColorSpectrumComponents":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ColorPicker");
                    XamlMember member = new XamlMember(this, "ColorSpectrumComponents", "Microsoft.UI.Xaml.Controls.ColorSpectrumComponents");
                    member.SetIsDependencyProperty();
                    member.Getter = get_49_ColorPicker_ColorSpectrumComponents;
                    member.Setter = set_49_ColorPicker_ColorSpectrumComponents;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.ColorPicker.ColorSpectrumShape":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ColorPicker");
                    XamlMember member = new XamlMember(this, "ColorSpectrumShape", "Microsoft.UI.Xaml.Controls.ColorSpectrumShape");
                    member.SetIsDependencyProperty();
                    member.Getter = get_50_ColorPicker_ColorSpectrumShape;
                    member.Setter = set_50_ColorPicker_ColorSpectrumShape;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.ColorPicker.IsAlphaEnabled":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ColorPicker");
                    XamlMember member = new XamlMember(this, "IsAlphaEnabled", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_51_ColorPicker_IsAlphaEnabled;
                    member.Setter = set_51_ColorPicker_IsAlphaEnabled;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.ColorPicker.IsAlphaSliderVisible":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ColorPicker");
                    XamlMember member = new XamlMember(this, "IsAlphaSliderVisible", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_52_ColorPicker_IsAlphaSliderVisible;
                    member.Setter = set_52_ColorPicker_IsAlphaSliderVisible;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.ColorPicker.IsAlphaTextInputVisible":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ColorPicker");
                    XamlMember member = new XamlMember(this, "IsAlphaTextInputVisible", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_53_ColorPicker_IsAlphaTextInputVisible;
                    member.Setter = set_53_ColorPicker_IsAlphaTextInputVisible;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.ColorPicker.IsColorPreviewVisible":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ColorPicker");
                    XamlMember member = new XamlMember(this, "IsColorPreviewVisible", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_54_ColorPicker_IsColorPreviewVisible;
                    member.Setter = set_54_ColorPicker_IsColorPreviewVisible;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.ColorPicker.IsColorSliderVisible":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ColorPicker");
                    XamlMember member = new XamlMember(this, "IsColorSliderVisible", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_55_ColorPicker_IsColorSliderVisible;
                    member.Setter = set_55_ColorPicker_IsColorSliderVisible;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.ColorPicker.IsColorSpectrumVisible":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ColorPicker");
                    XamlMember member = new XamlMember(this, "IsColorSpectrumVisible", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_56_ColorPicker_IsColorSpectrumVisible;
                    member.Setter = set_56_ColorPicker_IsColorSpectrumVisible;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.ColorPicker.MaxHue":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ColorPicker");
                    XamlMember member = new XamlMember(this, "MaxHue", "Int32");
                    member.SetIsDependencyProperty();
                    member.Getter = get_57_ColorPicker_MaxHue;
                    member.Setter = set_57_ColorPicker_MaxHue;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.ColorPicker.MaxSaturation":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ColorPicker");
                    XamlMember member = new XamlMember(this, "MaxSaturation", "Int32");
                    member.SetIsDependencyProperty();
                    member.Getter = get_58_ColorPicker_MaxSaturation;
                    member.Setter = set_58_ColorPicker_MaxSaturation;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.ColorPicker.MaxValue":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ColorPicker");
                    XamlMember member = new XamlMember(this, "MaxValue", "Int32");
                    member.SetIsDependencyProperty();
                    member.Getter = get_59_ColorPicker_MaxValue;
                    member.Setter = set_59_ColorPicker_MaxValue;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.ColorPicker.MinHue":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ColorPicker");
                    XamlMember member = new XamlMember(this, "MinHue", "Int32");
                    member.SetIsDependencyProperty();
                    member.Getter = get_60_ColorPicker_MinHue;
                    member.Setter = set_60_ColorPicker_MinHue;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.ColorPicker.MinSaturation":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ColorPicker");
                    XamlMember member = new XamlMember(this, "MinSaturation", "Int32");
                    member.SetIsDependencyProperty();
                    member.Getter = get_61_ColorPicker_MinSaturation;
                    member.Setter = set_61_ColorPicker_MinSaturation;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.ColorPicker.MinValue":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ColorPicker");
                    XamlMember member = new XamlMember(this, "MinValue", "Int32");
                    member.SetIsDependencyProperty();
                    member.Getter = get_62_ColorPicker_MinValue;
                    member.Setter = set_62_ColorPicker_MinValue;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.ColorPicker.Orientation":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ColorPicker");
                    XamlMember member = new XamlMember(this, "Orientation", "Microsoft.UI.Xaml.Controls.Orientation");
                    member.SetIsDependencyProperty();
                    member.Getter = get_63_ColorPicker_Orientation;
                    member.Setter = set_63_ColorPicker_Orientation;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.ColorPicker.PreviousColor":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ColorPicker");
                    XamlMember member = new XamlMember(this, "PreviousColor", "System.Nullable`1<Windows.UI.Color>");
                    member.SetIsDependencyProperty();
                    member.Getter = get_64_ColorPicker_PreviousColor;
                    member.Setter = set_64_ColorPicker_PreviousColor;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.InlineColorPicker.Color":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.InlineColorPicker");
                    XamlMember member = new XamlMember(this, "Color", "Windows.UI.Color");
                    member.SetIsDependencyProperty();
                    member.Getter = get_65_InlineColorPicker_Color;
                    member.Setter = set_65_InlineColorPicker_Color;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.InlineColorPicker.ColorBrush":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.InlineColorPicker");
                    XamlMember member = new XamlMember(this, "ColorBrush", "Microsoft.UI.Xaml.Media.SolidColorBrush");
                    member.SetIsDependencyProperty();
                    member.Getter = get_66_InlineColorPicker_ColorBrush;
                    member.Setter = set_66_InlineColorPicker_ColorBrush;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.IntValidatingTextBox.Value":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.IntValidatingTextBox");
                    XamlMember member = new XamlMember(this, "Value", "Int32");
                    member.SetIsDependencyProperty();
                    member.Getter = get_67_IntValidatingTextBox_Value;
                    member.Setter = set_67_IntValidatingTextBox_Value;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.IntValidatingTextBox.IsReadOnly":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.IntValidatingTextBox");
                    XamlMember member = new XamlMember(this, "IsReadOnly", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_68_IntValidatingTextBox_IsReadOnly;
                    member.Setter = set_68_IntValidatingTextBox_IsReadOnly;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.IntValidatingTextBox.IsEditing":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.IntValidatingTextBox");
                    XamlMember member = new XamlMember(this, "IsEditing", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_69_IntValidatingTextBox_IsEditing;
                    member.Setter = set_69_IntValidatingTextBox_IsEditing;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.IntValidatingTextBox.Limits":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.IntValidatingTextBox");
                    XamlMember member = new XamlMember(this, "Limits", "String");
                    member.SetIsDependencyProperty();
                    member.Getter = get_70_IntValidatingTextBox_Limits;
                    member.Setter = set_70_IntValidatingTextBox_Limits;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.IntValidatingTextBox.BorderOverride":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.IntValidatingTextBox");
                    XamlMember member = new XamlMember(this, "BorderOverride", "Microsoft.UI.Xaml.Media.SolidColorBrush");
                    member.SetIsDependencyProperty();
                    member.Getter = get_71_IntValidatingTextBox_BorderOverride;
                    member.Setter = set_71_IntValidatingTextBox_BorderOverride;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.IntValidatingTextBox.ErrorMessage":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.IntValidatingTextBox");
                    XamlMember member = new XamlMember(this, "ErrorMessage", "String");
                    member.SetIsDependencyProperty();
                    member.Getter = get_72_IntValidatingTextBox_ErrorMessage;
                    member.Setter = set_72_IntValidatingTextBox_ErrorMessage;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.LastErrorLabel.LastErrorMessage":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.LastErrorLabel");
                    XamlMember member = new XamlMember(this, "LastErrorMessage", "String");
                    member.SetIsDependencyProperty();
                    member.Getter = get_73_LastErrorLabel_LastErrorMessage;
                    member.Setter = set_73_LastErrorLabel_LastErrorMessage;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.LimitsTextBox.Value":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.LimitsTextBox");
                    XamlMember member = new XamlMember(this, "Value", "String");
                    member.SetIsDependencyProperty();
                    member.Getter = get_74_LimitsTextBox_Value;
                    member.Setter = set_74_LimitsTextBox_Value;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.LimitsTextBox.UnitType":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.LimitsTextBox");
                    XamlMember member = new XamlMember(this, "UnitType", "AlbeNex.LR.Common11.Settings.Config.UnitType");
                    member.SetIsDependencyProperty();
                    member.Getter = get_75_LimitsTextBox_UnitType;
                    member.Setter = set_75_LimitsTextBox_UnitType;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.LimitsTextBox.IsReadOnly":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.LimitsTextBox");
                    XamlMember member = new XamlMember(this, "IsReadOnly", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_76_LimitsTextBox_IsReadOnly;
                    member.Setter = set_76_LimitsTextBox_IsReadOnly;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.LimitsTextBox.IsEditing":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.LimitsTextBox");
                    XamlMember member = new XamlMember(this, "IsEditing", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_77_LimitsTextBox_IsEditing;
                    member.Setter = set_77_LimitsTextBox_IsEditing;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.LimitsTextBox.Limits":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.LimitsTextBox");
                    XamlMember member = new XamlMember(this, "Limits", "String");
                    member.SetIsDependencyProperty();
                    member.Getter = get_78_LimitsTextBox_Limits;
                    member.Setter = set_78_LimitsTextBox_Limits;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.LimitsTextBox.BorderOverride":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.LimitsTextBox");
                    XamlMember member = new XamlMember(this, "BorderOverride", "Microsoft.UI.Xaml.Media.SolidColorBrush");
                    member.SetIsDependencyProperty();
                    member.Getter = get_79_LimitsTextBox_BorderOverride;
                    member.Setter = set_79_LimitsTextBox_BorderOverride;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.LimitsTextBox.ErrorMessage":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.LimitsTextBox");
                    XamlMember member = new XamlMember(this, "ErrorMessage", "String");
                    member.SetIsDependencyProperty();
                    member.Getter = get_80_LimitsTextBox_ErrorMessage;
                    member.Setter = set_80_LimitsTextBox_ErrorMessage;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.LimitsTextBox.Format":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.LimitsTextBox");
                    XamlMember member = new XamlMember(this, "Format", "String");
                    member.SetIsDependencyProperty();
                    member.Getter = get_81_LimitsTextBox_Format;
                    member.Setter = set_81_LimitsTextBox_Format;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.LrOnlineHostsListControl.OnlineLrs":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.LrOnlineHostsListControl");
                    XamlMember member = new XamlMember(this, "OnlineLrs", "System.Collections.ObjectModel.ObservableCollection`1<AlbeNex.LR.UI11.ViewModels.LrOnlineHostViewModel>");
                    member.SetIsDependencyProperty();
                    member.Getter = get_82_LrOnlineHostsListControl_OnlineLrs;
                    member.Setter = set_82_LrOnlineHostsListControl_OnlineLrs;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.ViewModels.LrOnlineHostViewModel.HostName":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.ViewModels.LrOnlineHostViewModel");
                    XamlMember member = new XamlMember(this, "HostName", "String");
                    member.Getter = get_83_LrOnlineHostViewModel_HostName;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.ViewModels.LrOnlineHostViewModel.IpAddress":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.ViewModels.LrOnlineHostViewModel");
                    XamlMember member = new XamlMember(this, "IpAddress", "String");
                    member.Getter = get_84_LrOnlineHostViewModel_IpAddress;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.ViewModels.LrOnlineHostViewModel.LrTypeStr":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.ViewModels.LrOnlineHostViewModel");
                    XamlMember member = new XamlMember(this, "LrTypeStr", "String");
                    member.Getter = get_85_LrOnlineHostViewModel_LrTypeStr;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.ViewModels.LrOnlineHostViewModel.IsAvailable":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.ViewModels.LrOnlineHostViewModel");
                    XamlMember member = new XamlMember(this, "IsAvailable", "Boolean");
                    member.Getter = get_86_LrOnlineHostViewModel_IsAvailable;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.ViewModels.LrOnlineHostViewModel.IsAvailableStr":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.ViewModels.LrOnlineHostViewModel");
                    XamlMember member = new XamlMember(this, "IsAvailableStr", "String");
                    member.Getter = get_87_LrOnlineHostViewModel_IsAvailableStr;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.ViewModels.LrOnlineHostViewModel.IsInitializing":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.ViewModels.LrOnlineHostViewModel");
                    XamlMember member = new XamlMember(this, "IsInitializing", "Boolean");
                    member.Getter = get_88_LrOnlineHostViewModel_IsInitializing;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.ViewModels.LrOnlineHostViewModel.IsWarmingUp":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.ViewModels.LrOnlineHostViewModel");
                    XamlMember member = new XamlMember(this, "IsWarmingUp", "Boolean");
                    member.Getter = get_89_LrOnlineHostViewModel_IsWarmingUp;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.ViewModels.LrOnlineHostViewModel.StatusStr":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.ViewModels.LrOnlineHostViewModel");
                    XamlMember member = new XamlMember(this, "StatusStr", "String");
                    member.Getter = get_90_LrOnlineHostViewModel_StatusStr;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.ViewModels.LrOnlineHostViewModel.StatusColor":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.ViewModels.LrOnlineHostViewModel");
                    XamlMember member = new XamlMember(this, "StatusColor", "Microsoft.UI.Xaml.Media.SolidColorBrush");
                    member.Getter = get_91_LrOnlineHostViewModel_StatusColor;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.ViewModels.LrOnlineHostViewModel.CanConnectTo":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.ViewModels.LrOnlineHostViewModel");
                    XamlMember member = new XamlMember(this, "CanConnectTo", "Boolean");
                    member.Getter = get_92_LrOnlineHostViewModel_CanConnectTo;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.LrOnlineHostsListControl.SelectedLr":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.LrOnlineHostsListControl");
                    XamlMember member = new XamlMember(this, "SelectedLr", "AlbeNex.LR.UI11.ViewModels.LrOnlineHostViewModel");
                    member.SetIsDependencyProperty();
                    member.Getter = get_93_LrOnlineHostsListControl_SelectedLr;
                    member.Setter = set_93_LrOnlineHostsListControl_SelectedLr;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.ConfigEntryTemplateSelector.StringEntryTemplate":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.ConfigEntryTemplateSelector");
                    XamlMember member = new XamlMember(this, "StringEntryTemplate", "Microsoft.UI.Xaml.DataTemplate");
                    member.Getter = get_94_ConfigEntryTemplateSelector_StringEntryTemplate;
                    member.Setter = set_94_ConfigEntryTemplateSelector_StringEntryTemplate;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.ConfigEntryTemplateSelector.DoubleEntryTemplate":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.ConfigEntryTemplateSelector");
                    XamlMember member = new XamlMember(this, "DoubleEntryTemplate", "Microsoft.UI.Xaml.DataTemplate");
                    member.Getter = get_95_ConfigEntryTemplateSelector_DoubleEntryTemplate;
                    member.Setter = set_95_ConfigEntryTemplateSelector_DoubleEntryTemplate;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.ConfigEntryTemplateSelector.BooleanEntryTemplate":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.ConfigEntryTemplateSelector");
                    XamlMember member = new XamlMember(this, "BooleanEntryTemplate", "Microsoft.UI.Xaml.DataTemplate");
                    member.Getter = get_96_ConfigEntryTemplateSelector_BooleanEntryTemplate;
                    member.Setter = set_96_ConfigEntryTemplateSelector_BooleanEntryTemplate;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.ConfigEntryTemplateSelector.EnumEntryTemplate":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.ConfigEntryTemplateSelector");
                    XamlMember member = new XamlMember(this, "EnumEntryTemplate", "Microsoft.UI.Xaml.DataTemplate");
                    member.Getter = get_97_ConfigEntryTemplateSelector_EnumEntryTemplate;
                    member.Setter = set_97_ConfigEntryTemplateSelector_EnumEntryTemplate;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.ConfigEntryTemplateSelector.LimitsEntryTemplate":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.ConfigEntryTemplateSelector");
                    XamlMember member = new XamlMember(this, "LimitsEntryTemplate", "Microsoft.UI.Xaml.DataTemplate");
                    member.Getter = get_98_ConfigEntryTemplateSelector_LimitsEntryTemplate;
                    member.Setter = set_98_ConfigEntryTemplateSelector_LimitsEntryTemplate;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.ConfigEntryTemplateSelector.IntegerEntryTemplate":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.ConfigEntryTemplateSelector");
                    XamlMember member = new XamlMember(this, "IntegerEntryTemplate", "Microsoft.UI.Xaml.DataTemplate");
                    member.Getter = get_99_ConfigEntryTemplateSelector_IntegerEntryTemplate;
                    member.Setter = set_99_ConfigEntryTemplateSelector_IntegerEntryTemplate;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.Controls.DockPanel.LastChildFill":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.Controls.DockPanel");
                    XamlMember member = new XamlMember(this, "LastChildFill", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_100_DockPanel_LastChildFill;
                    member.Setter = set_100_DockPanel_LastChildFill;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.Controls.DockPanel.Padding":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.Controls.DockPanel");
                    XamlMember member = new XamlMember(this, "Padding", "Microsoft.UI.Xaml.Thickness");
                    member.SetIsDependencyProperty();
                    member.Getter = get_101_DockPanel_Padding;
                    member.Setter = set_101_DockPanel_Padding;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.Controls.DockPanel.HorizontalSpacing":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.Controls.DockPanel");
                    XamlMember member = new XamlMember(this, "HorizontalSpacing", "Double");
                    member.SetIsDependencyProperty();
                    member.Getter = get_102_DockPanel_HorizontalSpacing;
                    member.Setter = set_102_DockPanel_HorizontalSpacing;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.Controls.DockPanel.VerticalSpacing":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.Controls.DockPanel");
                    XamlMember member = new XamlMember(this, "VerticalSpacing", "Double");
                    member.SetIsDependencyProperty();
                    member.Getter = get_103_DockPanel_VerticalSpacing;
                    member.Setter = set_103_DockPanel_VerticalSpacing;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.Controls.DockPanel.Dock":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.Controls.DockPanel");
                    XamlMember member = new XamlMember(this, "Dock", "CommunityToolkit.WinUI.Controls.Dock");
                    member.SetTargetTypeName("Microsoft.UI.Xaml.FrameworkElement");
                    member.SetIsDependencyProperty();
                    member.SetIsAttachable();
                    member.Getter = get_104_DockPanel_Dock;
                    member.Setter = set_104_DockPanel_Dock;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.TreeView.ItemsSource":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeView");
                    XamlMember member = new XamlMember(this, "ItemsSource", "Object");
                    member.SetIsDependencyProperty();
                    member.Getter = get_105_TreeView_ItemsSource;
                    member.Setter = set_105_TreeView_ItemsSource;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.TreeView.SelectedItem":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeView");
                    XamlMember member = new XamlMember(this, "SelectedItem", "Object");
                    member.SetIsDependencyProperty();
                    member.Getter = get_106_TreeView_SelectedItem;
                    member.Setter = set_106_TreeView_SelectedItem;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.TreeView.ItemTemplate":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeView");
                    XamlMember member = new XamlMember(this, "ItemTemplate", "Microsoft.UI.Xaml.DataTemplate");
                    member.SetIsDependencyProperty();
                    member.Getter = get_107_TreeView_ItemTemplate;
                    member.Setter = set_107_TreeView_ItemTemplate;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.TreeView.CanDragItems":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeView");
                    XamlMember member = new XamlMember(this, "CanDragItems", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_108_TreeView_CanDragItems;
                    member.Setter = set_108_TreeView_CanDragItems;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.TreeView.CanReorderItems":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeView");
                    XamlMember member = new XamlMember(this, "CanReorderItems", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_109_TreeView_CanReorderItems;
                    member.Setter = set_109_TreeView_CanReorderItems;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.TreeView.ItemContainerStyle":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeView");
                    XamlMember member = new XamlMember(this, "ItemContainerStyle", "Microsoft.UI.Xaml.Style");
                    member.SetIsDependencyProperty();
                    member.Getter = get_110_TreeView_ItemContainerStyle;
                    member.Setter = set_110_TreeView_ItemContainerStyle;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.TreeView.ItemContainerStyleSelector":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeView");
                    XamlMember member = new XamlMember(this, "ItemContainerStyleSelector", "Microsoft.UI.Xaml.Controls.StyleSelector");
                    member.SetIsDependencyProperty();
                    member.Getter = get_111_TreeView_ItemContainerStyleSelector;
                    member.Setter = set_111_TreeView_ItemContainerStyleSelector;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.TreeView.ItemContainerTransitions":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeView");
                    XamlMember member = new XamlMember(this, "ItemContainerTransitions", "Microsoft.UI.Xaml.Media.Animation.TransitionCollection");
                    member.SetIsDependencyProperty();
                    member.Getter = get_112_TreeView_ItemContainerTransitions;
                    member.Setter = set_112_TreeView_ItemContainerTransitions;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.TreeView.ItemTemplateSelector":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeView");
                    XamlMember member = new XamlMember(this, "ItemTemplateSelector", "Microsoft.UI.Xaml.Controls.DataTemplateSelector");
                    member.SetIsDependencyProperty();
                    member.Getter = get_113_TreeView_ItemTemplateSelector;
                    member.Setter = set_113_TreeView_ItemTemplateSelector;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.TreeView.RootNodes":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeView");
                    XamlMember member = new XamlMember(this, "RootNodes", "System.Collections.Generic.IList`1<Microsoft.UI.Xaml.Controls.TreeViewNode>");
                    member.Getter = get_114_TreeView_RootNodes;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.TreeViewNode.Children":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                    XamlMember member = new XamlMember(this, "Children", "System.Collections.Generic.IList`1<Microsoft.UI.Xaml.Controls.TreeViewNode>");
                    member.Getter = get_115_TreeViewNode_Children;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.TreeViewNode.Content":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                    XamlMember member = new XamlMember(this, "Content", "Object");
                    member.SetIsDependencyProperty();
                    member.Getter = get_116_TreeViewNode_Content;
                    member.Setter = set_116_TreeViewNode_Content;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.TreeViewNode.Depth":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                    XamlMember member = new XamlMember(this, "Depth", "Int32");
                    member.SetIsDependencyProperty();
                    member.Getter = get_117_TreeViewNode_Depth;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.TreeViewNode.HasChildren":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                    XamlMember member = new XamlMember(this, "HasChildren", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_118_TreeViewNode_HasChildren;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.TreeViewNode.HasUnrealizedChildren":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                    XamlMember member = new XamlMember(this, "HasUnrealizedChildren", "Boolean");
                    member.Getter = get_119_TreeViewNode_HasUnrealizedChildren;
                    member.Setter = set_119_TreeViewNode_HasUnrealizedChildren;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.TreeViewNode.IsExpanded":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                    XamlMember member = new XamlMember(this, "IsExpanded", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_120_TreeViewNode_IsExpanded;
                    member.Setter = set_120_TreeViewNode_IsExpanded;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.TreeViewNode.Parent":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                    XamlMember member = new XamlMember(this, "Parent", "Microsoft.UI.Xaml.Controls.TreeViewNode");
                    member.Getter = get_121_TreeViewNode_Parent;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.TreeView.SelectedItems":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeView");
                    XamlMember member = new XamlMember(this, "SelectedItems", "System.Collections.Generic.IList`1<Object>");
                    member.Getter = get_122_TreeView_SelectedItems;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.TreeView.SelectedNode":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeView");
                    XamlMember member = new XamlMember(this, "SelectedNode", "Microsoft.UI.Xaml.Controls.TreeViewNode");
                    member.Getter = get_123_TreeView_SelectedNode;
                    member.Setter = set_123_TreeView_SelectedNode;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.TreeView.SelectedNodes":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeView");
                    XamlMember member = new XamlMember(this, "SelectedNodes", "System.Collections.Generic.IList`1<Microsoft.UI.Xaml.Controls.TreeViewNode>");
                    member.Getter = get_124_TreeView_SelectedNodes;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.TreeView.SelectionMode":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeView");
                    XamlMember member = new XamlMember(this, "SelectionMode", "Microsoft.UI.Xaml.Controls.TreeViewSelectionMode");
                    member.SetIsDependencyProperty();
                    member.Getter = get_125_TreeView_SelectionMode;
                    member.Setter = set_125_TreeView_SelectionMode;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.Controls.GridSplitter.ResizeDirection":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.Controls.GridSplitter");
                    XamlMember member = new XamlMember(this, "ResizeDirection", "CommunityToolkit.WinUI.Controls.GridSplitter.GridResizeDirection");
                    member.SetIsDependencyProperty();
                    member.Getter = get_126_GridSplitter_ResizeDirection;
                    member.Setter = set_126_GridSplitter_ResizeDirection;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.Controls.GridSplitter.ResizeBehavior":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.Controls.GridSplitter");
                    XamlMember member = new XamlMember(this, "ResizeBehavior", "CommunityToolkit.WinUI.Controls.GridSplitter.GridResizeBehavior");
                    member.SetIsDependencyProperty();
                    member.Getter = get_127_GridSplitter_ResizeBehavior;
                    member.Setter = set_127_GridSplitter_ResizeBehavior;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.Controls.GridSplitter.ParentLevel":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.Controls.GridSplitter");
                    XamlMember member = new XamlMember(this, "ParentLevel", "Int32");
                    member.SetIsDependencyProperty();
                    member.Getter = get_128_GridSplitter_ParentLevel;
                    member.Setter = set_128_GridSplitter_ParentLevel;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.Controls.SizerBase.Cursor":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.Controls.SizerBase");
                    XamlMember member = new XamlMember(this, "Cursor", "Microsoft.UI.Input.InputSystemCursorShape");
                    member.SetIsDependencyProperty();
                    member.Getter = get_129_SizerBase_Cursor;
                    member.Setter = set_129_SizerBase_Cursor;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.Controls.SizerBase.DragIncrement":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.Controls.SizerBase");
                    XamlMember member = new XamlMember(this, "DragIncrement", "Double");
                    member.SetIsDependencyProperty();
                    member.Getter = get_130_SizerBase_DragIncrement;
                    member.Setter = set_130_SizerBase_DragIncrement;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.Controls.SizerBase.KeyboardIncrement":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.Controls.SizerBase");
                    XamlMember member = new XamlMember(this, "KeyboardIncrement", "Double");
                    member.SetIsDependencyProperty();
                    member.Getter = get_131_SizerBase_KeyboardIncrement;
                    member.Setter = set_131_SizerBase_KeyboardIncrement;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.Controls.SizerBase.Orientation":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.Controls.SizerBase");
                    XamlMember member = new XamlMember(this, "Orientation", "Microsoft.UI.Xaml.Controls.Orientation");
                    member.SetIsDependencyProperty();
                    member.Getter = get_132_SizerBase_Orientation;
                    member.Setter = set_132_SizerBase_Orientation;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.Controls.SizerBase.IsThumbVisible":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.Controls.SizerBase");
                    XamlMember member = new XamlMember(this, "IsThumbVisible", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_133_SizerBase_IsThumbVisible;
                    member.Setter = set_133_SizerBase_IsThumbVisible;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.TreeViewItem.ItemsSource":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewItem");
                    XamlMember member = new XamlMember(this, "ItemsSource", "Object");
                    member.SetIsDependencyProperty();
                    member.Getter = get_134_TreeViewItem_ItemsSource;
                    member.Setter = set_134_TreeViewItem_ItemsSource;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.TreeViewItem.CollapsedGlyph":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewItem");
                    XamlMember member = new XamlMember(this, "CollapsedGlyph", "String");
                    member.SetIsDependencyProperty();
                    member.Getter = get_135_TreeViewItem_CollapsedGlyph;
                    member.Setter = set_135_TreeViewItem_CollapsedGlyph;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.TreeViewItem.ExpandedGlyph":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewItem");
                    XamlMember member = new XamlMember(this, "ExpandedGlyph", "String");
                    member.SetIsDependencyProperty();
                    member.Getter = get_136_TreeViewItem_ExpandedGlyph;
                    member.Setter = set_136_TreeViewItem_ExpandedGlyph;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.TreeViewItem.GlyphBrush":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewItem");
                    XamlMember member = new XamlMember(this, "GlyphBrush", "Microsoft.UI.Xaml.Media.Brush");
                    member.SetIsDependencyProperty();
                    member.Getter = get_137_TreeViewItem_GlyphBrush;
                    member.Setter = set_137_TreeViewItem_GlyphBrush;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.TreeViewItem.GlyphOpacity":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewItem");
                    XamlMember member = new XamlMember(this, "GlyphOpacity", "Double");
                    member.SetIsDependencyProperty();
                    member.Getter = get_138_TreeViewItem_GlyphOpacity;
                    member.Setter = set_138_TreeViewItem_GlyphOpacity;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.TreeViewItem.GlyphSize":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewItem");
                    XamlMember member = new XamlMember(this, "GlyphSize", "Double");
                    member.SetIsDependencyProperty();
                    member.Getter = get_139_TreeViewItem_GlyphSize;
                    member.Setter = set_139_TreeViewItem_GlyphSize;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.TreeViewItem.HasUnrealizedChildren":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewItem");
                    XamlMember member = new XamlMember(this, "HasUnrealizedChildren", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_140_TreeViewItem_HasUnrealizedChildren;
                    member.Setter = set_140_TreeViewItem_HasUnrealizedChildren;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.TreeViewItem.IsExpanded":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewItem");
                    XamlMember member = new XamlMember(this, "IsExpanded", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_141_TreeViewItem_IsExpanded;
                    member.Setter = set_141_TreeViewItem_IsExpanded;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.TreeViewItem.TreeViewItemTemplateSettings":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewItem");
                    XamlMember member = new XamlMember(this, "TreeViewItemTemplateSettings", "Microsoft.UI.Xaml.Controls.TreeViewItemTemplateSettings");
                    member.SetIsDependencyProperty();
                    member.Getter = get_142_TreeViewItem_TreeViewItemTemplateSettings;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.LrSettingsControl.LabelColWidth":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.LrSettingsControl");
                    XamlMember member = new XamlMember(this, "LabelColWidth", "Microsoft.UI.Xaml.GridLength");
                    member.SetIsDependencyProperty();
                    member.Getter = get_143_LrSettingsControl_LabelColWidth;
                    member.Setter = set_143_LrSettingsControl_LabelColWidth;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.LrSettingsControl.ValueColWidth":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.LrSettingsControl");
                    XamlMember member = new XamlMember(this, "ValueColWidth", "Microsoft.UI.Xaml.GridLength");
                    member.SetIsDependencyProperty();
                    member.Getter = get_144_LrSettingsControl_ValueColWidth;
                    member.Setter = set_144_LrSettingsControl_ValueColWidth;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.InfoBar.Content":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
                    XamlMember member = new XamlMember(this, "Content", "Object");
                    member.SetIsDependencyProperty();
                    member.Getter = get_145_InfoBar_Content;
                    member.Setter = set_145_InfoBar_Content;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.InfoBar.IsOpen":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
                    XamlMember member = new XamlMember(this, "IsOpen", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_146_InfoBar_IsOpen;
                    member.Setter = set_146_InfoBar_IsOpen;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.InfoBar.IsClosable":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
                    XamlMember member = new XamlMember(this, "IsClosable", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_147_InfoBar_IsClosable;
                    member.Setter = set_147_InfoBar_IsClosable;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.InfoBar.Severity":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
                    XamlMember member = new XamlMember(this, "Severity", "Microsoft.UI.Xaml.Controls.InfoBarSeverity");
                    member.SetIsDependencyProperty();
                    member.Getter = get_148_InfoBar_Severity;
                    member.Setter = set_148_InfoBar_Severity;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.InfoBar.Title":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
                    XamlMember member = new XamlMember(this, "Title", "String");
                    member.SetIsDependencyProperty();
                    member.Getter = get_149_InfoBar_Title;
                    member.Setter = set_149_InfoBar_Title;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.InfoBar.Message":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
                    XamlMember member = new XamlMember(this, "Message", "String");
                    member.SetIsDependencyProperty();
                    member.Getter = get_150_InfoBar_Message;
                    member.Setter = set_150_InfoBar_Message;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.InfoBar.ActionButton":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
                    XamlMember member = new XamlMember(this, "ActionButton", "Microsoft.UI.Xaml.Controls.Primitives.ButtonBase");
                    member.SetIsDependencyProperty();
                    member.Getter = get_151_InfoBar_ActionButton;
                    member.Setter = set_151_InfoBar_ActionButton;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.InfoBar.CloseButtonCommand":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
                    XamlMember member = new XamlMember(this, "CloseButtonCommand", "System.Windows.Input.ICommand");
                    member.SetIsDependencyProperty();
                    member.Getter = get_152_InfoBar_CloseButtonCommand;
                    member.Setter = set_152_InfoBar_CloseButtonCommand;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.InfoBar.CloseButtonCommandParameter":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
                    XamlMember member = new XamlMember(this, "CloseButtonCommandParameter", "Object");
                    member.SetIsDependencyProperty();
                    member.Getter = get_153_InfoBar_CloseButtonCommandParameter;
                    member.Setter = set_153_InfoBar_CloseButtonCommandParameter;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.InfoBar.CloseButtonStyle":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
                    XamlMember member = new XamlMember(this, "CloseButtonStyle", "Microsoft.UI.Xaml.Style");
                    member.SetIsDependencyProperty();
                    member.Getter = get_154_InfoBar_CloseButtonStyle;
                    member.Setter = set_154_InfoBar_CloseButtonStyle;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.InfoBar.ContentTemplate":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
                    XamlMember member = new XamlMember(this, "ContentTemplate", "Microsoft.UI.Xaml.DataTemplate");
                    member.SetIsDependencyProperty();
                    member.Getter = get_155_InfoBar_ContentTemplate;
                    member.Setter = set_155_InfoBar_ContentTemplate;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.InfoBar.IconSource":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
                    XamlMember member = new XamlMember(this, "IconSource", "Microsoft.UI.Xaml.Controls.IconSource");
                    member.SetIsDependencyProperty();
                    member.Getter = get_156_InfoBar_IconSource;
                    member.Setter = set_156_InfoBar_IconSource;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.InfoBar.IsIconVisible":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
                    XamlMember member = new XamlMember(this, "IsIconVisible", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_157_InfoBar_IsIconVisible;
                    member.Setter = set_157_InfoBar_IsIconVisible;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.InfoBar.TemplateSettings":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
                    XamlMember member = new XamlMember(this, "TemplateSettings", "Microsoft.UI.Xaml.Controls.InfoBarTemplateSettings");
                    member.SetIsDependencyProperty();
                    member.Getter = get_158_InfoBar_TemplateSettings;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.PassFailGlyph.Value":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.PassFailGlyph");
                    XamlMember member = new XamlMember(this, "Value", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_159_PassFailGlyph_Value;
                    member.Setter = set_159_PassFailGlyph_Value;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.NumberBox.SpinButtonPlacementMode":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    XamlMember member = new XamlMember(this, "SpinButtonPlacementMode", "Microsoft.UI.Xaml.Controls.NumberBoxSpinButtonPlacementMode");
                    member.SetIsDependencyProperty();
                    member.Getter = get_160_NumberBox_SpinButtonPlacementMode;
                    member.Setter = set_160_NumberBox_SpinButtonPlacementMode;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.NumberBox.Minimum":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    XamlMember member = new XamlMember(this, "Minimum", "Double");
                    member.SetIsDependencyProperty();
                    member.Getter = get_161_NumberBox_Minimum;
                    member.Setter = set_161_NumberBox_Minimum;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.NumberBox.Maximum":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    XamlMember member = new XamlMember(this, "Maximum", "Double");
                    member.SetIsDependencyProperty();
                    member.Getter = get_162_NumberBox_Maximum;
                    member.Setter = set_162_NumberBox_Maximum;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.NumberBox.SmallChange":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    XamlMember member = new XamlMember(this, "SmallChange", "Double");
                    member.SetIsDependencyProperty();
                    member.Getter = get_163_NumberBox_SmallChange;
                    member.Setter = set_163_NumberBox_SmallChange;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.NumberBox.AcceptsExpression":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    XamlMember member = new XamlMember(this, "AcceptsExpression", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_164_NumberBox_AcceptsExpression;
                    member.Setter = set_164_NumberBox_AcceptsExpression;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.NumberBox.Description":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    XamlMember member = new XamlMember(this, "Description", "Object");
                    member.SetIsDependencyProperty();
                    member.Getter = get_165_NumberBox_Description;
                    member.Setter = set_165_NumberBox_Description;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.NumberBox.Header":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    XamlMember member = new XamlMember(this, "Header", "Object");
                    member.SetIsDependencyProperty();
                    member.Getter = get_166_NumberBox_Header;
                    member.Setter = set_166_NumberBox_Header;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.NumberBox.HeaderTemplate":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    XamlMember member = new XamlMember(this, "HeaderTemplate", "Microsoft.UI.Xaml.DataTemplate");
                    member.SetIsDependencyProperty();
                    member.Getter = get_167_NumberBox_HeaderTemplate;
                    member.Setter = set_167_NumberBox_HeaderTemplate;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.NumberBox.IsWrapEnabled":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    XamlMember member = new XamlMember(this, "IsWrapEnabled", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_168_NumberBox_IsWrapEnabled;
                    member.Setter = set_168_NumberBox_IsWrapEnabled;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.NumberBox.LargeChange":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    XamlMember member = new XamlMember(this, "LargeChange", "Double");
                    member.SetIsDependencyProperty();
                    member.Getter = get_169_NumberBox_LargeChange;
                    member.Setter = set_169_NumberBox_LargeChange;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.NumberBox.NumberFormatter":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    XamlMember member = new XamlMember(this, "NumberFormatter", "Windows.Globalization.NumberFormatting.INumberFormatter2");
                    member.SetIsDependencyProperty();
                    member.Getter = get_170_NumberBox_NumberFormatter;
                    member.Setter = set_170_NumberBox_NumberFormatter;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.NumberBox.PlaceholderText":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    XamlMember member = new XamlMember(this, "PlaceholderText", "String");
                    member.SetIsDependencyProperty();
                    member.Getter = get_171_NumberBox_PlaceholderText;
                    member.Setter = set_171_NumberBox_PlaceholderText;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.NumberBox.PreventKeyboardDisplayOnProgrammaticFocus":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    XamlMember member = new XamlMember(this, "PreventKeyboardDisplayOnProgrammaticFocus", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_172_NumberBox_PreventKeyboardDisplayOnProgrammaticFocus;
                    member.Setter = set_172_NumberBox_PreventKeyboardDisplayOnProgrammaticFocus;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.NumberBox.SelectionFlyout":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    XamlMember member = new XamlMember(this, "SelectionFlyout", "Microsoft.UI.Xaml.Controls.Primitives.FlyoutBase");
                    member.SetIsDependencyProperty();
                    member.Getter = get_173_NumberBox_SelectionFlyout;
                    member.Setter = set_173_NumberBox_SelectionFlyout;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.NumberBox.SelectionHighlightColor":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    XamlMember member = new XamlMember(this, "SelectionHighlightColor", "Microsoft.UI.Xaml.Media.SolidColorBrush");
                    member.SetIsDependencyProperty();
                    member.Getter = get_174_NumberBox_SelectionHighlightColor;
                    member.Setter = set_174_NumberBox_SelectionHighlightColor;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.NumberBox.Text":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    XamlMember member = new XamlMember(this, "Text", "String");
                    member.SetIsDependencyProperty();
                    member.Getter = get_175_NumberBox_Text;
                    member.Setter = set_175_NumberBox_Text;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.NumberBox.TextReadingOrder":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    XamlMember member = new XamlMember(this, "TextReadingOrder", "Microsoft.UI.Xaml.TextReadingOrder");
                    member.SetIsDependencyProperty();
                    member.Getter = get_176_NumberBox_TextReadingOrder;
                    member.Setter = set_176_NumberBox_TextReadingOrder;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.NumberBox.ValidationMode":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    XamlMember member = new XamlMember(this, "ValidationMode", "Microsoft.UI.Xaml.Controls.NumberBoxValidationMode");
                    member.SetIsDependencyProperty();
                    member.Getter = get_177_NumberBox_ValidationMode;
                    member.Setter = set_177_NumberBox_ValidationMode;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.NumberBox.Value":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    XamlMember member = new XamlMember(this, "Value", "Double");
                    member.SetIsDependencyProperty();
                    member.Getter = get_178_NumberBox_Value;
                    member.Setter = set_178_NumberBox_Value;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.SliderSpinnerControl.MaxValue":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.SliderSpinnerControl");
                    XamlMember member = new XamlMember(this, "MaxValue", "Int32");
                    member.SetIsDependencyProperty();
                    member.Getter = get_179_SliderSpinnerControl_MaxValue;
                    member.Setter = set_179_SliderSpinnerControl_MaxValue;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.SliderSpinnerControl.MinValue":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.SliderSpinnerControl");
                    XamlMember member = new XamlMember(this, "MinValue", "Int32");
                    member.SetIsDependencyProperty();
                    member.Getter = get_180_SliderSpinnerControl_MinValue;
                    member.Setter = set_180_SliderSpinnerControl_MinValue;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.SliderSpinnerControl.ChangeValue":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.SliderSpinnerControl");
                    XamlMember member = new XamlMember(this, "ChangeValue", "Int32");
                    member.SetIsDependencyProperty();
                    member.Getter = get_181_SliderSpinnerControl_ChangeValue;
                    member.Setter = set_181_SliderSpinnerControl_ChangeValue;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.SliderSpinnerControl.Value":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.SliderSpinnerControl");
                    XamlMember member = new XamlMember(this, "Value", "Int32");
                    member.SetIsDependencyProperty();
                    member.Getter = get_182_SliderSpinnerControl_Value;
                    member.Setter = set_182_SliderSpinnerControl_Value;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGrid.AutoGenerateColumns":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    XamlMember member = new XamlMember(this, "AutoGenerateColumns", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_183_DataGrid_AutoGenerateColumns;
                    member.Setter = set_183_DataGrid_AutoGenerateColumns;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGrid.GridLinesVisibility":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    XamlMember member = new XamlMember(this, "GridLinesVisibility", "CommunityToolkit.WinUI.UI.Controls.DataGridGridLinesVisibility");
                    member.SetIsDependencyProperty();
                    member.Getter = get_184_DataGrid_GridLinesVisibility;
                    member.Setter = set_184_DataGrid_GridLinesVisibility;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGrid.ItemsSource":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    XamlMember member = new XamlMember(this, "ItemsSource", "System.Collections.IEnumerable");
                    member.SetIsDependencyProperty();
                    member.Getter = get_185_DataGrid_ItemsSource;
                    member.Setter = set_185_DataGrid_ItemsSource;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGrid.Columns":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    XamlMember member = new XamlMember(this, "Columns", "System.Collections.ObjectModel.ObservableCollection`1<CommunityToolkit.WinUI.UI.Controls.DataGridColumn>");
                    member.Getter = get_186_DataGrid_Columns;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGridColumn.ActualWidth":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGridColumn");
                    XamlMember member = new XamlMember(this, "ActualWidth", "Double");
                    member.Getter = get_187_DataGridColumn_ActualWidth;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGridColumn.CanUserReorder":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGridColumn");
                    XamlMember member = new XamlMember(this, "CanUserReorder", "Boolean");
                    member.Getter = get_188_DataGridColumn_CanUserReorder;
                    member.Setter = set_188_DataGridColumn_CanUserReorder;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGridColumn.CanUserResize":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGridColumn");
                    XamlMember member = new XamlMember(this, "CanUserResize", "Boolean");
                    member.Getter = get_189_DataGridColumn_CanUserResize;
                    member.Setter = set_189_DataGridColumn_CanUserResize;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGridColumn.CanUserSort":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGridColumn");
                    XamlMember member = new XamlMember(this, "CanUserSort", "Boolean");
                    member.Getter = get_190_DataGridColumn_CanUserSort;
                    member.Setter = set_190_DataGridColumn_CanUserSort;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGridColumn.CellStyle":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGridColumn");
                    XamlMember member = new XamlMember(this, "CellStyle", "Microsoft.UI.Xaml.Style");
                    member.Getter = get_191_DataGridColumn_CellStyle;
                    member.Setter = set_191_DataGridColumn_CellStyle;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGridColumn.ClipboardContentBinding":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGridColumn");
                    XamlMember member = new XamlMember(this, "ClipboardContentBinding", "Microsoft.UI.Xaml.Data.Binding");
                    member.Getter = get_192_DataGridColumn_ClipboardContentBinding;
                    member.Setter = set_192_DataGridColumn_ClipboardContentBinding;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGridColumn.DisplayIndex":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGridColumn");
                    XamlMember member = new XamlMember(this, "DisplayIndex", "Int32");
                    member.Getter = get_193_DataGridColumn_DisplayIndex;
                    member.Setter = set_193_DataGridColumn_DisplayIndex;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGridColumn.DragIndicatorStyle":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGridColumn");
                    XamlMember member = new XamlMember(this, "DragIndicatorStyle", "Microsoft.UI.Xaml.Style");
                    member.Getter = get_194_DataGridColumn_DragIndicatorStyle;
                    member.Setter = set_194_DataGridColumn_DragIndicatorStyle;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGridColumn.HeaderStyle":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGridColumn");
                    XamlMember member = new XamlMember(this, "HeaderStyle", "Microsoft.UI.Xaml.Style");
                    member.Getter = get_195_DataGridColumn_HeaderStyle;
                    member.Setter = set_195_DataGridColumn_HeaderStyle;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGridColumn.Header":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGridColumn");
                    XamlMember member = new XamlMember(this, "Header", "Object");
                    member.Getter = get_196_DataGridColumn_Header;
                    member.Setter = set_196_DataGridColumn_Header;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGridColumn.IsAutoGenerated":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGridColumn");
                    XamlMember member = new XamlMember(this, "IsAutoGenerated", "Boolean");
                    member.Getter = get_197_DataGridColumn_IsAutoGenerated;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGridColumn.IsFrozen":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGridColumn");
                    XamlMember member = new XamlMember(this, "IsFrozen", "Boolean");
                    member.Getter = get_198_DataGridColumn_IsFrozen;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGridColumn.IsReadOnly":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGridColumn");
                    XamlMember member = new XamlMember(this, "IsReadOnly", "Boolean");
                    member.Getter = get_199_DataGridColumn_IsReadOnly;
                    member.Setter = set_199_DataGridColumn_IsReadOnly;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGridColumn.MaxWidth":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGridColumn");
                    XamlMember member = new XamlMember(this, "MaxWidth", "Double");
                    member.Getter = get_200_DataGridColumn_MaxWidth;
                    member.Setter = set_200_DataGridColumn_MaxWidth;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGridColumn.MinWidth":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGridColumn");
                    XamlMember member = new XamlMember(this, "MinWidth", "Double");
                    member.Getter = get_201_DataGridColumn_MinWidth;
                    member.Setter = set_201_DataGridColumn_MinWidth;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGridColumn.SortDirection":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGridColumn");
                    XamlMember member = new XamlMember(this, "SortDirection", "System.Nullable`1<CommunityToolkit.WinUI.UI.Controls.DataGridSortDirection>");
                    member.Getter = get_202_DataGridColumn_SortDirection;
                    member.Setter = set_202_DataGridColumn_SortDirection;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGridColumn.Tag":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGridColumn");
                    XamlMember member = new XamlMember(this, "Tag", "Object");
                    member.Getter = get_203_DataGridColumn_Tag;
                    member.Setter = set_203_DataGridColumn_Tag;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGridColumn.Visibility":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGridColumn");
                    XamlMember member = new XamlMember(this, "Visibility", "Microsoft.UI.Xaml.Visibility");
                    member.Getter = get_204_DataGridColumn_Visibility;
                    member.Setter = set_204_DataGridColumn_Visibility;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGridColumn.Width":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGridColumn");
                    XamlMember member = new XamlMember(this, "Width", "CommunityToolkit.WinUI.UI.Controls.DataGridLength");
                    member.Getter = get_205_DataGridColumn_Width;
                    member.Setter = set_205_DataGridColumn_Width;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGrid.AlternatingRowBackground":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    XamlMember member = new XamlMember(this, "AlternatingRowBackground", "Microsoft.UI.Xaml.Media.Brush");
                    member.SetIsDependencyProperty();
                    member.Getter = get_206_DataGrid_AlternatingRowBackground;
                    member.Setter = set_206_DataGrid_AlternatingRowBackground;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGrid.AlternatingRowForeground":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    XamlMember member = new XamlMember(this, "AlternatingRowForeground", "Microsoft.UI.Xaml.Media.Brush");
                    member.SetIsDependencyProperty();
                    member.Getter = get_207_DataGrid_AlternatingRowForeground;
                    member.Setter = set_207_DataGrid_AlternatingRowForeground;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGrid.AreRowDetailsFrozen":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    XamlMember member = new XamlMember(this, "AreRowDetailsFrozen", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_208_DataGrid_AreRowDetailsFrozen;
                    member.Setter = set_208_DataGrid_AreRowDetailsFrozen;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGrid.AreRowGroupHeadersFrozen":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    XamlMember member = new XamlMember(this, "AreRowGroupHeadersFrozen", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_209_DataGrid_AreRowGroupHeadersFrozen;
                    member.Setter = set_209_DataGrid_AreRowGroupHeadersFrozen;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGrid.CanUserReorderColumns":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    XamlMember member = new XamlMember(this, "CanUserReorderColumns", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_210_DataGrid_CanUserReorderColumns;
                    member.Setter = set_210_DataGrid_CanUserReorderColumns;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGrid.CanUserResizeColumns":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    XamlMember member = new XamlMember(this, "CanUserResizeColumns", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_211_DataGrid_CanUserResizeColumns;
                    member.Setter = set_211_DataGrid_CanUserResizeColumns;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGrid.CanUserSortColumns":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    XamlMember member = new XamlMember(this, "CanUserSortColumns", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_212_DataGrid_CanUserSortColumns;
                    member.Setter = set_212_DataGrid_CanUserSortColumns;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGrid.CellStyle":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    XamlMember member = new XamlMember(this, "CellStyle", "Microsoft.UI.Xaml.Style");
                    member.SetIsDependencyProperty();
                    member.Getter = get_213_DataGrid_CellStyle;
                    member.Setter = set_213_DataGrid_CellStyle;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGrid.ClipboardCopyMode":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    XamlMember member = new XamlMember(this, "ClipboardCopyMode", "CommunityToolkit.WinUI.UI.Controls.DataGridClipboardCopyMode");
                    member.SetIsDependencyProperty();
                    member.Getter = get_214_DataGrid_ClipboardCopyMode;
                    member.Setter = set_214_DataGrid_ClipboardCopyMode;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGrid.ColumnHeaderHeight":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    XamlMember member = new XamlMember(this, "ColumnHeaderHeight", "Double");
                    member.SetIsDependencyProperty();
                    member.Getter = get_215_DataGrid_ColumnHeaderHeight;
                    member.Setter = set_215_DataGrid_ColumnHeaderHeight;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGrid.ColumnHeaderStyle":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    XamlMember member = new XamlMember(this, "ColumnHeaderStyle", "Microsoft.UI.Xaml.Style");
                    member.SetIsDependencyProperty();
                    member.Getter = get_216_DataGrid_ColumnHeaderStyle;
                    member.Setter = set_216_DataGrid_ColumnHeaderStyle;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGrid.ColumnWidth":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    XamlMember member = new XamlMember(this, "ColumnWidth", "CommunityToolkit.WinUI.UI.Controls.DataGridLength");
                    member.SetIsDependencyProperty();
                    member.Getter = get_217_DataGrid_ColumnWidth;
                    member.Setter = set_217_DataGrid_ColumnWidth;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGrid.DataFetchSize":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    XamlMember member = new XamlMember(this, "DataFetchSize", "Double");
                    member.SetIsDependencyProperty();
                    member.Getter = get_218_DataGrid_DataFetchSize;
                    member.Setter = set_218_DataGrid_DataFetchSize;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGrid.DragIndicatorStyle":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    XamlMember member = new XamlMember(this, "DragIndicatorStyle", "Microsoft.UI.Xaml.Style");
                    member.SetIsDependencyProperty();
                    member.Getter = get_219_DataGrid_DragIndicatorStyle;
                    member.Setter = set_219_DataGrid_DragIndicatorStyle;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGrid.DropLocationIndicatorStyle":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    XamlMember member = new XamlMember(this, "DropLocationIndicatorStyle", "Microsoft.UI.Xaml.Style");
                    member.SetIsDependencyProperty();
                    member.Getter = get_220_DataGrid_DropLocationIndicatorStyle;
                    member.Setter = set_220_DataGrid_DropLocationIndicatorStyle;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGrid.FrozenColumnCount":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    XamlMember member = new XamlMember(this, "FrozenColumnCount", "Int32");
                    member.SetIsDependencyProperty();
                    member.Getter = get_221_DataGrid_FrozenColumnCount;
                    member.Setter = set_221_DataGrid_FrozenColumnCount;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGrid.HeadersVisibility":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    XamlMember member = new XamlMember(this, "HeadersVisibility", "CommunityToolkit.WinUI.UI.Controls.DataGridHeadersVisibility");
                    member.SetIsDependencyProperty();
                    member.Getter = get_222_DataGrid_HeadersVisibility;
                    member.Setter = set_222_DataGrid_HeadersVisibility;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGrid.HorizontalGridLinesBrush":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    XamlMember member = new XamlMember(this, "HorizontalGridLinesBrush", "Microsoft.UI.Xaml.Media.Brush");
                    member.SetIsDependencyProperty();
                    member.Getter = get_223_DataGrid_HorizontalGridLinesBrush;
                    member.Setter = set_223_DataGrid_HorizontalGridLinesBrush;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGrid.HorizontalScrollBarVisibility":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    XamlMember member = new XamlMember(this, "HorizontalScrollBarVisibility", "Microsoft.UI.Xaml.Controls.ScrollBarVisibility");
                    member.SetIsDependencyProperty();
                    member.Getter = get_224_DataGrid_HorizontalScrollBarVisibility;
                    member.Setter = set_224_DataGrid_HorizontalScrollBarVisibility;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGrid.IsReadOnly":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    XamlMember member = new XamlMember(this, "IsReadOnly", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_225_DataGrid_IsReadOnly;
                    member.Setter = set_225_DataGrid_IsReadOnly;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGrid.IsValid":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    XamlMember member = new XamlMember(this, "IsValid", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_226_DataGrid_IsValid;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGrid.IncrementalLoadingThreshold":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    XamlMember member = new XamlMember(this, "IncrementalLoadingThreshold", "Double");
                    member.SetIsDependencyProperty();
                    member.Getter = get_227_DataGrid_IncrementalLoadingThreshold;
                    member.Setter = set_227_DataGrid_IncrementalLoadingThreshold;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGrid.IncrementalLoadingTrigger":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    XamlMember member = new XamlMember(this, "IncrementalLoadingTrigger", "Microsoft.UI.Xaml.Controls.IncrementalLoadingTrigger");
                    member.SetIsDependencyProperty();
                    member.Getter = get_228_DataGrid_IncrementalLoadingTrigger;
                    member.Setter = set_228_DataGrid_IncrementalLoadingTrigger;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGrid.MaxColumnWidth":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    XamlMember member = new XamlMember(this, "MaxColumnWidth", "Double");
                    member.SetIsDependencyProperty();
                    member.Getter = get_229_DataGrid_MaxColumnWidth;
                    member.Setter = set_229_DataGrid_MaxColumnWidth;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGrid.MinColumnWidth":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    XamlMember member = new XamlMember(this, "MinColumnWidth", "Double");
                    member.SetIsDependencyProperty();
                    member.Getter = get_230_DataGrid_MinColumnWidth;
                    member.Setter = set_230_DataGrid_MinColumnWidth;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGrid.RowBackground":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    XamlMember member = new XamlMember(this, "RowBackground", "Microsoft.UI.Xaml.Media.Brush");
                    member.SetIsDependencyProperty();
                    member.Getter = get_231_DataGrid_RowBackground;
                    member.Setter = set_231_DataGrid_RowBackground;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGrid.RowDetailsTemplate":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    XamlMember member = new XamlMember(this, "RowDetailsTemplate", "Microsoft.UI.Xaml.DataTemplate");
                    member.SetIsDependencyProperty();
                    member.Getter = get_232_DataGrid_RowDetailsTemplate;
                    member.Setter = set_232_DataGrid_RowDetailsTemplate;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGrid.RowDetailsVisibilityMode":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    XamlMember member = new XamlMember(this, "RowDetailsVisibilityMode", "CommunityToolkit.WinUI.UI.Controls.DataGridRowDetailsVisibilityMode");
                    member.SetIsDependencyProperty();
                    member.Getter = get_233_DataGrid_RowDetailsVisibilityMode;
                    member.Setter = set_233_DataGrid_RowDetailsVisibilityMode;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGrid.RowForeground":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    XamlMember member = new XamlMember(this, "RowForeground", "Microsoft.UI.Xaml.Media.Brush");
                    member.SetIsDependencyProperty();
                    member.Getter = get_234_DataGrid_RowForeground;
                    member.Setter = set_234_DataGrid_RowForeground;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGrid.RowHeight":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    XamlMember member = new XamlMember(this, "RowHeight", "Double");
                    member.SetIsDependencyProperty();
                    member.Getter = get_235_DataGrid_RowHeight;
                    member.Setter = set_235_DataGrid_RowHeight;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGrid.RowHeaderWidth":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    XamlMember member = new XamlMember(this, "RowHeaderWidth", "Double");
                    member.SetIsDependencyProperty();
                    member.Getter = get_236_DataGrid_RowHeaderWidth;
                    member.Setter = set_236_DataGrid_RowHeaderWidth;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGrid.RowHeaderStyle":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    XamlMember member = new XamlMember(this, "RowHeaderStyle", "Microsoft.UI.Xaml.Style");
                    member.SetIsDependencyProperty();
                    member.Getter = get_237_DataGrid_RowHeaderStyle;
                    member.Setter = set_237_DataGrid_RowHeaderStyle;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGrid.RowStyle":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    XamlMember member = new XamlMember(this, "RowStyle", "Microsoft.UI.Xaml.Style");
                    member.SetIsDependencyProperty();
                    member.Getter = get_238_DataGrid_RowStyle;
                    member.Setter = set_238_DataGrid_RowStyle;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGrid.SelectionMode":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    XamlMember member = new XamlMember(this, "SelectionMode", "CommunityToolkit.WinUI.UI.Controls.DataGridSelectionMode");
                    member.SetIsDependencyProperty();
                    member.Getter = get_239_DataGrid_SelectionMode;
                    member.Setter = set_239_DataGrid_SelectionMode;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGrid.SelectedIndex":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    XamlMember member = new XamlMember(this, "SelectedIndex", "Int32");
                    member.SetIsDependencyProperty();
                    member.Getter = get_240_DataGrid_SelectedIndex;
                    member.Setter = set_240_DataGrid_SelectedIndex;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGrid.SelectedItem":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    XamlMember member = new XamlMember(this, "SelectedItem", "Object");
                    member.SetIsDependencyProperty();
                    member.Getter = get_241_DataGrid_SelectedItem;
                    member.Setter = set_241_DataGrid_SelectedItem;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGrid.VerticalGridLinesBrush":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    XamlMember member = new XamlMember(this, "VerticalGridLinesBrush", "Microsoft.UI.Xaml.Media.Brush");
                    member.SetIsDependencyProperty();
                    member.Getter = get_242_DataGrid_VerticalGridLinesBrush;
                    member.Setter = set_242_DataGrid_VerticalGridLinesBrush;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGrid.VerticalScrollBarVisibility":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    XamlMember member = new XamlMember(this, "VerticalScrollBarVisibility", "Microsoft.UI.Xaml.Controls.ScrollBarVisibility");
                    member.SetIsDependencyProperty();
                    member.Getter = get_243_DataGrid_VerticalScrollBarVisibility;
                    member.Setter = set_243_DataGrid_VerticalScrollBarVisibility;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGrid.CurrentColumn":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    XamlMember member = new XamlMember(this, "CurrentColumn", "CommunityToolkit.WinUI.UI.Controls.DataGridColumn");
                    member.Getter = get_244_DataGrid_CurrentColumn;
                    member.Setter = set_244_DataGrid_CurrentColumn;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGrid.RowGroupHeaderPropertyNameAlternative":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    XamlMember member = new XamlMember(this, "RowGroupHeaderPropertyNameAlternative", "String");
                    member.Getter = get_245_DataGrid_RowGroupHeaderPropertyNameAlternative;
                    member.Setter = set_245_DataGrid_RowGroupHeaderPropertyNameAlternative;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGrid.RowGroupHeaderStyles":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    XamlMember member = new XamlMember(this, "RowGroupHeaderStyles", "System.Collections.ObjectModel.ObservableCollection`1<Microsoft.UI.Xaml.Style>");
                    member.Getter = get_246_DataGrid_RowGroupHeaderStyles;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGrid.SelectedItems":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid");
                    XamlMember member = new XamlMember(this, "SelectedItems", "System.Collections.IList");
                    member.Getter = get_247_DataGrid_SelectedItems;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGridTemplateColumn.CellTemplate":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGridTemplateColumn");
                    XamlMember member = new XamlMember(this, "CellTemplate", "Microsoft.UI.Xaml.DataTemplate");
                    member.Getter = get_248_DataGridTemplateColumn_CellTemplate;
                    member.Setter = set_248_DataGridTemplateColumn_CellTemplate;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.UI.Controls.DataGridTemplateColumn.CellEditingTemplate":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGridTemplateColumn");
                    XamlMember member = new XamlMember(this, "CellEditingTemplate", "Microsoft.UI.Xaml.DataTemplate");
                    member.Getter = get_249_DataGridTemplateColumn_CellEditingTemplate;
                    member.Setter = set_249_DataGridTemplateColumn_CellEditingTemplate;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.StatTableControl.CopyVisibility":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.StatTableControl");
                    XamlMember member = new XamlMember(this, "CopyVisibility", "Microsoft.UI.Xaml.Visibility");
                    member.SetIsDependencyProperty();
                    member.Getter = get_250_StatTableControl_CopyVisibility;
                    member.Setter = set_250_StatTableControl_CopyVisibility;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.StatTableControl.ClearVisibility":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.StatTableControl");
                    XamlMember member = new XamlMember(this, "ClearVisibility", "Microsoft.UI.Xaml.Visibility");
                    member.SetIsDependencyProperty();
                    member.Getter = get_251_StatTableControl_ClearVisibility;
                    member.Setter = set_251_StatTableControl_ClearVisibility;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.StatusBarControl.Panes":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.StatusBarControl");
                    XamlMember member = new XamlMember(this, "Panes", "System.Collections.ObjectModel.ObservableCollection`1<AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel>");
                    member.SetIsDependencyProperty();
                    member.Getter = get_252_StatusBarControl_Panes;
                    member.Setter = set_252_StatusBarControl_Panes;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel.Glyph":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel");
                    XamlMember member = new XamlMember(this, "Glyph", "String");
                    member.Getter = get_253_IStatusBarPaneViewModel_Glyph;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel.Text":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel");
                    XamlMember member = new XamlMember(this, "Text", "String");
                    member.Getter = get_254_IStatusBarPaneViewModel_Text;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel.ToolTipContent":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel");
                    XamlMember member = new XamlMember(this, "ToolTipContent", "Object");
                    member.Getter = get_255_IStatusBarPaneViewModel_ToolTipContent;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel.Severity":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel");
                    XamlMember member = new XamlMember(this, "Severity", "Microsoft.UI.Xaml.Controls.InfoBarSeverity");
                    member.Getter = get_256_IStatusBarPaneViewModel_Severity;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel.BadgeSeverity":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel");
                    XamlMember member = new XamlMember(this, "BadgeSeverity", "System.Nullable`1<Microsoft.UI.Xaml.Controls.InfoBarSeverity>");
                    member.Getter = get_257_IStatusBarPaneViewModel_BadgeSeverity;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel.HoverFlyoutContent":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel");
                    XamlMember member = new XamlMember(this, "HoverFlyoutContent", "Microsoft.UI.Xaml.UIElement");
                    member.Getter = get_258_IStatusBarPaneViewModel_HoverFlyoutContent;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel.FlyoutContent":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel");
                    XamlMember member = new XamlMember(this, "FlyoutContent", "Microsoft.UI.Xaml.Controls.Primitives.FlyoutBase");
                    member.Getter = get_259_IStatusBarPaneViewModel_FlyoutContent;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel.ContextFlyoutContent":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel");
                    XamlMember member = new XamlMember(this, "ContextFlyoutContent", "Microsoft.UI.Xaml.Controls.Primitives.FlyoutBase");
                    member.Getter = get_260_IStatusBarPaneViewModel_ContextFlyoutContent;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.TriStateGlyph.Value":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.TriStateGlyph");
                    XamlMember member = new XamlMember(this, "Value", "Object");
                    member.SetIsDependencyProperty();
                    member.Getter = get_261_TriStateGlyph_Value;
                    member.Setter = set_261_TriStateGlyph_Value;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.UserLevelPasswordDialog.RequestedLevel":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.UserLevelPasswordDialog");
                    XamlMember member = new XamlMember(this, "RequestedLevel", "AlbeNex.LR.Common11.Settings.Config.UserLevel");
                    member.Getter = get_262_UserLevelPasswordDialog_RequestedLevel;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.UserLevelPasswordDialog.LevelName":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.UserLevelPasswordDialog");
                    XamlMember member = new XamlMember(this, "LevelName", "String");
                    member.Getter = get_263_UserLevelPasswordDialog_LevelName;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Controls.UserLevelPasswordDialog.ShowError":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.UserLevelPasswordDialog");
                    XamlMember member = new XamlMember(this, "ShowError", "Boolean");
                    member.Getter = get_264_UserLevelPasswordDialog_ShowError;
                    member.Setter = set_264_UserLevelPasswordDialog_ShowError;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Services.WindowService.PopOutWidth":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Services.WindowService");
                    XamlMember member = new XamlMember(this, "PopOutWidth", "Int32");
                    member.SetTargetTypeName("Microsoft.UI.Xaml.DependencyObject");
                    member.SetIsDependencyProperty();
                    member.SetIsAttachable();
                    member.Getter = get_265_WindowService_PopOutWidth;
                    member.Setter = set_265_WindowService_PopOutWidth;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Services.WindowService.PopOutHeight":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Services.WindowService");
                    XamlMember member = new XamlMember(this, "PopOutHeight", "Int32");
                    member.SetTargetTypeName("Microsoft.UI.Xaml.DependencyObject");
                    member.SetIsDependencyProperty();
                    member.SetIsAttachable();
                    member.Getter = get_266_WindowService_PopOutHeight;
                    member.Setter = set_266_WindowService_PopOutHeight;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.Expander.Header":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Expander");
                    XamlMember member = new XamlMember(this, "Header", "Object");
                    member.SetIsDependencyProperty();
                    member.Getter = get_267_Expander_Header;
                    member.Setter = set_267_Expander_Header;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.Expander.ExpandDirection":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Expander");
                    XamlMember member = new XamlMember(this, "ExpandDirection", "Microsoft.UI.Xaml.Controls.ExpandDirection");
                    member.SetIsDependencyProperty();
                    member.Getter = get_268_Expander_ExpandDirection;
                    member.Setter = set_268_Expander_ExpandDirection;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.Expander.HeaderTemplate":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Expander");
                    XamlMember member = new XamlMember(this, "HeaderTemplate", "Microsoft.UI.Xaml.DataTemplate");
                    member.SetIsDependencyProperty();
                    member.Getter = get_269_Expander_HeaderTemplate;
                    member.Setter = set_269_Expander_HeaderTemplate;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.Expander.HeaderTemplateSelector":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Expander");
                    XamlMember member = new XamlMember(this, "HeaderTemplateSelector", "Microsoft.UI.Xaml.Controls.DataTemplateSelector");
                    member.SetIsDependencyProperty();
                    member.Getter = get_270_Expander_HeaderTemplateSelector;
                    member.Setter = set_270_Expander_HeaderTemplateSelector;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.Expander.IsExpanded":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Expander");
                    XamlMember member = new XamlMember(this, "IsExpanded", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_271_Expander_IsExpanded;
                    member.Setter = set_271_Expander_IsExpanded;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.Expander.TemplateSettings":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Expander");
                    XamlMember member = new XamlMember(this, "TemplateSettings", "Microsoft.UI.Xaml.Controls.ExpanderTemplateSettings");
                    member.Getter = get_272_Expander_TemplateSettings;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Pages.AboutPage.ViewModel":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Pages.AboutPage");
                    XamlMember member = new XamlMember(this, "ViewModel", "AlbeNex.LR.UI11.ViewModels.AboutPageViewModel");
                    member.Getter = get_273_AboutPage_ViewModel;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior.DefaultHeaderTemplate":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior");
                    XamlMember member = new XamlMember(this, "DefaultHeaderTemplate", "Microsoft.UI.Xaml.DataTemplate");
                    member.Getter = get_274_NavigationViewHeaderBehavior_DefaultHeaderTemplate;
                    member.Setter = set_274_NavigationViewHeaderBehavior_DefaultHeaderTemplate;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior.DefaultHeader":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior");
                    XamlMember member = new XamlMember(this, "DefaultHeader", "Object");
                    member.SetIsDependencyProperty();
                    member.Getter = get_275_NavigationViewHeaderBehavior_DefaultHeader;
                    member.Setter = set_275_NavigationViewHeaderBehavior_DefaultHeader;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.Xaml.Interactivity.Behavior`1<Microsoft.UI.Xaml.Controls.NavigationView>.AssociatedObject":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.Xaml.Interactivity.Behavior`1<Microsoft.UI.Xaml.Controls.NavigationView>");
                    XamlMember member = new XamlMember(this, "AssociatedObject", "Microsoft.UI.Xaml.Controls.NavigationView");
                    member.Getter = get_276_Behavior_AssociatedObject;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior.HeaderContext":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior");
                    XamlMember member = new XamlMember(this, "HeaderContext", "Object");
                    member.SetTargetTypeName("Microsoft.UI.Xaml.Controls.Page");
                    member.SetIsDependencyProperty();
                    member.SetIsAttachable();
                    member.Getter = get_277_NavigationViewHeaderBehavior_HeaderContext;
                    member.Setter = set_277_NavigationViewHeaderBehavior_HeaderContext;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior.HeaderMode":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior");
                    XamlMember member = new XamlMember(this, "HeaderMode", "AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderMode");
                    member.SetTargetTypeName("Microsoft.UI.Xaml.Controls.Page");
                    member.SetIsDependencyProperty();
                    member.SetIsAttachable();
                    member.Getter = get_278_NavigationViewHeaderBehavior_HeaderMode;
                    member.Setter = set_278_NavigationViewHeaderBehavior_HeaderMode;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior.HeaderTemplate":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior");
                    XamlMember member = new XamlMember(this, "HeaderTemplate", "Microsoft.UI.Xaml.DataTemplate");
                    member.SetTargetTypeName("Microsoft.UI.Xaml.Controls.Page");
                    member.SetIsDependencyProperty();
                    member.SetIsAttachable();
                    member.Getter = get_279_NavigationViewHeaderBehavior_HeaderTemplate;
                    member.Setter = set_279_NavigationViewHeaderBehavior_HeaderTemplate;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Pages.BeamPositionPage.ViewModel":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Pages.BeamPositionPage");
                    XamlMember member = new XamlMember(this, "ViewModel", "AlbeNex.LR.UI11.ViewModels.BeamPositionPageViewModel");
                    member.Getter = get_280_BeamPositionPage_ViewModel;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Pages.BeamPositionPage.BeamPositionPageViewModel":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Pages.BeamPositionPage");
                    XamlMember member = new XamlMember(this, "BeamPositionPageViewModel", "AlbeNex.LR.UI11.ViewModels.BeamPositionPageViewModel");
                    member.SetIsDependencyProperty();
                    member.Getter = get_281_BeamPositionPage_BeamPositionPageViewModel;
                    member.Setter = set_281_BeamPositionPage_BeamPositionPageViewModel;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.ProgressRing.IsActive":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ProgressRing");
                    XamlMember member = new XamlMember(this, "IsActive", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_282_ProgressRing_IsActive;
                    member.Setter = set_282_ProgressRing_IsActive;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.ProgressRing.IsIndeterminate":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ProgressRing");
                    XamlMember member = new XamlMember(this, "IsIndeterminate", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_283_ProgressRing_IsIndeterminate;
                    member.Setter = set_283_ProgressRing_IsIndeterminate;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.ProgressRing.Maximum":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ProgressRing");
                    XamlMember member = new XamlMember(this, "Maximum", "Double");
                    member.SetIsDependencyProperty();
                    member.Getter = get_284_ProgressRing_Maximum;
                    member.Setter = set_284_ProgressRing_Maximum;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.ProgressRing.Minimum":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ProgressRing");
                    XamlMember member = new XamlMember(this, "Minimum", "Double");
                    member.SetIsDependencyProperty();
                    member.Getter = get_285_ProgressRing_Minimum;
                    member.Setter = set_285_ProgressRing_Minimum;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.ProgressRing.TemplateSettings":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ProgressRing");
                    XamlMember member = new XamlMember(this, "TemplateSettings", "Microsoft.UI.Xaml.Controls.ProgressRingTemplateSettings");
                    member.Getter = get_286_ProgressRing_TemplateSettings;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.ProgressRing.Value":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ProgressRing");
                    XamlMember member = new XamlMember(this, "Value", "Double");
                    member.SetIsDependencyProperty();
                    member.Getter = get_287_ProgressRing_Value;
                    member.Setter = set_287_ProgressRing_Value;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Pages.ConnectPage.ViewModel":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Pages.ConnectPage");
                    XamlMember member = new XamlMember(this, "ViewModel", "AlbeNex.LR.UI11.ViewModels.ConnectPageViewModel");
                    member.Getter = get_288_ConnectPage_ViewModel;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Pages.ControlTestPage.ViewModel":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Pages.ControlTestPage");
                    XamlMember member = new XamlMember(this, "ViewModel", "AlbeNex.LR.UI11.ViewModels.ControlTestPageViewModel");
                    member.Getter = get_289_ControlTestPage_ViewModel;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Pages.DriveFilePage.ViewModel":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Pages.DriveFilePage");
                    XamlMember member = new XamlMember(this, "ViewModel", "AlbeNex.LR.UI11.ViewModels.DriveFilePageViewModel");
                    member.Getter = get_290_DriveFilePage_ViewModel;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Pages.EnvironmentPage.ViewModel":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Pages.EnvironmentPage");
                    XamlMember member = new XamlMember(this, "ViewModel", "AlbeNex.LR.UI11.ViewModels.EnvironmentPageViewModel");
                    member.Getter = get_291_EnvironmentPage_ViewModel;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Pages.FlipTestPage.ViewModel":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Pages.FlipTestPage");
                    XamlMember member = new XamlMember(this, "ViewModel", "AlbeNex.LR.UI11.ViewModels.FlipTestPageViewModel");
                    member.Getter = get_292_FlipTestPage_ViewModel;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.Controls.RangeSelector.Minimum":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.Controls.RangeSelector");
                    XamlMember member = new XamlMember(this, "Minimum", "Double");
                    member.SetIsDependencyProperty();
                    member.Getter = get_293_RangeSelector_Minimum;
                    member.Setter = set_293_RangeSelector_Minimum;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.Controls.RangeSelector.Maximum":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.Controls.RangeSelector");
                    XamlMember member = new XamlMember(this, "Maximum", "Double");
                    member.SetIsDependencyProperty();
                    member.Getter = get_294_RangeSelector_Maximum;
                    member.Setter = set_294_RangeSelector_Maximum;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.Controls.RangeSelector.RangeStart":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.Controls.RangeSelector");
                    XamlMember member = new XamlMember(this, "RangeStart", "Double");
                    member.SetIsDependencyProperty();
                    member.Getter = get_295_RangeSelector_RangeStart;
                    member.Setter = set_295_RangeSelector_RangeStart;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.Controls.RangeSelector.RangeEnd":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.Controls.RangeSelector");
                    XamlMember member = new XamlMember(this, "RangeEnd", "Double");
                    member.SetIsDependencyProperty();
                    member.Getter = get_296_RangeSelector_RangeEnd;
                    member.Setter = set_296_RangeSelector_RangeEnd;
                    xamlMember = member;
                    break;
                }
            case "CommunityToolkit.WinUI.Controls.RangeSelector.StepFrequency":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("CommunityToolkit.WinUI.Controls.RangeSelector");
                    XamlMember member = new XamlMember(this, "StepFrequency", "Double");
                    member.SetIsDependencyProperty();
                    member.Getter = get_297_RangeSelector_StepFrequency;
                    member.Setter = set_297_RangeSelector_StepFrequency;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Pages.FrequencySpectrumPage.ViewModel":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Pages.FrequencySpectrumPage");
                    XamlMember member = new XamlMember(this, "ViewModel", "AlbeNex.LR.UI11.ViewModels.FrequencySpectrumPageViewModel");
                    member.Getter = get_298_FrequencySpectrumPage_ViewModel;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Pages.LrSettingsPage.ViewModel":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Pages.LrSettingsPage");
                    XamlMember member = new XamlMember(this, "ViewModel", "AlbeNex.LR.UI11.ViewModels.LrSettingsPageViewModel");
                    member.Getter = get_299_LrSettingsPage_ViewModel;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Pages.LrUserLevelPage.ViewModel":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Pages.LrUserLevelPage");
                    XamlMember member = new XamlMember(this, "ViewModel", "AlbeNex.LR.UI11.ViewModels.LrUserLevelPageViewModel");
                    member.Getter = get_300_LrUserLevelPage_ViewModel;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Pages.McmPage.ViewModel":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Pages.McmPage");
                    XamlMember member = new XamlMember(this, "ViewModel", "AlbeNex.LR.UI11.ViewModels.McmPageViewModel");
                    member.Getter = get_301_McmPage_ViewModel;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Pages.ModalWindow.IsTitleBarCloseButtonEnabled":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Pages.ModalWindow");
                    XamlMember member = new XamlMember(this, "IsTitleBarCloseButtonEnabled", "Boolean");
                    member.Getter = get_302_ModalWindow_IsTitleBarCloseButtonEnabled;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Pages.SelfTestPage.ViewModel":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Pages.SelfTestPage");
                    XamlMember member = new XamlMember(this, "ViewModel", "AlbeNex.LR.UI11.ViewModels.SelfTestPageViewModel");
                    member.Getter = get_303_SelfTestPage_ViewModel;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.RadioMenuFlyoutItem.GroupName":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.RadioMenuFlyoutItem");
                    XamlMember member = new XamlMember(this, "GroupName", "String");
                    member.SetIsDependencyProperty();
                    member.Getter = get_304_RadioMenuFlyoutItem_GroupName;
                    member.Setter = set_304_RadioMenuFlyoutItem_GroupName;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.RadioMenuFlyoutItem.IsChecked":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.RadioMenuFlyoutItem");
                    XamlMember member = new XamlMember(this, "IsChecked", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_305_RadioMenuFlyoutItem_IsChecked;
                    member.Setter = set_305_RadioMenuFlyoutItem_IsChecked;
                    xamlMember = member;
                    break;
                }
            case "Microsoft.UI.Xaml.Controls.RadioMenuFlyoutItem.AreCheckStatesEnabled":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.RadioMenuFlyoutItem");
                    XamlMember member = new XamlMember(this, "AreCheckStatesEnabled", "Boolean");
                    member.SetTargetTypeName("Microsoft.UI.Xaml.Controls.MenuFlyoutSubItem");
                    member.SetIsDependencyProperty();
                    member.SetIsAttachable();
                    member.Getter = get_306_RadioMenuFlyoutItem_AreCheckStatesEnabled;
                    member.Setter = set_306_RadioMenuFlyoutItem_AreCheckStatesEnabled;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Video.Controls.VideoCrosshairControl.CrosshairImage":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Video.Controls.VideoCrosshairControl");
                    XamlMember member = new XamlMember(this, "CrosshairImage", "AlbeNex.LR.UI11.Video.VideoCrosshairImage");
                    member.SetIsDependencyProperty();
                    member.Getter = (instance) => ((global::AlbeNex.LR.UI11.Video.Controls.VideoCrosshairControl)instance).CrosshairImage;
                    member.Setter = (instance, Value) => ((global::AlbeNex.LR.UI11.Video.Controls.VideoCrosshairControl)instance).CrosshairImage = (global::AlbeNex.LR.UI11.Video.VideoCrosshairImage)Value;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Video.Controls.VideoCrosshairControl.CrosshairColor":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Video.Controls.VideoCrosshairControl");
                    XamlMember member = new XamlMember(this, "CrosshairColor", "Windows.UI.Color");
                    member.SetIsDependencyProperty();
                    member.Getter = get_308_VideoCrosshairControl_CrosshairColor;
                    member.Setter = set_308_VideoCrosshairControl_CrosshairColor;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Video.Controls.VideoCrosshairControl.CrosshairThickness":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Video.Controls.VideoCrosshairControl");
                    XamlMember member = new XamlMember(this, "CrosshairThickness", "Double");
                    member.SetIsDependencyProperty();
                    member.Getter = get_309_VideoCrosshairControl_CrosshairThickness;
                    member.Setter = set_309_VideoCrosshairControl_CrosshairThickness;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Video.Controls.VideoCrosshairControl.CrosshairOpacity":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Video.Controls.VideoCrosshairControl");
                    XamlMember member = new XamlMember(this, "CrosshairOpacity", "Double");
                    member.SetIsDependencyProperty();
                    member.Getter = get_310_VideoCrosshairControl_CrosshairOpacity;
                    member.Setter = set_310_VideoCrosshairControl_CrosshairOpacity;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Video.Controls.VideoCrosshairControl.CrosshairCalibrationCoefficients":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Video.Controls.VideoCrosshairControl");
                    XamlMember member = new XamlMember(this, "CrosshairCalibrationCoefficients", "AlbeNex.LR.UI11.Video.Controls.VideoCalibrationCoefficients");
                    member.SetIsDependencyProperty();
                    member.Getter = get_311_VideoCrosshairControl_CrosshairCalibrationCoefficients;
                    member.Setter = set_311_VideoCrosshairControl_CrosshairCalibrationCoefficients;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Video.Controls.VideoCrosshairControl.ShowVirtualLaser":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Video.Controls.VideoCrosshairControl");
                    XamlMember member = new XamlMember(this, "ShowVirtualLaser", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_312_VideoCrosshairControl_ShowVirtualLaser;
                    member.Setter = set_312_VideoCrosshairControl_ShowVirtualLaser;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Video.Controls.VideoCrosshairControl.VirtualLaserColor":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Video.Controls.VideoCrosshairControl");
                    XamlMember member = new XamlMember(this, "VirtualLaserColor", "Windows.UI.Color");
                    member.SetIsDependencyProperty();
                    member.Getter = get_313_VideoCrosshairControl_VirtualLaserColor;
                    member.Setter = set_313_VideoCrosshairControl_VirtualLaserColor;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Video.Controls.VideoCrosshairControl.VirtualLaserOpacity":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Video.Controls.VideoCrosshairControl");
                    XamlMember member = new XamlMember(this, "VirtualLaserOpacity", "Double");
                    member.SetIsDependencyProperty();
                    member.Getter = get_314_VideoCrosshairControl_VirtualLaserOpacity;
                    member.Setter = set_314_VideoCrosshairControl_VirtualLaserOpacity;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Video.Controls.VideoCrosshairControl.VirtualLaserSize":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Video.Controls.VideoCrosshairControl");
                    XamlMember member = new XamlMember(this, "VirtualLaserSize", "Double");
                    member.SetIsDependencyProperty();
                    member.Getter = get_315_VideoCrosshairControl_VirtualLaserSize;
                    member.Setter = set_315_VideoCrosshairControl_VirtualLaserSize;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Video.Controls.VideoCrosshairControl.IsInvertedVideo":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Video.Controls.VideoCrosshairControl");
                    XamlMember member = new XamlMember(this, "IsInvertedVideo", "Boolean");
                    member.SetIsDependencyProperty();
                    member.Getter = get_316_VideoCrosshairControl_IsInvertedVideo;
                    member.Setter = set_316_VideoCrosshairControl_IsInvertedVideo;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Video.Controls.VideoCrosshairControl.CrosshairScale":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Video.Controls.VideoCrosshairControl");
                    XamlMember member = new XamlMember(this, "CrosshairScale", "Double");
                    member.SetIsDependencyProperty();
                    member.Getter = get_317_VideoCrosshairControl_CrosshairScale;
                    member.Setter = set_317_VideoCrosshairControl_CrosshairScale;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Video.Controls.VideoCrosshairControl.TbCrosshairScale":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Video.Controls.VideoCrosshairControl");
                    XamlMember member = new XamlMember(this, "TbCrosshairScale", "Double");
                    member.SetIsDependencyProperty();
                    member.Getter = get_318_VideoCrosshairControl_TbCrosshairScale;
                    member.Setter = set_318_VideoCrosshairControl_TbCrosshairScale;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Video.Controls.VideoCrosshairControl.CalibrationAzOffset":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Video.Controls.VideoCrosshairControl");
                    XamlMember member = new XamlMember(this, "CalibrationAzOffset", "Double");
                    member.SetIsDependencyProperty();
                    member.Getter = get_319_VideoCrosshairControl_CalibrationAzOffset;
                    member.Setter = set_319_VideoCrosshairControl_CalibrationAzOffset;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Video.Controls.VideoCrosshairControl.CurrentAzimuth":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Video.Controls.VideoCrosshairControl");
                    XamlMember member = new XamlMember(this, "CurrentAzimuth", "Double");
                    member.SetIsDependencyProperty();
                    member.Getter = get_320_VideoCrosshairControl_CurrentAzimuth;
                    member.Setter = set_320_VideoCrosshairControl_CurrentAzimuth;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Video.Controls.VideoCrosshairControl.CurrentZoom":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Video.Controls.VideoCrosshairControl");
                    XamlMember member = new XamlMember(this, "CurrentZoom", "Double");
                    member.SetIsDependencyProperty();
                    member.Getter = get_321_VideoCrosshairControl_CurrentZoom;
                    member.Setter = set_321_VideoCrosshairControl_CurrentZoom;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Video.Controls.VideoCrosshairControl.SysResolution":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Video.Controls.VideoCrosshairControl");
                    XamlMember member = new XamlMember(this, "SysResolution", "Double");
                    member.Getter = get_322_VideoCrosshairControl_SysResolution;
                    member.Setter = set_322_VideoCrosshairControl_SysResolution;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Video.Controls.VideoCrosshairControl.NormalizedCrosshairCenter":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Video.Controls.VideoCrosshairControl");
                    XamlMember member = new XamlMember(this, "NormalizedCrosshairCenter", "System.Numerics.Vector2");
                    member.Getter = get_323_VideoCrosshairControl_NormalizedCrosshairCenter;
                    member.Setter = set_323_VideoCrosshairControl_NormalizedCrosshairCenter;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Video.Controls.VideoControl.VideoStreamErrorMessage":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Video.Controls.VideoControl");
                    XamlMember member = new XamlMember(this, "VideoStreamErrorMessage", "String");
                    member.SetIsDependencyProperty();
                    member.Getter = get_324_VideoControl_VideoStreamErrorMessage;
                    member.Setter = set_324_VideoControl_VideoStreamErrorMessage;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Video.Controls.VideoControl.CaptureImageCommand":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Video.Controls.VideoControl");
                    XamlMember member = new XamlMember(this, "CaptureImageCommand", "System.Windows.Input.ICommand");
                    member.SetIsDependencyProperty();
                    member.Getter = get_325_VideoControl_CaptureImageCommand;
                    member.Setter = set_325_VideoControl_CaptureImageCommand;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Video.Controls.VideoControl.CaptureRawImageCommand":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Video.Controls.VideoControl");
                    XamlMember member = new XamlMember(this, "CaptureRawImageCommand", "System.Windows.Input.ICommand");
                    member.SetIsDependencyProperty();
                    member.Getter = get_326_VideoControl_CaptureRawImageCommand;
                    member.Setter = set_326_VideoControl_CaptureRawImageCommand;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Video.Controls.VideoControl.CrosshairOpacity":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Video.Controls.VideoControl");
                    XamlMember member = new XamlMember(this, "CrosshairOpacity", "Double");
                    member.SetIsDependencyProperty();
                    member.Getter = get_327_VideoControl_CrosshairOpacity;
                    member.Setter = set_327_VideoControl_CrosshairOpacity;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Video.Controls.VideoControl.PmaAz":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Video.Controls.VideoControl");
                    XamlMember member = new XamlMember(this, "PmaAz", "Double");
                    member.SetIsDependencyProperty();
                    member.Getter = get_328_VideoControl_PmaAz;
                    member.Setter = set_328_VideoControl_PmaAz;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Video.Controls.VideoControl.CrosshairImage":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Video.Controls.VideoControl");
                    XamlMember member = new XamlMember(this, "CrosshairImage", "AlbeNex.LR.UI11.Video.VideoCrosshairImage");
                    member.SetIsDependencyProperty();
                    member.Getter = get_329_VideoControl_CrosshairImage;
                    member.Setter = set_329_VideoControl_CrosshairImage;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Video.Controls.VideoControl.CrosshairThickness":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Video.Controls.VideoControl");
                    XamlMember member = new XamlMember(this, "CrosshairThickness", "Double");
                    member.SetIsDependencyProperty();
                    member.Getter = get_330_VideoControl_CrosshairThickness;
                    member.Setter = set_330_VideoControl_CrosshairThickness;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Video.Controls.VideoControl.Zoom":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Video.Controls.VideoControl");
                    XamlMember member = new XamlMember(this, "Zoom", "Double");
                    member.Getter = get_331_VideoControl_Zoom;
                    member.Setter = set_331_VideoControl_Zoom;
                    xamlMember = member;
                    break;
                }
            case "AlbeNex.LR.UI11.Video.Pages.VideoPage.ViewModel":
                {
                    XamlUserType owner = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Video.Pages.VideoPage");
                    XamlMember member = new XamlMember(this, "ViewModel", "AlbeNex.LR.UI11.Video.ViewModels.VideoPageViewModel");
                    member.Getter = get_332_VideoPage_ViewModel;
                    member.SetIsReadOnly();
                    xamlMember = member;
                    break;
                }
            }
            return xamlMember;
        }
    }
}

namespace AlbeNex.LR.UI11.AlbeNex_LR_UI11_XamlTypeInfo
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Runtime.CompilerServices;
    using Microsoft.UI.Xaml;
    using Microsoft.UI.Xaml.Data;
    using Microsoft.UI.Xaml.Input;
    using Microsoft.UI.Xaml.Interop;
    using Microsoft.UI.Xaml.Markup;
    using Microsoft.UI.Xaml.Media;
    using Microsoft.UI.Xaml.Media.Animation;
    using Microsoft.UI.Xaml.Media.Imaging;
    using Microsoft.UI.Xaml.Navigation;
    using Microsoft.UI.Xaml.Shapes;

    internal partial class XamlTypeInfoProvider
    {
        private System.Collections.Generic.List<Microsoft.UI.Xaml.Markup.IXamlMetadataProvider> OtherProviders
        {
            get
            {
                if (_otherProviders is null)
                {
                    System.Collections.Generic.List<Microsoft.UI.Xaml.Markup.IXamlMetadataProvider> otherProviders = new System.Collections.Generic.List<Microsoft.UI.Xaml.Markup.IXamlMetadataProvider>();
                    Microsoft.UI.Xaml.Markup.IXamlMetadataProvider provider = new Microsoft.UI.Xaml.XamlTypeInfo.XamlControlsXamlMetaDataProvider();
                    otherProviders.Add(provider);
                    provider = new global::CommunityToolkit.WinUI.Controls.RangeSelectorRns.CommunityToolkit_WinUI_Controls_RangeSelector_XamlTypeInfo.XamlMetaDataProvider();
                    otherProviders.Add(provider);
                    provider = new global::CommunityToolkit.WinUI.Controls.SizersRns.CommunityToolkit_WinUI_Controls_Sizers_XamlTypeInfo.XamlMetaDataProvider();
                    otherProviders.Add(provider);
                    provider = new global::CommunityToolkit.WinUI.UI.Controls.CommunityToolkit_WinUI_UI_Controls_DataGrid_XamlTypeInfo.XamlMetaDataProvider();
                    otherProviders.Add(provider);
                    _otherProviders = otherProviders;
                }
                return _otherProviders;
            }
        }

        private Microsoft.UI.Xaml.Markup.IXamlType CheckOtherMetadataProvidersForName(string typeName)
        {
            Microsoft.UI.Xaml.Markup.IXamlType result = null;
            Microsoft.UI.Xaml.Markup.IXamlType notInitializedResult = null;
            foreach (Microsoft.UI.Xaml.Markup.IXamlMetadataProvider mp in OtherProviders)
            {
                result = mp.GetXamlType(typeName);
                if (!(result is null))
                {
                    if (result.IsConstructible)
                    {
                        return result;
                    }
                    else
                    {
                        notInitializedResult = result;
                    }
                }
            }
            return notInitializedResult;
        }

        private Microsoft.UI.Xaml.Markup.IXamlType CheckOtherMetadataProvidersForType(Type type)
        {
            Microsoft.UI.Xaml.Markup.IXamlType result = null;
            Microsoft.UI.Xaml.Markup.IXamlType notInitializedResult = null;
            foreach (Microsoft.UI.Xaml.Markup.IXamlMetadataProvider mp in OtherProviders)
            {
                result = mp.GetXamlType(type);
                if (!(result is null))
                {
                    if (result.IsConstructible)
                    {
                        return result;
                    }
                    else
                    {
                        notInitializedResult = result;
                    }
                }
            }
            return notInitializedResult;
        }

        private object get_0_ChartControl_ChartFileName(object instance)
        {
            return((global::AlbeNex.LR.UI11.Controls.ChartControl)instance).ChartFileName;
        }
        private void set_0_ChartControl_ChartFileName(object instance, object Value)
        {
            ((global::AlbeNex.LR.UI11.Controls.ChartControl)instance).ChartFileName = (string)Value;
        }

        private object get_1_ChartControl_Plot(object instance)
        {
            return((global::AlbeNex.LR.UI11.Controls.ChartControl)instance).Plot;
        }

        private object get_2_AutofocusChartControl_Points(object instance)
        {
            return((global::AlbeNex.LR.UI11.Controls.AutofocusChartControl)instance).Points;
        }
        private void set_2_AutofocusChartControl_Points(object instance, object Value)
        {
            ((global::AlbeNex.LR.UI11.Controls.AutofocusChartControl)instance).Points = (global::System.Collections.Generic.IReadOnlyList<global::AlbeNex.LR.Geom11.ScanPoint>)Value;
        }

        private object get_3_WinUIPlot_Plot(object instance)
        {
            return((global::ScottPlot.WinUI.WinUIPlot)instance).Plot;
        }

        private object get_4_WinUIPlot_Multiplot(object instance)
        {
            return((global::ScottPlot.WinUI.WinUIPlot)instance).Multiplot;
        }
        private void set_4_WinUIPlot_Multiplot(object instance, object Value)
        {
            ((global::ScottPlot.WinUI.WinUIPlot)instance).Multiplot = (global::ScottPlot.IMultiplot)Value;
        }

        private object get_5_WinUIPlot_GRContext(object instance)
        {
            return((global::ScottPlot.WinUI.WinUIPlot)instance).GRContext;
        }

        private object get_6_WinUIPlot_Menu(object instance)
        {
            return((global::ScottPlot.WinUI.WinUIPlot)instance).Menu;
        }
        private void set_6_WinUIPlot_Menu(object instance, object Value)
        {
            ((global::ScottPlot.WinUI.WinUIPlot)instance).Menu = (global::ScottPlot.IPlotMenu)Value;
        }

        private object get_7_WinUIPlot_UserInputProcessor(object instance)
        {
            return((global::ScottPlot.WinUI.WinUIPlot)instance).UserInputProcessor;
        }

        private object get_8_WinUIPlot_AppWindow(object instance)
        {
            return((global::ScottPlot.WinUI.WinUIPlot)instance).AppWindow;
        }
        private void set_8_WinUIPlot_AppWindow(object instance, object Value)
        {
            ((global::ScottPlot.WinUI.WinUIPlot)instance).AppWindow = (global::Microsoft.UI.Xaml.Window)Value;
        }

        private object get_9_WinUIPlot_DisplayScale(object instance)
        {
            return((global::ScottPlot.WinUI.WinUIPlot)instance).DisplayScale;
        }
        private void set_9_WinUIPlot_DisplayScale(object instance, object Value)
        {
            ((global::ScottPlot.WinUI.WinUIPlot)instance).DisplayScale = (float)Value;
        }

        private object get_10_DoubleTextBlock_Value(object instance)
        {
            return((global::AlbeNex.LR.UI11.Controls.DoubleTextBlock)instance).Value;
        }
        private void set_10_DoubleTextBlock_Value(object instance, object Value)
        {
            ((global::AlbeNex.LR.UI11.Controls.DoubleTextBlock)instance).Value = (double)Value;
        }

        private object get_11_DoubleTextBlock_UnitType(object instance)
        {
            return((global::AlbeNex.LR.UI11.Controls.DoubleTextBlock)instance).UnitType;
        }
        private void set_11_DoubleTextBlock_UnitType(object instance, object Value)
        {
            ((global::AlbeNex.LR.UI11.Controls.DoubleTextBlock)instance).UnitType = (global::AlbeNex.LR.Common11.Settings.Config.UnitType)Value;
        }

        private object get_12_DoubleTextBlock_Format(object instance)
        {
            return((global::AlbeNex.LR.UI11.Controls.DoubleTextBlock)instance).Format;
        }
        private void set_12_DoubleTextBlock_Format(object instance, object Value)
        {
            ((global::AlbeNex.LR.UI11.Controls.DoubleTextBlock)instance).Format = (string)Value;
        }

        private object get_13_DoubleValidatingTextBox_Value(object instance)
        {
            return((global::AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox)instance).Value;
        }
        private void set_13_DoubleValidatingTextBox_Value(object instance, object Value)
        {
            ((global::AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox)instance).Value = (double)Value;
        }

        private object get_14_DoubleValidatingTextBox_UnitType(object instance)
        {
            return((global::AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox)instance).UnitType;
        }
        private void set_14_DoubleValidatingTextBox_UnitType(object instance, object Value)
        {
            ((global::AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox)instance).UnitType = (global::AlbeNex.LR.Common11.Settings.Config.UnitType)Value;
        }

        private object get_15_DoubleValidatingTextBox_IsReadOnly(object instance)
        {
            return((global::AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox)instance).IsReadOnly;
        }
        private void set_15_DoubleValidatingTextBox_IsReadOnly(object instance, object Value)
        {
            ((global::AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox)instance).IsReadOnly = (bool)Value;
        }

        private object get_16_DoubleValidatingTextBox_IsEditing(object instance)
        {
            return((global::AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox)instance).IsEditing;
        }
        private void set_16_DoubleValidatingTextBox_IsEditing(object instance, object Value)
        {
            ((global::AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox)instance).IsEditing = (bool)Value;
        }

        private object get_17_DoubleValidatingTextBox_Limits(object instance)
        {
            return((global::AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox)instance).Limits;
        }
        private void set_17_DoubleValidatingTextBox_Limits(object instance, object Value)
        {
            ((global::AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox)instance).Limits = (string)Value;
        }

        private object get_18_DoubleValidatingTextBox_BorderOverride(object instance)
        {
            return((global::AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox)instance).BorderOverride;
        }
        private void set_18_DoubleValidatingTextBox_BorderOverride(object instance, object Value)
        {
            ((global::AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox)instance).BorderOverride = (global::Microsoft.UI.Xaml.Media.SolidColorBrush)Value;
        }

        private object get_19_DoubleValidatingTextBox_ErrorMessage(object instance)
        {
            return((global::AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox)instance).ErrorMessage;
        }
        private void set_19_DoubleValidatingTextBox_ErrorMessage(object instance, object Value)
        {
            ((global::AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox)instance).ErrorMessage = (string)Value;
        }

        private object get_20_DoubleValidatingTextBox_Format(object instance)
        {
            return((global::AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox)instance).Format;
        }
        private void set_20_DoubleValidatingTextBox_Format(object instance, object Value)
        {
            ((global::AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox)instance).Format = (string)Value;
        }

        private object get_21_EnumComboBox_Value(object instance)
        {
            return((global::AlbeNex.LR.UI11.Controls.EnumComboBox)instance).Value;
        }
        private void set_21_EnumComboBox_Value(object instance, object Value)
        {
            ((global::AlbeNex.LR.UI11.Controls.EnumComboBox)instance).Value = Value;
        }

        private object get_22_EnumComboBox_Limits(object instance)
        {
            return((global::AlbeNex.LR.UI11.Controls.EnumComboBox)instance).Limits;
        }
        private void set_22_EnumComboBox_Limits(object instance, object Value)
        {
            ((global::AlbeNex.LR.UI11.Controls.EnumComboBox)instance).Limits = (string)Value;
        }

        private object get_23_EnumComboBox_BorderOverride(object instance)
        {
            return((global::AlbeNex.LR.UI11.Controls.EnumComboBox)instance).BorderOverride;
        }
        private void set_23_EnumComboBox_BorderOverride(object instance, object Value)
        {
            ((global::AlbeNex.LR.UI11.Controls.EnumComboBox)instance).BorderOverride = (global::Microsoft.UI.Xaml.Media.SolidColorBrush)Value;
        }

        private object get_24_EnumComboBox_ErrorMessage(object instance)
        {
            return((global::AlbeNex.LR.UI11.Controls.EnumComboBox)instance).ErrorMessage;
        }
        private void set_24_EnumComboBox_ErrorMessage(object instance, object Value)
        {
            ((global::AlbeNex.LR.UI11.Controls.EnumComboBox)instance).ErrorMessage = (string)Value;
        }

        private object get_25_EnumComboBox_Width(object instance)
        {
            return((global::AlbeNex.LR.UI11.Controls.EnumComboBox)instance).Width;
        }
        private void set_25_EnumComboBox_Width(object instance, object Value)
        {
            ((global::AlbeNex.LR.UI11.Controls.EnumComboBox)instance).Width = (int)Value;
        }

        private object get_26_EnvironmentTextBlock_Value(object instance)
        {
            return((global::AlbeNex.LR.UI11.Controls.EnvironmentTextBlock)instance).Value;
        }
        private void set_26_EnvironmentTextBlock_Value(object instance, object Value)
        {
            ((global::AlbeNex.LR.UI11.Controls.EnvironmentTextBlock)instance).Value = (double)Value;
        }

        private object get_27_EnvironmentTextBlock_UnitType(object instance)
        {
            return((global::AlbeNex.LR.UI11.Controls.EnvironmentTextBlock)instance).UnitType;
        }
        private void set_27_EnvironmentTextBlock_UnitType(object instance, object Value)
        {
            ((global::AlbeNex.LR.UI11.Controls.EnvironmentTextBlock)instance).UnitType = (global::AlbeNex.LR.Common11.Settings.Config.UnitType)Value;
        }

        private object get_28_EnvironmentTextBlock_Border(object instance)
        {
            return((global::AlbeNex.LR.UI11.Controls.EnvironmentTextBlock)instance).Border;
        }
        private void set_28_EnvironmentTextBlock_Border(object instance, object Value)
        {
            ((global::AlbeNex.LR.UI11.Controls.EnvironmentTextBlock)instance).Border = (global::Microsoft.UI.Xaml.Media.SolidColorBrush)Value;
        }

        private object get_29_FrequencySpectrumChartControl_Spectrum(object instance)
        {
            return((global::AlbeNex.LR.UI11.Controls.FrequencySpectrumChartControl)instance).Spectrum;
        }
        private void set_29_FrequencySpectrumChartControl_Spectrum(object instance, object Value)
        {
            ((global::AlbeNex.LR.UI11.Controls.FrequencySpectrumChartControl)instance).Spectrum = (global::AlbeNex.LR.UI11.ViewModels.SpectrumInfo)Value;
        }

        private object get_30_FrequencySpectrumChartControl_XAxisIsRange(object instance)
        {
            return((global::AlbeNex.LR.UI11.Controls.FrequencySpectrumChartControl)instance).XAxisIsRange;
        }
        private void set_30_FrequencySpectrumChartControl_XAxisIsRange(object instance, object Value)
        {
            ((global::AlbeNex.LR.UI11.Controls.FrequencySpectrumChartControl)instance).XAxisIsRange = (bool)Value;
        }

        private object get_31_FrequencySpectrumChartControl_AutoscaleYAxis(object instance)
        {
            return((global::AlbeNex.LR.UI11.Controls.FrequencySpectrumChartControl)instance).AutoscaleYAxis;
        }
        private void set_31_FrequencySpectrumChartControl_AutoscaleYAxis(object instance, object Value)
        {
            ((global::AlbeNex.LR.UI11.Controls.FrequencySpectrumChartControl)instance).AutoscaleYAxis = (bool)Value;
        }

        private object get_32_FrequencySpectrumChartControl_StartBin(object instance)
        {
            return((global::AlbeNex.LR.UI11.Controls.FrequencySpectrumChartControl)instance).StartBin;
        }
        private void set_32_FrequencySpectrumChartControl_StartBin(object instance, object Value)
        {
            ((global::AlbeNex.LR.UI11.Controls.FrequencySpectrumChartControl)instance).StartBin = (int)Value;
        }

        private object get_33_FrequencySpectrumChartControl_EndBin(object instance)
        {
            return((global::AlbeNex.LR.UI11.Controls.FrequencySpectrumChartControl)instance).EndBin;
        }
        private void set_33_FrequencySpectrumChartControl_EndBin(object instance, object Value)
        {
            ((global::AlbeNex.LR.UI11.Controls.FrequencySpectrumChartControl)instance).EndBin = (int)Value;
        }

        private object get_34_FrequencySpectrumChartControl_ShowLaser1(object instance)
        {
            return((global::AlbeNex.LR.UI11.Controls.FrequencySpectrumChartControl)instance).ShowLaser1;
        }
        private void set_34_FrequencySpectrumChartControl_ShowLaser1(object instance, object Value)
        {
            ((global::AlbeNex.LR.UI11.Controls.FrequencySpectrumChartControl)instance).ShowLaser1 = (bool)Value;
        }

        private object get_35_FrequencySpectrumChartControl_ShowLaser2(object instance)
        {
            return((global::AlbeNex.LR.UI11.Controls.FrequencySpectrumChartControl)instance).ShowLaser2;
        }
        private void set_35_FrequencySpectrumChartControl_ShowLaser2(object instance, object Value)
        {
            ((global::AlbeNex.LR.UI11.Controls.FrequencySpectrumChartControl)instance).ShowLaser2 = (bool)Value;
        }

        private object get_36_FrequencySpectrumChartControl_GlobalAnnotations(object instance)
        {
            return((global::AlbeNex.LR.UI11.Controls.FrequencySpectrumChartControl)instance).GlobalAnnotations;
        }
        private void set_36_FrequencySpectrumChartControl_GlobalAnnotations(object instance, object Value)
        {
            ((global::AlbeNex.LR.UI11.Controls.FrequencySpectrumChartControl)instance).GlobalAnnotations = (bool)Value;
        }

        private object get_37_FrequencySpectrumChartControl_MirrorOffset(object instance)
        {
            return((global::AlbeNex.LR.UI11.Controls.FrequencySpectrumChartControl)instance).MirrorOffset;
        }
        private void set_37_FrequencySpectrumChartControl_MirrorOffset(object instance, object Value)
        {
            ((global::AlbeNex.LR.UI11.Controls.FrequencySpectrumChartControl)instance).MirrorOffset = (double)Value;
        }

        private object get_38_HealthStatusListView_HealthCodes(object instance)
        {
            return((global::AlbeNex.LR.UI11.Controls.HealthStatusListView)instance).HealthCodes;
        }
        private void set_38_HealthStatusListView_HealthCodes(object instance, object Value)
        {
            ((global::AlbeNex.LR.UI11.Controls.HealthStatusListView)instance).HealthCodes = (global::System.Collections.ObjectModel.ObservableCollection<global::AlbeNex.LR.UI11.ViewModels.HealthCodeVM>)Value;
        }

        private object get_39_HealthCodeVM_Description(object instance)
        {
            return((global::AlbeNex.LR.UI11.ViewModels.HealthCodeVM)instance).Description;
        }

        private object get_40_HealthCodeVM_IsErrorSeverity(object instance)
        {
            return((global::AlbeNex.LR.UI11.ViewModels.HealthCodeVM)instance).IsErrorSeverity;
        }

        private object get_41_HealthCodeVM_CodesString(object instance)
        {
            return((global::AlbeNex.LR.UI11.ViewModels.HealthCodeVM)instance).CodesString;
        }

        private object get_42_SplitButton_Flyout(object instance)
        {
            return((global::Microsoft.UI.Xaml.Controls.SplitButton)instance).Flyout;
        }
        private void set_42_SplitButton_Flyout(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.SplitButton)instance).Flyout = (global::Microsoft.UI.Xaml.Controls.Primitives.FlyoutBase)Value;
        }

        private object get_43_SplitButton_Command(object instance)
        {
            return((global::Microsoft.UI.Xaml.Controls.SplitButton)instance).Command;
        }
        private void set_43_SplitButton_Command(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.SplitButton)instance).Command = (global::System.Windows.Input.ICommand)Value;
        }

        private object get_44_SplitButton_CommandParameter(object instance)
        {
            return((global::Microsoft.UI.Xaml.Controls.SplitButton)instance).CommandParameter;
        }
        private void set_44_SplitButton_CommandParameter(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.SplitButton)instance).CommandParameter = Value;
        }

        private object get_45_ColorPicker_IsMoreButtonVisible(object instance)
        {
            return((global::Microsoft.UI.Xaml.Controls.ColorPicker)instance).IsMoreButtonVisible;
        }
        private void set_45_ColorPicker_IsMoreButtonVisible(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ColorPicker)instance).IsMoreButtonVisible = (bool)Value;
        }

        private object get_46_ColorPicker_IsHexInputVisible(object instance)
        {
            return((global::Microsoft.UI.Xaml.Controls.ColorPicker)instance).IsHexInputVisible;
        }
        private void set_46_ColorPicker_IsHexInputVisible(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ColorPicker)instance).IsHexInputVisible = (bool)Value;
        }

        private object get_47_ColorPicker_IsColorChannelTextInputVisible(object instance)
        {
            return((global::Microsoft.UI.Xaml.Controls.ColorPicker)instance).IsColorChannelTextInputVisible;
        }
        private void set_47_ColorPicker_IsColorChannelTextInputVisible(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ColorPicker)instance).IsColorChannelTextInputVisible = (bool)Value;
        }

        private object get_48_ColorPicker_Color(object instance)
        {
            return((global::Microsoft.UI.Xaml.Controls.ColorPicker)instance).Color;
        }
        private void set_48_ColorPicker_Color(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ColorPicker)instance).Color = (global::Windows.UI.Color)Value;
        }

        private object get_49_ColorPicker_ColorSpectrumComponents(object instance)
        {
            return((global::Microsoft.UI.Xaml.Controls.ColorPicker)instance).ColorSpectrumComponents;
        }
        private void set_49_ColorPicker_ColorSpectrumComponents(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ColorPicker)instance).ColorSpectrumComponents = (global::Microsoft.UI.Xaml.Controls.ColorSpectrumComponents)Value;
        }

        private object get_50_ColorPicker_ColorSpectrumShape(object instance)
        {
            return((global::Microsoft.UI.Xaml.Controls.ColorPicker)instance).ColorSpectrumShape;
        }
        private void set_50_ColorPicker_ColorSpectrumShape(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ColorPicker)instance).ColorSpectrumShape = (global::Microsoft.UI.Xaml.Controls.ColorSpectrumShape)Value;
        }

        private object get_51_ColorPicker_IsAlphaEnabled(object instance)
        {
            return((global::Microsoft.UI.Xaml.Controls.ColorPicker)instance).IsAlphaEnabled;
        }
        private void set_51_ColorPicker_IsAlphaEnabled(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ColorPicker)instance).IsAlphaEnabled = (bool)Value;
        }

        private object get_52_ColorPicker_IsAlphaSliderVisible(object instance)
        {
            return((global::Microsoft.UI.Xaml.Controls.ColorPicker)instance).IsAlphaSliderVisible;
        }
        private void set_52_ColorPicker_IsAlphaSliderVisible(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ColorPicker)instance).IsAlphaSliderVisible = (bool)Value;
        }

        private object get_53_ColorPicker_IsAlphaTextInputVisible(object instance)
        {
            return((global::Microsoft.UI.Xaml.Controls.ColorPicker)instance).IsAlphaTextInputVisible;
        }
        private void set_53_ColorPicker_IsAlphaTextInputVisible(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ColorPicker)instance).IsAlphaTextInputVisible = (bool)Value;
        }

        private object get_54_ColorPicker_IsColorPreviewVisible(object instance)
        {
            return((global::Microsoft.UI.Xaml.Controls.ColorPicker)instance).IsColorPreviewVisible;
        }
        private void set_54_ColorPicker_IsColorPreviewVisible(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ColorPicker)instance).IsColorPreviewVisible = (bool)Value;
        }

        private object get_55_ColorPicker_IsColorSliderVisible(object instance)
        {
            return((global::Microsoft.UI.Xaml.Controls.ColorPicker)instance).IsColorSliderVisible;
        }
        private void set_55_ColorPicker_IsColorSliderVisible(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ColorPicker)instance).IsColorSliderVisible = (bool)Value;
        }

        private object get_56_ColorPicker_IsColorSpectrumVisible(object instance)
        {
            return((global::Microsoft.UI.Xaml.Controls.ColorPicker)instance).IsColorSpectrumVisible;
        }
        private void set_56_ColorPicker_IsColorSpectrumVisible(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ColorPicker)instance).IsColorSpectrumVisible = (bool)Value;
        }

        private object get_57_ColorPicker_MaxHue(object instance)
        {
            return((global::Microsoft.UI.Xaml.Controls.ColorPicker)instance).MaxHue;
        }
        private void set_57_ColorPicker_MaxHue(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ColorPicker)instance).MaxHue = (int)Value;
        }

        private object get_58_ColorPicker_MaxSaturation(object instance)
        {
            return((global::Microsoft.UI.Xaml.Controls.ColorPicker)instance).MaxSaturation;
        }
        private void set_58_ColorPicker_MaxSaturation(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ColorPicker)instance).MaxSaturation = (int)Value;
        }

        private object get_59_ColorPicker_MaxValue(object instance)
        {
            return((global::Microsoft.UI.Xaml.Controls.ColorPicker)instance).MaxValue;
        }
        private void set_59_ColorPicker_MaxValue(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ColorPicker)instance).MaxValue = (int)Value;
        }

        private object get_60_ColorPicker_MinHue(object instance)
        {
            return((global::Microsoft.UI.Xaml.Controls.ColorPicker)instance).MinHue;
        }
        private void set_60_ColorPicker_MinHue(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ColorPicker)instance).MinHue = (int)Value;
        }

        private object get_61_ColorPicker_MinSaturation(object instance)
        {
            return((global::Microsoft.UI.Xaml.Controls.ColorPicker)instance).MinSaturation;
        }
        private void set_61_ColorPicker_MinSaturation(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ColorPicker)instance).MinSaturation = (int)Value;
        }

        private object get_62_ColorPicker_MinValue(object instance)
        {
            return((global::Microsoft.UI.Xaml.Controls.ColorPicker)instance).MinValue;
        }
        private void set_62_ColorPicker_MinValue(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ColorPicker)instance).MinValue = (int)Value;
        }

        private object get_63_ColorPicker_Orientation(object instance)
        {
            return((global::Microsoft.UI.Xaml.Controls.ColorPicker)instance).Orientation;
        }
        private void set_63_ColorPicker_Orientation(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ColorPicker)instance).Orientation = (global::Microsoft.UI.Xaml.Controls.Orientation)Value;
        }

        private object get_64_ColorPicker_PreviousColor(object instance)
        {
            return((global::Microsoft.UI.Xaml.Controls.ColorPicker)instance).PreviousColor;
        }
        private void set_64_ColorPicker_PreviousColor(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ColorPicker)instance).PreviousColor = (global::System.Nullable<Windows.UI.Color>)Value;
        }

        private object get_65_InlineColorPicker_Color(object instance)
        {
            return((global::AlbeNex.LR.UI11.Controls.InlineColorPicker)instance).Color;
        }
        private void set_65_InlineColorPicker_Color(object instance, object Value)
        {
            ((global::AlbeNex.LR.UI11.Controls.InlineColorPicker)instance).Color = (global::Windows.UI.Color)Value;
        }

        private object get_66_InlineColorPicker_ColorBrush(object instance)
        {
            return((global::AlbeNex.LR.UI11.Controls.InlineColorPicker)instance).ColorBrush;
        }
        private void set_66_InlineColorPicker_ColorBrush(object instance, object Value)
        {
            ((global::AlbeNex.LR.UI11.Controls.InlineColorPicker)instance).ColorBrush = (global::Microsoft.UI.Xaml.Media.SolidColorBrush)Value;
        }

        private object get_67_IntValidatingTextBox_Value(object instance)
        {
            return((global::AlbeNex.LR.UI11.Controls.IntValidatingTextBox)instance).Value;
        }
        private void set_67_IntValidatingTextBox_Value(object instance, object Value)
        {
            ((global::AlbeNex.LR.UI11.Controls.IntValidatingTextBox)instance).Value = (int)Value;
        }

        private object get_68_IntValidatingTextBox_IsReadOnly(object instance)
        {
            return((global::AlbeNex.LR.UI11.Controls.IntValidatingTextBox)instance).IsReadOnly;
        }
        private void set_68_IntValidatingTextBox_IsReadOnly(object instance, object Value)
        {
            ((global::AlbeNex.LR.UI11.Controls.IntValidatingTextBox)instance).IsReadOnly = (bool)Value;
        }

        private object get_69_IntValidatingTextBox_IsEditing(object instance)
        {
            return((global::AlbeNex.LR.UI11.Controls.IntValidatingTextBox)instance).IsEditing;
        }
        private void set_69_IntValidatingTextBox_IsEditing(object instance, object Value)
        {
            ((global::AlbeNex.LR.UI11.Controls.IntValidatingTextBox)instance).IsEditing = (bool)Value;
        }

        private object get_70_IntValidatingTextBox_Limits(object instance)
        {
            return((global::AlbeNex.LR.UI11.Controls.IntValidatingTextBox)instance).Limits;
        }
        private void set_70_IntValidatingTextBox_Limits(object instance, object Value)
        {
            ((global::AlbeNex.LR.UI11.Controls.IntValidatingTextBox)instance).Limits = (string)Value;
        }

        private object get_71_IntValidatingTextBox_BorderOverride(object instance)
        {
            return((global::AlbeNex.LR.UI11.Controls.IntValidatingTextBox)instance).BorderOverride;
        }
        private void set_71_IntValidatingTextBox_BorderOverride(object instance, object Value)
        {
            ((global::AlbeNex.LR.UI11.Controls.IntValidatingTextBox)instance).BorderOverride = (global::Microsoft.UI.Xaml.Media.SolidColorBrush)Value;
        }

        private object get_72_IntValidatingTextBox_ErrorMessage(object instance)
        {
            return((global::AlbeNex.LR.UI11.Controls.IntValidatingTextBox)instance).ErrorMessage;
        }
        private void set_72_IntValidatingTextBox_ErrorMessage(object instance, object Value)
        {
            ((global::AlbeNex.LR.UI11.Controls.IntValidatingTextBox)instance).ErrorMessage = (string)Value;
        }

        private object get_73_LastErrorLabel_LastErrorMessage(object instance)
        {
            return((global::AlbeNex.LR.UI11.Controls.LastErrorLabel)instance).LastErrorMessage;
        }
        private void set_73_LastErrorLabel_LastErrorMessage(object instance, object Value)
        {
            ((global::AlbeNex.LR.UI11.Controls.LastErrorLabel)instance).LastErrorMessage = (string)Value;
        }

        private object get_74_LimitsTextBox_Value(object instance)
        {
            return((global::AlbeNex.LR.UI11.Controls.LimitsTextBox)instance).Value;
        }
        private void set_74_LimitsTextBox_Value(object instance, object Value)
        {
            ((global::AlbeNex.LR.UI11.Controls.LimitsTextBox)instance).Value = (string)Value;
        }

        private object get_75_LimitsTextBox_UnitType(object instance)
        {
            return((global::AlbeNex.LR.UI11.Controls.LimitsTextBox)instance).UnitType;
        }
        private void set_75_LimitsTextBox_UnitType(object instance, object Value)
        {
            ((global::AlbeNex.LR.UI11.Controls.LimitsTextBox)instance).UnitType = (global::AlbeNex.LR.Common11.Settings.Config.UnitType)Value;
        }

        private object get_76_LimitsTextBox_IsReadOnly(object instance)
        {
            return((global::AlbeNex.LR.UI11.Controls.LimitsTextBox)instance).IsReadOnly;
        }
    }
}

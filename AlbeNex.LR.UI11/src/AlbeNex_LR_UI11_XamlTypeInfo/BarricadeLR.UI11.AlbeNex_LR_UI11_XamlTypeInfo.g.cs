#pragma warning disable 1591

namespace AlbeNex.LR.UI11.AlbeNex_LR_UI11_XamlTypeInfo
{
    internal partial class XamlTypeInfoProvider
    {
        private global::Microsoft.UI.Xaml.Markup.IXamlType CreateXamlType(int typeIndex)
        {
            global::Microsoft.UI.Xaml.Markup.IXamlType xamlType = null;
            global::System.String typeName = _typeNameTable[typeIndex];
            global::System.Type userType = _typeTable[typeIndex];

            switch (typeIndex)
            {
            case 0:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userTypeInfo.Activator = Activate_0_ChartControl;
                    userTypeInfo.StaticInitializer = StaticInitializer_0_ChartControl;
                    userTypeInfo.AddMemberName("ChartFileName");
                    userTypeInfo.AddMemberName("Plot");
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 1:
                {
                    XamlSystemBaseType baseTypeInfo =
                        new XamlSystemBaseType(typeName, userType);
                    xamlType = baseTypeInfo;
                }
                break;

            case 2:
                {
                    XamlSystemBaseType baseTypeInfo =
                        new XamlSystemBaseType(typeName, userType);
                    xamlType = baseTypeInfo;
                }
                break;

            case 3:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    userTypeInfo.StaticInitializer = StaticInitializer_3_Plot;
                    userTypeInfo.SetIsReturnTypeStub();
                    xamlType = userTypeInfo;
                }
                break;

            case 4:
                {
                    XamlSystemBaseType baseTypeInfo =
                        new XamlSystemBaseType(typeName, userType);
                    xamlType = baseTypeInfo;
                }
                break;

            case 5:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userTypeInfo.Activator = Activate_5_AutofocusChartControl;
                    userTypeInfo.StaticInitializer = StaticInitializer_5_AutofocusChartControl;
                    userTypeInfo.AddMemberName("Points");
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 6:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, null);
                    userTypeInfo.StaticInitializer = StaticInitializer_6_IReadOnlyList;
                    userTypeInfo.SetIsReturnTypeStub();
                    xamlType = userTypeInfo;
                }
                break;

            case 7:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userTypeInfo.Activator = Activate_7_WinUIPlot;
                    userTypeInfo.StaticInitializer = StaticInitializer_7_WinUIPlot;
                    userTypeInfo.AddMemberName("Plot");
                    userTypeInfo.AddMemberName("Multiplot");
                    userTypeInfo.AddMemberName("GRContext");
                    userTypeInfo.AddMemberName("Menu");
                    userTypeInfo.AddMemberName("UserInputProcessor");
                    userTypeInfo.AddMemberName("AppWindow");
                    userTypeInfo.AddMemberName("DisplayScale");
                    xamlType = userTypeInfo;
                }
                break;

            case 8:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, null);
                    userTypeInfo.StaticInitializer = StaticInitializer_8_IMultiplot;
                    userTypeInfo.SetIsReturnTypeStub();
                    xamlType = userTypeInfo;
                }
                break;

            case 9:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("SkiaSharp.GRRecordingContext"));
                    userTypeInfo.StaticInitializer = StaticInitializer_9_GRContext;
                    userTypeInfo.SetIsReturnTypeStub();
                    xamlType = userTypeInfo;
                }
                break;

            case 10:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("SkiaSharp.SKObject"));
                    userTypeInfo.StaticInitializer = StaticInitializer_10_GRRecordingContext;
                    xamlType = userTypeInfo;
                }
                break;

            case 11:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("SkiaSharp.SKNativeObject"));
                    userTypeInfo.StaticInitializer = StaticInitializer_11_SKObject;
                    xamlType = userTypeInfo;
                }
                break;

            case 12:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    userTypeInfo.StaticInitializer = StaticInitializer_12_SKNativeObject;
                    xamlType = userTypeInfo;
                }
                break;

            case 13:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, null);
                    userTypeInfo.StaticInitializer = StaticInitializer_13_IPlotMenu;
                    userTypeInfo.SetIsReturnTypeStub();
                    xamlType = userTypeInfo;
                }
                break;

            case 14:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    userTypeInfo.StaticInitializer = StaticInitializer_14_UserInputProcessor;
                    userTypeInfo.SetIsReturnTypeStub();
                    xamlType = userTypeInfo;
                }
                break;

            case 15:
                {
                    XamlSystemBaseType baseTypeInfo =
                        new XamlSystemBaseType(typeName, userType);
                    xamlType = baseTypeInfo;
                }
                break;

            case 16:
                {
                    XamlSystemBaseType baseTypeInfo =
                        new XamlSystemBaseType(typeName, userType);
                    xamlType = baseTypeInfo;
                }
                break;

            case 17:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userTypeInfo.Activator = Activate_17_DoubleTextBlock;
                    userTypeInfo.StaticInitializer = StaticInitializer_17_DoubleTextBlock;
                    userTypeInfo.AddMemberName("Value");
                    userTypeInfo.AddMemberName("UnitType");
                    userTypeInfo.AddMemberName("Format");
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 18:
                {
                    XamlSystemBaseType baseTypeInfo =
                        new XamlSystemBaseType(typeName, userType);
                    xamlType = baseTypeInfo;
                }
                break;

            case 19:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                    userTypeInfo.StaticInitializer = StaticInitializer_19_UnitType;
                    userTypeInfo.AddEnumValue("None", global::AlbeNex.LR.Common11.Settings.Config.UnitType.None);
                    userTypeInfo.AddEnumValue("Angular", global::AlbeNex.LR.Common11.Settings.Config.UnitType.Angular);
                    userTypeInfo.AddEnumValue("Linear", global::AlbeNex.LR.Common11.Settings.Config.UnitType.Linear);
                    userTypeInfo.AddEnumValue("Temperature", global::AlbeNex.LR.Common11.Settings.Config.UnitType.Temperature);
                    userTypeInfo.AddEnumValue("Pressure", global::AlbeNex.LR.Common11.Settings.Config.UnitType.Pressure);
                    userTypeInfo.AddEnumValue("Frequency", global::AlbeNex.LR.Common11.Settings.Config.UnitType.Frequency);
                    userTypeInfo.AddEnumValue("Humidity", global::AlbeNex.LR.Common11.Settings.Config.UnitType.Humidity);
                    userTypeInfo.AddEnumValue("Decibel", global::AlbeNex.LR.Common11.Settings.Config.UnitType.Decibel);
                    userTypeInfo.AddEnumValue("Voltage", global::AlbeNex.LR.Common11.Settings.Config.UnitType.Voltage);
                    userTypeInfo.AddEnumValue("LinearAcceleration", global::AlbeNex.LR.Common11.Settings.Config.UnitType.LinearAcceleration);
                    userTypeInfo.AddEnumValue("AngularVelocity", global::AlbeNex.LR.Common11.Settings.Config.UnitType.AngularVelocity);
                    xamlType = userTypeInfo;
                }
                break;

            case 20:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.ValueType"));
                    userTypeInfo.StaticInitializer = StaticInitializer_20_Enum;
                    xamlType = userTypeInfo;
                }
                break;

            case 21:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    userTypeInfo.StaticInitializer = StaticInitializer_21_ValueType;
                    xamlType = userTypeInfo;
                }
                break;

            case 22:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userTypeInfo.Activator = Activate_22_DoubleValidatingTextBox;
                    userTypeInfo.StaticInitializer = StaticInitializer_22_DoubleValidatingTextBox;
                    userTypeInfo.AddMemberName("Value");
                    userTypeInfo.AddMemberName("UnitType");
                    userTypeInfo.AddMemberName("IsReadOnly");
                    userTypeInfo.AddMemberName("IsEditing");
                    userTypeInfo.AddMemberName("Limits");
                    userTypeInfo.AddMemberName("BorderOverride");
                    userTypeInfo.AddMemberName("ErrorMessage");
                    userTypeInfo.AddMemberName("Format");
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 23:
                {
                    XamlSystemBaseType baseTypeInfo =
                        new XamlSystemBaseType(typeName, userType);
                    xamlType = baseTypeInfo;
                }
                break;

            case 24:
                {
                    XamlSystemBaseType baseTypeInfo =
                        new XamlSystemBaseType(typeName, userType);
                    xamlType = baseTypeInfo;
                }
                break;

            case 25:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userTypeInfo.Activator = Activate_25_EnumComboBox;
                    userTypeInfo.StaticInitializer = StaticInitializer_25_EnumComboBox;
                    userTypeInfo.AddMemberName("Value");
                    userTypeInfo.AddMemberName("Limits");
                    userTypeInfo.AddMemberName("BorderOverride");
                    userTypeInfo.AddMemberName("ErrorMessage");
                    userTypeInfo.AddMemberName("Width");
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 26:
                {
                    XamlSystemBaseType baseTypeInfo =
                        new XamlSystemBaseType(typeName, userType);
                    xamlType = baseTypeInfo;
                }
                break;

            case 27:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userTypeInfo.Activator = Activate_27_EnvironmentTextBlock;
                    userTypeInfo.StaticInitializer = StaticInitializer_27_EnvironmentTextBlock;
                    userTypeInfo.AddMemberName("Value");
                    userTypeInfo.AddMemberName("UnitType");
                    userTypeInfo.AddMemberName("Border");
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 28:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userTypeInfo.Activator = Activate_28_FrequencySpectrumChartControl;
                    userTypeInfo.StaticInitializer = StaticInitializer_28_FrequencySpectrumChartControl;
                    userTypeInfo.AddMemberName("Spectrum");
                    userTypeInfo.AddMemberName("XAxisIsRange");
                    userTypeInfo.AddMemberName("AutoscaleYAxis");
                    userTypeInfo.AddMemberName("StartBin");
                    userTypeInfo.AddMemberName("EndBin");
                    userTypeInfo.AddMemberName("ShowLaser1");
                    userTypeInfo.AddMemberName("ShowLaser2");
                    userTypeInfo.AddMemberName("GlobalAnnotations");
                    userTypeInfo.AddMemberName("MirrorOffset");
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 29:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    userTypeInfo.StaticInitializer = StaticInitializer_29_SpectrumInfo;
                    userTypeInfo.SetIsReturnTypeStub();
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 30:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    userTypeInfo.Activator = Activate_30_BooleanToErrorGylphConverter;
                    userTypeInfo.StaticInitializer = StaticInitializer_30_BooleanToErrorGylphConverter;
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 31:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userTypeInfo.Activator = Activate_31_HealthStatusListView;
                    userTypeInfo.StaticInitializer = StaticInitializer_31_HealthStatusListView;
                    userTypeInfo.AddMemberName("HealthCodes");
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 32:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Collections.ObjectModel.Collection`1<AlbeNex.LR.UI11.ViewModels.HealthCodeVM>"));
                    userTypeInfo.StaticInitializer = StaticInitializer_32_ObservableCollection;
                    userTypeInfo.CollectionAdd = VectorAdd_32_ObservableCollection;
                    userTypeInfo.SetIsReturnTypeStub();
                    xamlType = userTypeInfo;
                }
                break;

            case 33:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    userTypeInfo.Activator = Activate_33_Collection;
                    userTypeInfo.StaticInitializer = StaticInitializer_33_Collection;
                    userTypeInfo.CollectionAdd = VectorAdd_33_Collection;
                    xamlType = userTypeInfo;
                }
                break;

            case 34:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("CommunityToolkit.Mvvm.ComponentModel.ObservableObject"));
                    userTypeInfo.StaticInitializer = StaticInitializer_34_HealthCodeVM;
                    userTypeInfo.AddMemberName("Description");
                    userTypeInfo.AddMemberName("IsErrorSeverity");
                    userTypeInfo.AddMemberName("CodesString");
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 35:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    userTypeInfo.StaticInitializer = StaticInitializer_35_ObservableObject;
                    xamlType = userTypeInfo;
                }
                break;

            case 36:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentControl"));
                    userTypeInfo.Activator = Activate_36_SplitButton;
                    userTypeInfo.StaticInitializer = StaticInitializer_36_SplitButton;
                    userTypeInfo.AddMemberName("Flyout");
                    userTypeInfo.AddMemberName("Command");
                    userTypeInfo.AddMemberName("CommandParameter");
                    xamlType = userTypeInfo;
                }
                break;

            case 37:
                {
                    XamlSystemBaseType baseTypeInfo =
                        new XamlSystemBaseType(typeName, userType);
                    xamlType = baseTypeInfo;
                }
                break;

            case 38:
                {
                    XamlSystemBaseType baseTypeInfo =
                        new XamlSystemBaseType(typeName, userType);
                    xamlType = baseTypeInfo;
                }
                break;

            case 39:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, null);
                    userTypeInfo.StaticInitializer = StaticInitializer_39_ICommand;
                    userTypeInfo.SetIsReturnTypeStub();
                    xamlType = userTypeInfo;
                }
                break;

            case 40:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Control"));
                    userTypeInfo.Activator = Activate_40_ColorPicker;
                    userTypeInfo.StaticInitializer = StaticInitializer_40_ColorPicker;
                    userTypeInfo.AddMemberName("IsMoreButtonVisible");
                    userTypeInfo.AddMemberName("IsHexInputVisible");
                    userTypeInfo.AddMemberName("IsColorChannelTextInputVisible");
                    userTypeInfo.AddMemberName("Color");
                    userTypeInfo.AddMemberName("ColorSpectrumComponents");
                    userTypeInfo.AddMemberName("ColorSpectrumShape");
                    userTypeInfo.AddMemberName("IsAlphaEnabled");
                    userTypeInfo.AddMemberName("IsAlphaSliderVisible");
                    userTypeInfo.AddMemberName("IsAlphaTextInputVisible");
                    userTypeInfo.AddMemberName("IsColorPreviewVisible");
                    userTypeInfo.AddMemberName("IsColorSliderVisible");
                    userTypeInfo.AddMemberName("IsColorSpectrumVisible");
                    userTypeInfo.AddMemberName("MaxHue");
                    userTypeInfo.AddMemberName("MaxSaturation");
                    userTypeInfo.AddMemberName("MaxValue");
                    userTypeInfo.AddMemberName("MinHue");
                    userTypeInfo.AddMemberName("MinSaturation");
                    userTypeInfo.AddMemberName("MinValue");
                    userTypeInfo.AddMemberName("Orientation");
                    userTypeInfo.AddMemberName("PreviousColor");
                    xamlType = userTypeInfo;
                }
                break;

            case 41:
                {
                    XamlSystemBaseType baseTypeInfo =
                        new XamlSystemBaseType(typeName, userType);
                    xamlType = baseTypeInfo;
                }
                break;

            case 42:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.ValueType"));
                    userTypeInfo.StaticInitializer = StaticInitializer_42_Color;
                    xamlType = userTypeInfo;
                }
                break;

            case 43:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                    userTypeInfo.StaticInitializer = StaticInitializer_43_ColorSpectrumComponents;
                    userTypeInfo.AddEnumValue("HueValue", global::Microsoft.UI.Xaml.Controls.ColorSpectrumComponents.HueValue);
                    userTypeInfo.AddEnumValue("ValueHue", global::Microsoft.UI.Xaml.Controls.ColorSpectrumComponents.ValueHue);
                    userTypeInfo.AddEnumValue("HueSaturation", global::Microsoft.UI.Xaml.Controls.ColorSpectrumComponents.HueSaturation);
                    userTypeInfo.AddEnumValue("SaturationHue", global::Microsoft.UI.Xaml.Controls.ColorSpectrumComponents.SaturationHue);
                    userTypeInfo.AddEnumValue("SaturationValue", global::Microsoft.UI.Xaml.Controls.ColorSpectrumComponents.SaturationValue);
                    userTypeInfo.AddEnumValue("ValueSaturation", global::Microsoft.UI.Xaml.Controls.ColorSpectrumComponents.ValueSaturation);
                    xamlType = userTypeInfo;
                }
                break;

            case 44:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                    userTypeInfo.StaticInitializer = StaticInitializer_44_ColorSpectrumShape;
                    userTypeInfo.AddEnumValue("Box", global::Microsoft.UI.Xaml.Controls.ColorSpectrumShape.Box);
                    userTypeInfo.AddEnumValue("Ring", global::Microsoft.UI.Xaml.Controls.ColorSpectrumShape.Ring);
                    xamlType = userTypeInfo;
                }
                break;

            case 45:
                {
                    XamlSystemBaseType baseTypeInfo =
                        new XamlSystemBaseType(typeName, userType);
                    xamlType = baseTypeInfo;
                }
                break;

            case 46:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.ValueType"));
                    userTypeInfo.SetBoxedType(GetXamlTypeByName("Windows.UI.Color"));
                    userTypeInfo.BoxInstance = userTypeInfo.BoxType<global::Windows.UI.Color>;
                    userTypeInfo.StaticInitializer = StaticInitializer_46_Nullable;
                    userTypeInfo.SetIsReturnTypeStub();
                    xamlType = userTypeInfo;
                }
                break;

            case 47:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userTypeInfo.Activator = Activate_47_InlineColorPicker;
                    userTypeInfo.StaticInitializer = StaticInitializer_47_InlineColorPicker;
                    userTypeInfo.AddMemberName("Color");
                    userTypeInfo.AddMemberName("ColorBrush");
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 48:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userTypeInfo.Activator = Activate_48_IntValidatingTextBox;
                    userTypeInfo.StaticInitializer = StaticInitializer_48_IntValidatingTextBox;
                    userTypeInfo.AddMemberName("Value");
                    userTypeInfo.AddMemberName("IsReadOnly");
                    userTypeInfo.AddMemberName("IsEditing");
                    userTypeInfo.AddMemberName("Limits");
                    userTypeInfo.AddMemberName("BorderOverride");
                    userTypeInfo.AddMemberName("ErrorMessage");
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 49:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    userTypeInfo.Activator = Activate_49_NotNullToVisibilityConverter;
                    userTypeInfo.StaticInitializer = StaticInitializer_49_NotNullToVisibilityConverter;
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 50:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    userTypeInfo.Activator = Activate_50_LrStateToColorConverter;
                    userTypeInfo.StaticInitializer = StaticInitializer_50_LrStateToColorConverter;
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 51:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userTypeInfo.Activator = Activate_51_LastErrorLabel;
                    userTypeInfo.StaticInitializer = StaticInitializer_51_LastErrorLabel;
                    userTypeInfo.AddMemberName("LastErrorMessage");
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 52:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userTypeInfo.Activator = Activate_52_LimitsTextBox;
                    userTypeInfo.StaticInitializer = StaticInitializer_52_LimitsTextBox;
                    userTypeInfo.AddMemberName("Value");
                    userTypeInfo.AddMemberName("UnitType");
                    userTypeInfo.AddMemberName("IsReadOnly");
                    userTypeInfo.AddMemberName("IsEditing");
                    userTypeInfo.AddMemberName("Limits");
                    userTypeInfo.AddMemberName("BorderOverride");
                    userTypeInfo.AddMemberName("ErrorMessage");
                    userTypeInfo.AddMemberName("Format");
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 53:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    userTypeInfo.Activator = Activate_53_VisibleWhenZeroConverter;
                    userTypeInfo.StaticInitializer = StaticInitializer_53_VisibleWhenZeroConverter;
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 54:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userTypeInfo.Activator = Activate_54_LrOnlineHostsListControl;
                    userTypeInfo.StaticInitializer = StaticInitializer_54_LrOnlineHostsListControl;
                    userTypeInfo.AddMemberName("OnlineLrs");
                    userTypeInfo.AddMemberName("SelectedLr");
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 55:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Collections.ObjectModel.Collection`1<AlbeNex.LR.UI11.ViewModels.LrOnlineHostViewModel>"));
                    userTypeInfo.StaticInitializer = StaticInitializer_55_ObservableCollection;
                    userTypeInfo.CollectionAdd = VectorAdd_55_ObservableCollection;
                    userTypeInfo.SetIsReturnTypeStub();
                    xamlType = userTypeInfo;
                }
                break;

            case 56:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    userTypeInfo.Activator = Activate_56_Collection;
                    userTypeInfo.StaticInitializer = StaticInitializer_56_Collection;
                    userTypeInfo.CollectionAdd = VectorAdd_56_Collection;
                    xamlType = userTypeInfo;
                }
                break;

            case 57:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("CommunityToolkit.Mvvm.ComponentModel.ObservableObject"));
                    userTypeInfo.StaticInitializer = StaticInitializer_57_LrOnlineHostViewModel;
                    userTypeInfo.AddMemberName("HostName");
                    userTypeInfo.AddMemberName("IpAddress");
                    userTypeInfo.AddMemberName("LrTypeStr");
                    userTypeInfo.AddMemberName("IsAvailable");
                    userTypeInfo.AddMemberName("IsAvailableStr");
                    userTypeInfo.AddMemberName("IsInitializing");
                    userTypeInfo.AddMemberName("IsWarmingUp");
                    userTypeInfo.AddMemberName("StatusStr");
                    userTypeInfo.AddMemberName("StatusColor");
                    userTypeInfo.AddMemberName("CanConnectTo");
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 58:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    userTypeInfo.Activator = Activate_58_EntryStateToColorConverter;
                    userTypeInfo.StaticInitializer = StaticInitializer_58_EntryStateToColorConverter;
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 59:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    userTypeInfo.Activator = Activate_59_InverseBooleanConverter;
                    userTypeInfo.StaticInitializer = StaticInitializer_59_InverseBooleanConverter;
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 60:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    userTypeInfo.Activator = Activate_60_DisableTreeViewConverter;
                    userTypeInfo.StaticInitializer = StaticInitializer_60_DisableTreeViewConverter;
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 61:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    userTypeInfo.Activator = Activate_61_ObjToDoubleConverter;
                    userTypeInfo.StaticInitializer = StaticInitializer_61_ObjToDoubleConverter;
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 62:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    userTypeInfo.Activator = Activate_62_ObjToIntConverter;
                    userTypeInfo.StaticInitializer = StaticInitializer_62_ObjToIntConverter;
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 63:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    userTypeInfo.Activator = Activate_63_ObjToBoolConverter;
                    userTypeInfo.StaticInitializer = StaticInitializer_63_ObjToBoolConverter;
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 64:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.DataTemplateSelector"));
                    userTypeInfo.Activator = Activate_64_ConfigEntryTemplateSelector;
                    userTypeInfo.StaticInitializer = StaticInitializer_64_ConfigEntryTemplateSelector;
                    userTypeInfo.AddMemberName("StringEntryTemplate");
                    userTypeInfo.AddMemberName("DoubleEntryTemplate");
                    userTypeInfo.AddMemberName("BooleanEntryTemplate");
                    userTypeInfo.AddMemberName("EnumEntryTemplate");
                    userTypeInfo.AddMemberName("LimitsEntryTemplate");
                    userTypeInfo.AddMemberName("IntegerEntryTemplate");
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 65:
                {
                    XamlSystemBaseType baseTypeInfo =
                        new XamlSystemBaseType(typeName, userType);
                    xamlType = baseTypeInfo;
                }
                break;

            case 66:
                {
                    XamlSystemBaseType baseTypeInfo =
                        new XamlSystemBaseType(typeName, userType);
                    xamlType = baseTypeInfo;
                }
                break;

            case 67:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Panel"));
                    userTypeInfo.Activator = Activate_67_DockPanel;
                    userTypeInfo.StaticInitializer = StaticInitializer_67_DockPanel;
                    userTypeInfo.AddMemberName("LastChildFill");
                    userTypeInfo.AddMemberName("Padding");
                    userTypeInfo.AddMemberName("HorizontalSpacing");
                    userTypeInfo.AddMemberName("VerticalSpacing");
                    userTypeInfo.AddMemberName("Dock");
                    xamlType = userTypeInfo;
                }
                break;

            case 68:
                {
                    XamlSystemBaseType baseTypeInfo =
                        new XamlSystemBaseType(typeName, userType);
                    xamlType = baseTypeInfo;
                }
                break;

            case 69:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.ValueType"));
                    userTypeInfo.StaticInitializer = StaticInitializer_69_Thickness;
                    userTypeInfo.SetIsReturnTypeStub();
                    xamlType = userTypeInfo;
                }
                break;

            case 70:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                    userTypeInfo.StaticInitializer = StaticInitializer_70_Dock;
                    userTypeInfo.AddEnumValue("Left", global::CommunityToolkit.WinUI.Controls.Dock.Left);
                    userTypeInfo.AddEnumValue("Top", global::CommunityToolkit.WinUI.Controls.Dock.Top);
                    userTypeInfo.AddEnumValue("Right", global::CommunityToolkit.WinUI.Controls.Dock.Right);
                    userTypeInfo.AddEnumValue("Bottom", global::CommunityToolkit.WinUI.Controls.Dock.Bottom);
                    xamlType = userTypeInfo;
                }
                break;

            case 71:
                {
                    XamlSystemBaseType baseTypeInfo =
                        new XamlSystemBaseType(typeName, userType);
                    xamlType = baseTypeInfo;
                }
                break;

            case 72:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Control"));
                    userTypeInfo.Activator = Activate_72_TreeView;
                    userTypeInfo.StaticInitializer = StaticInitializer_72_TreeView;
                    userTypeInfo.AddMemberName("ItemsSource");
                    userTypeInfo.AddMemberName("SelectedItem");
                    userTypeInfo.AddMemberName("ItemTemplate");
                    userTypeInfo.AddMemberName("CanDragItems");
                    userTypeInfo.AddMemberName("CanReorderItems");
                    userTypeInfo.AddMemberName("ItemContainerStyle");
                    userTypeInfo.AddMemberName("ItemContainerStyleSelector");
                    userTypeInfo.AddMemberName("ItemContainerTransitions");
                    userTypeInfo.AddMemberName("ItemTemplateSelector");
                    userTypeInfo.AddMemberName("RootNodes");
                    userTypeInfo.AddMemberName("SelectedItems");
                    userTypeInfo.AddMemberName("SelectedNode");
                    userTypeInfo.AddMemberName("SelectedNodes");
                    userTypeInfo.AddMemberName("SelectionMode");
                    xamlType = userTypeInfo;
                }
                break;

            case 73:
                {
                    XamlSystemBaseType baseTypeInfo =
                        new XamlSystemBaseType(typeName, userType);
                    xamlType = baseTypeInfo;
                }
                break;

            case 74:
                {
                    XamlSystemBaseType baseTypeInfo =
                        new XamlSystemBaseType(typeName, userType);
                    xamlType = baseTypeInfo;
                }
                break;

            case 75:
                {
                    XamlSystemBaseType baseTypeInfo =
                        new XamlSystemBaseType(typeName, userType);
                    xamlType = baseTypeInfo;
                }
                break;

            case 76:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, null);
                    userTypeInfo.StaticInitializer = StaticInitializer_76_IList;
                    userTypeInfo.CollectionAdd = VectorAdd_76_IList;
                    userTypeInfo.SetIsReturnTypeStub();
                    xamlType = userTypeInfo;
                }
                break;

            case 77:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
                    userTypeInfo.Activator = Activate_77_TreeViewNode;
                    userTypeInfo.StaticInitializer = StaticInitializer_77_TreeViewNode;
                    userTypeInfo.AddMemberName("Children");
                    userTypeInfo.AddMemberName("Content");
                    userTypeInfo.AddMemberName("Depth");
                    userTypeInfo.AddMemberName("HasChildren");
                    userTypeInfo.AddMemberName("HasUnrealizedChildren");
                    userTypeInfo.AddMemberName("IsExpanded");
                    userTypeInfo.AddMemberName("Parent");
                    userTypeInfo.SetIsBindable();
                    xamlType = userTypeInfo;
                }
                break;

            case 78:
                {
                    XamlSystemBaseType baseTypeInfo =
                        new XamlSystemBaseType(typeName, userType);
                    xamlType = baseTypeInfo;
                }
                break;

            case 79:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, null);
                    userTypeInfo.StaticInitializer = StaticInitializer_79_IList;
                    userTypeInfo.CollectionAdd = VectorAdd_79_IList;
                    userTypeInfo.SetIsReturnTypeStub();
                    xamlType = userTypeInfo;
                }
                break;

            case 80:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                    userTypeInfo.StaticInitializer = StaticInitializer_80_TreeViewSelectionMode;
                    userTypeInfo.AddEnumValue("None", global::Microsoft.UI.Xaml.Controls.TreeViewSelectionMode.None);
                    userTypeInfo.AddEnumValue("Single", global::Microsoft.UI.Xaml.Controls.TreeViewSelectionMode.Single);
                    userTypeInfo.AddEnumValue("Multiple", global::Microsoft.UI.Xaml.Controls.TreeViewSelectionMode.Multiple);
                    xamlType = userTypeInfo;
                }
                break;

            case 81:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("CommunityToolkit.WinUI.Controls.SizerBase"));
                    userTypeInfo.Activator = Activate_81_GridSplitter;
                    userTypeInfo.StaticInitializer = StaticInitializer_81_GridSplitter;
                    userTypeInfo.AddMemberName("ResizeDirection");
                    userTypeInfo.AddMemberName("ResizeBehavior");
                    userTypeInfo.AddMemberName("ParentLevel");
                    xamlType = userTypeInfo;
                }
                break;

            case 82:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Control"));
                    userTypeInfo.StaticInitializer = StaticInitializer_82_SizerBase;
                    userTypeInfo.AddMemberName("Cursor");
                    userTypeInfo.AddMemberName("DragIncrement");
                    userTypeInfo.AddMemberName("KeyboardIncrement");
                    userTypeInfo.AddMemberName("Orientation");
                    userTypeInfo.AddMemberName("IsThumbVisible");
                    xamlType = userTypeInfo;
                }
                break;

            case 83:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                    userTypeInfo.StaticInitializer = StaticInitializer_83_GridResizeDirection;
                    userTypeInfo.AddEnumValue("Auto", global::CommunityToolkit.WinUI.Controls.GridSplitter.GridResizeDirection.Auto);
                    userTypeInfo.AddEnumValue("Columns", global::CommunityToolkit.WinUI.Controls.GridSplitter.GridResizeDirection.Columns);
                    userTypeInfo.AddEnumValue("Rows", global::CommunityToolkit.WinUI.Controls.GridSplitter.GridResizeDirection.Rows);
                    xamlType = userTypeInfo;
                }
                break;

            case 84:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                    userTypeInfo.StaticInitializer = StaticInitializer_84_GridResizeBehavior;
                    userTypeInfo.AddEnumValue("BasedOnAlignment", global::CommunityToolkit.WinUI.Controls.GridSplitter.GridResizeBehavior.BasedOnAlignment);
                    userTypeInfo.AddEnumValue("CurrentAndNext", global::CommunityToolkit.WinUI.Controls.GridSplitter.GridResizeBehavior.CurrentAndNext);
                    userTypeInfo.AddEnumValue("PreviousAndCurrent", global::CommunityToolkit.WinUI.Controls.GridSplitter.GridResizeBehavior.PreviousAndCurrent);
                    userTypeInfo.AddEnumValue("PreviousAndNext", global::CommunityToolkit.WinUI.Controls.GridSplitter.GridResizeBehavior.PreviousAndNext);
                    xamlType = userTypeInfo;
                }
                break;

            case 85:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                    userTypeInfo.StaticInitializer = StaticInitializer_85_InputSystemCursorShape;
                    userTypeInfo.AddEnumValue("Arrow", global::Microsoft.UI.Input.InputSystemCursorShape.Arrow);
                    userTypeInfo.AddEnumValue("Cross", global::Microsoft.UI.Input.InputSystemCursorShape.Cross);
                    userTypeInfo.AddEnumValue("Hand", global::Microsoft.UI.Input.InputSystemCursorShape.Hand);
                    userTypeInfo.AddEnumValue("Help", global::Microsoft.UI.Input.InputSystemCursorShape.Help);
                    userTypeInfo.AddEnumValue("IBeam", global::Microsoft.UI.Input.InputSystemCursorShape.IBeam);
                    userTypeInfo.AddEnumValue("SizeAll", global::Microsoft.UI.Input.InputSystemCursorShape.SizeAll);
                    userTypeInfo.AddEnumValue("SizeNortheastSouthwest", global::Microsoft.UI.Input.InputSystemCursorShape.SizeNortheastSouthwest);
                    userTypeInfo.AddEnumValue("SizeNorthSouth", global::Microsoft.UI.Input.InputSystemCursorShape.SizeNorthSouth);
                    userTypeInfo.AddEnumValue("SizeNorthwestSoutheast", global::Microsoft.UI.Input.InputSystemCursorShape.SizeNorthwestSoutheast);
                    userTypeInfo.AddEnumValue("SizeWestEast", global::Microsoft.UI.Input.InputSystemCursorShape.SizeWestEast);
                    userTypeInfo.AddEnumValue("UniversalNo", global::Microsoft.UI.Input.InputSystemCursorShape.UniversalNo);
                    userTypeInfo.AddEnumValue("UpArrow", global::Microsoft.UI.Input.InputSystemCursorShape.UpArrow);
                    userTypeInfo.AddEnumValue("Wait", global::Microsoft.UI.Input.InputSystemCursorShape.Wait);
                    userTypeInfo.AddEnumValue("Pin", global::Microsoft.UI.Input.InputSystemCursorShape.Pin);
                    userTypeInfo.AddEnumValue("Person", global::Microsoft.UI.Input.InputSystemCursorShape.Person);
                    userTypeInfo.AddEnumValue("AppStarting", global::Microsoft.UI.Input.InputSystemCursorShape.AppStarting);
                    xamlType = userTypeInfo;
                }
                break;

            case 86:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ListViewItem"));
                    userTypeInfo.Activator = Activate_86_TreeViewItem;
                    userTypeInfo.StaticInitializer = StaticInitializer_86_TreeViewItem;
                    userTypeInfo.AddMemberName("ItemsSource");
                    userTypeInfo.AddMemberName("CollapsedGlyph");
                    userTypeInfo.AddMemberName("ExpandedGlyph");
                    userTypeInfo.AddMemberName("GlyphBrush");
                    userTypeInfo.AddMemberName("GlyphOpacity");
                    userTypeInfo.AddMemberName("GlyphSize");
                    userTypeInfo.AddMemberName("HasUnrealizedChildren");
                    userTypeInfo.AddMemberName("IsExpanded");
                    userTypeInfo.AddMemberName("TreeViewItemTemplateSettings");
                    xamlType = userTypeInfo;
                }
                break;

            case 87:
                {
                    XamlSystemBaseType baseTypeInfo =
                        new XamlSystemBaseType(typeName, userType);
                    xamlType = baseTypeInfo;
                }
                break;

            case 88:
                {
                    XamlSystemBaseType baseTypeInfo =
                        new XamlSystemBaseType(typeName, userType);
                    xamlType = baseTypeInfo;
                }
                break;

            case 89:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
                    userTypeInfo.StaticInitializer = StaticInitializer_89_TreeViewItemTemplateSettings;
                    userTypeInfo.SetIsReturnTypeStub();
                    xamlType = userTypeInfo;
                }
                break;

            case 90:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userTypeInfo.Activator = Activate_90_LrSettingsControl;
                    userTypeInfo.StaticInitializer = StaticInitializer_90_LrSettingsControl;
                    userTypeInfo.AddMemberName("LabelColWidth");
                    userTypeInfo.AddMemberName("ValueColWidth");
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 91:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.ValueType"));
                    userTypeInfo.StaticInitializer = StaticInitializer_91_GridLength;
                    userTypeInfo.SetIsReturnTypeStub();
                    xamlType = userTypeInfo;
                }
                break;

            case 92:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userTypeInfo.Activator = Activate_92_LrStatusControl;
                    userTypeInfo.StaticInitializer = StaticInitializer_92_LrStatusControl;
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 93:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Control"));
                    userTypeInfo.Activator = Activate_93_InfoBar;
                    userTypeInfo.StaticInitializer = StaticInitializer_93_InfoBar;
                    userTypeInfo.SetContentPropertyName("Microsoft.UI.Xaml.Controls.InfoBar.Content");
                    userTypeInfo.AddMemberName("Content");
                    userTypeInfo.AddMemberName("IsOpen");
                    userTypeInfo.AddMemberName("IsClosable");
                    userTypeInfo.AddMemberName("Severity");
                    userTypeInfo.AddMemberName("Title");
                    userTypeInfo.AddMemberName("Message");
                    userTypeInfo.AddMemberName("ActionButton");
                    userTypeInfo.AddMemberName("CloseButtonCommand");
                    userTypeInfo.AddMemberName("CloseButtonCommandParameter");
                    userTypeInfo.AddMemberName("CloseButtonStyle");
                    userTypeInfo.AddMemberName("ContentTemplate");
                    userTypeInfo.AddMemberName("IconSource");
                    userTypeInfo.AddMemberName("IsIconVisible");
                    userTypeInfo.AddMemberName("TemplateSettings");
                    xamlType = userTypeInfo;
                }
                break;

            case 94:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                    userTypeInfo.StaticInitializer = StaticInitializer_94_InfoBarSeverity;
                    userTypeInfo.AddEnumValue("Informational", global::Microsoft.UI.Xaml.Controls.InfoBarSeverity.Informational);
                    userTypeInfo.AddEnumValue("Success", global::Microsoft.UI.Xaml.Controls.InfoBarSeverity.Success);
                    userTypeInfo.AddEnumValue("Warning", global::Microsoft.UI.Xaml.Controls.InfoBarSeverity.Warning);
                    userTypeInfo.AddEnumValue("Error", global::Microsoft.UI.Xaml.Controls.InfoBarSeverity.Error);
                    xamlType = userTypeInfo;
                }
                break;

            case 95:
                {
                    XamlSystemBaseType baseTypeInfo =
                        new XamlSystemBaseType(typeName, userType);
                    xamlType = baseTypeInfo;
                }
                break;

            case 96:
                {
                    XamlSystemBaseType baseTypeInfo =
                        new XamlSystemBaseType(typeName, userType);
                    xamlType = baseTypeInfo;
                }
                break;

            case 97:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
                    userTypeInfo.StaticInitializer = StaticInitializer_97_InfoBarTemplateSettings;
                    userTypeInfo.SetIsReturnTypeStub();
                    xamlType = userTypeInfo;
                }
                break;

            case 98:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userTypeInfo.Activator = Activate_98_NmInfoBarControl;
                    userTypeInfo.StaticInitializer = StaticInitializer_98_NmInfoBarControl;
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 99:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userTypeInfo.Activator = Activate_99_PassFailGlyph;
                    userTypeInfo.StaticInitializer = StaticInitializer_99_PassFailGlyph;
                    userTypeInfo.AddMemberName("Value");
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 100:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Control"));
                    userTypeInfo.Activator = Activate_100_NumberBox;
                    userTypeInfo.StaticInitializer = StaticInitializer_100_NumberBox;
                    userTypeInfo.AddMemberName("SpinButtonPlacementMode");
                    userTypeInfo.AddMemberName("Minimum");
                    userTypeInfo.AddMemberName("Maximum");
                    userTypeInfo.AddMemberName("SmallChange");
                    userTypeInfo.AddMemberName("AcceptsExpression");
                    userTypeInfo.AddMemberName("Description");
                    userTypeInfo.AddMemberName("Header");
                    userTypeInfo.AddMemberName("HeaderTemplate");
                    userTypeInfo.AddMemberName("IsWrapEnabled");
                    userTypeInfo.AddMemberName("LargeChange");
                    userTypeInfo.AddMemberName("NumberFormatter");
                    userTypeInfo.AddMemberName("PlaceholderText");
                    userTypeInfo.AddMemberName("PreventKeyboardDisplayOnProgrammaticFocus");
                    userTypeInfo.AddMemberName("SelectionFlyout");
                    userTypeInfo.AddMemberName("SelectionHighlightColor");
                    userTypeInfo.AddMemberName("Text");
                    userTypeInfo.AddMemberName("TextReadingOrder");
                    userTypeInfo.AddMemberName("ValidationMode");
                    userTypeInfo.AddMemberName("Value");
                    xamlType = userTypeInfo;
                }
                break;

            case 101:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                    userTypeInfo.StaticInitializer = StaticInitializer_101_NumberBoxSpinButtonPlacementMode;
                    userTypeInfo.AddEnumValue("Hidden", global::Microsoft.UI.Xaml.Controls.NumberBoxSpinButtonPlacementMode.Hidden);
                    userTypeInfo.AddEnumValue("Compact", global::Microsoft.UI.Xaml.Controls.NumberBoxSpinButtonPlacementMode.Compact);
                    userTypeInfo.AddEnumValue("Inline", global::Microsoft.UI.Xaml.Controls.NumberBoxSpinButtonPlacementMode.Inline);
                    xamlType = userTypeInfo;
                }
                break;

            case 102:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, null);
                    userTypeInfo.StaticInitializer = StaticInitializer_102_INumberFormatter2;
                    userTypeInfo.SetIsReturnTypeStub();
                    xamlType = userTypeInfo;
                }
                break;

            case 103:
                {
                    XamlSystemBaseType baseTypeInfo =
                        new XamlSystemBaseType(typeName, userType);
                    xamlType = baseTypeInfo;
                }
                break;

            case 104:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                    userTypeInfo.StaticInitializer = StaticInitializer_104_NumberBoxValidationMode;
                    userTypeInfo.AddEnumValue("InvalidInputOverwritten", global::Microsoft.UI.Xaml.Controls.NumberBoxValidationMode.InvalidInputOverwritten);
                    userTypeInfo.AddEnumValue("Disabled", global::Microsoft.UI.Xaml.Controls.NumberBoxValidationMode.Disabled);
                    xamlType = userTypeInfo;
                }
                break;

            case 105:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userTypeInfo.Activator = Activate_105_SliderSpinnerControl;
                    userTypeInfo.StaticInitializer = StaticInitializer_105_SliderSpinnerControl;
                    userTypeInfo.AddMemberName("MaxValue");
                    userTypeInfo.AddMemberName("MinValue");
                    userTypeInfo.AddMemberName("ChangeValue");
                    userTypeInfo.AddMemberName("Value");
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 106:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGrid"));
                    userTypeInfo.Activator = Activate_106_SafeDataGrid;
                    userTypeInfo.StaticInitializer = StaticInitializer_106_SafeDataGrid;
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 107:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Control"));
                    userTypeInfo.Activator = Activate_107_DataGrid;
                    userTypeInfo.StaticInitializer = StaticInitializer_107_DataGrid;
                    userTypeInfo.AddMemberName("AutoGenerateColumns");
                    userTypeInfo.AddMemberName("GridLinesVisibility");
                    userTypeInfo.AddMemberName("ItemsSource");
                    userTypeInfo.AddMemberName("Columns");
                    userTypeInfo.AddMemberName("AlternatingRowBackground");
                    userTypeInfo.AddMemberName("AlternatingRowForeground");
                    userTypeInfo.AddMemberName("AreRowDetailsFrozen");
                    userTypeInfo.AddMemberName("AreRowGroupHeadersFrozen");
                    userTypeInfo.AddMemberName("CanUserReorderColumns");
                    userTypeInfo.AddMemberName("CanUserResizeColumns");
                    userTypeInfo.AddMemberName("CanUserSortColumns");
                    userTypeInfo.AddMemberName("CellStyle");
                    userTypeInfo.AddMemberName("ClipboardCopyMode");
                    userTypeInfo.AddMemberName("ColumnHeaderHeight");
                    userTypeInfo.AddMemberName("ColumnHeaderStyle");
                    userTypeInfo.AddMemberName("ColumnWidth");
                    userTypeInfo.AddMemberName("DataFetchSize");
                    userTypeInfo.AddMemberName("DragIndicatorStyle");
                    userTypeInfo.AddMemberName("DropLocationIndicatorStyle");
                    userTypeInfo.AddMemberName("FrozenColumnCount");
                    userTypeInfo.AddMemberName("HeadersVisibility");
                    userTypeInfo.AddMemberName("HorizontalGridLinesBrush");
                    userTypeInfo.AddMemberName("HorizontalScrollBarVisibility");
                    userTypeInfo.AddMemberName("IsReadOnly");
                    userTypeInfo.AddMemberName("IsValid");
                    userTypeInfo.AddMemberName("IncrementalLoadingThreshold");
                    userTypeInfo.AddMemberName("IncrementalLoadingTrigger");
                    userTypeInfo.AddMemberName("MaxColumnWidth");
                    userTypeInfo.AddMemberName("MinColumnWidth");
                    userTypeInfo.AddMemberName("RowBackground");
                    userTypeInfo.AddMemberName("RowDetailsTemplate");
                    userTypeInfo.AddMemberName("RowDetailsVisibilityMode");
                    userTypeInfo.AddMemberName("RowForeground");
                    userTypeInfo.AddMemberName("RowHeight");
                    userTypeInfo.AddMemberName("RowHeaderWidth");
                    userTypeInfo.AddMemberName("RowHeaderStyle");
                    userTypeInfo.AddMemberName("RowStyle");
                    userTypeInfo.AddMemberName("SelectionMode");
                    userTypeInfo.AddMemberName("SelectedIndex");
                    userTypeInfo.AddMemberName("SelectedItem");
                    userTypeInfo.AddMemberName("VerticalGridLinesBrush");
                    userTypeInfo.AddMemberName("VerticalScrollBarVisibility");
                    userTypeInfo.AddMemberName("CurrentColumn");
                    userTypeInfo.AddMemberName("RowGroupHeaderPropertyNameAlternative");
                    userTypeInfo.AddMemberName("RowGroupHeaderStyles");
                    userTypeInfo.AddMemberName("SelectedItems");
                    xamlType = userTypeInfo;
                }
                break;

            case 108:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                    userTypeInfo.StaticInitializer = StaticInitializer_108_DataGridGridLinesVisibility;
                    userTypeInfo.AddEnumValue("None", global::CommunityToolkit.WinUI.UI.Controls.DataGridGridLinesVisibility.None);
                    userTypeInfo.AddEnumValue("Horizontal", global::CommunityToolkit.WinUI.UI.Controls.DataGridGridLinesVisibility.Horizontal);
                    userTypeInfo.AddEnumValue("Vertical", global::CommunityToolkit.WinUI.UI.Controls.DataGridGridLinesVisibility.Vertical);
                    userTypeInfo.AddEnumValue("All", global::CommunityToolkit.WinUI.UI.Controls.DataGridGridLinesVisibility.All);
                    xamlType = userTypeInfo;
                }
                break;

            case 109:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, null);
                    userTypeInfo.StaticInitializer = StaticInitializer_109_IEnumerable;
                    userTypeInfo.SetIsReturnTypeStub();
                    xamlType = userTypeInfo;
                }
                break;

            case 110:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Collections.ObjectModel.Collection`1<CommunityToolkit.WinUI.UI.Controls.DataGridColumn>"));
                    userTypeInfo.StaticInitializer = StaticInitializer_110_ObservableCollection;
                    userTypeInfo.CollectionAdd = VectorAdd_110_ObservableCollection;
                    userTypeInfo.SetIsReturnTypeStub();
                    xamlType = userTypeInfo;
                }
                break;

            case 111:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    userTypeInfo.Activator = Activate_111_Collection;
                    userTypeInfo.StaticInitializer = StaticInitializer_111_Collection;
                    userTypeInfo.CollectionAdd = VectorAdd_111_Collection;
                    xamlType = userTypeInfo;
                }
                break;

            case 112:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
                    userTypeInfo.StaticInitializer = StaticInitializer_112_DataGridColumn;
                    userTypeInfo.AddMemberName("ActualWidth");
                    userTypeInfo.AddMemberName("CanUserReorder");
                    userTypeInfo.AddMemberName("CanUserResize");
                    userTypeInfo.AddMemberName("CanUserSort");
                    userTypeInfo.AddMemberName("CellStyle");
                    userTypeInfo.AddMemberName("ClipboardContentBinding");
                    userTypeInfo.AddMemberName("DisplayIndex");
                    userTypeInfo.AddMemberName("DragIndicatorStyle");
                    userTypeInfo.AddMemberName("HeaderStyle");
                    userTypeInfo.AddMemberName("Header");
                    userTypeInfo.AddMemberName("IsAutoGenerated");
                    userTypeInfo.AddMemberName("IsFrozen");
                    userTypeInfo.AddMemberName("IsReadOnly");
                    userTypeInfo.AddMemberName("MaxWidth");
                    userTypeInfo.AddMemberName("MinWidth");
                    userTypeInfo.AddMemberName("SortDirection");
                    userTypeInfo.AddMemberName("Tag");
                    userTypeInfo.AddMemberName("Visibility");
                    userTypeInfo.AddMemberName("Width");
                    xamlType = userTypeInfo;
                }
                break;

            case 113:
                {
                    XamlSystemBaseType baseTypeInfo =
                        new XamlSystemBaseType(typeName, userType);
                    xamlType = baseTypeInfo;
                }
                break;

            case 114:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.ValueType"));
                    userTypeInfo.SetBoxedType(GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGridSortDirection"));
                    userTypeInfo.BoxInstance = userTypeInfo.BoxType<global::CommunityToolkit.WinUI.UI.Controls.DataGridSortDirection>;
                    userTypeInfo.StaticInitializer = StaticInitializer_114_Nullable;
                    userTypeInfo.SetIsReturnTypeStub();
                    xamlType = userTypeInfo;
                }
                break;

            case 115:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                    userTypeInfo.StaticInitializer = StaticInitializer_115_DataGridSortDirection;
                    userTypeInfo.AddEnumValue("Ascending", global::CommunityToolkit.WinUI.UI.Controls.DataGridSortDirection.Ascending);
                    userTypeInfo.AddEnumValue("Descending", global::CommunityToolkit.WinUI.UI.Controls.DataGridSortDirection.Descending);
                    xamlType = userTypeInfo;
                }
                break;

            case 116:
                {
                    XamlSystemBaseType baseTypeInfo =
                        new XamlSystemBaseType(typeName, userType);
                    xamlType = baseTypeInfo;
                }
                break;

            case 117:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.ValueType"));
                    userTypeInfo.StaticInitializer = StaticInitializer_117_DataGridLength;
                    userTypeInfo.CreateFromStringMethod = (string x) => { return global::CommunityToolkit.WinUI.UI.Controls.DataGridLength.ConvertFromString(x); };
                    userTypeInfo.SetIsReturnTypeStub();
                    xamlType = userTypeInfo;
                }
                break;

            case 118:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                    userTypeInfo.StaticInitializer = StaticInitializer_118_DataGridClipboardCopyMode;
                    userTypeInfo.AddEnumValue("None", global::CommunityToolkit.WinUI.UI.Controls.DataGridClipboardCopyMode.None);
                    userTypeInfo.AddEnumValue("ExcludeHeader", global::CommunityToolkit.WinUI.UI.Controls.DataGridClipboardCopyMode.ExcludeHeader);
                    userTypeInfo.AddEnumValue("IncludeHeader", global::CommunityToolkit.WinUI.UI.Controls.DataGridClipboardCopyMode.IncludeHeader);
                    xamlType = userTypeInfo;
                }
                break;

            case 119:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                    userTypeInfo.StaticInitializer = StaticInitializer_119_DataGridHeadersVisibility;
                    userTypeInfo.AddEnumValue("None", global::CommunityToolkit.WinUI.UI.Controls.DataGridHeadersVisibility.None);
                    userTypeInfo.AddEnumValue("Column", global::CommunityToolkit.WinUI.UI.Controls.DataGridHeadersVisibility.Column);
                    userTypeInfo.AddEnumValue("Row", global::CommunityToolkit.WinUI.UI.Controls.DataGridHeadersVisibility.Row);
                    userTypeInfo.AddEnumValue("All", global::CommunityToolkit.WinUI.UI.Controls.DataGridHeadersVisibility.All);
                    xamlType = userTypeInfo;
                }
                break;

            case 120:
                {
                    XamlSystemBaseType baseTypeInfo =
                        new XamlSystemBaseType(typeName, userType);
                    xamlType = baseTypeInfo;
                }
                break;

            case 121:
                {
                    XamlSystemBaseType baseTypeInfo =
                        new XamlSystemBaseType(typeName, userType);
                    xamlType = baseTypeInfo;
                }
                break;

            case 122:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                    userTypeInfo.StaticInitializer = StaticInitializer_122_DataGridRowDetailsVisibilityMode;
                    userTypeInfo.AddEnumValue("VisibleWhenSelected", global::CommunityToolkit.WinUI.UI.Controls.DataGridRowDetailsVisibilityMode.VisibleWhenSelected);
                    userTypeInfo.AddEnumValue("Visible", global::CommunityToolkit.WinUI.UI.Controls.DataGridRowDetailsVisibilityMode.Visible);
                    userTypeInfo.AddEnumValue("Collapsed", global::CommunityToolkit.WinUI.UI.Controls.DataGridRowDetailsVisibilityMode.Collapsed);
                    xamlType = userTypeInfo;
                }
                break;

            case 123:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                    userTypeInfo.StaticInitializer = StaticInitializer_123_DataGridSelectionMode;
                    userTypeInfo.AddEnumValue("Extended", global::CommunityToolkit.WinUI.UI.Controls.DataGridSelectionMode.Extended);
                    userTypeInfo.AddEnumValue("Single", global::CommunityToolkit.WinUI.UI.Controls.DataGridSelectionMode.Single);
                    xamlType = userTypeInfo;
                }
                break;

            case 124:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Collections.ObjectModel.Collection`1<Microsoft.UI.Xaml.Style>"));
                    userTypeInfo.StaticInitializer = StaticInitializer_124_ObservableCollection;
                    userTypeInfo.CollectionAdd = VectorAdd_124_ObservableCollection;
                    userTypeInfo.SetIsReturnTypeStub();
                    xamlType = userTypeInfo;
                }
                break;

            case 125:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    userTypeInfo.Activator = Activate_125_Collection;
                    userTypeInfo.StaticInitializer = StaticInitializer_125_Collection;
                    userTypeInfo.CollectionAdd = VectorAdd_125_Collection;
                    xamlType = userTypeInfo;
                }
                break;

            case 126:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, null);
                    userTypeInfo.StaticInitializer = StaticInitializer_126_IList;
                    userTypeInfo.SetIsReturnTypeStub();
                    xamlType = userTypeInfo;
                }
                break;

            case 127:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("CommunityToolkit.WinUI.UI.Controls.DataGridColumn"));
                    userTypeInfo.Activator = Activate_127_DataGridTemplateColumn;
                    userTypeInfo.StaticInitializer = StaticInitializer_127_DataGridTemplateColumn;
                    userTypeInfo.AddMemberName("CellTemplate");
                    userTypeInfo.AddMemberName("CellEditingTemplate");
                    xamlType = userTypeInfo;
                }
                break;

            case 128:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userTypeInfo.Activator = Activate_128_StatTableControl;
                    userTypeInfo.StaticInitializer = StaticInitializer_128_StatTableControl;
                    userTypeInfo.AddMemberName("CopyVisibility");
                    userTypeInfo.AddMemberName("ClearVisibility");
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 129:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    userTypeInfo.Activator = Activate_129_InfoBarSeverityToBrushConverter;
                    userTypeInfo.StaticInitializer = StaticInitializer_129_InfoBarSeverityToBrushConverter;
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 130:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userTypeInfo.Activator = Activate_130_StatusBarControl;
                    userTypeInfo.StaticInitializer = StaticInitializer_130_StatusBarControl;
                    userTypeInfo.AddMemberName("Panes");
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 131:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Collections.ObjectModel.Collection`1<AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel>"));
                    userTypeInfo.StaticInitializer = StaticInitializer_131_ObservableCollection;
                    userTypeInfo.CollectionAdd = VectorAdd_131_ObservableCollection;
                    userTypeInfo.SetIsReturnTypeStub();
                    xamlType = userTypeInfo;
                }
                break;

            case 132:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    userTypeInfo.Activator = Activate_132_Collection;
                    userTypeInfo.StaticInitializer = StaticInitializer_132_Collection;
                    userTypeInfo.CollectionAdd = VectorAdd_132_Collection;
                    xamlType = userTypeInfo;
                }
                break;

            case 133:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, null);
                    userTypeInfo.StaticInitializer = StaticInitializer_133_IStatusBarPaneViewModel;
                    userTypeInfo.AddMemberName("Glyph");
                    userTypeInfo.AddMemberName("Text");
                    userTypeInfo.AddMemberName("ToolTipContent");
                    userTypeInfo.AddMemberName("Severity");
                    userTypeInfo.AddMemberName("BadgeSeverity");
                    userTypeInfo.AddMemberName("HoverFlyoutContent");
                    userTypeInfo.AddMemberName("FlyoutContent");
                    userTypeInfo.AddMemberName("ContextFlyoutContent");
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 134:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.ValueType"));
                    userTypeInfo.SetBoxedType(GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBarSeverity"));
                    userTypeInfo.BoxInstance = userTypeInfo.BoxType<global::Microsoft.UI.Xaml.Controls.InfoBarSeverity>;
                    userTypeInfo.StaticInitializer = StaticInitializer_134_Nullable;
                    userTypeInfo.SetIsReturnTypeStub();
                    xamlType = userTypeInfo;
                }
                break;

            case 135:
                {
                    XamlSystemBaseType baseTypeInfo =
                        new XamlSystemBaseType(typeName, userType);
                    xamlType = baseTypeInfo;
                }
                break;

            case 136:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    userTypeInfo.Activator = Activate_136_BooleanToVisibilityConverter;
                    userTypeInfo.StaticInitializer = StaticInitializer_136_BooleanToVisibilityConverter;
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 137:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    userTypeInfo.Activator = Activate_137_LogLevelToColorConverter;
                    userTypeInfo.StaticInitializer = StaticInitializer_137_LogLevelToColorConverter;
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 138:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userTypeInfo.Activator = Activate_138_StatusMessagesControl;
                    userTypeInfo.StaticInitializer = StaticInitializer_138_StatusMessagesControl;
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 139:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userTypeInfo.Activator = Activate_139_SystemStatusControl;
                    userTypeInfo.StaticInitializer = StaticInitializer_139_SystemStatusControl;
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 140:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userTypeInfo.Activator = Activate_140_TriStateGlyph;
                    userTypeInfo.StaticInitializer = StaticInitializer_140_TriStateGlyph;
                    userTypeInfo.AddMemberName("Value");
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 141:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentDialog"));
                    userTypeInfo.StaticInitializer = StaticInitializer_141_UserLevelPasswordDialog;
                    userTypeInfo.AddMemberName("RequestedLevel");
                    userTypeInfo.AddMemberName("LevelName");
                    userTypeInfo.AddMemberName("ShowError");
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 142:
                {
                    XamlSystemBaseType baseTypeInfo =
                        new XamlSystemBaseType(typeName, userType);
                    xamlType = baseTypeInfo;
                }
                break;

            case 143:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                    userTypeInfo.StaticInitializer = StaticInitializer_143_UserLevel;
                    userTypeInfo.AddEnumValue("Normal", global::AlbeNex.LR.Common11.Settings.Config.UserLevel.Normal);
                    userTypeInfo.AddEnumValue("Service", global::AlbeNex.LR.Common11.Settings.Config.UserLevel.Service);
                    userTypeInfo.AddEnumValue("Production", global::AlbeNex.LR.Common11.Settings.Config.UserLevel.Production);
                    userTypeInfo.AddEnumValue("Developer", global::AlbeNex.LR.Common11.Settings.Config.UserLevel.Developer);
                    userTypeInfo.AddEnumValue("None", global::AlbeNex.LR.Common11.Settings.Config.UserLevel.None);
                    xamlType = userTypeInfo;
                }
                break;

            case 144:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
                    userTypeInfo.Activator = Activate_144_WindowService;
                    userTypeInfo.StaticInitializer = StaticInitializer_144_WindowService;
                    userTypeInfo.AddMemberName("PopOutWidth");
                    userTypeInfo.AddMemberName("PopOutHeight");
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 145:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Button"));
                    userTypeInfo.Activator = Activate_145_DropDownButton;
                    userTypeInfo.StaticInitializer = StaticInitializer_145_DropDownButton;
                    xamlType = userTypeInfo;
                }
                break;

            case 146:
                {
                    XamlSystemBaseType baseTypeInfo =
                        new XamlSystemBaseType(typeName, userType);
                    xamlType = baseTypeInfo;
                }
                break;

            case 147:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentControl"));
                    userTypeInfo.Activator = Activate_147_Expander;
                    userTypeInfo.StaticInitializer = StaticInitializer_147_Expander;
                    userTypeInfo.AddMemberName("Header");
                    userTypeInfo.AddMemberName("ExpandDirection");
                    userTypeInfo.AddMemberName("HeaderTemplate");
                    userTypeInfo.AddMemberName("HeaderTemplateSelector");
                    userTypeInfo.AddMemberName("IsExpanded");
                    userTypeInfo.AddMemberName("TemplateSettings");
                    xamlType = userTypeInfo;
                }
                break;

            case 148:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                    userTypeInfo.StaticInitializer = StaticInitializer_148_ExpandDirection;
                    userTypeInfo.AddEnumValue("Down", global::Microsoft.UI.Xaml.Controls.ExpandDirection.Down);
                    userTypeInfo.AddEnumValue("Up", global::Microsoft.UI.Xaml.Controls.ExpandDirection.Up);
                    xamlType = userTypeInfo;
                }
                break;

            case 149:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
                    userTypeInfo.StaticInitializer = StaticInitializer_149_ExpanderTemplateSettings;
                    userTypeInfo.SetIsReturnTypeStub();
                    xamlType = userTypeInfo;
                }
                break;

            case 150:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userTypeInfo.Activator = Activate_150_AboutPage;
                    userTypeInfo.StaticInitializer = StaticInitializer_150_AboutPage;
                    userTypeInfo.AddMemberName("ViewModel");
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 151:
                {
                    XamlSystemBaseType baseTypeInfo =
                        new XamlSystemBaseType(typeName, userType);
                    xamlType = baseTypeInfo;
                }
                break;

            case 152:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("AlbeNex.LR.UI11.ViewModels.ControllerViewModel"));
                    userTypeInfo.StaticInitializer = StaticInitializer_152_AboutPageViewModel;
                    userTypeInfo.SetIsReturnTypeStub();
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 153:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("CommunityToolkit.Mvvm.ComponentModel.ObservableObject"));
                    userTypeInfo.StaticInitializer = StaticInitializer_153_ControllerViewModel;
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 154:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.Xaml.Interactivity.Behavior`1<Microsoft.UI.Xaml.Controls.NavigationView>"));
                    userTypeInfo.Activator = Activate_154_NavigationViewHeaderBehavior;
                    userTypeInfo.StaticInitializer = StaticInitializer_154_NavigationViewHeaderBehavior;
                    userTypeInfo.AddMemberName("DefaultHeaderTemplate");
                    userTypeInfo.AddMemberName("DefaultHeader");
                    userTypeInfo.AddMemberName("HeaderContext");
                    userTypeInfo.AddMemberName("HeaderMode");
                    userTypeInfo.AddMemberName("HeaderTemplate");
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 155:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.Xaml.Interactivity.Behavior"));
                    userTypeInfo.StaticInitializer = StaticInitializer_155_Behavior;
                    userTypeInfo.AddMemberName("AssociatedObject");
                    xamlType = userTypeInfo;
                }
                break;

            case 156:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
                    userTypeInfo.StaticInitializer = StaticInitializer_156_Behavior;
                    xamlType = userTypeInfo;
                }
                break;

            case 157:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentControl"));
                    userTypeInfo.StaticInitializer = StaticInitializer_157_NavigationView;
                    userTypeInfo.SetIsReturnTypeStub();
                    xamlType = userTypeInfo;
                }
                break;

            case 158:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                    userTypeInfo.StaticInitializer = StaticInitializer_158_NavigationViewHeaderMode;
                    userTypeInfo.AddEnumValue("Always", global::AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderMode.Always);
                    userTypeInfo.AddEnumValue("Never", global::AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderMode.Never);
                    userTypeInfo.AddEnumValue("Minimal", global::AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderMode.Minimal);
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 159:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userTypeInfo.Activator = Activate_159_BeamPositionPage;
                    userTypeInfo.StaticInitializer = StaticInitializer_159_BeamPositionPage;
                    userTypeInfo.AddMemberName("ViewModel");
                    userTypeInfo.AddMemberName("BeamPositionPageViewModel");
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 160:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("AlbeNex.LR.UI11.ViewModels.ControllerViewModel"));
                    userTypeInfo.StaticInitializer = StaticInitializer_160_BeamPositionPageViewModel;
                    userTypeInfo.SetIsReturnTypeStub();
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 161:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Control"));
                    userTypeInfo.Activator = Activate_161_ProgressRing;
                    userTypeInfo.StaticInitializer = StaticInitializer_161_ProgressRing;
                    userTypeInfo.AddMemberName("IsActive");
                    userTypeInfo.AddMemberName("IsIndeterminate");
                    userTypeInfo.AddMemberName("Maximum");
                    userTypeInfo.AddMemberName("Minimum");
                    userTypeInfo.AddMemberName("TemplateSettings");
                    userTypeInfo.AddMemberName("Value");
                    xamlType = userTypeInfo;
                }
                break;

            case 162:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
                    userTypeInfo.StaticInitializer = StaticInitializer_162_ProgressRingTemplateSettings;
                    userTypeInfo.SetIsReturnTypeStub();
                    xamlType = userTypeInfo;
                }
                break;

            case 163:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userTypeInfo.Activator = Activate_163_ConnectPage;
                    userTypeInfo.StaticInitializer = StaticInitializer_163_ConnectPage;
                    userTypeInfo.AddMemberName("ViewModel");
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 164:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("CommunityToolkit.Mvvm.ComponentModel.ObservableValidator"));
                    userTypeInfo.StaticInitializer = StaticInitializer_164_ConnectPageViewModel;
                    userTypeInfo.SetIsReturnTypeStub();
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 165:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("CommunityToolkit.Mvvm.ComponentModel.ObservableObject"));
                    userTypeInfo.StaticInitializer = StaticInitializer_165_ObservableValidator;
                    xamlType = userTypeInfo;
                }
                break;

            case 166:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    userTypeInfo.Activator = Activate_166_ColorToSolidBrushConverter;
                    userTypeInfo.StaticInitializer = StaticInitializer_166_ColorToSolidBrushConverter;
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 167:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userTypeInfo.Activator = Activate_167_ControlTestPage;
                    userTypeInfo.StaticInitializer = StaticInitializer_167_ControlTestPage;
                    userTypeInfo.AddMemberName("ViewModel");
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 168:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("AlbeNex.LR.UI11.ViewModels.ControllerViewModel"));
                    userTypeInfo.StaticInitializer = StaticInitializer_168_ControlTestPageViewModel;
                    userTypeInfo.SetIsReturnTypeStub();
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 169:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userTypeInfo.Activator = Activate_169_DriveFilePage;
                    userTypeInfo.StaticInitializer = StaticInitializer_169_DriveFilePage;
                    userTypeInfo.AddMemberName("ViewModel");
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 170:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("AlbeNex.LR.UI11.ViewModels.ControllerViewModel"));
                    userTypeInfo.StaticInitializer = StaticInitializer_170_DriveFilePageViewModel;
                    userTypeInfo.SetIsReturnTypeStub();
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 171:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    userTypeInfo.Activator = Activate_171_SensorStateToColorConverter;
                    userTypeInfo.StaticInitializer = StaticInitializer_171_SensorStateToColorConverter;
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 172:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userTypeInfo.Activator = Activate_172_EnvironmentPage;
                    userTypeInfo.StaticInitializer = StaticInitializer_172_EnvironmentPage;
                    userTypeInfo.AddMemberName("ViewModel");
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 173:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("AlbeNex.LR.UI11.ViewModels.ControllerViewModel"));
                    userTypeInfo.StaticInitializer = StaticInitializer_173_EnvironmentPageViewModel;
                    userTypeInfo.SetIsReturnTypeStub();
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 174:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userTypeInfo.Activator = Activate_174_EulaPage;
                    userTypeInfo.StaticInitializer = StaticInitializer_174_EulaPage;
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 175:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userTypeInfo.Activator = Activate_175_FlipTestPage;
                    userTypeInfo.StaticInitializer = StaticInitializer_175_FlipTestPage;
                    userTypeInfo.AddMemberName("ViewModel");
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 176:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("AlbeNex.LR.UI11.ViewModels.ControllerViewModel"));
                    userTypeInfo.StaticInitializer = StaticInitializer_176_FlipTestPageViewModel;
                    userTypeInfo.SetIsReturnTypeStub();
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 177:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Control"));
                    userTypeInfo.Activator = Activate_177_RangeSelector;
                    userTypeInfo.StaticInitializer = StaticInitializer_177_RangeSelector;
                    userTypeInfo.AddMemberName("Minimum");
                    userTypeInfo.AddMemberName("Maximum");
                    userTypeInfo.AddMemberName("RangeStart");
                    userTypeInfo.AddMemberName("RangeEnd");
                    userTypeInfo.AddMemberName("StepFrequency");
                    xamlType = userTypeInfo;
                }
                break;

            case 178:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userTypeInfo.Activator = Activate_178_FrequencySpectrumPage;
                    userTypeInfo.StaticInitializer = StaticInitializer_178_FrequencySpectrumPage;
                    userTypeInfo.AddMemberName("ViewModel");
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 179:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("AlbeNex.LR.UI11.ViewModels.ControllerViewModel"));
                    userTypeInfo.StaticInitializer = StaticInitializer_179_FrequencySpectrumPageViewModel;
                    userTypeInfo.SetIsReturnTypeStub();
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 180:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userTypeInfo.Activator = Activate_180_LrSettingsPage;
                    userTypeInfo.StaticInitializer = StaticInitializer_180_LrSettingsPage;
                    userTypeInfo.AddMemberName("ViewModel");
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 181:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("AlbeNex.LR.UI11.ViewModels.ControllerViewModel"));
                    userTypeInfo.StaticInitializer = StaticInitializer_181_LrSettingsPageViewModel;
                    userTypeInfo.SetIsReturnTypeStub();
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 182:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userTypeInfo.Activator = Activate_182_LrUserLevelPage;
                    userTypeInfo.StaticInitializer = StaticInitializer_182_LrUserLevelPage;
                    userTypeInfo.AddMemberName("ViewModel");
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 183:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("CommunityToolkit.Mvvm.ComponentModel.ObservableObject"));
                    userTypeInfo.StaticInitializer = StaticInitializer_183_LrUserLevelPageViewModel;
                    userTypeInfo.SetIsReturnTypeStub();
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 184:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userTypeInfo.Activator = Activate_184_McmPage;
                    userTypeInfo.StaticInitializer = StaticInitializer_184_McmPage;
                    userTypeInfo.AddMemberName("ViewModel");
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 185:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("AlbeNex.LR.UI11.ViewModels.ControllerViewModel"));
                    userTypeInfo.StaticInitializer = StaticInitializer_185_McmPageViewModel;
                    userTypeInfo.SetIsReturnTypeStub();
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 186:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Window"));
                    userTypeInfo.Activator = Activate_186_ModalWindow;
                    userTypeInfo.StaticInitializer = StaticInitializer_186_ModalWindow;
                    userTypeInfo.AddMemberName("IsTitleBarCloseButtonEnabled");
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 187:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Window"));
                    userTypeInfo.Activator = Activate_187_PageContainerWindow;
                    userTypeInfo.StaticInitializer = StaticInitializer_187_PageContainerWindow;
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 188:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userTypeInfo.Activator = Activate_188_SelfTestPage;
                    userTypeInfo.StaticInitializer = StaticInitializer_188_SelfTestPage;
                    userTypeInfo.AddMemberName("ViewModel");
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 189:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("AlbeNex.LR.UI11.ViewModels.ControllerViewModel"));
                    userTypeInfo.StaticInitializer = StaticInitializer_189_SelfTestPageViewModel;
                    userTypeInfo.SetIsReturnTypeStub();
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 190:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.MenuFlyoutItem"));
                    userTypeInfo.Activator = Activate_190_RadioMenuFlyoutItem;
                    userTypeInfo.StaticInitializer = StaticInitializer_190_RadioMenuFlyoutItem;
                    userTypeInfo.AddMemberName("GroupName");
                    userTypeInfo.AddMemberName("IsChecked");
                    userTypeInfo.AddMemberName("AreCheckStatesEnabled");
                    xamlType = userTypeInfo;
                }
                break;

            case 191:
                {
                    XamlSystemBaseType baseTypeInfo =
                        new XamlSystemBaseType(typeName, userType);
                    xamlType = baseTypeInfo;
                }
                break;

            case 192:
                {
                    XamlSystemBaseType baseTypeInfo =
                        new XamlSystemBaseType(typeName, userType);
                    xamlType = baseTypeInfo;
                }
                break;

            case 193:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                    userTypeInfo.StaticInitializer = StaticInitializer_193_VideoCrosshairImage;
                    userTypeInfo.AddEnumValue("None", global::AlbeNex.LR.UI11.Video.VideoCrosshairImage.None);
                    userTypeInfo.AddEnumValue("X", global::AlbeNex.LR.UI11.Video.VideoCrosshairImage.X);
                    userTypeInfo.AddEnumValue("Plus", global::AlbeNex.LR.UI11.Video.VideoCrosshairImage.Plus);
                    userTypeInfo.AddEnumValue("Square", global::AlbeNex.LR.UI11.Video.VideoCrosshairImage.Square);
                    userTypeInfo.AddEnumValue("Circle", global::AlbeNex.LR.UI11.Video.VideoCrosshairImage.Circle);
                    userTypeInfo.AddEnumValue("HalfInchTb", global::AlbeNex.LR.UI11.Video.VideoCrosshairImage.HalfInchTb);
                    userTypeInfo.AddEnumValue("OneInchTb", global::AlbeNex.LR.UI11.Video.VideoCrosshairImage.OneInchTb);
                    userTypeInfo.AddEnumValue("OneAndHalfInchTb", global::AlbeNex.LR.UI11.Video.VideoCrosshairImage.OneAndHalfInchTb);
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 194:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userTypeInfo.Activator = Activate_194_VideoCrosshairControl;
                    userTypeInfo.StaticInitializer = StaticInitializer_194_VideoCrosshairControl;
                    userTypeInfo.AddMemberName("CrosshairImage");
                    userTypeInfo.AddMemberName("CrosshairColor");
                    userTypeInfo.AddMemberName("CrosshairThickness");
                    userTypeInfo.AddMemberName("CrosshairOpacity");
                    userTypeInfo.AddMemberName("CrosshairCalibrationCoefficients");
                    userTypeInfo.AddMemberName("ShowVirtualLaser");
                    userTypeInfo.AddMemberName("VirtualLaserColor");
                    userTypeInfo.AddMemberName("VirtualLaserOpacity");
                    userTypeInfo.AddMemberName("VirtualLaserSize");
                    userTypeInfo.AddMemberName("IsInvertedVideo");
                    userTypeInfo.AddMemberName("CrosshairScale");
                    userTypeInfo.AddMemberName("TbCrosshairScale");
                    userTypeInfo.AddMemberName("CalibrationAzOffset");
                    userTypeInfo.AddMemberName("CurrentAzimuth");
                    userTypeInfo.AddMemberName("CurrentZoom");
                    userTypeInfo.AddMemberName("SysResolution");
                    userTypeInfo.AddMemberName("NormalizedCrosshairCenter");
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 195:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.ValueType"));
                    userTypeInfo.StaticInitializer = StaticInitializer_195_VideoCalibrationCoefficients;
                    userTypeInfo.SetIsReturnTypeStub();
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 196:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.ValueType"));
                    userTypeInfo.StaticInitializer = StaticInitializer_196_Vector2;
                    userTypeInfo.SetIsReturnTypeStub();
                    xamlType = userTypeInfo;
                }
                break;

            case 197:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    userTypeInfo.Activator = Activate_197_VideoControl;
                    userTypeInfo.StaticInitializer = StaticInitializer_197_VideoControl;
                    userTypeInfo.AddMemberName("VideoStreamErrorMessage");
                    userTypeInfo.AddMemberName("CaptureImageCommand");
                    userTypeInfo.AddMemberName("CaptureRawImageCommand");
                    userTypeInfo.AddMemberName("CrosshairOpacity");
                    userTypeInfo.AddMemberName("PmaAz");
                    userTypeInfo.AddMemberName("CrosshairImage");
                    userTypeInfo.AddMemberName("CrosshairThickness");
                    userTypeInfo.AddMemberName("Zoom");
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 198:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    userTypeInfo.Activator = Activate_198_VideoPage;
                    userTypeInfo.StaticInitializer = StaticInitializer_198_VideoPage;
                    userTypeInfo.AddMemberName("ViewModel");
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;

            case 199:
                {
                    XamlUserType userTypeInfo =
                        new XamlUserType(this, typeName, userType, GetXamlTypeByName("AlbeNex.LR.UI11.ViewModels.ControllerViewModel"));
                    userTypeInfo.StaticInitializer = StaticInitializer_199_VideoPageViewModel;
                    userTypeInfo.SetIsReturnTypeStub();
                    userTypeInfo.SetIsLocalType();
                    xamlType = userTypeInfo;
                }
                break;
            }
            return xamlType;
        }
    }
}

#pragma warning restore 1591

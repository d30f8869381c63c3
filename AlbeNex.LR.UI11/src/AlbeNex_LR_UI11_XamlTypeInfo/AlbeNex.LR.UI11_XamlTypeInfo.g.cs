#pragma warning disable 1591

namespace AlbeNex.LR.UI11.AlbeNex_LR_UI11_XamlTypeInfo
{
    internal partial class XamlTypeInfoProvider
    {
        private int LookupTypeIndexByName(string typeName)
        {
            if (_typeNameTable == null)
            {
                InitTypeTables();
            }

            for (int i=0; i<_typeNameTable.Length; i++)
            {
                if (string.CompareOrdinal(_typeNameTable[i], typeName)== 0)
                {
                    return i;
                }
            }

            return -1;
        }

        private int LookupTypeIndexByType(global::System.Type type)
        {
            if (_typeTable == null)
            {
                InitTypeTables();
            }

            for (int i=0; i<_typeTable.Length; i++)
            {
                if(type == _typeTable[i])
                {
                    return i;
                }
            }

            return -1;
        }

        private object Activate_0_ChartControl() { return new global::AlbeNex.LR.UI11.Controls.ChartControl(); }
        private object Activate_3_Plot() { return new global::ScottPlot.Plot(); }
        private object Activate_5_AutofocusChartControl() { return new global::AlbeNex.LR.UI11.Controls.AutofocusChartControl(); }
        private object Activate_7_WinUIPlot() { return new global::ScottPlot.WinUI.WinUIPlot(); }
        private object Activate_17_DoubleTextBlock() { return new global::AlbeNex.LR.UI11.Controls.DoubleTextBlock(); }
        private object Activate_22_DoubleValidatingTextBox() { return new global::AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox(); }
        private object Activate_25_EnumComboBox() { return new global::AlbeNex.LR.UI11.Controls.EnumComboBox(); }
        private object Activate_27_EnvironmentTextBlock() { return new global::AlbeNex.LR.UI11.Controls.EnvironmentTextBlock(); }
        private object Activate_28_FrequencySpectrumChartControl() { return new global::AlbeNex.LR.UI11.Controls.FrequencySpectrumChartControl(); }
        private object Activate_29_SpectrumInfo() { return new global::AlbeNex.LR.UI11.ViewModels.SpectrumInfo(); }
        private object Activate_30_BooleanToErrorGylphConverter() { return new global::AlbeNex.LR.UI11.Controls.BooleanToErrorGylphConverter(); }
        private object Activate_31_HealthStatusListView() { return new global::AlbeNex.LR.UI11.Controls.HealthStatusListView(); }
        private object Activate_32_ObservableCollection() { return new global::System.Collections.ObjectModel.ObservableCollection<global::AlbeNex.LR.UI11.ViewModels.HealthCodeVM>(); }
        private object Activate_33_Collection() { return new global::System.Collections.ObjectModel.Collection<global::AlbeNex.LR.UI11.ViewModels.HealthCodeVM>(); }
        private object Activate_36_SplitButton() { return new global::Microsoft.UI.Xaml.Controls.SplitButton(); }
        private object Activate_40_ColorPicker() { return new global::Microsoft.UI.Xaml.Controls.ColorPicker(); }
        private object Activate_47_InlineColorPicker() { return new global::AlbeNex.LR.UI11.Controls.InlineColorPicker(); }
        private object Activate_48_IntValidatingTextBox() { return new global::AlbeNex.LR.UI11.Controls.IntValidatingTextBox(); }
        private object Activate_49_NotNullToVisibilityConverter() { return new global::AlbeNex.LR.UI11.Converters.NotNullToVisibilityConverter(); }
        private object Activate_50_LrStateToColorConverter() { return new global::AlbeNex.LR.UI11.Converters.LrStateToColorConverter(); }
        private object Activate_51_LastErrorLabel() { return new global::AlbeNex.LR.UI11.Controls.LastErrorLabel(); }
        private object Activate_52_LimitsTextBox() { return new global::AlbeNex.LR.UI11.Controls.LimitsTextBox(); }
        private object Activate_53_VisibleWhenZeroConverter() { return new global::AlbeNex.LR.UI11.Converters.VisibleWhenZeroConverter(); }
        private object Activate_54_LrOnlineHostsListControl() { return new global::AlbeNex.LR.UI11.Controls.LrOnlineHostsListControl(); }
        private object Activate_55_ObservableCollection() { return new global::System.Collections.ObjectModel.ObservableCollection<global::AlbeNex.LR.UI11.ViewModels.LrOnlineHostViewModel>(); }
        private object Activate_56_Collection() { return new global::System.Collections.ObjectModel.Collection<global::AlbeNex.LR.UI11.ViewModels.LrOnlineHostViewModel>(); }
        private object Activate_58_EntryStateToColorConverter() { return new global::AlbeNex.LR.UI11.Converters.EntryStateToColorConverter(); }
        private object Activate_59_InverseBooleanConverter() { return new global::AlbeNex.LR.UI11.Converters.InverseBooleanConverter(); }
        private object Activate_60_DisableTreeViewConverter() { return new global::AlbeNex.LR.UI11.Converters.DisableTreeViewConverter(); }
        private object Activate_61_ObjToDoubleConverter() { return new global::AlbeNex.LR.UI11.Controls.ObjToDoubleConverter(); }
        private object Activate_62_ObjToIntConverter() { return new global::AlbeNex.LR.UI11.Controls.ObjToIntConverter(); }
        private object Activate_63_ObjToBoolConverter() { return new global::AlbeNex.LR.UI11.Controls.ObjToBoolConverter(); }
        private object Activate_64_ConfigEntryTemplateSelector() { return new global::AlbeNex.LR.UI11.Controls.ConfigEntryTemplateSelector(); }
        private object Activate_67_DockPanel() { return new global::CommunityToolkit.WinUI.Controls.DockPanel(); }
        private object Activate_72_TreeView() { return new global::Microsoft.UI.Xaml.Controls.TreeView(); }
        private object Activate_77_TreeViewNode() { return new global::Microsoft.UI.Xaml.Controls.TreeViewNode(); }
        private object Activate_81_GridSplitter() { return new global::CommunityToolkit.WinUI.Controls.GridSplitter(); }
        private object Activate_86_TreeViewItem() { return new global::Microsoft.UI.Xaml.Controls.TreeViewItem(); }
        private object Activate_89_TreeViewItemTemplateSettings() { return new global::Microsoft.UI.Xaml.Controls.TreeViewItemTemplateSettings(); }
        private object Activate_90_LrSettingsControl() { return new global::AlbeNex.LR.UI11.Controls.LrSettingsControl(); }
        private object Activate_92_LrStatusControl() { return new global::AlbeNex.LR.UI11.Controls.LrStatusControl(); }
        private object Activate_93_InfoBar() { return new global::Microsoft.UI.Xaml.Controls.InfoBar(); }
        private object Activate_97_InfoBarTemplateSettings() { return new global::Microsoft.UI.Xaml.Controls.InfoBarTemplateSettings(); }
        private object Activate_98_NmInfoBarControl() { return new global::AlbeNex.LR.UI11.Controls.NmInfoBarControl(); }
        private object Activate_99_PassFailGlyph() { return new global::AlbeNex.LR.UI11.Controls.PassFailGlyph(); }
        private object Activate_100_NumberBox() { return new global::Microsoft.UI.Xaml.Controls.NumberBox(); }
        private object Activate_105_SliderSpinnerControl() { return new global::AlbeNex.LR.UI11.Controls.SliderSpinnerControl(); }
        private object Activate_106_SafeDataGrid() { return new global::AlbeNex.LR.UI11.Controls.SafeDataGrid(); }
        private object Activate_107_DataGrid() { return new global::CommunityToolkit.WinUI.UI.Controls.DataGrid(); }
        private object Activate_110_ObservableCollection() { return new global::System.Collections.ObjectModel.ObservableCollection<global::CommunityToolkit.WinUI.UI.Controls.DataGridColumn>(); }
        private object Activate_111_Collection() { return new global::System.Collections.ObjectModel.Collection<global::CommunityToolkit.WinUI.UI.Controls.DataGridColumn>(); }
        private object Activate_124_ObservableCollection() { return new global::System.Collections.ObjectModel.ObservableCollection<global::Microsoft.UI.Xaml.Style>(); }
        private object Activate_125_Collection() { return new global::System.Collections.ObjectModel.Collection<global::Microsoft.UI.Xaml.Style>(); }
        private object Activate_127_DataGridTemplateColumn() { return new global::CommunityToolkit.WinUI.UI.Controls.DataGridTemplateColumn(); }
        private object Activate_128_StatTableControl() { return new global::AlbeNex.LR.UI11.Controls.StatTableControl(); }
        private object Activate_129_InfoBarSeverityToBrushConverter() { return new global::AlbeNex.LR.UI11.Converters.InfoBarSeverityToBrushConverter(); }
        private object Activate_130_StatusBarControl() { return new global::AlbeNex.LR.UI11.Controls.StatusBarControl(); }
        private object Activate_131_ObservableCollection() { return new global::System.Collections.ObjectModel.ObservableCollection<global::AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel>(); }
        private object Activate_132_Collection() { return new global::System.Collections.ObjectModel.Collection<global::AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel>(); }
        private object Activate_136_BooleanToVisibilityConverter() { return new global::AlbeNex.LR.UI11.Converters.BooleanToVisibilityConverter(); }
        private object Activate_137_LogLevelToColorConverter() { return new global::AlbeNex.LR.UI11.Converters.LogLevelToColorConverter(); }
        private object Activate_138_StatusMessagesControl() { return new global::AlbeNex.LR.UI11.Controls.StatusMessagesControl(); }
        private object Activate_139_SystemStatusControl() { return new global::AlbeNex.LR.UI11.Controls.SystemStatusControl(); }
        private object Activate_140_TriStateGlyph() { return new global::AlbeNex.LR.UI11.Controls.TriStateGlyph(); }
        private object Activate_144_WindowService() { return new global::AlbeNex.LR.UI11.Services.WindowService(); }
        private object Activate_145_DropDownButton() { return new global::Microsoft.UI.Xaml.Controls.DropDownButton(); }
        private object Activate_147_Expander() { return new global::Microsoft.UI.Xaml.Controls.Expander(); }
        private object Activate_150_AboutPage() { return new global::AlbeNex.LR.UI11.Pages.AboutPage(); }
        private object Activate_152_AboutPageViewModel() { return new global::AlbeNex.LR.UI11.ViewModels.AboutPageViewModel(); }
        private object Activate_154_NavigationViewHeaderBehavior() { return new global::AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior(); }
        private object Activate_157_NavigationView() { return new global::Microsoft.UI.Xaml.Controls.NavigationView(); }
        private object Activate_159_BeamPositionPage() { return new global::AlbeNex.LR.UI11.Pages.BeamPositionPage(); }
        private object Activate_161_ProgressRing() { return new global::Microsoft.UI.Xaml.Controls.ProgressRing(); }
        private object Activate_163_ConnectPage() { return new global::AlbeNex.LR.UI11.Pages.ConnectPage(); }
        private object Activate_166_ColorToSolidBrushConverter() { return new global::AlbeNex.LR.UI11.Converters.ColorToSolidBrushConverter(); }
        private object Activate_167_ControlTestPage() { return new global::AlbeNex.LR.UI11.Pages.ControlTestPage(); }
        private object Activate_169_DriveFilePage() { return new global::AlbeNex.LR.UI11.Pages.DriveFilePage(); }
        private object Activate_171_SensorStateToColorConverter() { return new global::AlbeNex.LR.UI11.Pages.SensorStateToColorConverter(); }
        private object Activate_172_EnvironmentPage() { return new global::AlbeNex.LR.UI11.Pages.EnvironmentPage(); }
        private object Activate_174_EulaPage() { return new global::AlbeNex.LR.UI11.Pages.EulaPage(); }
        private object Activate_175_FlipTestPage() { return new global::AlbeNex.LR.UI11.Pages.FlipTestPage(); }
        private object Activate_177_RangeSelector() { return new global::CommunityToolkit.WinUI.Controls.RangeSelector(); }
        private object Activate_178_FrequencySpectrumPage() { return new global::AlbeNex.LR.UI11.Pages.FrequencySpectrumPage(); }
        private object Activate_179_FrequencySpectrumPageViewModel() { return new global::AlbeNex.LR.UI11.ViewModels.FrequencySpectrumPageViewModel(); }
        private object Activate_180_LrSettingsPage() { return new global::AlbeNex.LR.UI11.Pages.LrSettingsPage(); }
        private object Activate_182_LrUserLevelPage() { return new global::AlbeNex.LR.UI11.Pages.LrUserLevelPage(); }
        private object Activate_183_LrUserLevelPageViewModel() { return new global::AlbeNex.LR.UI11.ViewModels.LrUserLevelPageViewModel(); }
        private object Activate_184_McmPage() { return new global::AlbeNex.LR.UI11.Pages.McmPage(); }
        private object Activate_186_ModalWindow() { return new global::AlbeNex.LR.UI11.Pages.ModalWindow(); }
        private object Activate_187_PageContainerWindow() { return new global::AlbeNex.LR.UI11.Pages.PageContainerWindow(); }
        private object Activate_188_SelfTestPage() { return new global::AlbeNex.LR.UI11.Pages.SelfTestPage(); }
        private object Activate_190_RadioMenuFlyoutItem() { return new global::Microsoft.UI.Xaml.Controls.RadioMenuFlyoutItem(); }
        private object Activate_194_VideoCrosshairControl() { return new global::AlbeNex.LR.UI11.Video.Controls.VideoCrosshairControl(); }
        private object Activate_197_VideoControl() { return new global::AlbeNex.LR.UI11.Video.Controls.VideoControl(); }
        private object Activate_198_VideoPage() { return new global::AlbeNex.LR.UI11.Video.Pages.VideoPage(); }
        private void StaticInitializer_0_ChartControl()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Controls.ChartControl).TypeHandle);
        }
        private void StaticInitializer_3_Plot()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::ScottPlot.Plot).TypeHandle);
        }
        private void StaticInitializer_5_AutofocusChartControl()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Controls.AutofocusChartControl).TypeHandle);
        }
        private void StaticInitializer_6_IReadOnlyList()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Collections.Generic.IReadOnlyList<global::AlbeNex.LR.Geom11.ScanPoint>).TypeHandle);

        }
        private void StaticInitializer_7_WinUIPlot()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::ScottPlot.WinUI.WinUIPlot).TypeHandle);
        }
        private void StaticInitializer_8_IMultiplot()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::ScottPlot.IMultiplot).TypeHandle);
        }
        private void StaticInitializer_9_GRContext()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SkiaSharp.GRContext).TypeHandle);
        }
        private void StaticInitializer_10_GRRecordingContext()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SkiaSharp.GRRecordingContext).TypeHandle);
        }
        private void StaticInitializer_11_SKObject()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SkiaSharp.SKObject).TypeHandle);
        }
        private void StaticInitializer_12_SKNativeObject()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SkiaSharp.SKNativeObject).TypeHandle);
        }
        private void StaticInitializer_13_IPlotMenu()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::ScottPlot.IPlotMenu).TypeHandle);
        }
        private void StaticInitializer_14_UserInputProcessor()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::ScottPlot.Interactivity.UserInputProcessor).TypeHandle);
        }
        private void StaticInitializer_17_DoubleTextBlock()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Controls.DoubleTextBlock).TypeHandle);
        }
        private void StaticInitializer_19_UnitType()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.Common11.Settings.Config.UnitType).TypeHandle);
        }
        private void StaticInitializer_20_Enum()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Enum).TypeHandle);
        }
        private void StaticInitializer_21_ValueType()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.ValueType).TypeHandle);
        }
        private void StaticInitializer_22_DoubleValidatingTextBox()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox).TypeHandle);
        }
        private void StaticInitializer_25_EnumComboBox()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Controls.EnumComboBox).TypeHandle);
        }
        private void StaticInitializer_27_EnvironmentTextBlock()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Controls.EnvironmentTextBlock).TypeHandle);
        }
        private void StaticInitializer_28_FrequencySpectrumChartControl()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Controls.FrequencySpectrumChartControl).TypeHandle);
        }
        private void StaticInitializer_29_SpectrumInfo()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.ViewModels.SpectrumInfo).TypeHandle);
        }
        private void StaticInitializer_30_BooleanToErrorGylphConverter()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Controls.BooleanToErrorGylphConverter).TypeHandle);
        }
        private void StaticInitializer_31_HealthStatusListView()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Controls.HealthStatusListView).TypeHandle);
        }
        private void StaticInitializer_32_ObservableCollection()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Collections.ObjectModel.ObservableCollection<global::AlbeNex.LR.UI11.ViewModels.HealthCodeVM>).TypeHandle);
        }
        private void StaticInitializer_33_Collection()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Collections.ObjectModel.Collection<global::AlbeNex.LR.UI11.ViewModels.HealthCodeVM>).TypeHandle);
        }
        private void StaticInitializer_34_HealthCodeVM()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.ViewModels.HealthCodeVM).TypeHandle);
        }
        private void StaticInitializer_35_ObservableObject()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::CommunityToolkit.Mvvm.ComponentModel.ObservableObject).TypeHandle);
        }
        private void StaticInitializer_36_SplitButton()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.SplitButton).TypeHandle);
        }
        private void StaticInitializer_39_ICommand()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Windows.Input.ICommand).TypeHandle);
        }
        private void StaticInitializer_40_ColorPicker()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.ColorPicker).TypeHandle);
        }
        private void StaticInitializer_42_Color()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Windows.UI.Color).TypeHandle);
        }
        private void StaticInitializer_43_ColorSpectrumComponents()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.ColorSpectrumComponents).TypeHandle);
        }
        private void StaticInitializer_44_ColorSpectrumShape()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.ColorSpectrumShape).TypeHandle);
        }
        private void StaticInitializer_46_Nullable()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Nullable<global::Windows.UI.Color>).TypeHandle);
        }
        private void StaticInitializer_47_InlineColorPicker()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Controls.InlineColorPicker).TypeHandle);
        }
        private void StaticInitializer_48_IntValidatingTextBox()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Controls.IntValidatingTextBox).TypeHandle);
        }
        private void StaticInitializer_49_NotNullToVisibilityConverter()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Converters.NotNullToVisibilityConverter).TypeHandle);
        }
        private void StaticInitializer_50_LrStateToColorConverter()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Converters.LrStateToColorConverter).TypeHandle);
        }
        private void StaticInitializer_51_LastErrorLabel()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Controls.LastErrorLabel).TypeHandle);
        }
        private void StaticInitializer_52_LimitsTextBox()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Controls.LimitsTextBox).TypeHandle);
        }
        private void StaticInitializer_53_VisibleWhenZeroConverter()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Converters.VisibleWhenZeroConverter).TypeHandle);
        }
        private void StaticInitializer_54_LrOnlineHostsListControl()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Controls.LrOnlineHostsListControl).TypeHandle);
        }
        private void StaticInitializer_55_ObservableCollection()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Collections.ObjectModel.ObservableCollection<global::AlbeNex.LR.UI11.ViewModels.LrOnlineHostViewModel>).TypeHandle);
        }
        private void StaticInitializer_56_Collection()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Collections.ObjectModel.Collection<global::AlbeNex.LR.UI11.ViewModels.LrOnlineHostViewModel>).TypeHandle);
        }
        private void StaticInitializer_57_LrOnlineHostViewModel()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.ViewModels.LrOnlineHostViewModel).TypeHandle);
        }
        private void StaticInitializer_58_EntryStateToColorConverter()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Converters.EntryStateToColorConverter).TypeHandle);
        }
        private void StaticInitializer_59_InverseBooleanConverter()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Converters.InverseBooleanConverter).TypeHandle);
        }
        private void StaticInitializer_60_DisableTreeViewConverter()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Converters.DisableTreeViewConverter).TypeHandle);
        }
        private void StaticInitializer_61_ObjToDoubleConverter()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Controls.ObjToDoubleConverter).TypeHandle);
        }
        private void StaticInitializer_62_ObjToIntConverter()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Controls.ObjToIntConverter).TypeHandle);
        }
        private void StaticInitializer_63_ObjToBoolConverter()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Controls.ObjToBoolConverter).TypeHandle);
        }
        private void StaticInitializer_64_ConfigEntryTemplateSelector()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Controls.ConfigEntryTemplateSelector).TypeHandle);
        }
        private void StaticInitializer_67_DockPanel()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::CommunityToolkit.WinUI.Controls.DockPanel).TypeHandle);
        }
        private void StaticInitializer_69_Thickness()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Thickness).TypeHandle);
        }
        private void StaticInitializer_70_Dock()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::CommunityToolkit.WinUI.Controls.Dock).TypeHandle);
        }
        private void StaticInitializer_72_TreeView()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.TreeView).TypeHandle);
        }
        private void StaticInitializer_76_IList()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Collections.Generic.IList<global::Microsoft.UI.Xaml.Controls.TreeViewNode>).TypeHandle);

        }
        private void StaticInitializer_77_TreeViewNode()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.TreeViewNode).TypeHandle);
        }
        private void StaticInitializer_79_IList()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Collections.Generic.IList<object>).TypeHandle);

        }
        private void StaticInitializer_80_TreeViewSelectionMode()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.TreeViewSelectionMode).TypeHandle);
        }
        private void StaticInitializer_81_GridSplitter()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::CommunityToolkit.WinUI.Controls.GridSplitter).TypeHandle);
        }
        private void StaticInitializer_82_SizerBase()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::CommunityToolkit.WinUI.Controls.SizerBase).TypeHandle);
        }
        private void StaticInitializer_83_GridResizeDirection()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::CommunityToolkit.WinUI.Controls.GridSplitter.GridResizeDirection).TypeHandle);
        }
        private void StaticInitializer_84_GridResizeBehavior()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::CommunityToolkit.WinUI.Controls.GridSplitter.GridResizeBehavior).TypeHandle);
        }
        private void StaticInitializer_85_InputSystemCursorShape()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Input.InputSystemCursorShape).TypeHandle);
        }
        private void StaticInitializer_86_TreeViewItem()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.TreeViewItem).TypeHandle);
        }
        private void StaticInitializer_89_TreeViewItemTemplateSettings()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.TreeViewItemTemplateSettings).TypeHandle);
        }
        private void StaticInitializer_90_LrSettingsControl()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Controls.LrSettingsControl).TypeHandle);
        }
        private void StaticInitializer_91_GridLength()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.GridLength).TypeHandle);
        }
        private void StaticInitializer_92_LrStatusControl()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Controls.LrStatusControl).TypeHandle);
        }
        private void StaticInitializer_93_InfoBar()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.InfoBar).TypeHandle);
        }
        private void StaticInitializer_94_InfoBarSeverity()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.InfoBarSeverity).TypeHandle);
        }
        private void StaticInitializer_97_InfoBarTemplateSettings()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.InfoBarTemplateSettings).TypeHandle);
        }
        private void StaticInitializer_98_NmInfoBarControl()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Controls.NmInfoBarControl).TypeHandle);
        }
    }
}

#pragma warning restore 1591

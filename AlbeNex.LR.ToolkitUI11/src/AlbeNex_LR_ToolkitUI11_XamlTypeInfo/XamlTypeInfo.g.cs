#pragma warning disable 1591


namespace AlbeNex.LR.ToolkitUI11.AlbeNex_LR_ToolkitUI11_XamlTypeInfo
{
    /// <summary>
    /// XamlTypeInfoProvider.
    /// </summary>
    internal partial class XamlTypeInfoProvider
    {
        // Method to provide a Type from a string which represents its name.
        private int LookupTypeIndexByName(string typeName)
        {
            if (_typeNameTable == null)
            {
                InitTypeTables();
            }
            for (int i = 0; i < _typeNameTable.Length; i++)
            {
                if (string.CompareOrdinal(_typeNameTable[i], typeName) == 0)
                {
                    return i;
                }
            }
            return -1;
        }
        // Method to provide an index from a Type reference.
        private int LookupTypeIndexByType(global::System.Type type)
        {
            if (_typeTable == null)
            {
                InitTypeTables();
            }
            for (int i = 0; i < _typeTable.Length; i++)
            {
                if (type == _typeTable[i])
                {
                    return i;
                }
            }
            return -1;
        }

        private object Activate_0_InverseBooleanConverter()
        {
            return new global::AlbeNex.LR.UI11.Converters.InverseBooleanConverter();
        }
        private object Activate_2_BooleanToVisibilityConverter()
        {
            return new global::AlbeNex.LR.UI11.Converters.BooleanToVisibilityConverter();
        }
        private object Activate_3_AutoMeasurePlanTargetsControl()
        {
            return new global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Controls.AutoMeasurePlanTargetsControl();
        }
        private object Activate_5_DoubleValidatingTextBox()
        {
            return new global::AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox();
        }
        private object Activate_13_NumberBox()
        {
            return new global::Microsoft.UI.Xaml.Controls.NumberBox();
        }
        private object Activate_21_AutoMeasurePlanControl()
        {
            return new global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Controls.AutoMeasurePlanControl();
        }
        private object Activate_22_IntValidatingTextBox()
        {
            return new global::AlbeNex.LR.UI11.Controls.IntValidatingTextBox();
        }
        private object Activate_24_SelectorBar()
        {
            return new global::Microsoft.UI.Xaml.Controls.SelectorBar();
        }
        private object Activate_26_SelectorBarItem()
        {
            return new global::Microsoft.UI.Xaml.Controls.SelectorBarItem();
        }
        private object Activate_27_ItemContainer()
        {
            return new global::Microsoft.UI.Xaml.Controls.ItemContainer();
        }
        private object Activate_30_AutoMeasureResultsControl()
        {
            return new global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Controls.AutoMeasureResultsControl();
        }
        private object Activate_31_NavigationViewHeaderBehavior()
        {
            return new global::AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior();
        }
        private object Activate_35_NavigationView()
        {
            return new global::Microsoft.UI.Xaml.Controls.NavigationView();
        }
        private object Activate_39_WindowService()
        {
            return new global::AlbeNex.LR.UI11.Services.WindowService();
        }
        private object Activate_40_GridSplitter()
        {
            return new global::CommunityToolkit.WinUI.Controls.GridSplitter();
        }
        private object Activate_46_LrStatusControl()
        {
            return new global::AlbeNex.LR.UI11.Controls.LrStatusControl();
        }
        private object Activate_47_NmInfoBarControl()
        {
            return new global::AlbeNex.LR.UI11.Controls.NmInfoBarControl();
        }
        private object Activate_48_AutoMeasurePage()
        {
            return new global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Pages.AutoMeasurePage();
        }
        private object Activate_49_ChartControl()
        {
            return new global::AlbeNex.LR.UI11.Controls.ChartControl();
        }
        private object Activate_50_Plot()
        {
            return new global::ScottPlot.Plot();
        }
        private object Activate_51_AutoMeasureResultsDeviationPage()
        {
            return new global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Pages.AutoMeasureResultsDeviationPage();
        }
        private object Activate_53_B89ResultsControl()
        {
            return new global::AlbeNex.LR.ToolkitUI11.B89.Controls.B89ResultsControl();
        }
        private object Activate_58_TriStateGlyph()
        {
            return new global::AlbeNex.LR.UI11.Controls.TriStateGlyph();
        }
        private object Activate_59_B89ViewListControl()
        {
            return new global::AlbeNex.LR.ToolkitUI11.B89.Controls.B89ViewListControl();
        }
        private object Activate_60_ObservableCollection()
        {
            return new global::System.Collections.ObjectModel.ObservableCollection<global::AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm>();
        }
        private object Activate_61_Collection()
        {
            return new global::System.Collections.ObjectModel.Collection<global::AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm>();
        }
        private object Activate_66_B89ViewMeasurementControl()
        {
            return new global::AlbeNex.LR.ToolkitUI11.B89.Controls.B89ViewMeasurementControl();
        }
        private object Activate_67_B89EndOnResultsChartPage()
        {
            return new global::AlbeNex.LR.ToolkitUI11.B89.Pages.B89EndOnResultsChartPage();
        }
        private object Activate_68_NotNullToVisibilityConverter()
        {
            return new global::AlbeNex.LR.UI11.Converters.NotNullToVisibilityConverter();
        }
        private object Activate_69_StatusMessagesControl()
        {
            return new global::AlbeNex.LR.UI11.Controls.StatusMessagesControl();
        }
        private object Activate_70_B89Page()
        {
            return new global::AlbeNex.LR.ToolkitUI11.B89.Pages.B89Page();
        }
        private object Activate_71_B89ResultsChartPage()
        {
            return new global::AlbeNex.LR.ToolkitUI11.B89.Pages.B89ResultsChartPage();
        }
        private object Activate_72_SafeDataGrid()
        {
            return new global::AlbeNex.LR.UI11.Controls.SafeDataGrid();
        }
        private object Activate_73_DataGrid()
        {
            return new global::CommunityToolkit.WinUI.UI.Controls.DataGrid();
        }
        private object Activate_76_ObservableCollection()
        {
            return new global::System.Collections.ObjectModel.ObservableCollection<global::CommunityToolkit.WinUI.UI.Controls.DataGridColumn>();
        }
        private object Activate_77_Collection()
        {
            return new global::System.Collections.ObjectModel.Collection<global::CommunityToolkit.WinUI.UI.Controls.DataGridColumn>();
        }
        private object Activate_92_ObservableCollection()
        {
            return new global::System.Collections.ObjectModel.ObservableCollection<global::Microsoft.UI.Xaml.Style>();
        }
        private object Activate_93_Collection()
        {
            return new global::System.Collections.ObjectModel.Collection<global::Microsoft.UI.Xaml.Style>();
        }
        private object Activate_95_DataGridTemplateColumn()
        {
            return new global::CommunityToolkit.WinUI.UI.Controls.DataGridTemplateColumn();
        }
        private object Activate_96_DoubleTextBlock()
        {
            return new global::AlbeNex.LR.UI11.Controls.DoubleTextBlock();
        }
        private object Activate_97_PassFailGlyph()
        {
            return new global::AlbeNex.LR.UI11.Controls.PassFailGlyph();
        }
        private object Activate_98_B89ViewMeasurementPage()
        {
            return new global::AlbeNex.LR.ToolkitUI11.B89.Pages.B89ViewMeasurementPage();
        }
        private object Activate_99_AngleCalViewListControl()
        {
            return new global::AlbeNex.LR.ToolkitUI11.Calibration.Controls.AngleCalViewListControl();
        }
        private object Activate_100_ObservableCollection()
        {
            return new global::System.Collections.ObjectModel.ObservableCollection<global::AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm>();
        }
        private object Activate_101_Collection()
        {
            return new global::System.Collections.ObjectModel.Collection<global::AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm>();
        }
        private object Activate_104_HashSet()
        {
            return new global::System.Collections.Generic.HashSet<global::AlbeNex.LR.Comm11.Core.ActiveHealthCodeEventArgs>();
        }
        private object Activate_106_EventArgs()
        {
            return new global::System.EventArgs();
        }
        private object Activate_108_AngleCalViewMeasurementControl()
        {
            return new global::AlbeNex.LR.ToolkitUI11.Calibration.Controls.AngleCalViewMeasurementControl();
        }
        private object Activate_109_AngleCalDriveFileSelectPage()
        {
            return new global::AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalDriveFileSelectPage();
        }
        private object Activate_110_AngleCalFbpViewMeasurementPage()
        {
            return new global::AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalFbpViewMeasurementPage();
        }
        private object Activate_111_ProgressBar()
        {
            return new global::Microsoft.UI.Xaml.Controls.ProgressBar();
        }
        private object Activate_114_MarkdownTextBlock()
        {
            return new global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock();
        }
        private object Activate_118_StyleDictionary()
        {
            return new global::ColorCode.Styling.StyleDictionary();
        }
        private object Activate_120_Collection()
        {
            return new global::System.Collections.ObjectModel.Collection<global::ColorCode.Styling.Style>();
        }
        private object Activate_124_AngleCalibrationCalculationPage()
        {
            return new global::AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalibrationCalculationPage();
        }
        private object Activate_125_ProgressRing()
        {
            return new global::Microsoft.UI.Xaml.Controls.ProgressRing();
        }
        private object Activate_127_AngleCalibrationCollectionPage()
        {
            return new global::AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalibrationCollectionPage();
        }
        private object Activate_128_AngleCalibrationPage()
        {
            return new global::AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalibrationPage();
        }
        private object Activate_129_AngleCalInnerViewMeasurementPage()
        {
            return new global::AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalInnerViewMeasurementPage();
        }
        private object Activate_130_AngleCalOuterViewMeasurementPage()
        {
            return new global::AlbeNex.LR.ToolkitUI11.Calibration.Pages.AngleCalOuterViewMeasurementPage();
        }
        private object Activate_131_ItemsRepeater()
        {
            return new global::Microsoft.UI.Xaml.Controls.ItemsRepeater();
        }
        private object Activate_133_ItemCollectionTransitionProvider()
        {
            return new global::Microsoft.UI.Xaml.Controls.ItemCollectionTransitionProvider();
        }
        private object Activate_138_List()
        {
            return new global::System.Collections.Generic.List<global::AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem>();
        }
        private object Activate_139_FirmwareComponentSelectionItem()
        {
            return new global::AlbeNex.LR.ToolkitUI11.Firmware.FirmwareComponentSelectionItem();
        }
        private object Activate_140_VersionDisplay()
        {
            return new global::AlbeNex.LR.ToolkitUI11.Firmware.VersionDisplay();
        }
        private object Activate_141_List()
        {
            return new global::System.Collections.Generic.List<string>();
        }
        private object Activate_142_JitterResultToSolidColorBrushConverter()
        {
            return new global::AlbeNex.LR.ToolkitUI11.Helpers.JitterResultToSolidColorBrushConverter();
        }
        private object Activate_143_JitterResultsGridControl()
        {
            return new global::AlbeNex.LR.ToolkitUI11.Controls.JitterResultsGridControl();
        }
        private object Activate_144_MotionBoxScanControl()
        {
            return new global::AlbeNex.LR.ToolkitUI11.Controls.MotionBoxScanControl();
        }
        private object Activate_145_MotionProfileDataChartControl()
        {
            return new global::AlbeNex.LR.ToolkitUI11.Controls.MotionProfileDataChartControl();
        }
        private object Activate_146_MotionStarScanControl()
        {
            return new global::AlbeNex.LR.ToolkitUI11.Controls.MotionStarScanControl();
        }
        private object Activate_147_MultiPointPositionGridControl()
        {
            return new global::AlbeNex.LR.ToolkitUI11.Controls.MultiPointPositionGridControl();
        }
        private object Activate_148_MultiPointResultToSolidColorBrushConverter()
        {
            return new global::AlbeNex.LR.ToolkitUI11.Helpers.MultiPointResultToSolidColorBrushConverter();
        }
        private object Activate_149_MultiPointResultsGridControl()
        {
            return new global::AlbeNex.LR.ToolkitUI11.Controls.MultiPointResultsGridControl();
        }
        private object Activate_150_BoolToLinkSpeedConverter()
        {
            return new global::AlbeNex.LR.ToolkitUI11.Helpers.BoolToLinkSpeedConverter();
        }
        private object Activate_151_InfoBar()
        {
            return new global::Microsoft.UI.Xaml.Controls.InfoBar();
        }
        private object Activate_156_InfoBarTemplateSettings()
        {
            return new global::Microsoft.UI.Xaml.Controls.InfoBarTemplateSettings();
        }
        private object Activate_158_PositionGridControl()
        {
            return new global::AlbeNex.LR.ToolkitUI11.Controls.PositionGridControl();
        }
        private object Activate_159_StareDataChartControl()
        {
            return new global::AlbeNex.LR.ToolkitUI11.Controls.StareDataChartControl();
        }
        private object Activate_160_StareStatsGridControl()
        {
            return new global::AlbeNex.LR.ToolkitUI11.Controls.StareStatsGridControl();
        }
        private object Activate_161_AutofocusChartControl()
        {
            return new global::AlbeNex.LR.UI11.Controls.AutofocusChartControl();
        }
        private object Activate_163_AutofocusPage()
        {
            return new global::AlbeNex.LR.ToolkitUI11.Pages.AutofocusPage();
        }
        private object Activate_164_ConfigCheckerPage()
        {
            return new global::AlbeNex.LR.ToolkitUI11.Pages.ConfigCheckerPage();
        }
        private object Activate_165_FirmwareControlPage()
        {
            return new global::AlbeNex.LR.ToolkitUI11.Pages.FirmwareControlPage();
        }
        private object Activate_166_FirmwareMaintenancePage()
        {
            return new global::AlbeNex.LR.ToolkitUI11.Pages.FirmwareMaintenancePage();
        }
        private object Activate_167_FocusStagePage()
        {
            return new global::AlbeNex.LR.ToolkitUI11.Pages.FocusStagePage();
        }
        private object Activate_169_LrSettingsControl()
        {
            return new global::AlbeNex.LR.UI11.Controls.LrSettingsControl();
        }
        private object Activate_171_MotionControlPage()
        {
            return new global::AlbeNex.LR.ToolkitUI11.Pages.MotionControlPage();
        }
        private object Activate_173_MultiPointTestPage()
        {
            return new global::AlbeNex.LR.ToolkitUI11.Pages.MultiPointTestPage();
        }
        private object Activate_175_NetworkConfigPage()
        {
            return new global::AlbeNex.LR.ToolkitUI11.Pages.NetworkConfigPage();
        }
        private object Activate_176_StarePage()
        {
            return new global::AlbeNex.LR.ToolkitUI11.Pages.StarePage();
        }
        private object Activate_177_VideoTileTestPage()
        {
            return new global::AlbeNex.LR.ToolkitUI11.Pages.VideoTileTestPage();
        }
        private object Activate_178_VideoTileTestPageViewModel()
        {
            return new global::AlbeNex.LR.ToolkitUI11.ViewModels.VideoTileTestPageViewModel();
        }
        private object Activate_179_AzElChartControl()
        {
            return new global::AlbeNex.LR.ToolkitUI11.ScanPath.Controls.AzElChartControl();
        }
        private object Activate_180_RangeChartControl()
        {
            return new global::AlbeNex.LR.ToolkitUI11.ScanPath.Controls.RangeChartControl();
        }
        private object Activate_181_BoxScanPathSettingsPage()
        {
            return new global::AlbeNex.LR.ToolkitUI11.ScanPath.Pages.BoxScanPathSettingsPage();
        }
        private object Activate_182_FromFileScanPathSettingsPage()
        {
            return new global::AlbeNex.LR.ToolkitUI11.ScanPath.Pages.FromFileScanPathSettingsPage();
        }
        private object Activate_183_PolygonPerimeterScanPathSettingsPage()
        {
            return new global::AlbeNex.LR.ToolkitUI11.ScanPath.Pages.PolygonPerimeterScanPathSettingsPage();
        }
        private object Activate_184_ScanPathPage()
        {
            return new global::AlbeNex.LR.ToolkitUI11.ScanPath.Pages.ScanPathPage();
        }
        private object Activate_185_SpiralScanPathSettingsPage()
        {
            return new global::AlbeNex.LR.ToolkitUI11.ScanPath.Pages.SpiralScanPathSettingsPage();
        }
        private object Activate_186_StarScanPathSettingsPage()
        {
            return new global::AlbeNex.LR.ToolkitUI11.ScanPath.Pages.StarScanPathSettingsPage();
        }
        private object Activate_187_WScanPathSettingsPage()
        {
            return new global::AlbeNex.LR.ToolkitUI11.ScanPath.Pages.WScanPathSettingsPage();
        }
        private object Activate_188_TreeViewNode()
        {
            return new global::Microsoft.UI.Xaml.Controls.TreeViewNode();
        }
        private void StaticInitializer_0_InverseBooleanConverter()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Converters.InverseBooleanConverter).TypeHandle);
        }
        private void StaticInitializer_2_BooleanToVisibilityConverter()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Converters.BooleanToVisibilityConverter).TypeHandle);
        }
        private void StaticInitializer_3_AutoMeasurePlanTargetsControl()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Controls.AutoMeasurePlanTargetsControl).TypeHandle);
        }
        private void StaticInitializer_5_DoubleValidatingTextBox()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox).TypeHandle);
        }
        private void StaticInitializer_6_UnitType()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.Common11.Settings.Config.UnitType).TypeHandle);
        }
        private void StaticInitializer_7_Enum()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Enum).TypeHandle);
        }
        private void StaticInitializer_8_ValueType()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.ValueType).TypeHandle);
        }
        private void StaticInitializer_13_NumberBox()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.NumberBox).TypeHandle);
        }
        private void StaticInitializer_15_NumberBoxSpinButtonPlacementMode()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.NumberBoxSpinButtonPlacementMode).TypeHandle);
        }
        private void StaticInitializer_17_INumberFormatter2()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Windows.Globalization.NumberFormatting.INumberFormatter2).TypeHandle);
        }
        private void StaticInitializer_20_NumberBoxValidationMode()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.NumberBoxValidationMode).TypeHandle);
        }
        private void StaticInitializer_21_AutoMeasurePlanControl()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Controls.AutoMeasurePlanControl).TypeHandle);
        }
        private void StaticInitializer_22_IntValidatingTextBox()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Controls.IntValidatingTextBox).TypeHandle);
        }
        private void StaticInitializer_24_SelectorBar()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.SelectorBar).TypeHandle);
        }
        private void StaticInitializer_25_IList()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Collections.Generic.IList<global::Microsoft.UI.Xaml.Controls.SelectorBarItem>).TypeHandle);
        }
        private void StaticInitializer_26_SelectorBarItem()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.SelectorBarItem).TypeHandle);
        }
        private void StaticInitializer_27_ItemContainer()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.ItemContainer).TypeHandle);
        }
        private void StaticInitializer_30_AutoMeasureResultsControl()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Controls.AutoMeasureResultsControl).TypeHandle);
        }
        private void StaticInitializer_31_NavigationViewHeaderBehavior()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior).TypeHandle);
        }
        private void StaticInitializer_32_Behavior()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.Xaml.Interactivity.Behavior<global::Microsoft.UI.Xaml.Controls.NavigationView>).TypeHandle);
        }
        private void StaticInitializer_33_Behavior()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.Xaml.Interactivity.Behavior).TypeHandle);
        }
        private void StaticInitializer_35_NavigationView()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.NavigationView).TypeHandle);
        }
        private void StaticInitializer_38_NavigationViewHeaderMode()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderMode).TypeHandle);
        }
        private void StaticInitializer_39_WindowService()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Services.WindowService).TypeHandle);
        }
        private void StaticInitializer_40_GridSplitter()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::CommunityToolkit.WinUI.Controls.GridSplitter).TypeHandle);
        }
        private void StaticInitializer_41_SizerBase()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::CommunityToolkit.WinUI.Controls.SizerBase).TypeHandle);
        }
        private void StaticInitializer_42_GridResizeDirection()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::CommunityToolkit.WinUI.Controls.GridSplitter.GridResizeDirection).TypeHandle);
        }
        private void StaticInitializer_43_GridResizeBehavior()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::CommunityToolkit.WinUI.Controls.GridSplitter.GridResizeBehavior).TypeHandle);
        }
        private void StaticInitializer_44_InputSystemCursorShape()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Input.InputSystemCursorShape).TypeHandle);
        }
        private void StaticInitializer_46_LrStatusControl()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Controls.LrStatusControl).TypeHandle);
        }
        private void StaticInitializer_47_NmInfoBarControl()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Controls.NmInfoBarControl).TypeHandle);
        }
        private void StaticInitializer_48_AutoMeasurePage()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Pages.AutoMeasurePage).TypeHandle);
        }
        private void StaticInitializer_49_ChartControl()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Controls.ChartControl).TypeHandle);
        }
        private void StaticInitializer_50_Plot()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::ScottPlot.Plot).TypeHandle);
        }
        private void StaticInitializer_51_AutoMeasureResultsDeviationPage()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Pages.AutoMeasureResultsDeviationPage).TypeHandle);
        }
        private void StaticInitializer_52_AutoMeasureResultsDeviationType()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.ToolkitUI11.AutoMeasure.Pages.AutoMeasureResultsDeviationType).TypeHandle);
        }
        private void StaticInitializer_53_B89ResultsControl()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.ToolkitUI11.B89.Controls.B89ResultsControl).TypeHandle);
        }
        private void StaticInitializer_54_B89ViewVm()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm).TypeHandle);
        }
        private void StaticInitializer_55_ObservableObject()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::CommunityToolkit.Mvvm.ComponentModel.ObservableObject).TypeHandle);
        }
        private void StaticInitializer_56_B89DataVm()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89DataVm).TypeHandle);
        }
        private void StaticInitializer_57_ControllerViewModel()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.ViewModels.ControllerViewModel).TypeHandle);
        }
        private void StaticInitializer_58_TriStateGlyph()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Controls.TriStateGlyph).TypeHandle);
        }
        private void StaticInitializer_59_B89ViewListControl()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.ToolkitUI11.B89.Controls.B89ViewListControl).TypeHandle);
        }
        private void StaticInitializer_60_ObservableCollection()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Collections.ObjectModel.ObservableCollection<global::AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm>).TypeHandle);
        }
        private void StaticInitializer_61_Collection()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Collections.ObjectModel.Collection<global::AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm>).TypeHandle);
        }
        private void StaticInitializer_62_B89ViewType()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.ToolkitUI11.B89.Models.B89View.B89ViewType).TypeHandle);
        }
        private void StaticInitializer_63_Nullable()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Nullable<bool>).TypeHandle);
        }
        private void StaticInitializer_64_IReadOnlyList()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Collections.Generic.IReadOnlyList<double>).TypeHandle);
        }
        private void StaticInitializer_65_IAsyncRelayCommand()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand).TypeHandle);
        }
        private void StaticInitializer_66_B89ViewMeasurementControl()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.ToolkitUI11.B89.Controls.B89ViewMeasurementControl).TypeHandle);
        }
        private void StaticInitializer_67_B89EndOnResultsChartPage()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.ToolkitUI11.B89.Pages.B89EndOnResultsChartPage).TypeHandle);
        }
        private void StaticInitializer_68_NotNullToVisibilityConverter()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Converters.NotNullToVisibilityConverter).TypeHandle);
        }
        private void StaticInitializer_69_StatusMessagesControl()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Controls.StatusMessagesControl).TypeHandle);
        }
        private void StaticInitializer_70_B89Page()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.ToolkitUI11.B89.Pages.B89Page).TypeHandle);
        }
        private void StaticInitializer_71_B89ResultsChartPage()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.ToolkitUI11.B89.Pages.B89ResultsChartPage).TypeHandle);
        }
        private void StaticInitializer_72_SafeDataGrid()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Controls.SafeDataGrid).TypeHandle);
        }
        private void StaticInitializer_73_DataGrid()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::CommunityToolkit.WinUI.UI.Controls.DataGrid).TypeHandle);
        }
        private void StaticInitializer_74_IEnumerable()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Collections.IEnumerable).TypeHandle);
        }
        private void StaticInitializer_75_DataGridGridLinesVisibility()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::CommunityToolkit.WinUI.UI.Controls.DataGridGridLinesVisibility).TypeHandle);
        }
    }
}

#pragma warning restore 1591

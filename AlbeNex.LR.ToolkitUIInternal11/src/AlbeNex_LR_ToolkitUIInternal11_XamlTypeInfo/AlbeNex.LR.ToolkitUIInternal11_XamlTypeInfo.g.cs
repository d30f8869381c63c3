namespace AlbeNex.LR.ToolkitUIInternal11.AlbeNex_LR_ToolkitUIInternal11_XamlTypeInfo
{
    /// <summary>
    /// XamlTypeInfoProvider
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.UI.Xaml.Markup.Compiler"," 3.0.0.2602")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    internal partial class XamlTypeInfoProvider
    {
        private string[] _typeNameTable;
        private global::System.Type[] _typeTable;
        private global::System.Collections.Generic.List<global::Microsoft.UI.Xaml.Markup.IXamlMetadataProvider> _otherProviders;

        /// <summary>
        /// GetXamlTypeByType() returns a cached XamlTypeInfo object (it will be created on-demand)
        /// </summary>
        public global::Microsoft.UI.Xaml.Markup.IXamlType GetXamlTypeByType(global::System.Type type)
        {
            global::Microsoft.UI.Xaml.Markup.IXamlType xamlType;

            // Get obj graph which might have been loaded by designer
            lock (_xamlTypeCacheByType)
            {
                // Return type if already loaded
                if (_xamlTypeCacheByType.TryGetValue(type, out xamlType))
                {
                    return xamlType;
                }

                // Check if this is a built-in type first
                int xti = LookupTypeIndexByType(type);
                if (xti != -1)
                {
                    // Ask the On-Demand Xaml Metadata provider to create the appropriate
                    // type, which will return null if there is no built-in match,
                    // and users custom types are not an options in the XamlType factory
                    xamlType = CreateXamlType(xti);
                }

                ///////////////////////////////////////////////////////
                // Implicit Data Template Support (Opt-In: 8.1 style)
                ///////////////////////////////////////////////////////

                // If our initial result is nothing, or we have a local stub result then we
                // need to check other providers for a possibly better reult
                global::AlbeNex.LR.ToolkitUIInternal11.AlbeNex_LR_ToolkitUIInternal11_XamlTypeInfo.XamlUserType xamlUserType = xamlType as global::AlbeNex.LR.ToolkitUIInternal11.AlbeNex_LR_ToolkitUIInternal11_XamlTypeInfo.XamlUserType;

                if ((xamlType == null) || (xamlUserType != null && xamlUserType.IsReturnTypeStub && !xamlUserType.IsLocalType))
                {
                    // Iterate over registered IXamlMetadataProvider's
                    global::Microsoft.UI.Xaml.Markup.IXamlType betterType = CheckOtherMetadataProvidersForType(type);

                    // If the other provider yielded better results, then use that
                    if (betterType != null)
                    {
                        if (betterType.IsConstructible || (xamlType == null))
                        {
                            xamlType = betterType;
                        }
                    }
                }

                // If we got one, cache by name for the future lookups
                if (xamlType != null)
                {
                    _xamlTypeCacheByName.Add(xamlType.FullName, xamlType);
                    _xamlTypeCacheByType.Add(xamlType.UnderlyingType, xamlType);
                }
            }

            return xamlType;
        }

        /// <summary>
        /// GetXamlTypeByName() returns a cached XamlTypeInfo object (it will be created on-demand)
        /// </summary>
        public global::Microsoft.UI.Xaml.Markup.IXamlType GetXamlTypeByName(string typeName)
        {
            if (string.IsNullOrEmpty(typeName))
            {
                return null;
            }

            global::Microsoft.UI.Xaml.Markup.IXamlType xamlType;

            lock (_xamlTypeCacheByType)
            {
                // Return type if already loaded
                if (_xamlTypeCacheByName.TryGetValue(typeName, out xamlType))
                {
                    return xamlType;
                }

                // Check if this is a built-in type first
                int typeIndex = LookupTypeIndexByName(typeName);
                if (typeIndex != -1)
                {
                    // Ask the On-Demand Xaml Metadata provider to create the appropriate
                    // type, which will return null if there is no built-in match,
                    // and users custom types are not an options in the XamlType factory
                    xamlType = CreateXamlType(typeIndex);
                }

                ///////////////////////////////////////////////////////
                // Implicit Data Template Support (Opt-In: 8.1 style)
                ///////////////////////////////////////////////////////

                // If our initial result is nothing, or we have a local stub result then we
                // need to check other providers for a possibly better reult
                global::AlbeNex.LR.ToolkitUIInternal11.AlbeNex_LR_ToolkitUIInternal11_XamlTypeInfo.XamlUserType xamlUserType = xamlType as global::AlbeNex.LR.ToolkitUIInternal11.AlbeNex_LR_ToolkitUIInternal11_XamlTypeInfo.XamlUserType;

                if ((xamlType == null) || (xamlUserType != null && xamlUserType.IsReturnTypeStub && !xamlUserType.IsLocalType))
                {
                    // Lookup the type of control by name in all available overriden metadata providers
                    global::Microsoft.UI.Xaml.Markup.IXamlType betterType = CheckOtherMetadataProvidersForName(typeName);

                    // If the other provider yielded better results, then use that type
                    if (betterType != null)
                    {
                        if (betterType.IsConstructible || (xamlType == null))
                        {
                            xamlType = betterType;
                        }
                    }
                }

                // If we got one, cache by name and type underlying type for the future
                if (xamlType != null)
                {
                    _xamlTypeCacheByName.Add(xamlType.FullName, xamlType);
                    _xamlTypeCacheByType.Add(xamlType.UnderlyingType, xamlType);
                }
            }

            return xamlType;
        }

        public global::Microsoft.UI.Xaml.Markup.IXamlMember GetMemberByLongName(string longMemberName)
        {
            if (string.IsNullOrEmpty(longMemberName))
            {
                return null;
            }

            lock (_xamlMembers)
            {
                global::Microsoft.UI.Xaml.Markup.IXamlMember xamlMember;

                // Return member if already loaded
                if (_xamlMembers.TryGetValue(longMemberName, out xamlMember))
                {
                    return xamlMember;
                }

                // Create member logic
                xamlMember = CreateXamlMember(longMemberName);

                // If we got one, cache by name for the future lookups
                if (xamlMember != null)
                {
                    _xamlMembers.Add(longMemberName, xamlMember);
                }

                return xamlMember;
            }
        }

        void InitTypeTables()
        {
            _typeNameTable = new string[106];
            _typeNameTable[0] = "AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior";
            _typeNameTable[1] = "Microsoft.Xaml.Interactivity.Behavior`1<Microsoft.UI.Xaml.Controls.NavigationView>";
            _typeNameTable[2] = "Microsoft.Xaml.Interactivity.Behavior";
            _typeNameTable[3] = "Microsoft.UI.Xaml.DependencyObject";
            _typeNameTable[4] = "Microsoft.UI.Xaml.DataTemplate";
            _typeNameTable[5] = "Object";
            _typeNameTable[6] = "Microsoft.UI.Xaml.Controls.NavigationView";
            _typeNameTable[7] = "Microsoft.UI.Xaml.Controls.ContentControl";
            _typeNameTable[8] = "Microsoft.UI.Xaml.Controls.Page";
            _typeNameTable[9] = "AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderMode";
            _typeNameTable[10] = "System.Enum";
            _typeNameTable[11] = "System.ValueType";
            _typeNameTable[12] = "AlbeNex.LR.UI11.Services.WindowService";
            _typeNameTable[13] = "Int32";
            _typeNameTable[14] = "AlbeNex.LR.UI11.Controls.PassFailGlyph";
            _typeNameTable[15] = "Microsoft.UI.Xaml.Controls.UserControl";
            _typeNameTable[16] = "Boolean";
            _typeNameTable[17] = "AlbeNex.LR.ToolkitUIInternal11.Pages.AmpControlPage";
            _typeNameTable[18] = "AlbeNex.LR.UI11.Controls.LrStatusControl";
            _typeNameTable[19] = "AlbeNex.LR.UI11.Controls.StatusMessagesControl";
            _typeNameTable[20] = "AlbeNex.LR.ToolkitUIInternal11.Pages.AxisExercisePage";
            _typeNameTable[21] = "AlbeNex.LR.ToolkitUIInternal11.Pages.HomePage";
            _typeNameTable[22] = "AlbeNex.LR.UI11.Converters.InverseBooleanConverter";
            _typeNameTable[23] = "AlbeNex.LR.UI11.Controls.IntValidatingTextBox";
            _typeNameTable[24] = "String";
            _typeNameTable[25] = "Microsoft.UI.Xaml.Media.SolidColorBrush";
            _typeNameTable[26] = "AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox";
            _typeNameTable[27] = "AlbeNex.LR.Common11.Settings.Config.UnitType";
            _typeNameTable[28] = "Double";
            _typeNameTable[29] = "AlbeNex.LR.ToolkitUIInternal11.Pages.PowerCycleControlPage";
            _typeNameTable[30] = "AlbeNex.LR.UI11.Controls.EnvironmentTextBlock";
            _typeNameTable[31] = "AlbeNex.LR.UI11.Controls.NmInfoBarControl";
            _typeNameTable[32] = "AlbeNex.LR.ToolkitUIInternal11.Pages.RobotTestReportPage";
            _typeNameTable[33] = "CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock";
            _typeNameTable[34] = "Microsoft.UI.Xaml.Controls.Control";
            _typeNameTable[35] = "Microsoft.UI.Xaml.TextWrapping";
            _typeNameTable[36] = "Microsoft.UI.Xaml.Media.Stretch";
            _typeNameTable[37] = "Microsoft.UI.Xaml.Thickness";
            _typeNameTable[38] = "ColorCode.Styling.StyleDictionary";
            _typeNameTable[39] = "System.Collections.ObjectModel.KeyedCollection`2<String, ColorCode.Styling.Style>";
            _typeNameTable[40] = "System.Collections.ObjectModel.Collection`1<ColorCode.Styling.Style>";
            _typeNameTable[41] = "ColorCode.Styling.Style";
            _typeNameTable[42] = "Microsoft.UI.Xaml.Media.Brush";
            _typeNameTable[43] = "Microsoft.UI.Xaml.Media.FontFamily";
            _typeNameTable[44] = "Windows.UI.Text.FontWeight";
            _typeNameTable[45] = "AlbeNex.LR.UI11.Controls.ChartControl";
            _typeNameTable[46] = "ScottPlot.Plot";
            _typeNameTable[47] = "AlbeNex.LR.ToolkitUIInternal11.Pages.SpectrumCalibratePage";
            _typeNameTable[48] = "AlbeNex.LR.ToolkitUIInternal11.Pages.TmvAnalysisPage";
            _typeNameTable[49] = "AlbeNex.LR.UI11.Controls.StatTableControl";
            _typeNameTable[50] = "Microsoft.UI.Xaml.Visibility";
            _typeNameTable[51] = "Microsoft.UI.Xaml.Controls.ProgressBar";
            _typeNameTable[52] = "Microsoft.UI.Xaml.Controls.Primitives.RangeBase";
            _typeNameTable[53] = "Microsoft.UI.Xaml.Controls.ProgressBarTemplateSettings";
            _typeNameTable[54] = "Microsoft.UI.Xaml.Controls.NumberBox";
            _typeNameTable[55] = "Microsoft.UI.Xaml.Controls.NumberBoxSpinButtonPlacementMode";
            _typeNameTable[56] = "Windows.Globalization.NumberFormatting.INumberFormatter2";
            _typeNameTable[57] = "Microsoft.UI.Xaml.Controls.Primitives.FlyoutBase";
            _typeNameTable[58] = "Microsoft.UI.Xaml.TextReadingOrder";
            _typeNameTable[59] = "Microsoft.UI.Xaml.Controls.NumberBoxValidationMode";
            _typeNameTable[60] = "AlbeNex.LR.ToolkitUIInternal11.Pages.ToolingBallStudyPage";
            _typeNameTable[61] = "AlbeNex.LR.ToolkitUIInternal11.Pages.TrihedralStudyPage";
            _typeNameTable[62] = "AlbeNex.LR.ToolkitUIInternal11.RangeCalibration.Pages.AriesControlPage";
            _typeNameTable[63] = "AlbeNex.LR.UI11.Controls.DoubleTextBlock";
            _typeNameTable[64] = "AlbeNex.LR.ToolkitUIInternal11.RangeCalibration.Pages.KeysightControlPage";
            _typeNameTable[65] = "AlbeNex.LR.ToolkitUIInternal11.RangeCalibration.Pages.RangeCalibrationPage";
            _typeNameTable[66] = "AlbeNex.LR.UI11.Converters.BooleanToVisibilityConverter";
            _typeNameTable[67] = "AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Converters.TestStatusToDisplayStringConverter";
            _typeNameTable[68] = "AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Controls.AccuracyTestControl";
            _typeNameTable[69] = "AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Controls.AutocollimatorChartControl";
            _typeNameTable[70] = "System.Collections.Generic.IReadOnlyList`1<Double>";
            _typeNameTable[71] = "AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Controls.BacklashTestControl";
            _typeNameTable[72] = "AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Pages.AccuracyTestsPage";
            _typeNameTable[73] = "AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Pages.Alpha3TestsPage";
            _typeNameTable[74] = "CommunityToolkit.WinUI.Controls.GridSplitter";
            _typeNameTable[75] = "CommunityToolkit.WinUI.Controls.SizerBase";
            _typeNameTable[76] = "CommunityToolkit.WinUI.Controls.GridSplitter.GridResizeDirection";
            _typeNameTable[77] = "CommunityToolkit.WinUI.Controls.GridSplitter.GridResizeBehavior";
            _typeNameTable[78] = "Microsoft.UI.Input.InputSystemCursorShape";
            _typeNameTable[79] = "Microsoft.UI.Xaml.Controls.Orientation";
            _typeNameTable[80] = "AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Pages.AutocollimatorPage";
            _typeNameTable[81] = "AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Pages.BacklashTestsPage";
            _typeNameTable[82] = "AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Pages.HomingTestsPage";
            _typeNameTable[83] = "AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Pages.MainPage";
            _typeNameTable[84] = "AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Pages.RepeatabilityTestsPage";
            _typeNameTable[85] = "Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode";
            _typeNameTable[86] = "Microsoft.UI.Xaml.Controls.NavigationViewBackButtonVisible";
            _typeNameTable[87] = "System.Collections.Generic.IList`1<Object>";
            _typeNameTable[88] = "Microsoft.UI.Xaml.UIElement";
            _typeNameTable[89] = "Microsoft.UI.Xaml.Controls.AutoSuggestBox";
            _typeNameTable[90] = "Microsoft.UI.Xaml.Controls.NavigationViewDisplayMode";
            _typeNameTable[91] = "Microsoft.UI.Xaml.Style";
            _typeNameTable[92] = "Microsoft.UI.Xaml.Controls.StyleSelector";
            _typeNameTable[93] = "Microsoft.UI.Xaml.Controls.DataTemplateSelector";
            _typeNameTable[94] = "Microsoft.UI.Xaml.Controls.NavigationViewOverflowLabelMode";
            _typeNameTable[95] = "Microsoft.UI.Xaml.Controls.NavigationViewSelectionFollowsFocus";
            _typeNameTable[96] = "Microsoft.UI.Xaml.Controls.NavigationViewShoulderNavigationEnabled";
            _typeNameTable[97] = "Microsoft.UI.Xaml.Controls.NavigationViewTemplateSettings";
            _typeNameTable[98] = "Microsoft.UI.Xaml.Controls.NavigationViewItem";
            _typeNameTable[99] = "Microsoft.UI.Xaml.Controls.NavigationViewItemBase";
            _typeNameTable[100] = "Microsoft.UI.Xaml.Controls.IconElement";
            _typeNameTable[101] = "Microsoft.UI.Xaml.Controls.InfoBadge";
            _typeNameTable[102] = "AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Pages.ScannerTesterPage";
            _typeNameTable[103] = "AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Pages.WobbleTestsPage";
            _typeNameTable[104] = "Microsoft.UI.Xaml.Controls.TreeViewNode";
            _typeNameTable[105] = "System.Collections.Generic.IList`1<Microsoft.UI.Xaml.Controls.TreeViewNode>";

            _typeTable = new global::System.Type[106];
            _typeTable[0] = typeof(global::AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior);
            _typeTable[1] = typeof(global::Microsoft.Xaml.Interactivity.Behavior<global::Microsoft.UI.Xaml.Controls.NavigationView>);
            _typeTable[2] = typeof(global::Microsoft.Xaml.Interactivity.Behavior);
            _typeTable[3] = typeof(global::Microsoft.UI.Xaml.DependencyObject);
            _typeTable[4] = typeof(global::Microsoft.UI.Xaml.DataTemplate);
            _typeTable[5] = typeof(global::System.Object);
            _typeTable[6] = typeof(global::Microsoft.UI.Xaml.Controls.NavigationView);
            _typeTable[7] = typeof(global::Microsoft.UI.Xaml.Controls.ContentControl);
            _typeTable[8] = typeof(global::Microsoft.UI.Xaml.Controls.Page);
            _typeTable[9] = typeof(global::AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderMode);
            _typeTable[10] = typeof(global::System.Enum);
            _typeTable[11] = typeof(global::System.ValueType);
            _typeTable[12] = typeof(global::AlbeNex.LR.UI11.Services.WindowService);
            _typeTable[13] = typeof(global::System.Int32);
            _typeTable[14] = typeof(global::AlbeNex.LR.UI11.Controls.PassFailGlyph);
            _typeTable[15] = typeof(global::Microsoft.UI.Xaml.Controls.UserControl);
            _typeTable[16] = typeof(global::System.Boolean);
            _typeTable[17] = typeof(global::AlbeNex.LR.ToolkitUIInternal11.Pages.AmpControlPage);
            _typeTable[18] = typeof(global::AlbeNex.LR.UI11.Controls.LrStatusControl);
            _typeTable[19] = typeof(global::AlbeNex.LR.UI11.Controls.StatusMessagesControl);
            _typeTable[20] = typeof(global::AlbeNex.LR.ToolkitUIInternal11.Pages.AxisExercisePage);
            _typeTable[21] = typeof(global::AlbeNex.LR.ToolkitUIInternal11.Pages.HomePage);
            _typeTable[22] = typeof(global::AlbeNex.LR.UI11.Converters.InverseBooleanConverter);
            _typeTable[23] = typeof(global::AlbeNex.LR.UI11.Controls.IntValidatingTextBox);
            _typeTable[24] = typeof(global::System.String);
            _typeTable[25] = typeof(global::Microsoft.UI.Xaml.Media.SolidColorBrush);
            _typeTable[26] = typeof(global::AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox);
            _typeTable[27] = typeof(global::AlbeNex.LR.Common11.Settings.Config.UnitType);
            _typeTable[28] = typeof(global::System.Double);
            _typeTable[29] = typeof(global::AlbeNex.LR.ToolkitUIInternal11.Pages.PowerCycleControlPage);
            _typeTable[30] = typeof(global::AlbeNex.LR.UI11.Controls.EnvironmentTextBlock);
            _typeTable[31] = typeof(global::AlbeNex.LR.UI11.Controls.NmInfoBarControl);
            _typeTable[32] = typeof(global::AlbeNex.LR.ToolkitUIInternal11.Pages.RobotTestReportPage);
            _typeTable[33] = typeof(global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock);
            _typeTable[34] = typeof(global::Microsoft.UI.Xaml.Controls.Control);
            _typeTable[35] = typeof(global::Microsoft.UI.Xaml.TextWrapping);
            _typeTable[36] = typeof(global::Microsoft.UI.Xaml.Media.Stretch);
            _typeTable[37] = typeof(global::Microsoft.UI.Xaml.Thickness);
            _typeTable[38] = typeof(global::ColorCode.Styling.StyleDictionary);
            _typeTable[39] = typeof(global::System.Collections.ObjectModel.KeyedCollection<string, global::ColorCode.Styling.Style>);
            _typeTable[40] = typeof(global::System.Collections.ObjectModel.Collection<global::ColorCode.Styling.Style>);
            _typeTable[41] = typeof(global::ColorCode.Styling.Style);
            _typeTable[42] = typeof(global::Microsoft.UI.Xaml.Media.Brush);
            _typeTable[43] = typeof(global::Microsoft.UI.Xaml.Media.FontFamily);
            _typeTable[44] = typeof(global::Windows.UI.Text.FontWeight);
            _typeTable[45] = typeof(global::AlbeNex.LR.UI11.Controls.ChartControl);
            _typeTable[46] = typeof(global::ScottPlot.Plot);
            _typeTable[47] = typeof(global::AlbeNex.LR.ToolkitUIInternal11.Pages.SpectrumCalibratePage);
            _typeTable[48] = typeof(global::AlbeNex.LR.ToolkitUIInternal11.Pages.TmvAnalysisPage);
            _typeTable[49] = typeof(global::AlbeNex.LR.UI11.Controls.StatTableControl);
            _typeTable[50] = typeof(global::Microsoft.UI.Xaml.Visibility);
            _typeTable[51] = typeof(global::Microsoft.UI.Xaml.Controls.ProgressBar);
            _typeTable[52] = typeof(global::Microsoft.UI.Xaml.Controls.Primitives.RangeBase);
            _typeTable[53] = typeof(global::Microsoft.UI.Xaml.Controls.ProgressBarTemplateSettings);
            _typeTable[54] = typeof(global::Microsoft.UI.Xaml.Controls.NumberBox);
            _typeTable[55] = typeof(global::Microsoft.UI.Xaml.Controls.NumberBoxSpinButtonPlacementMode);
            _typeTable[56] = typeof(global::Windows.Globalization.NumberFormatting.INumberFormatter2);
            _typeTable[57] = typeof(global::Microsoft.UI.Xaml.Controls.Primitives.FlyoutBase);
            _typeTable[58] = typeof(global::Microsoft.UI.Xaml.TextReadingOrder);
            _typeTable[59] = typeof(global::Microsoft.UI.Xaml.Controls.NumberBoxValidationMode);
            _typeTable[60] = typeof(global::AlbeNex.LR.ToolkitUIInternal11.Pages.ToolingBallStudyPage);
            _typeTable[61] = typeof(global::AlbeNex.LR.ToolkitUIInternal11.Pages.TrihedralStudyPage);
            _typeTable[62] = typeof(global::AlbeNex.LR.ToolkitUIInternal11.RangeCalibration.Pages.AriesControlPage);
            _typeTable[63] = typeof(global::AlbeNex.LR.UI11.Controls.DoubleTextBlock);
            _typeTable[64] = typeof(global::AlbeNex.LR.ToolkitUIInternal11.RangeCalibration.Pages.KeysightControlPage);
            _typeTable[65] = typeof(global::AlbeNex.LR.ToolkitUIInternal11.RangeCalibration.Pages.RangeCalibrationPage);
            _typeTable[66] = typeof(global::AlbeNex.LR.UI11.Converters.BooleanToVisibilityConverter);
            _typeTable[67] = typeof(global::AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Converters.TestStatusToDisplayStringConverter);
            _typeTable[68] = typeof(global::AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Controls.AccuracyTestControl);
            _typeTable[69] = typeof(global::AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Controls.AutocollimatorChartControl);
            _typeTable[70] = typeof(global::System.Collections.Generic.IReadOnlyList<double>);
            _typeTable[71] = typeof(global::AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Controls.BacklashTestControl);
            _typeTable[72] = typeof(global::AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Pages.AccuracyTestsPage);
            _typeTable[73] = typeof(global::AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Pages.Alpha3TestsPage);
            _typeTable[74] = typeof(global::CommunityToolkit.WinUI.Controls.GridSplitter);
            _typeTable[75] = typeof(global::CommunityToolkit.WinUI.Controls.SizerBase);
            _typeTable[76] = typeof(global::CommunityToolkit.WinUI.Controls.GridSplitter.GridResizeDirection);
            _typeTable[77] = typeof(global::CommunityToolkit.WinUI.Controls.GridSplitter.GridResizeBehavior);
            _typeTable[78] = typeof(global::Microsoft.UI.Input.InputSystemCursorShape);
            _typeTable[79] = typeof(global::Microsoft.UI.Xaml.Controls.Orientation);
            _typeTable[80] = typeof(global::AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Pages.AutocollimatorPage);
            _typeTable[81] = typeof(global::AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Pages.BacklashTestsPage);
            _typeTable[82] = typeof(global::AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Pages.HomingTestsPage);
            _typeTable[83] = typeof(global::AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Pages.MainPage);
            _typeTable[84] = typeof(global::AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Pages.RepeatabilityTestsPage);
            _typeTable[85] = typeof(global::Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode);
            _typeTable[86] = typeof(global::Microsoft.UI.Xaml.Controls.NavigationViewBackButtonVisible);
            _typeTable[87] = typeof(global::System.Collections.Generic.IList<object>);
            _typeTable[88] = typeof(global::Microsoft.UI.Xaml.UIElement);
            _typeTable[89] = typeof(global::Microsoft.UI.Xaml.Controls.AutoSuggestBox);
            _typeTable[90] = typeof(global::Microsoft.UI.Xaml.Controls.NavigationViewDisplayMode);
            _typeTable[91] = typeof(global::Microsoft.UI.Xaml.Style);
            _typeTable[92] = typeof(global::Microsoft.UI.Xaml.Controls.StyleSelector);
            _typeTable[93] = typeof(global::Microsoft.UI.Xaml.Controls.DataTemplateSelector);
            _typeTable[94] = typeof(global::Microsoft.UI.Xaml.Controls.NavigationViewOverflowLabelMode);
            _typeTable[95] = typeof(global::Microsoft.UI.Xaml.Controls.NavigationViewSelectionFollowsFocus);
            _typeTable[96] = typeof(global::Microsoft.UI.Xaml.Controls.NavigationViewShoulderNavigationEnabled);
            _typeTable[97] = typeof(global::Microsoft.UI.Xaml.Controls.NavigationViewTemplateSettings);
            _typeTable[98] = typeof(global::Microsoft.UI.Xaml.Controls.NavigationViewItem);
            _typeTable[99] = typeof(global::Microsoft.UI.Xaml.Controls.NavigationViewItemBase);
            _typeTable[100] = typeof(global::Microsoft.UI.Xaml.Controls.IconElement);
            _typeTable[101] = typeof(global::Microsoft.UI.Xaml.Controls.InfoBadge);
            _typeTable[102] = typeof(global::AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Pages.ScannerTesterPage);
            _typeTable[103] = typeof(global::AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Pages.WobbleTestsPage);
            _typeTable[104] = typeof(global::Microsoft.UI.Xaml.Controls.TreeViewNode);
            _typeTable[105] = typeof(global::System.Collections.Generic.IList<global::Microsoft.UI.Xaml.Controls.TreeViewNode>);
        }

        int LookupTypeIndexByName(string typeName)
        {
            if(_typeNameTable == null)
            {
                InitTypeTables();
            }
            for (int i=0; i<_typeNameTable.Length; i++)
            {
                if(0 == string.CompareOrdinal(_typeNameTable[i], typeName))
                {
                    return i;
                }
            }
            return -1;
        }
        int LookupTypeIndexByType(global::System.Type type)
        {
            if(_typeTable == null)
            {
                InitTypeTables();
            }
            for(int i=0; i<_typeTable.Length; i++)
            {
                if(type == _typeTable[i])
                {
                    return i;
                }
            }
            return -1;
        }

        private object Activate_0_NavigationViewHeaderBehavior() { return new global::AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior(); }
        private object Activate_6_NavigationView() { return new global::Microsoft.UI.Xaml.Controls.NavigationView(); }
        private object Activate_12_WindowService() { return new global::AlbeNex.LR.UI11.Services.WindowService(); }
        private object Activate_14_PassFailGlyph() { return new global::AlbeNex.LR.UI11.Controls.PassFailGlyph(); }
        private object Activate_17_AmpControlPage() { return new global::AlbeNex.LR.ToolkitUIInternal11.Pages.AmpControlPage(); }
        private object Activate_18_LrStatusControl() { return new global::AlbeNex.LR.UI11.Controls.LrStatusControl(); }
        private object Activate_19_StatusMessagesControl() { return new global::AlbeNex.LR.UI11.Controls.StatusMessagesControl(); }
        private object Activate_20_AxisExercisePage() { return new global::AlbeNex.LR.ToolkitUIInternal11.Pages.AxisExercisePage(); }
        private object Activate_21_HomePage() { return new global::AlbeNex.LR.ToolkitUIInternal11.Pages.HomePage(); }
        private object Activate_22_InverseBooleanConverter() { return new global::AlbeNex.LR.UI11.Converters.InverseBooleanConverter(); }
        private object Activate_23_IntValidatingTextBox() { return new global::AlbeNex.LR.UI11.Controls.IntValidatingTextBox(); }
        private object Activate_26_DoubleValidatingTextBox() { return new global::AlbeNex.LR.UI11.Controls.DoubleValidatingTextBox(); }
        private object Activate_29_PowerCycleControlPage() { return new global::AlbeNex.LR.ToolkitUIInternal11.Pages.PowerCycleControlPage(); }
        private object Activate_30_EnvironmentTextBlock() { return new global::AlbeNex.LR.UI11.Controls.EnvironmentTextBlock(); }
        private object Activate_31_NmInfoBarControl() { return new global::AlbeNex.LR.UI11.Controls.NmInfoBarControl(); }
        private object Activate_32_RobotTestReportPage() { return new global::AlbeNex.LR.ToolkitUIInternal11.Pages.RobotTestReportPage(); }
        private object Activate_33_MarkdownTextBlock() { return new global::CommunityToolkit.WinUI.UI.Controls.MarkdownTextBlock(); }
        private object Activate_38_StyleDictionary() { return new global::ColorCode.Styling.StyleDictionary(); }
        private object Activate_40_Collection() { return new global::System.Collections.ObjectModel.Collection<global::ColorCode.Styling.Style>(); }
        private object Activate_45_ChartControl() { return new global::AlbeNex.LR.UI11.Controls.ChartControl(); }
        private object Activate_46_Plot() { return new global::ScottPlot.Plot(); }
        private object Activate_47_SpectrumCalibratePage() { return new global::AlbeNex.LR.ToolkitUIInternal11.Pages.SpectrumCalibratePage(); }
        private object Activate_48_TmvAnalysisPage() { return new global::AlbeNex.LR.ToolkitUIInternal11.Pages.TmvAnalysisPage(); }
        private object Activate_49_StatTableControl() { return new global::AlbeNex.LR.UI11.Controls.StatTableControl(); }
        private object Activate_51_ProgressBar() { return new global::Microsoft.UI.Xaml.Controls.ProgressBar(); }
        private object Activate_54_NumberBox() { return new global::Microsoft.UI.Xaml.Controls.NumberBox(); }
        private object Activate_60_ToolingBallStudyPage() { return new global::AlbeNex.LR.ToolkitUIInternal11.Pages.ToolingBallStudyPage(); }
        private object Activate_61_TrihedralStudyPage() { return new global::AlbeNex.LR.ToolkitUIInternal11.Pages.TrihedralStudyPage(); }
        private object Activate_62_AriesControlPage() { return new global::AlbeNex.LR.ToolkitUIInternal11.RangeCalibration.Pages.AriesControlPage(); }
        private object Activate_63_DoubleTextBlock() { return new global::AlbeNex.LR.UI11.Controls.DoubleTextBlock(); }
        private object Activate_64_KeysightControlPage() { return new global::AlbeNex.LR.ToolkitUIInternal11.RangeCalibration.Pages.KeysightControlPage(); }
        private object Activate_65_RangeCalibrationPage() { return new global::AlbeNex.LR.ToolkitUIInternal11.RangeCalibration.Pages.RangeCalibrationPage(); }
        private object Activate_66_BooleanToVisibilityConverter() { return new global::AlbeNex.LR.UI11.Converters.BooleanToVisibilityConverter(); }
        private object Activate_67_TestStatusToDisplayStringConverter() { return new global::AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Converters.TestStatusToDisplayStringConverter(); }
        private object Activate_68_AccuracyTestControl() { return new global::AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Controls.AccuracyTestControl(); }
        private object Activate_69_AutocollimatorChartControl() { return new global::AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Controls.AutocollimatorChartControl(); }
        private object Activate_71_BacklashTestControl() { return new global::AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Controls.BacklashTestControl(); }
        private object Activate_72_AccuracyTestsPage() { return new global::AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Pages.AccuracyTestsPage(); }
        private object Activate_73_Alpha3TestsPage() { return new global::AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Pages.Alpha3TestsPage(); }
        private object Activate_74_GridSplitter() { return new global::CommunityToolkit.WinUI.Controls.GridSplitter(); }
    }
}

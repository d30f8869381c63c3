#pragma warning disable 1591

namespace AlbeNex.LR.Toolkit11.AlbeNex_LR_Toolkit11_XamlTypeInfo
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Diagnostics.CodeAnalysis;
    using global::Microsoft.UI.Xaml;
    using global::Microsoft.UI.Xaml.Controls;
    using global::Microsoft.UI.Xaml.Controls.Primitives;
    using global::Microsoft.UI.Xaml.Data;
    using global::Microsoft.UI.Xaml.Input;
    using global::Microsoft.UI.Xaml.Interop;
    using global::Microsoft.UI.Xaml.Markup;
    using global::Microsoft.UI.Xaml.Media;
    using global::Microsoft.UI.Xaml.Media.Animation;
    using global::Microsoft.UI.Xaml.Navigation;
    using global::AlbeNex.LR.Toolkit11.Controls;
    using global::Microsoft.UI.Xaml.Shapes;
    using global::Microsoft.Xaml.Interactivity;
    using global::CommunityToolkit.Mvvm.ComponentModel;
    using global::AlbeNex.LR.Toolkit11.Helpers;
    using global::Microsoft.UI.Xaml.XamlTypeInfo;

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.UI.Xaml.Markup.Compiler"," 3.0.0.2602")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    internal class XamlTypeInfoProvider
    {
        Dictionary<string, IXamlType> _xamlTypeCacheByName = new Dictionary<string, IXamlType>();
        Dictionary<Type, IXamlType>   _xamlTypeCacheByType = new Dictionary<Type, IXamlType>();
        Dictionary<string, IXamlMember> _xamlMembers = new Dictionary<string, IXamlMember>();

        public IXamlType GetXamlTypeByType(Type type)
        {
            IXamlType xamlType;
            lock (_xamlTypeCacheByType)
            {
                if (_xamlTypeCacheByType.TryGetValue(type, out xamlType))
                {
                    return xamlType;
                }
                int typeIndex = LookupTypeIndexByType(type);
                if (typeIndex != -1)
                {
                    xamlType = CreateXamlType(typeIndex);
                }

                if ((xamlType == null) || (xamlType is XamlUserType && ((XamlUserType)xamlType).IsReturnTypeStub && !((XamlUserType)xamlType).IsLocalType))
                {
                    IXamlType otherXamlType = CheckOtherMetadataProvidersForType(type);
                    if ((otherXamlType != null) && (otherXamlType.IsConstructible || xamlType == null))
                    {
                        xamlType = otherXamlType;
                    }
                }

                if (xamlType != null)
                {
                    _xamlTypeCacheByName.Add(xamlType.FullName, xamlType);
                    _xamlTypeCacheByType.Add(xamlType.UnderlyingType, xamlType);
                }
            }
            return xamlType;
        }

        public IXamlType GetXamlTypeByName(string typeName)
        {
            if (string.IsNullOrEmpty(typeName))
            {
                return null;
            }

            IXamlType xamlType;
            lock(_xamlTypeCacheByType)
            { 
                if (_xamlTypeCacheByName.TryGetValue(typeName, out xamlType))
                {
                    return xamlType;
                }
                int typeIndex = LookupTypeIndexByName(typeName);
                if (typeIndex != -1)
                {
                    xamlType = CreateXamlType(typeIndex);
                }

                if ((xamlType == null) || (xamlType is XamlUserType && ((XamlUserType)xamlType).IsReturnTypeStub && !((XamlUserType)xamlType).IsLocalType))
                {
                    IXamlType otherXamlType = CheckOtherMetadataProvidersForName(typeName);
                    if ((otherXamlType != null) && (otherXamlType.IsConstructible || xamlType == null))
                    {
                        xamlType = otherXamlType;
                    }
                }

                if (xamlType != null)
                {
                    _xamlTypeCacheByName.Add(xamlType.FullName, xamlType);
                    _xamlTypeCacheByType.Add(xamlType.UnderlyingType, xamlType);
                }
            }
            return xamlType;
        }

        public IXamlMember GetMemberByLongName(string longMemberName)
        {
            if (string.IsNullOrEmpty(longMemberName))
            {
                return null;
            }

            IXamlMember xamlMember;
            lock(_xamlMembers)
            {
                if (_xamlMembers.TryGetValue(longMemberName, out xamlMember))
                {
                    return xamlMember;
                }

                xamlMember = CreateXamlMember(longMemberName);
                if (xamlMember != null)
                {
                    _xamlMembers.Add(longMemberName, xamlMember);
                }

            }
            return xamlMember;
        }
        string[] _typeNameTable;
        Type[]   _typeTable;
        
        void InitTypeTables()
        {
            _typeNameTable = new string[93];
            _typeNameTable[0] = "Microsoft.UI.Xaml.Controls.XamlControlsResources";
            _typeNameTable[1] = "Microsoft.UI.Xaml.ResourceDictionary";
            _typeNameTable[2] = "Object";
            _typeNameTable[3] = "Boolean";
            _typeNameTable[4] = "AlbeNex.LR.Toolkit11.Controls.ToolButton";
            _typeNameTable[5] = "Microsoft.UI.Xaml.Controls.UserControl";
            _typeNameTable[6] = "Microsoft.UI.Xaml.Thickness";
            _typeNameTable[7] = "System.ValueType";
            _typeNameTable[8] = "Double";
            _typeNameTable[9] = "Microsoft.UI.Xaml.CornerRadius";
            _typeNameTable[10] = "AlbeNex.LR.UI11.Converters.BooleanToVisibilityConverter";
            _typeNameTable[11] = "AlbeNex.LR.UI11.Converters.LrStateToBusyIndicatorBoolConverter";
            _typeNameTable[12] = "AlbeNex.LR.UI11.Converters.LrStateToColorConverter";
            _typeNameTable[13] = "AlbeNex.LR.UI11.Controls.SystemStatusControl";
            _typeNameTable[14] = "AlbeNex.LR.UI11.Controls.HealthStatusListView";
            _typeNameTable[15] = "System.Collections.ObjectModel.ObservableCollection`1<AlbeNex.LR.UI11.ViewModels.HealthCodeVM>";
            _typeNameTable[16] = "System.Collections.ObjectModel.Collection`1<AlbeNex.LR.UI11.ViewModels.HealthCodeVM>";
            _typeNameTable[17] = "AlbeNex.LR.UI11.ViewModels.HealthCodeVM";
            _typeNameTable[18] = "CommunityToolkit.Mvvm.ComponentModel.ObservableObject";
            _typeNameTable[19] = "String";
            _typeNameTable[20] = "Microsoft.UI.Xaml.Controls.ProgressRing";
            _typeNameTable[21] = "Microsoft.UI.Xaml.Controls.Control";
            _typeNameTable[22] = "Microsoft.UI.Xaml.Controls.ProgressRingTemplateSettings";
            _typeNameTable[23] = "Microsoft.UI.Xaml.DependencyObject";
            _typeNameTable[24] = "AlbeNex.LR.UI11.Controls.LastErrorLabel";
            _typeNameTable[25] = "AlbeNex.LR.Toolkit11.Views.DevicePage";
            _typeNameTable[26] = "Microsoft.UI.Xaml.Controls.Page";
            _typeNameTable[27] = "AlbeNex.LR.Toolkit11.ViewModels.DeviceViewModel";
            _typeNameTable[28] = "AlbeNex.LR.UI11.ViewModels.ControllerViewModel";
            _typeNameTable[29] = "AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior";
            _typeNameTable[30] = "Microsoft.Xaml.Interactivity.Behavior`1<Microsoft.UI.Xaml.Controls.NavigationView>";
            _typeNameTable[31] = "Microsoft.Xaml.Interactivity.Behavior";
            _typeNameTable[32] = "Microsoft.UI.Xaml.DataTemplate";
            _typeNameTable[33] = "Microsoft.UI.Xaml.Controls.NavigationView";
            _typeNameTable[34] = "Microsoft.UI.Xaml.Controls.ContentControl";
            _typeNameTable[35] = "AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderMode";
            _typeNameTable[36] = "System.Enum";
            _typeNameTable[37] = "Microsoft.UI.Xaml.Controls.ItemsRepeater";
            _typeNameTable[38] = "Microsoft.UI.Xaml.FrameworkElement";
            _typeNameTable[39] = "Microsoft.UI.Xaml.Controls.Layout";
            _typeNameTable[40] = "Microsoft.UI.Xaml.Media.Brush";
            _typeNameTable[41] = "Microsoft.UI.Xaml.Controls.ItemCollectionTransitionProvider";
            _typeNameTable[42] = "Microsoft.UI.Xaml.Controls.ItemsSourceView";
            _typeNameTable[43] = "Microsoft.UI.Xaml.Controls.UniformGridLayout";
            _typeNameTable[44] = "Microsoft.UI.Xaml.Controls.VirtualizingLayout";
            _typeNameTable[45] = "Microsoft.UI.Xaml.Controls.UniformGridLayoutItemsJustification";
            _typeNameTable[46] = "Microsoft.UI.Xaml.Controls.UniformGridLayoutItemsStretch";
            _typeNameTable[47] = "Int32";
            _typeNameTable[48] = "Microsoft.UI.Xaml.Controls.Orientation";
            _typeNameTable[49] = "Microsoft.UI.Xaml.Controls.IndexBasedLayoutOrientation";
            _typeNameTable[50] = "AlbeNex.LR.Toolkit11.Views.HealthPage";
            _typeNameTable[51] = "AlbeNex.LR.Toolkit11.ViewModels.HealthViewModel";
            _typeNameTable[52] = "CommunityToolkit.Mvvm.ComponentModel.ObservableRecipient";
            _typeNameTable[53] = "AlbeNex.LR.Toolkit11.Views.MeasurePage";
            _typeNameTable[54] = "AlbeNex.LR.Toolkit11.ViewModels.MeasureViewModel";
            _typeNameTable[55] = "AlbeNex.LR.Toolkit11.Helpers.EnumToBooleanConverter";
            _typeNameTable[56] = "AlbeNex.LR.Toolkit11.Views.SettingsPage";
            _typeNameTable[57] = "AlbeNex.LR.UI11.Controls.StatusBarControl";
            _typeNameTable[58] = "System.Collections.ObjectModel.ObservableCollection`1<AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel>";
            _typeNameTable[59] = "System.Collections.ObjectModel.Collection`1<AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel>";
            _typeNameTable[60] = "AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel";
            _typeNameTable[61] = "Microsoft.UI.Xaml.Controls.InfoBarSeverity";
            _typeNameTable[62] = "System.Nullable`1<Microsoft.UI.Xaml.Controls.InfoBarSeverity>";
            _typeNameTable[63] = "Microsoft.UI.Xaml.UIElement";
            _typeNameTable[64] = "Microsoft.UI.Xaml.Controls.Primitives.FlyoutBase";
            _typeNameTable[65] = "Microsoft.UI.Xaml.Controls.NavigationViewBackButtonVisible";
            _typeNameTable[66] = "System.Collections.Generic.IList`1<Object>";
            _typeNameTable[67] = "Microsoft.UI.Xaml.Controls.AutoSuggestBox";
            _typeNameTable[68] = "Microsoft.UI.Xaml.Controls.NavigationViewDisplayMode";
            _typeNameTable[69] = "Microsoft.UI.Xaml.Style";
            _typeNameTable[70] = "Microsoft.UI.Xaml.Controls.StyleSelector";
            _typeNameTable[71] = "Microsoft.UI.Xaml.Controls.DataTemplateSelector";
            _typeNameTable[72] = "Microsoft.UI.Xaml.Controls.NavigationViewOverflowLabelMode";
            _typeNameTable[73] = "Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode";
            _typeNameTable[74] = "Microsoft.UI.Xaml.Controls.NavigationViewSelectionFollowsFocus";
            _typeNameTable[75] = "Microsoft.UI.Xaml.Controls.NavigationViewShoulderNavigationEnabled";
            _typeNameTable[76] = "Microsoft.UI.Xaml.Controls.NavigationViewTemplateSettings";
            _typeNameTable[77] = "Microsoft.Xaml.Interactivity.Interaction";
            _typeNameTable[78] = "Microsoft.Xaml.Interactivity.BehaviorCollection";
            _typeNameTable[79] = "Microsoft.UI.Xaml.DependencyObjectCollection";
            _typeNameTable[80] = "Microsoft.UI.Xaml.Controls.NavigationViewItem";
            _typeNameTable[81] = "Microsoft.UI.Xaml.Controls.NavigationViewItemBase";
            _typeNameTable[82] = "Microsoft.UI.Xaml.Controls.IconElement";
            _typeNameTable[83] = "Microsoft.UI.Xaml.Controls.InfoBadge";
            _typeNameTable[84] = "AlbeNex.LR.Toolkit11.Helpers.NavigationHelper";
            _typeNameTable[85] = "AlbeNex.LR.Toolkit11.Views.ShellPage";
            _typeNameTable[86] = "AlbeNex.LR.Toolkit11.ViewModels.ShellViewModel";
            _typeNameTable[87] = "AlbeNex.LR.Toolkit11.Views.ToolsPage";
            _typeNameTable[88] = "AlbeNex.LR.Toolkit11.ViewModels.ToolsViewModel";
            _typeNameTable[89] = "AlbeNex.LR.Toolkit11.Views.UserLoginPage";
            _typeNameTable[90] = "AlbeNex.LR.Toolkit11.ViewModels.UserLoginViewModel";
            _typeNameTable[91] = "Microsoft.UI.Xaml.Controls.TreeViewNode";
            _typeNameTable[92] = "System.Collections.Generic.IList`1<Microsoft.UI.Xaml.Controls.TreeViewNode>";

            _typeTable = new Type[93];
            _typeTable[0] = typeof(global::Microsoft.UI.Xaml.Controls.XamlControlsResources);
            _typeTable[1] = typeof(global::Microsoft.UI.Xaml.ResourceDictionary);
            _typeTable[2] = typeof(global::System.Object);
            _typeTable[3] = typeof(global::System.Boolean);
            _typeTable[4] = typeof(global::AlbeNex.LR.Toolkit11.Controls.ToolButton);
            _typeTable[5] = typeof(global::Microsoft.UI.Xaml.Controls.UserControl);
            _typeTable[6] = typeof(global::Microsoft.UI.Xaml.Thickness);
            _typeTable[7] = typeof(global::System.ValueType);
            _typeTable[8] = typeof(global::System.Double);
            _typeTable[9] = typeof(global::Microsoft.UI.Xaml.CornerRadius);
            _typeTable[10] = typeof(global::AlbeNex.LR.UI11.Converters.BooleanToVisibilityConverter);
            _typeTable[11] = typeof(global::AlbeNex.LR.UI11.Converters.LrStateToBusyIndicatorBoolConverter);
            _typeTable[12] = typeof(global::AlbeNex.LR.UI11.Converters.LrStateToColorConverter);
            _typeTable[13] = typeof(global::AlbeNex.LR.UI11.Controls.SystemStatusControl);
            _typeTable[14] = typeof(global::AlbeNex.LR.UI11.Controls.HealthStatusListView);
            _typeTable[15] = typeof(global::System.Collections.ObjectModel.ObservableCollection<global::AlbeNex.LR.UI11.ViewModels.HealthCodeVM>);
            _typeTable[16] = typeof(global::System.Collections.ObjectModel.Collection<global::AlbeNex.LR.UI11.ViewModels.HealthCodeVM>);
            _typeTable[17] = typeof(global::AlbeNex.LR.UI11.ViewModels.HealthCodeVM);
            _typeTable[18] = typeof(global::CommunityToolkit.Mvvm.ComponentModel.ObservableObject);
            _typeTable[19] = typeof(global::System.String);
            _typeTable[20] = typeof(global::Microsoft.UI.Xaml.Controls.ProgressRing);
            _typeTable[21] = typeof(global::Microsoft.UI.Xaml.Controls.Control);
            _typeTable[22] = typeof(global::Microsoft.UI.Xaml.Controls.ProgressRingTemplateSettings);
            _typeTable[23] = typeof(global::Microsoft.UI.Xaml.DependencyObject);
            _typeTable[24] = typeof(global::AlbeNex.LR.UI11.Controls.LastErrorLabel);
            _typeTable[25] = typeof(global::AlbeNex.LR.Toolkit11.Views.DevicePage);
            _typeTable[26] = typeof(global::Microsoft.UI.Xaml.Controls.Page);
            _typeTable[27] = typeof(global::AlbeNex.LR.Toolkit11.ViewModels.DeviceViewModel);
            _typeTable[28] = typeof(global::AlbeNex.LR.UI11.ViewModels.ControllerViewModel);
            _typeTable[29] = typeof(global::AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior);
            _typeTable[30] = typeof(global::Microsoft.Xaml.Interactivity.Behavior<global::Microsoft.UI.Xaml.Controls.NavigationView>);
            _typeTable[31] = typeof(global::Microsoft.Xaml.Interactivity.Behavior);
            _typeTable[32] = typeof(global::Microsoft.UI.Xaml.DataTemplate);
            _typeTable[33] = typeof(global::Microsoft.UI.Xaml.Controls.NavigationView);
            _typeTable[34] = typeof(global::Microsoft.UI.Xaml.Controls.ContentControl);
            _typeTable[35] = typeof(global::AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderMode);
            _typeTable[36] = typeof(global::System.Enum);
            _typeTable[37] = typeof(global::Microsoft.UI.Xaml.Controls.ItemsRepeater);
            _typeTable[38] = typeof(global::Microsoft.UI.Xaml.FrameworkElement);
            _typeTable[39] = typeof(global::Microsoft.UI.Xaml.Controls.Layout);
            _typeTable[40] = typeof(global::Microsoft.UI.Xaml.Media.Brush);
            _typeTable[41] = typeof(global::Microsoft.UI.Xaml.Controls.ItemCollectionTransitionProvider);
            _typeTable[42] = typeof(global::Microsoft.UI.Xaml.Controls.ItemsSourceView);
            _typeTable[43] = typeof(global::Microsoft.UI.Xaml.Controls.UniformGridLayout);
            _typeTable[44] = typeof(global::Microsoft.UI.Xaml.Controls.VirtualizingLayout);
            _typeTable[45] = typeof(global::Microsoft.UI.Xaml.Controls.UniformGridLayoutItemsJustification);
            _typeTable[46] = typeof(global::Microsoft.UI.Xaml.Controls.UniformGridLayoutItemsStretch);
            _typeTable[47] = typeof(global::System.Int32);
            _typeTable[48] = typeof(global::Microsoft.UI.Xaml.Controls.Orientation);
            _typeTable[49] = typeof(global::Microsoft.UI.Xaml.Controls.IndexBasedLayoutOrientation);
            _typeTable[50] = typeof(global::AlbeNex.LR.Toolkit11.Views.HealthPage);
            _typeTable[51] = typeof(global::AlbeNex.LR.Toolkit11.ViewModels.HealthViewModel);
            _typeTable[52] = typeof(global::CommunityToolkit.Mvvm.ComponentModel.ObservableRecipient);
            _typeTable[53] = typeof(global::AlbeNex.LR.Toolkit11.Views.MeasurePage);
            _typeTable[54] = typeof(global::AlbeNex.LR.Toolkit11.ViewModels.MeasureViewModel);
            _typeTable[55] = typeof(global::AlbeNex.LR.Toolkit11.Helpers.EnumToBooleanConverter);
            _typeTable[56] = typeof(global::AlbeNex.LR.Toolkit11.Views.SettingsPage);
            _typeTable[57] = typeof(global::AlbeNex.LR.UI11.Controls.StatusBarControl);
            _typeTable[58] = typeof(global::System.Collections.ObjectModel.ObservableCollection<global::AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel>);
            _typeTable[59] = typeof(global::System.Collections.ObjectModel.Collection<global::AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel>);
            _typeTable[60] = typeof(global::AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel);
            _typeTable[61] = typeof(global::Microsoft.UI.Xaml.Controls.InfoBarSeverity);
            _typeTable[62] = typeof(global::System.Nullable<global::Microsoft.UI.Xaml.Controls.InfoBarSeverity>);
            _typeTable[63] = typeof(global::Microsoft.UI.Xaml.UIElement);
            _typeTable[64] = typeof(global::Microsoft.UI.Xaml.Controls.Primitives.FlyoutBase);
            _typeTable[65] = typeof(global::Microsoft.UI.Xaml.Controls.NavigationViewBackButtonVisible);
            _typeTable[66] = typeof(global::System.Collections.Generic.IList<global::System.Object>);
            _typeTable[67] = typeof(global::Microsoft.UI.Xaml.Controls.AutoSuggestBox);
            _typeTable[68] = typeof(global::Microsoft.UI.Xaml.Controls.NavigationViewDisplayMode);
            _typeTable[69] = typeof(global::Microsoft.UI.Xaml.Style);
            _typeTable[70] = typeof(global::Microsoft.UI.Xaml.Controls.StyleSelector);
            _typeTable[71] = typeof(global::Microsoft.UI.Xaml.Controls.DataTemplateSelector);
            _typeTable[72] = typeof(global::Microsoft.UI.Xaml.Controls.NavigationViewOverflowLabelMode);
            _typeTable[73] = typeof(global::Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode);
            _typeTable[74] = typeof(global::Microsoft.UI.Xaml.Controls.NavigationViewSelectionFollowsFocus);
            _typeTable[75] = typeof(global::Microsoft.UI.Xaml.Controls.NavigationViewShoulderNavigationEnabled);
            _typeTable[76] = typeof(global::Microsoft.UI.Xaml.Controls.NavigationViewTemplateSettings);
            _typeTable[77] = typeof(global::Microsoft.Xaml.Interactivity.Interaction);
            _typeTable[78] = typeof(global::Microsoft.Xaml.Interactivity.BehaviorCollection);
            _typeTable[79] = typeof(global::Microsoft.UI.Xaml.DependencyObjectCollection);
            _typeTable[80] = typeof(global::Microsoft.UI.Xaml.Controls.NavigationViewItem);
            _typeTable[81] = typeof(global::Microsoft.UI.Xaml.Controls.NavigationViewItemBase);
            _typeTable[82] = typeof(global::Microsoft.UI.Xaml.Controls.IconElement);
            _typeTable[83] = typeof(global::Microsoft.UI.Xaml.Controls.InfoBadge);
            _typeTable[84] = typeof(global::AlbeNex.LR.Toolkit11.Helpers.NavigationHelper);
            _typeTable[85] = typeof(global::AlbeNex.LR.Toolkit11.Views.ShellPage);
            _typeTable[86] = typeof(global::AlbeNex.LR.Toolkit11.ViewModels.ShellViewModel);
            _typeTable[87] = typeof(global::AlbeNex.LR.Toolkit11.Views.ToolsPage);
            _typeTable[88] = typeof(global::AlbeNex.LR.Toolkit11.ViewModels.ToolsViewModel);
            _typeTable[89] = typeof(global::AlbeNex.LR.Toolkit11.Views.UserLoginPage);
            _typeTable[90] = typeof(global::AlbeNex.LR.Toolkit11.ViewModels.UserLoginViewModel);
            _typeTable[91] = typeof(global::Microsoft.UI.Xaml.Controls.TreeViewNode);
            _typeTable[92] = typeof(global::System.Collections.Generic.IList<global::Microsoft.UI.Xaml.Controls.TreeViewNode>);
        }

        int LookupTypeIndexByName(string typeName)
        {
            if (_typeNameTable == null)
            {
                InitTypeTables();
            }
            for (int i=0; i<_typeNameTable.Length; i++)
            {
                if(string.CompareOrdinal(_typeNameTable[i], typeName) == 0)
                {
                    return i;
                }
            }
            return -1;
        }

        int LookupTypeIndexByType(Type type)
        {
            if (_typeTable == null)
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

        object Activate_0_XamlControlsResources() { return new global::Microsoft.UI.Xaml.Controls.XamlControlsResources(); }
        object Activate_4_ToolButton() { return new global::AlbeNex.LR.Toolkit11.Controls.ToolButton(); }
        object Activate_10_BooleanToVisibilityConverter() { return new global::AlbeNex.LR.UI11.Converters.BooleanToVisibilityConverter(); }
        object Activate_11_LrStateToBusyIndicatorBoolConverter() { return new global::AlbeNex.LR.UI11.Converters.LrStateToBusyIndicatorBoolConverter(); }
        object Activate_12_LrStateToColorConverter() { return new global::AlbeNex.LR.UI11.Converters.LrStateToColorConverter(); }
        object Activate_13_SystemStatusControl() { return new global::AlbeNex.LR.UI11.Controls.SystemStatusControl(); }
        object Activate_14_HealthStatusListView() { return new global::AlbeNex.LR.UI11.Controls.HealthStatusListView(); }
        object Activate_15_ObservableCollection() { return new global::System.Collections.ObjectModel.ObservableCollection<global::AlbeNex.LR.UI11.ViewModels.HealthCodeVM>(); }
        object Activate_16_Collection() { return new global::System.Collections.ObjectModel.Collection<global::AlbeNex.LR.UI11.ViewModels.HealthCodeVM>(); }
        object Activate_20_ProgressRing() { return new global::Microsoft.UI.Xaml.Controls.ProgressRing(); }
        object Activate_24_LastErrorLabel() { return new global::AlbeNex.LR.UI11.Controls.LastErrorLabel(); }
        object Activate_25_DevicePage() { return new global::AlbeNex.LR.Toolkit11.Views.DevicePage(); }
        object Activate_29_NavigationViewHeaderBehavior() { return new global::AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior(); }
        object Activate_33_NavigationView() { return new global::Microsoft.UI.Xaml.Controls.NavigationView(); }
        object Activate_37_ItemsRepeater() { return new global::Microsoft.UI.Xaml.Controls.ItemsRepeater(); }
        object Activate_41_ItemCollectionTransitionProvider() { return new global::Microsoft.UI.Xaml.Controls.ItemCollectionTransitionProvider(); }
        object Activate_43_UniformGridLayout() { return new global::Microsoft.UI.Xaml.Controls.UniformGridLayout(); }
        object Activate_44_VirtualizingLayout() { return new global::Microsoft.UI.Xaml.Controls.VirtualizingLayout(); }
        object Activate_50_HealthPage() { return new global::AlbeNex.LR.Toolkit11.Views.HealthPage(); }
        object Activate_53_MeasurePage() { return new global::AlbeNex.LR.Toolkit11.Views.MeasurePage(); }
        object Activate_55_EnumToBooleanConverter() { return new global::AlbeNex.LR.Toolkit11.Helpers.EnumToBooleanConverter(); }
        object Activate_56_SettingsPage() { return new global::AlbeNex.LR.Toolkit11.Views.SettingsPage(); }
        object Activate_57_StatusBarControl() { return new global::AlbeNex.LR.UI11.Controls.StatusBarControl(); }
        object Activate_58_ObservableCollection() { return new global::System.Collections.ObjectModel.ObservableCollection<global::AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel>(); }
        object Activate_59_Collection() { return new global::System.Collections.ObjectModel.Collection<global::AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel>(); }
        object Activate_76_NavigationViewTemplateSettings() { return new global::Microsoft.UI.Xaml.Controls.NavigationViewTemplateSettings(); }
        object Activate_78_BehaviorCollection() { return new global::Microsoft.Xaml.Interactivity.BehaviorCollection(); }
        object Activate_80_NavigationViewItem() { return new global::Microsoft.UI.Xaml.Controls.NavigationViewItem(); }
        object Activate_83_InfoBadge() { return new global::Microsoft.UI.Xaml.Controls.InfoBadge(); }
        object Activate_84_NavigationHelper() { return new global::AlbeNex.LR.Toolkit11.Helpers.NavigationHelper(); }
        object Activate_87_ToolsPage() { return new global::AlbeNex.LR.Toolkit11.Views.ToolsPage(); }
        object Activate_89_UserLoginPage() { return new global::AlbeNex.LR.Toolkit11.Views.UserLoginPage(); }
        object Activate_90_UserLoginViewModel() { return new global::AlbeNex.LR.Toolkit11.ViewModels.UserLoginViewModel(); }
        object Activate_91_TreeViewNode() { return new global::Microsoft.UI.Xaml.Controls.TreeViewNode(); }
    
        // Static initialization
        void StaticInitializer_0_XamlControlsResources() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.XamlControlsResources).TypeHandle); }
        void StaticInitializer_4_ToolButton() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.Toolkit11.Controls.ToolButton).TypeHandle); }
        void StaticInitializer_6_Thickness() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Thickness).TypeHandle); }
        void StaticInitializer_7_ValueType() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.ValueType).TypeHandle); }
        void StaticInitializer_9_CornerRadius() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.CornerRadius).TypeHandle); }
        void StaticInitializer_10_BooleanToVisibilityConverter() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Converters.BooleanToVisibilityConverter).TypeHandle); }
        void StaticInitializer_11_LrStateToBusyIndicatorBoolConverter() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Converters.LrStateToBusyIndicatorBoolConverter).TypeHandle); }
        void StaticInitializer_12_LrStateToColorConverter() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Converters.LrStateToColorConverter).TypeHandle); }
        void StaticInitializer_13_SystemStatusControl() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Controls.SystemStatusControl).TypeHandle); }
        void StaticInitializer_14_HealthStatusListView() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Controls.HealthStatusListView).TypeHandle); }
        void StaticInitializer_15_ObservableCollection() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Collections.ObjectModel.ObservableCollection<global::AlbeNex.LR.UI11.ViewModels.HealthCodeVM>).TypeHandle); }
        void StaticInitializer_16_Collection() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Collections.ObjectModel.Collection<global::AlbeNex.LR.UI11.ViewModels.HealthCodeVM>).TypeHandle); }
        void StaticInitializer_17_HealthCodeVM() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.ViewModels.HealthCodeVM).TypeHandle); }
        void StaticInitializer_18_ObservableObject() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::CommunityToolkit.Mvvm.ComponentModel.ObservableObject).TypeHandle); }
        void StaticInitializer_20_ProgressRing() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.ProgressRing).TypeHandle); }
        void StaticInitializer_22_ProgressRingTemplateSettings() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.ProgressRingTemplateSettings).TypeHandle); }
        void StaticInitializer_24_LastErrorLabel() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Controls.LastErrorLabel).TypeHandle); }
        void StaticInitializer_25_DevicePage() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.Toolkit11.Views.DevicePage).TypeHandle); }
        void StaticInitializer_27_DeviceViewModel() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.Toolkit11.ViewModels.DeviceViewModel).TypeHandle); }
        void StaticInitializer_28_ControllerViewModel() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.ViewModels.ControllerViewModel).TypeHandle); }
        void StaticInitializer_29_NavigationViewHeaderBehavior() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior).TypeHandle); }
        void StaticInitializer_30_Behavior() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.Xaml.Interactivity.Behavior<global::Microsoft.UI.Xaml.Controls.NavigationView>).TypeHandle); }
        void StaticInitializer_31_Behavior() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.Xaml.Interactivity.Behavior).TypeHandle); }
        void StaticInitializer_33_NavigationView() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.NavigationView).TypeHandle); }
        void StaticInitializer_35_NavigationViewHeaderMode() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderMode).TypeHandle); }
        void StaticInitializer_36_Enum() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Enum).TypeHandle); }
        void StaticInitializer_37_ItemsRepeater() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.ItemsRepeater).TypeHandle); }
        void StaticInitializer_39_Layout() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.Layout).TypeHandle); }
        void StaticInitializer_41_ItemCollectionTransitionProvider() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.ItemCollectionTransitionProvider).TypeHandle); }
        void StaticInitializer_42_ItemsSourceView() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.ItemsSourceView).TypeHandle); }
        void StaticInitializer_43_UniformGridLayout() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.UniformGridLayout).TypeHandle); }
        void StaticInitializer_44_VirtualizingLayout() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.VirtualizingLayout).TypeHandle); }
        void StaticInitializer_45_UniformGridLayoutItemsJustification() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.UniformGridLayoutItemsJustification).TypeHandle); }
        void StaticInitializer_46_UniformGridLayoutItemsStretch() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.UniformGridLayoutItemsStretch).TypeHandle); }
        void StaticInitializer_49_IndexBasedLayoutOrientation() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.IndexBasedLayoutOrientation).TypeHandle); }
        void StaticInitializer_50_HealthPage() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.Toolkit11.Views.HealthPage).TypeHandle); }
        void StaticInitializer_51_HealthViewModel() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.Toolkit11.ViewModels.HealthViewModel).TypeHandle); }
        void StaticInitializer_52_ObservableRecipient() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::CommunityToolkit.Mvvm.ComponentModel.ObservableRecipient).TypeHandle); }
        void StaticInitializer_53_MeasurePage() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.Toolkit11.Views.MeasurePage).TypeHandle); }
        void StaticInitializer_54_MeasureViewModel() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.Toolkit11.ViewModels.MeasureViewModel).TypeHandle); }
        void StaticInitializer_55_EnumToBooleanConverter() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.Toolkit11.Helpers.EnumToBooleanConverter).TypeHandle); }
        void StaticInitializer_56_SettingsPage() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.Toolkit11.Views.SettingsPage).TypeHandle); }
        void StaticInitializer_57_StatusBarControl() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Controls.StatusBarControl).TypeHandle); }
        void StaticInitializer_58_ObservableCollection() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Collections.ObjectModel.ObservableCollection<global::AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel>).TypeHandle); }
        void StaticInitializer_59_Collection() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Collections.ObjectModel.Collection<global::AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel>).TypeHandle); }
        void StaticInitializer_60_IStatusBarPaneViewModel() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel).TypeHandle); }
        void StaticInitializer_61_InfoBarSeverity() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.InfoBarSeverity).TypeHandle); }
        void StaticInitializer_62_Nullable() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Nullable<global::Microsoft.UI.Xaml.Controls.InfoBarSeverity>).TypeHandle); }
        void StaticInitializer_65_NavigationViewBackButtonVisible() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.NavigationViewBackButtonVisible).TypeHandle); }
        void StaticInitializer_66_IList() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Collections.Generic.IList<global::System.Object>).TypeHandle); }
        void StaticInitializer_68_NavigationViewDisplayMode() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.NavigationViewDisplayMode).TypeHandle); }
        void StaticInitializer_72_NavigationViewOverflowLabelMode() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.NavigationViewOverflowLabelMode).TypeHandle); }
        void StaticInitializer_73_NavigationViewPaneDisplayMode() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode).TypeHandle); }
        void StaticInitializer_74_NavigationViewSelectionFollowsFocus() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.NavigationViewSelectionFollowsFocus).TypeHandle); }
        void StaticInitializer_75_NavigationViewShoulderNavigationEnabled() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.NavigationViewShoulderNavigationEnabled).TypeHandle); }
        void StaticInitializer_76_NavigationViewTemplateSettings() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.NavigationViewTemplateSettings).TypeHandle); }
        void StaticInitializer_77_Interaction() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.Xaml.Interactivity.Interaction).TypeHandle); }
        void StaticInitializer_78_BehaviorCollection() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.Xaml.Interactivity.BehaviorCollection).TypeHandle); }
        void StaticInitializer_80_NavigationViewItem() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.NavigationViewItem).TypeHandle); }
        void StaticInitializer_81_NavigationViewItemBase() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.NavigationViewItemBase).TypeHandle); }
        void StaticInitializer_83_InfoBadge() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.InfoBadge).TypeHandle); }
        void StaticInitializer_84_NavigationHelper() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.Toolkit11.Helpers.NavigationHelper).TypeHandle); }
        void StaticInitializer_85_ShellPage() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.Toolkit11.Views.ShellPage).TypeHandle); }
        void StaticInitializer_86_ShellViewModel() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.Toolkit11.ViewModels.ShellViewModel).TypeHandle); }
        void StaticInitializer_87_ToolsPage() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.Toolkit11.Views.ToolsPage).TypeHandle); }
        void StaticInitializer_88_ToolsViewModel() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.Toolkit11.ViewModels.ToolsViewModel).TypeHandle); }
        void StaticInitializer_89_UserLoginPage() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.Toolkit11.Views.UserLoginPage).TypeHandle); }
        void StaticInitializer_90_UserLoginViewModel() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::AlbeNex.LR.Toolkit11.ViewModels.UserLoginViewModel).TypeHandle); }
        void StaticInitializer_91_TreeViewNode() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.TreeViewNode).TypeHandle); }
        void StaticInitializer_92_IList() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Collections.Generic.IList<global::Microsoft.UI.Xaml.Controls.TreeViewNode>).TypeHandle); }
        
        // AddToDictionary wrappers
        void MapAdd_0_XamlControlsResources(object instance, object key, object item) { global::System.Collections.Generic.IDictionary<object, object> map = (global::System.Collections.Generic.IDictionary<object, object>)instance; object ikey = key; object iitem = item; map.Add(ikey, iitem); }

        // AddToCollection wrappers
        void VectorAdd_15_ObservableCollection(object instance, object item) { global::System.Collections.Generic.ICollection<global::AlbeNex.LR.UI11.ViewModels.HealthCodeVM> collection = (global::System.Collections.Generic.ICollection<global::AlbeNex.LR.UI11.ViewModels.HealthCodeVM>)instance; global::AlbeNex.LR.UI11.ViewModels.HealthCodeVM typedItem = (global::AlbeNex.LR.UI11.ViewModels.HealthCodeVM)item; collection.Add(typedItem); }
        void VectorAdd_16_Collection(object instance, object item) { global::System.Collections.Generic.ICollection<global::AlbeNex.LR.UI11.ViewModels.HealthCodeVM> collection = (global::System.Collections.Generic.ICollection<global::AlbeNex.LR.UI11.ViewModels.HealthCodeVM>)instance; global::AlbeNex.LR.UI11.ViewModels.HealthCodeVM typedItem = (global::AlbeNex.LR.UI11.ViewModels.HealthCodeVM)item; collection.Add(typedItem); }
        void VectorAdd_58_ObservableCollection(object instance, object item) { global::System.Collections.Generic.ICollection<global::AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel> collection = (global::System.Collections.Generic.ICollection<global::AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel>)instance; global::AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel typedItem = (global::AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel)item; collection.Add(typedItem); }
        void VectorAdd_59_Collection(object instance, object item) { global::System.Collections.Generic.ICollection<global::AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel> collection = (global::System.Collections.Generic.ICollection<global::AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel>)instance; global::AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel typedItem = (global::AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel)item; collection.Add(typedItem); }
        void VectorAdd_66_IList(object instance, object item) { global::System.Collections.Generic.ICollection<global::System.Object> collection = (global::System.Collections.Generic.ICollection<global::System.Object>)instance; global::System.Object typedItem = (global::System.Object)item; collection.Add(typedItem); }
        void VectorAdd_78_BehaviorCollection(object instance, object item) { global::System.Collections.Generic.ICollection<global::Microsoft.UI.Xaml.DependencyObject> collection = (global::System.Collections.Generic.ICollection<global::Microsoft.UI.Xaml.DependencyObject>)instance; global::Microsoft.UI.Xaml.DependencyObject typedItem = (global::Microsoft.UI.Xaml.DependencyObject)item; collection.Add(typedItem); }
        void VectorAdd_92_IList(object instance, object item) { global::System.Collections.Generic.ICollection<global::Microsoft.UI.Xaml.Controls.TreeViewNode> collection = (global::System.Collections.Generic.ICollection<global::Microsoft.UI.Xaml.Controls.TreeViewNode>)instance; global::Microsoft.UI.Xaml.Controls.TreeViewNode typedItem = (global::Microsoft.UI.Xaml.Controls.TreeViewNode)item; collection.Add(typedItem); }


        IXamlType CreateXamlType(int typeIndex)
        {
            XamlSystemBaseType xamlType = null;
            string        typeName = _typeNameTable[typeIndex];
            Type          type = _typeTable[typeIndex];

            switch (typeIndex)
            {

            case 0: // Microsoft.UI.Xaml.Controls.XamlControlsResources
                XamlUserType userType0 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.ResourceDictionary"));
                userType0.Activator = Activate_0_XamlControlsResources;
                userType0.StaticInitializer = StaticInitializer_0_XamlControlsResources;
                userType0.DictionaryAdd = MapAdd_0_XamlControlsResources;
                userType0.AddMemberName("UseCompactResources");
                xamlType = userType0;
                break;

            case 1: // Microsoft.UI.Xaml.ResourceDictionary
                xamlType = new XamlSystemBaseType(typeName, type);
                break;

            case 2: // Object
                xamlType = new XamlSystemBaseType(typeName, type);
                break;

            case 3: // Boolean
                xamlType = new XamlSystemBaseType(typeName, type);
                break;

            case 4: // AlbeNex.LR.Toolkit11.Controls.ToolButton
                XamlUserType userType4 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                userType4.Activator = Activate_4_ToolButton;
                userType4.StaticInitializer = StaticInitializer_4_ToolButton;
                userType4.SetIsLocalType();
                xamlType = userType4;
                break;

            case 5: // Microsoft.UI.Xaml.Controls.UserControl
                xamlType = new XamlSystemBaseType(typeName, type);
                break;

            case 6: // Microsoft.UI.Xaml.Thickness
                XamlUserType userType6 = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.ValueType"));
                userType6.StaticInitializer = StaticInitializer_6_Thickness;
                userType6.AddMemberName("Left");
                userType6.AddMemberName("Top");
                userType6.AddMemberName("Right");
                userType6.AddMemberName("Bottom");
                xamlType = userType6;
                break;

            case 7: // System.ValueType
                XamlUserType userType7 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                userType7.StaticInitializer = StaticInitializer_7_ValueType;
                xamlType = userType7;
                break;

            case 8: // Double
                xamlType = new XamlSystemBaseType(typeName, type);
                break;

            case 9: // Microsoft.UI.Xaml.CornerRadius
                XamlUserType userType9 = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.ValueType"));
                userType9.StaticInitializer = StaticInitializer_9_CornerRadius;
                userType9.AddMemberName("TopLeft");
                userType9.AddMemberName("TopRight");
                userType9.AddMemberName("BottomRight");
                userType9.AddMemberName("BottomLeft");
                xamlType = userType9;
                break;

            case 10: // AlbeNex.LR.UI11.Converters.BooleanToVisibilityConverter
                XamlUserType userType10 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                userType10.Activator = Activate_10_BooleanToVisibilityConverter;
                userType10.StaticInitializer = StaticInitializer_10_BooleanToVisibilityConverter;
                xamlType = userType10;
                break;

            case 11: // AlbeNex.LR.UI11.Converters.LrStateToBusyIndicatorBoolConverter
                XamlUserType userType11 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                userType11.Activator = Activate_11_LrStateToBusyIndicatorBoolConverter;
                userType11.StaticInitializer = StaticInitializer_11_LrStateToBusyIndicatorBoolConverter;
                xamlType = userType11;
                break;

            case 12: // AlbeNex.LR.UI11.Converters.LrStateToColorConverter
                XamlUserType userType12 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                userType12.Activator = Activate_12_LrStateToColorConverter;
                userType12.StaticInitializer = StaticInitializer_12_LrStateToColorConverter;
                xamlType = userType12;
                break;

            case 13: // AlbeNex.LR.UI11.Controls.SystemStatusControl
                XamlUserType userType13 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                userType13.Activator = Activate_13_SystemStatusControl;
                userType13.StaticInitializer = StaticInitializer_13_SystemStatusControl;
                xamlType = userType13;
                break;

            case 14: // AlbeNex.LR.UI11.Controls.HealthStatusListView
                XamlUserType userType14 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                userType14.Activator = Activate_14_HealthStatusListView;
                userType14.StaticInitializer = StaticInitializer_14_HealthStatusListView;
                userType14.AddMemberName("HealthCodes");
                xamlType = userType14;
                break;

            case 15: // System.Collections.ObjectModel.ObservableCollection`1<AlbeNex.LR.UI11.ViewModels.HealthCodeVM>
                XamlUserType userType15 = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Collections.ObjectModel.Collection`1<AlbeNex.LR.UI11.ViewModels.HealthCodeVM>"));
                userType15.StaticInitializer = StaticInitializer_15_ObservableCollection;
                userType15.CollectionAdd = VectorAdd_15_ObservableCollection;
                userType15.SetIsReturnTypeStub();
                xamlType = userType15;
                break;

            case 16: // System.Collections.ObjectModel.Collection`1<AlbeNex.LR.UI11.ViewModels.HealthCodeVM>
                XamlUserType userType16 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                userType16.Activator = Activate_16_Collection;
                userType16.StaticInitializer = StaticInitializer_16_Collection;
                userType16.CollectionAdd = VectorAdd_16_Collection;
                xamlType = userType16;
                break;

            case 17: // AlbeNex.LR.UI11.ViewModels.HealthCodeVM
                XamlUserType userType17 = new XamlUserType(this, typeName, type, GetXamlTypeByName("CommunityToolkit.Mvvm.ComponentModel.ObservableObject"));
                userType17.StaticInitializer = StaticInitializer_17_HealthCodeVM;
                userType17.AddMemberName("Description");
                userType17.AddMemberName("IsErrorSeverity");
                userType17.AddMemberName("CodesString");
                xamlType = userType17;
                break;

            case 18: // CommunityToolkit.Mvvm.ComponentModel.ObservableObject
                XamlUserType userType18 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                userType18.StaticInitializer = StaticInitializer_18_ObservableObject;
                xamlType = userType18;
                break;

            case 19: // String
                xamlType = new XamlSystemBaseType(typeName, type);
                break;

            case 20: // Microsoft.UI.Xaml.Controls.ProgressRing
                XamlUserType userType20 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Control"));
                userType20.Activator = Activate_20_ProgressRing;
                userType20.StaticInitializer = StaticInitializer_20_ProgressRing;
                userType20.AddMemberName("IsActive");
                userType20.AddMemberName("IsIndeterminate");
                userType20.AddMemberName("Maximum");
                userType20.AddMemberName("Minimum");
                userType20.AddMemberName("TemplateSettings");
                userType20.AddMemberName("Value");
                xamlType = userType20;
                break;

            case 21: // Microsoft.UI.Xaml.Controls.Control
                xamlType = new XamlSystemBaseType(typeName, type);
                break;

            case 22: // Microsoft.UI.Xaml.Controls.ProgressRingTemplateSettings
                XamlUserType userType22 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
                userType22.StaticInitializer = StaticInitializer_22_ProgressRingTemplateSettings;
                userType22.SetIsReturnTypeStub();
                xamlType = userType22;
                break;

            case 23: // Microsoft.UI.Xaml.DependencyObject
                xamlType = new XamlSystemBaseType(typeName, type);
                break;

            case 24: // AlbeNex.LR.UI11.Controls.LastErrorLabel
                XamlUserType userType24 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                userType24.Activator = Activate_24_LastErrorLabel;
                userType24.StaticInitializer = StaticInitializer_24_LastErrorLabel;
                userType24.AddMemberName("LastErrorMessage");
                xamlType = userType24;
                break;

            case 25: // AlbeNex.LR.Toolkit11.Views.DevicePage
                XamlUserType userType25 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                userType25.Activator = Activate_25_DevicePage;
                userType25.StaticInitializer = StaticInitializer_25_DevicePage;
                userType25.AddMemberName("ViewModel");
                userType25.SetIsLocalType();
                xamlType = userType25;
                break;

            case 26: // Microsoft.UI.Xaml.Controls.Page
                xamlType = new XamlSystemBaseType(typeName, type);
                break;

            case 27: // AlbeNex.LR.Toolkit11.ViewModels.DeviceViewModel
                XamlUserType userType27 = new XamlUserType(this, typeName, type, GetXamlTypeByName("AlbeNex.LR.UI11.ViewModels.ControllerViewModel"));
                userType27.StaticInitializer = StaticInitializer_27_DeviceViewModel;
                userType27.SetIsReturnTypeStub();
                userType27.SetIsLocalType();
                xamlType = userType27;
                break;

            case 28: // AlbeNex.LR.UI11.ViewModels.ControllerViewModel
                XamlUserType userType28 = new XamlUserType(this, typeName, type, GetXamlTypeByName("CommunityToolkit.Mvvm.ComponentModel.ObservableObject"));
                userType28.StaticInitializer = StaticInitializer_28_ControllerViewModel;
                xamlType = userType28;
                break;

            case 29: // AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior
                XamlUserType userType29 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.Xaml.Interactivity.Behavior`1<Microsoft.UI.Xaml.Controls.NavigationView>"));
                userType29.Activator = Activate_29_NavigationViewHeaderBehavior;
                userType29.StaticInitializer = StaticInitializer_29_NavigationViewHeaderBehavior;
                userType29.AddMemberName("DefaultHeaderTemplate");
                userType29.AddMemberName("DefaultHeader");
                userType29.AddMemberName("HeaderContext");
                userType29.AddMemberName("HeaderMode");
                userType29.AddMemberName("HeaderTemplate");
                xamlType = userType29;
                break;

            case 30: // Microsoft.Xaml.Interactivity.Behavior`1<Microsoft.UI.Xaml.Controls.NavigationView>
                XamlUserType userType30 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.Xaml.Interactivity.Behavior"));
                userType30.StaticInitializer = StaticInitializer_30_Behavior;
                userType30.AddMemberName("AssociatedObject");
                xamlType = userType30;
                break;

            case 31: // Microsoft.Xaml.Interactivity.Behavior
                XamlUserType userType31 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
                userType31.StaticInitializer = StaticInitializer_31_Behavior;
                xamlType = userType31;
                break;

            case 32: // Microsoft.UI.Xaml.DataTemplate
                xamlType = new XamlSystemBaseType(typeName, type);
                break;

            case 33: // Microsoft.UI.Xaml.Controls.NavigationView
                XamlUserType userType33 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentControl"));
                userType33.Activator = Activate_33_NavigationView;
                userType33.StaticInitializer = StaticInitializer_33_NavigationView;
                userType33.AddMemberName("IsBackButtonVisible");
                userType33.AddMemberName("IsBackEnabled");
                userType33.AddMemberName("SelectedItem");
                userType33.AddMemberName("IsSettingsVisible");
                userType33.AddMemberName("ExpandedModeThresholdWidth");
                userType33.AddMemberName("Header");
                userType33.AddMemberName("MenuItems");
                userType33.AddMemberName("FooterMenuItems");
                userType33.AddMemberName("HeaderTemplate");
                userType33.AddMemberName("AlwaysShowHeader");
                userType33.AddMemberName("AutoSuggestBox");
                userType33.AddMemberName("CompactModeThresholdWidth");
                userType33.AddMemberName("CompactPaneLength");
                userType33.AddMemberName("ContentOverlay");
                userType33.AddMemberName("DisplayMode");
                userType33.AddMemberName("FooterMenuItemsSource");
                userType33.AddMemberName("IsPaneOpen");
                userType33.AddMemberName("IsPaneToggleButtonVisible");
                userType33.AddMemberName("IsPaneVisible");
                userType33.AddMemberName("IsTitleBarAutoPaddingEnabled");
                userType33.AddMemberName("MenuItemContainerStyle");
                userType33.AddMemberName("MenuItemContainerStyleSelector");
                userType33.AddMemberName("MenuItemTemplate");
                userType33.AddMemberName("MenuItemTemplateSelector");
                userType33.AddMemberName("MenuItemsSource");
                userType33.AddMemberName("OpenPaneLength");
                userType33.AddMemberName("OverflowLabelMode");
                userType33.AddMemberName("PaneCustomContent");
                userType33.AddMemberName("PaneDisplayMode");
                userType33.AddMemberName("PaneFooter");
                userType33.AddMemberName("PaneHeader");
                userType33.AddMemberName("PaneTitle");
                userType33.AddMemberName("PaneToggleButtonStyle");
                userType33.AddMemberName("SelectionFollowsFocus");
                userType33.AddMemberName("SettingsItem");
                userType33.AddMemberName("ShoulderNavigationEnabled");
                userType33.AddMemberName("TemplateSettings");
                xamlType = userType33;
                break;

            case 34: // Microsoft.UI.Xaml.Controls.ContentControl
                xamlType = new XamlSystemBaseType(typeName, type);
                break;

            case 35: // AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderMode
                XamlUserType userType35 = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                userType35.StaticInitializer = StaticInitializer_35_NavigationViewHeaderMode;
                userType35.AddEnumValue("Always", global::AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderMode.Always);
                userType35.AddEnumValue("Never", global::AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderMode.Never);
                userType35.AddEnumValue("Minimal", global::AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderMode.Minimal);
                xamlType = userType35;
                break;

            case 36: // System.Enum
                XamlUserType userType36 = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.ValueType"));
                userType36.StaticInitializer = StaticInitializer_36_Enum;
                xamlType = userType36;
                break;

            case 37: // Microsoft.UI.Xaml.Controls.ItemsRepeater
                XamlUserType userType37 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.FrameworkElement"));
                userType37.Activator = Activate_37_ItemsRepeater;
                userType37.StaticInitializer = StaticInitializer_37_ItemsRepeater;
                userType37.SetContentPropertyName("Microsoft.UI.Xaml.Controls.ItemsRepeater.ItemTemplate");
                userType37.AddMemberName("ItemTemplate");
                userType37.AddMemberName("ItemsSource");
                userType37.AddMemberName("Layout");
                userType37.AddMemberName("Background");
                userType37.AddMemberName("HorizontalCacheLength");
                userType37.AddMemberName("ItemTransitionProvider");
                userType37.AddMemberName("ItemsSourceView");
                userType37.AddMemberName("VerticalCacheLength");
                xamlType = userType37;
                break;

            case 38: // Microsoft.UI.Xaml.FrameworkElement
                xamlType = new XamlSystemBaseType(typeName, type);
                break;

            case 39: // Microsoft.UI.Xaml.Controls.Layout
                XamlUserType userType39 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
                userType39.StaticInitializer = StaticInitializer_39_Layout;
                userType39.AddMemberName("IndexBasedLayoutOrientation");
                xamlType = userType39;
                break;

            case 40: // Microsoft.UI.Xaml.Media.Brush
                xamlType = new XamlSystemBaseType(typeName, type);
                break;

            case 41: // Microsoft.UI.Xaml.Controls.ItemCollectionTransitionProvider
                XamlUserType userType41 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                userType41.StaticInitializer = StaticInitializer_41_ItemCollectionTransitionProvider;
                userType41.SetIsReturnTypeStub();
                xamlType = userType41;
                break;

            case 42: // Microsoft.UI.Xaml.Controls.ItemsSourceView
                XamlUserType userType42 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                userType42.StaticInitializer = StaticInitializer_42_ItemsSourceView;
                userType42.SetIsReturnTypeStub();
                xamlType = userType42;
                break;

            case 43: // Microsoft.UI.Xaml.Controls.UniformGridLayout
                XamlUserType userType43 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.VirtualizingLayout"));
                userType43.Activator = Activate_43_UniformGridLayout;
                userType43.StaticInitializer = StaticInitializer_43_UniformGridLayout;
                userType43.AddMemberName("MinItemWidth");
                userType43.AddMemberName("MinItemHeight");
                userType43.AddMemberName("MinColumnSpacing");
                userType43.AddMemberName("MinRowSpacing");
                userType43.AddMemberName("ItemsJustification");
                userType43.AddMemberName("ItemsStretch");
                userType43.AddMemberName("MaximumRowsOrColumns");
                userType43.AddMemberName("Orientation");
                xamlType = userType43;
                break;

            case 44: // Microsoft.UI.Xaml.Controls.VirtualizingLayout
                XamlUserType userType44 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Layout"));
                userType44.Activator = Activate_44_VirtualizingLayout;
                userType44.StaticInitializer = StaticInitializer_44_VirtualizingLayout;
                xamlType = userType44;
                break;

            case 45: // Microsoft.UI.Xaml.Controls.UniformGridLayoutItemsJustification
                XamlUserType userType45 = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                userType45.StaticInitializer = StaticInitializer_45_UniformGridLayoutItemsJustification;
                userType45.AddEnumValue("Start", global::Microsoft.UI.Xaml.Controls.UniformGridLayoutItemsJustification.Start);
                userType45.AddEnumValue("Center", global::Microsoft.UI.Xaml.Controls.UniformGridLayoutItemsJustification.Center);
                userType45.AddEnumValue("End", global::Microsoft.UI.Xaml.Controls.UniformGridLayoutItemsJustification.End);
                userType45.AddEnumValue("SpaceAround", global::Microsoft.UI.Xaml.Controls.UniformGridLayoutItemsJustification.SpaceAround);
                userType45.AddEnumValue("SpaceBetween", global::Microsoft.UI.Xaml.Controls.UniformGridLayoutItemsJustification.SpaceBetween);
                userType45.AddEnumValue("SpaceEvenly", global::Microsoft.UI.Xaml.Controls.UniformGridLayoutItemsJustification.SpaceEvenly);
                xamlType = userType45;
                break;

            case 46: // Microsoft.UI.Xaml.Controls.UniformGridLayoutItemsStretch
                XamlUserType userType46 = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                userType46.StaticInitializer = StaticInitializer_46_UniformGridLayoutItemsStretch;
                userType46.AddEnumValue("None", global::Microsoft.UI.Xaml.Controls.UniformGridLayoutItemsStretch.None);
                userType46.AddEnumValue("Fill", global::Microsoft.UI.Xaml.Controls.UniformGridLayoutItemsStretch.Fill);
                userType46.AddEnumValue("Uniform", global::Microsoft.UI.Xaml.Controls.UniformGridLayoutItemsStretch.Uniform);
                xamlType = userType46;
                break;

            case 47: // Int32
                xamlType = new XamlSystemBaseType(typeName, type);
                break;

            case 48: // Microsoft.UI.Xaml.Controls.Orientation
                xamlType = new XamlSystemBaseType(typeName, type);
                break;

            case 49: // Microsoft.UI.Xaml.Controls.IndexBasedLayoutOrientation
                XamlUserType userType49 = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                userType49.StaticInitializer = StaticInitializer_49_IndexBasedLayoutOrientation;
                userType49.AddEnumValue("None", global::Microsoft.UI.Xaml.Controls.IndexBasedLayoutOrientation.None);
                userType49.AddEnumValue("TopToBottom", global::Microsoft.UI.Xaml.Controls.IndexBasedLayoutOrientation.TopToBottom);
                userType49.AddEnumValue("LeftToRight", global::Microsoft.UI.Xaml.Controls.IndexBasedLayoutOrientation.LeftToRight);
                xamlType = userType49;
                break;

            case 50: // AlbeNex.LR.Toolkit11.Views.HealthPage
                XamlUserType userType50 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                userType50.Activator = Activate_50_HealthPage;
                userType50.StaticInitializer = StaticInitializer_50_HealthPage;
                userType50.AddMemberName("ViewModel");
                userType50.SetIsLocalType();
                xamlType = userType50;
                break;

            case 51: // AlbeNex.LR.Toolkit11.ViewModels.HealthViewModel
                XamlUserType userType51 = new XamlUserType(this, typeName, type, GetXamlTypeByName("CommunityToolkit.Mvvm.ComponentModel.ObservableRecipient"));
                userType51.StaticInitializer = StaticInitializer_51_HealthViewModel;
                userType51.SetIsReturnTypeStub();
                userType51.SetIsLocalType();
                xamlType = userType51;
                break;

            case 52: // CommunityToolkit.Mvvm.ComponentModel.ObservableRecipient
                XamlUserType userType52 = new XamlUserType(this, typeName, type, GetXamlTypeByName("CommunityToolkit.Mvvm.ComponentModel.ObservableObject"));
                userType52.StaticInitializer = StaticInitializer_52_ObservableRecipient;
                xamlType = userType52;
                break;

            case 53: // AlbeNex.LR.Toolkit11.Views.MeasurePage
                XamlUserType userType53 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                userType53.Activator = Activate_53_MeasurePage;
                userType53.StaticInitializer = StaticInitializer_53_MeasurePage;
                userType53.AddMemberName("ViewModel");
                userType53.SetIsLocalType();
                xamlType = userType53;
                break;

            case 54: // AlbeNex.LR.Toolkit11.ViewModels.MeasureViewModel
                XamlUserType userType54 = new XamlUserType(this, typeName, type, GetXamlTypeByName("CommunityToolkit.Mvvm.ComponentModel.ObservableRecipient"));
                userType54.StaticInitializer = StaticInitializer_54_MeasureViewModel;
                userType54.SetIsReturnTypeStub();
                userType54.SetIsLocalType();
                xamlType = userType54;
                break;

            case 55: // AlbeNex.LR.Toolkit11.Helpers.EnumToBooleanConverter
                XamlUserType userType55 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                userType55.Activator = Activate_55_EnumToBooleanConverter;
                userType55.StaticInitializer = StaticInitializer_55_EnumToBooleanConverter;
                userType55.SetIsLocalType();
                xamlType = userType55;
                break;

            case 56: // AlbeNex.LR.Toolkit11.Views.SettingsPage
                XamlUserType userType56 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                userType56.Activator = Activate_56_SettingsPage;
                userType56.StaticInitializer = StaticInitializer_56_SettingsPage;
                userType56.SetIsLocalType();
                xamlType = userType56;
                break;

            case 57: // AlbeNex.LR.UI11.Controls.StatusBarControl
                XamlUserType userType57 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                userType57.Activator = Activate_57_StatusBarControl;
                userType57.StaticInitializer = StaticInitializer_57_StatusBarControl;
                userType57.AddMemberName("Panes");
                xamlType = userType57;
                break;

            case 58: // System.Collections.ObjectModel.ObservableCollection`1<AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel>
                XamlUserType userType58 = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Collections.ObjectModel.Collection`1<AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel>"));
                userType58.StaticInitializer = StaticInitializer_58_ObservableCollection;
                userType58.CollectionAdd = VectorAdd_58_ObservableCollection;
                userType58.SetIsReturnTypeStub();
                xamlType = userType58;
                break;

            case 59: // System.Collections.ObjectModel.Collection`1<AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel>
                XamlUserType userType59 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                userType59.Activator = Activate_59_Collection;
                userType59.StaticInitializer = StaticInitializer_59_Collection;
                userType59.CollectionAdd = VectorAdd_59_Collection;
                xamlType = userType59;
                break;

            case 60: // AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel
                XamlUserType userType60 = new XamlUserType(this, typeName, type, null);
                userType60.StaticInitializer = StaticInitializer_60_IStatusBarPaneViewModel;
                userType60.AddMemberName("Glyph");
                userType60.AddMemberName("Text");
                userType60.AddMemberName("ToolTipContent");
                userType60.AddMemberName("Severity");
                userType60.AddMemberName("BadgeSeverity");
                userType60.AddMemberName("HoverFlyoutContent");
                userType60.AddMemberName("FlyoutContent");
                userType60.AddMemberName("ContextFlyoutContent");
                xamlType = userType60;
                break;

            case 61: // Microsoft.UI.Xaml.Controls.InfoBarSeverity
                XamlUserType userType61 = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                userType61.StaticInitializer = StaticInitializer_61_InfoBarSeverity;
                userType61.AddEnumValue("Informational", global::Microsoft.UI.Xaml.Controls.InfoBarSeverity.Informational);
                userType61.AddEnumValue("Success", global::Microsoft.UI.Xaml.Controls.InfoBarSeverity.Success);
                userType61.AddEnumValue("Warning", global::Microsoft.UI.Xaml.Controls.InfoBarSeverity.Warning);
                userType61.AddEnumValue("Error", global::Microsoft.UI.Xaml.Controls.InfoBarSeverity.Error);
                xamlType = userType61;
                break;

            case 62: // System.Nullable`1<Microsoft.UI.Xaml.Controls.InfoBarSeverity>
                XamlUserType userType62 = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.ValueType"));
                userType62.SetBoxedType(GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBarSeverity"));
                userType62.BoxInstance = userType62.BoxType<global::Microsoft.UI.Xaml.Controls.InfoBarSeverity>;
                userType62.StaticInitializer = StaticInitializer_62_Nullable;
                userType62.SetIsReturnTypeStub();
                xamlType = userType62;
                break;

            case 63: // Microsoft.UI.Xaml.UIElement
                xamlType = new XamlSystemBaseType(typeName, type);
                break;

            case 64: // Microsoft.UI.Xaml.Controls.Primitives.FlyoutBase
                xamlType = new XamlSystemBaseType(typeName, type);
                break;

            case 65: // Microsoft.UI.Xaml.Controls.NavigationViewBackButtonVisible
                XamlUserType userType65 = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                userType65.StaticInitializer = StaticInitializer_65_NavigationViewBackButtonVisible;
                userType65.AddEnumValue("Collapsed", global::Microsoft.UI.Xaml.Controls.NavigationViewBackButtonVisible.Collapsed);
                userType65.AddEnumValue("Visible", global::Microsoft.UI.Xaml.Controls.NavigationViewBackButtonVisible.Visible);
                userType65.AddEnumValue("Auto", global::Microsoft.UI.Xaml.Controls.NavigationViewBackButtonVisible.Auto);
                xamlType = userType65;
                break;

            case 66: // System.Collections.Generic.IList`1<Object>
                XamlUserType userType66 = new XamlUserType(this, typeName, type, null);
                userType66.StaticInitializer = StaticInitializer_66_IList;
                userType66.CollectionAdd = VectorAdd_66_IList;
                userType66.SetIsReturnTypeStub();
                xamlType = userType66;
                break;

            case 67: // Microsoft.UI.Xaml.Controls.AutoSuggestBox
                xamlType = new XamlSystemBaseType(typeName, type);
                break;

            case 68: // Microsoft.UI.Xaml.Controls.NavigationViewDisplayMode
                XamlUserType userType68 = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                userType68.StaticInitializer = StaticInitializer_68_NavigationViewDisplayMode;
                userType68.AddEnumValue("Minimal", global::Microsoft.UI.Xaml.Controls.NavigationViewDisplayMode.Minimal);
                userType68.AddEnumValue("Compact", global::Microsoft.UI.Xaml.Controls.NavigationViewDisplayMode.Compact);
                userType68.AddEnumValue("Expanded", global::Microsoft.UI.Xaml.Controls.NavigationViewDisplayMode.Expanded);
                xamlType = userType68;
                break;

            case 69: // Microsoft.UI.Xaml.Style
                xamlType = new XamlSystemBaseType(typeName, type);
                break;

            case 70: // Microsoft.UI.Xaml.Controls.StyleSelector
                xamlType = new XamlSystemBaseType(typeName, type);
                break;

            case 71: // Microsoft.UI.Xaml.Controls.DataTemplateSelector
                xamlType = new XamlSystemBaseType(typeName, type);
                break;

            case 72: // Microsoft.UI.Xaml.Controls.NavigationViewOverflowLabelMode
                XamlUserType userType72 = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                userType72.StaticInitializer = StaticInitializer_72_NavigationViewOverflowLabelMode;
                userType72.AddEnumValue("MoreLabel", global::Microsoft.UI.Xaml.Controls.NavigationViewOverflowLabelMode.MoreLabel);
                userType72.AddEnumValue("NoLabel", global::Microsoft.UI.Xaml.Controls.NavigationViewOverflowLabelMode.NoLabel);
                xamlType = userType72;
                break;

            case 73: // Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode
                XamlUserType userType73 = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                userType73.StaticInitializer = StaticInitializer_73_NavigationViewPaneDisplayMode;
                userType73.AddEnumValue("Auto", global::Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode.Auto);
                userType73.AddEnumValue("Left", global::Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode.Left);
                userType73.AddEnumValue("Top", global::Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode.Top);
                userType73.AddEnumValue("LeftCompact", global::Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode.LeftCompact);
                userType73.AddEnumValue("LeftMinimal", global::Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode.LeftMinimal);
                xamlType = userType73;
                break;

            case 74: // Microsoft.UI.Xaml.Controls.NavigationViewSelectionFollowsFocus
                XamlUserType userType74 = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                userType74.StaticInitializer = StaticInitializer_74_NavigationViewSelectionFollowsFocus;
                userType74.AddEnumValue("Disabled", global::Microsoft.UI.Xaml.Controls.NavigationViewSelectionFollowsFocus.Disabled);
                userType74.AddEnumValue("Enabled", global::Microsoft.UI.Xaml.Controls.NavigationViewSelectionFollowsFocus.Enabled);
                xamlType = userType74;
                break;

            case 75: // Microsoft.UI.Xaml.Controls.NavigationViewShoulderNavigationEnabled
                XamlUserType userType75 = new XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                userType75.StaticInitializer = StaticInitializer_75_NavigationViewShoulderNavigationEnabled;
                userType75.AddEnumValue("WhenSelectionFollowsFocus", global::Microsoft.UI.Xaml.Controls.NavigationViewShoulderNavigationEnabled.WhenSelectionFollowsFocus);
                userType75.AddEnumValue("Always", global::Microsoft.UI.Xaml.Controls.NavigationViewShoulderNavigationEnabled.Always);
                userType75.AddEnumValue("Never", global::Microsoft.UI.Xaml.Controls.NavigationViewShoulderNavigationEnabled.Never);
                xamlType = userType75;
                break;

            case 76: // Microsoft.UI.Xaml.Controls.NavigationViewTemplateSettings
                XamlUserType userType76 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
                userType76.StaticInitializer = StaticInitializer_76_NavigationViewTemplateSettings;
                userType76.SetIsReturnTypeStub();
                xamlType = userType76;
                break;

            case 77: // Microsoft.Xaml.Interactivity.Interaction
                XamlUserType userType77 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                userType77.StaticInitializer = StaticInitializer_77_Interaction;
                userType77.AddMemberName("Behaviors");
                xamlType = userType77;
                break;

            case 78: // Microsoft.Xaml.Interactivity.BehaviorCollection
                XamlUserType userType78 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObjectCollection"));
                userType78.StaticInitializer = StaticInitializer_78_BehaviorCollection;
                userType78.CollectionAdd = VectorAdd_78_BehaviorCollection;
                userType78.SetIsReturnTypeStub();
                xamlType = userType78;
                break;

            case 79: // Microsoft.UI.Xaml.DependencyObjectCollection
                xamlType = new XamlSystemBaseType(typeName, type);
                break;

            case 80: // Microsoft.UI.Xaml.Controls.NavigationViewItem
                XamlUserType userType80 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationViewItemBase"));
                userType80.Activator = Activate_80_NavigationViewItem;
                userType80.StaticInitializer = StaticInitializer_80_NavigationViewItem;
                userType80.AddMemberName("Icon");
                userType80.AddMemberName("CompactPaneLength");
                userType80.AddMemberName("HasUnrealizedChildren");
                userType80.AddMemberName("InfoBadge");
                userType80.AddMemberName("IsChildSelected");
                userType80.AddMemberName("IsExpanded");
                userType80.AddMemberName("MenuItems");
                userType80.AddMemberName("MenuItemsSource");
                userType80.AddMemberName("SelectsOnInvoked");
                xamlType = userType80;
                break;

            case 81: // Microsoft.UI.Xaml.Controls.NavigationViewItemBase
                XamlUserType userType81 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentControl"));
                userType81.StaticInitializer = StaticInitializer_81_NavigationViewItemBase;
                userType81.AddMemberName("IsSelected");
                xamlType = userType81;
                break;

            case 82: // Microsoft.UI.Xaml.Controls.IconElement
                xamlType = new XamlSystemBaseType(typeName, type);
                break;

            case 83: // Microsoft.UI.Xaml.Controls.InfoBadge
                XamlUserType userType83 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Control"));
                userType83.StaticInitializer = StaticInitializer_83_InfoBadge;
                userType83.SetIsReturnTypeStub();
                xamlType = userType83;
                break;

            case 84: // AlbeNex.LR.Toolkit11.Helpers.NavigationHelper
                XamlUserType userType84 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                userType84.Activator = Activate_84_NavigationHelper;
                userType84.StaticInitializer = StaticInitializer_84_NavigationHelper;
                userType84.AddMemberName("NavigateTo");
                userType84.SetIsLocalType();
                xamlType = userType84;
                break;

            case 85: // AlbeNex.LR.Toolkit11.Views.ShellPage
                XamlUserType userType85 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                userType85.StaticInitializer = StaticInitializer_85_ShellPage;
                userType85.AddMemberName("ViewModel");
                userType85.SetIsLocalType();
                xamlType = userType85;
                break;

            case 86: // AlbeNex.LR.Toolkit11.ViewModels.ShellViewModel
                XamlUserType userType86 = new XamlUserType(this, typeName, type, GetXamlTypeByName("CommunityToolkit.Mvvm.ComponentModel.ObservableRecipient"));
                userType86.StaticInitializer = StaticInitializer_86_ShellViewModel;
                userType86.SetIsReturnTypeStub();
                userType86.SetIsLocalType();
                xamlType = userType86;
                break;

            case 87: // AlbeNex.LR.Toolkit11.Views.ToolsPage
                XamlUserType userType87 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                userType87.Activator = Activate_87_ToolsPage;
                userType87.StaticInitializer = StaticInitializer_87_ToolsPage;
                userType87.AddMemberName("ViewModel");
                userType87.SetIsLocalType();
                xamlType = userType87;
                break;

            case 88: // AlbeNex.LR.Toolkit11.ViewModels.ToolsViewModel
                XamlUserType userType88 = new XamlUserType(this, typeName, type, GetXamlTypeByName("CommunityToolkit.Mvvm.ComponentModel.ObservableRecipient"));
                userType88.StaticInitializer = StaticInitializer_88_ToolsViewModel;
                userType88.SetIsReturnTypeStub();
                userType88.SetIsLocalType();
                xamlType = userType88;
                break;

            case 89: // AlbeNex.LR.Toolkit11.Views.UserLoginPage
                XamlUserType userType89 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                userType89.Activator = Activate_89_UserLoginPage;
                userType89.StaticInitializer = StaticInitializer_89_UserLoginPage;
                userType89.AddMemberName("ViewModel");
                userType89.SetIsLocalType();
                xamlType = userType89;
                break;

            case 90: // AlbeNex.LR.Toolkit11.ViewModels.UserLoginViewModel
                XamlUserType userType90 = new XamlUserType(this, typeName, type, GetXamlTypeByName("CommunityToolkit.Mvvm.ComponentModel.ObservableRecipient"));
                userType90.StaticInitializer = StaticInitializer_90_UserLoginViewModel;
                userType90.SetIsReturnTypeStub();
                userType90.SetIsLocalType();
                xamlType = userType90;
                break;

            case 91: // Microsoft.UI.Xaml.Controls.TreeViewNode
                XamlUserType userType91 = new XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
                userType91.Activator = Activate_91_TreeViewNode;
                userType91.StaticInitializer = StaticInitializer_91_TreeViewNode;
                userType91.AddMemberName("Children");
                userType91.AddMemberName("Content");
                userType91.AddMemberName("Depth");
                userType91.AddMemberName("HasChildren");
                userType91.AddMemberName("HasUnrealizedChildren");
                userType91.AddMemberName("IsExpanded");
                userType91.AddMemberName("Parent");
                userType91.SetIsBindable();
                xamlType = userType91;
                break;

            case 92: // System.Collections.Generic.IList`1<Microsoft.UI.Xaml.Controls.TreeViewNode>
                XamlUserType userType92 = new XamlUserType(this, typeName, type, null);
                userType92.StaticInitializer = StaticInitializer_92_IList;
                userType92.CollectionAdd = VectorAdd_92_IList;
                userType92.SetIsReturnTypeStub();
                xamlType = userType92;
                break;
            }
            return xamlType;
        }

        List<IXamlMetadataProvider> _otherProviders; 
        List<IXamlMetadataProvider> OtherProviders
        { 
            get
            {
                if (_otherProviders == null)
                {
                    List<IXamlMetadataProvider> otherProviders = new List<IXamlMetadataProvider>();
                    IXamlMetadataProvider provider;

                    provider = new Microsoft.UI.Xaml.XamlTypeInfo.XamlControlsXamlMetaDataProvider();
                    otherProviders.Add(provider);
                    provider = new CommunityToolkit.WinUI.Controls.RangeSelectorRns.CommunityToolkit_WinUI_Controls_RangeSelector_XamlTypeInfo.XamlMetaDataProvider();
                    otherProviders.Add(provider);
                    provider = new CommunityToolkit.WinUI.Controls.SizersRns.CommunityToolkit_WinUI_Controls_Sizers_XamlTypeInfo.XamlMetaDataProvider();
                    otherProviders.Add(provider);
                    provider = new CommunityToolkit.WinUI.UI.Controls.CommunityToolkit_WinUI_UI_Controls_Core_XamlTypeInfo.XamlMetaDataProvider();
                    otherProviders.Add(provider);
                    provider = new CommunityToolkit.WinUI.UI.Controls.CommunityToolkit_WinUI_UI_Controls_DataGrid_XamlTypeInfo.XamlMetaDataProvider();
                    otherProviders.Add(provider);
                    provider = new CommunityToolkit.WinUI.UI.Controls.CommunityToolkit_WinUI_UI_Controls_Markdown_XamlTypeInfo.XamlMetaDataProvider();
                    otherProviders.Add(provider);
                    provider = new AlbeNex.LR.ToolkitUI11.AlbeNex_LR_ToolkitUI11_XamlTypeInfo.XamlMetaDataProvider();
                    otherProviders.Add(provider);
                    provider = new AlbeNex.LR.ToolkitUIInternal11.AlbeNex_LR_ToolkitUIInternal11_XamlTypeInfo.XamlMetaDataProvider();
                    otherProviders.Add(provider);
                    provider = new AlbeNex.LR.UI11.AlbeNex_LR_UI11_XamlTypeInfo.XamlMetaDataProvider();
                    otherProviders.Add(provider);

                    _otherProviders = otherProviders;
                }
                return _otherProviders;
            }
        }

        IXamlType CheckOtherMetadataProvidersForName(string typeName)
        {
            IXamlType returnType = null;
            IXamlType nonConstructibleType = null;
            global::System.Collections.Generic.List<IXamlMetadataProvider> providers = this.OtherProviders;
            foreach (IXamlMetadataProvider provider in providers)
            {
                returnType = provider.GetXamlType(typeName);
                if (returnType != null)
                {
                    if (returnType.IsConstructible)
                    {
                        return returnType;
                    }
                    nonConstructibleType = returnType;
                }
            }
            return nonConstructibleType;
        }

        IXamlType CheckOtherMetadataProvidersForType(Type type)
        {
            IXamlType returnType = null;
            IXamlType nonConstructibleType = null;
            global::System.Collections.Generic.List<IXamlMetadataProvider> providers = this.OtherProviders;
            foreach (IXamlMetadataProvider provider in providers)
            {
                returnType = provider.GetXamlType(type);
                if (returnType != null)
                {
                    if (returnType.IsConstructible)
                    {
                        return returnType;
                    }
                    nonConstructibleType = returnType;
                }
            }
            return nonConstructibleType;
        }
        

        object get_0_XamlControlsResources_UseCompactResources(object instance) { return ((global::Microsoft.UI.Xaml.Controls.XamlControlsResources)instance).UseCompactResources; }
        void set_0_XamlControlsResources_UseCompactResources(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.XamlControlsResources)instance).UseCompactResources = (global::System.Boolean)Value; }
        object get_1_Thickness_Left(object instance) { return ((global::Microsoft.UI.Xaml.Thickness)instance).Left; }
        void set_1_Thickness_Left(object instance, object Value) { global::Microsoft.UI.Xaml.Thickness ins = (global::Microsoft.UI.Xaml.Thickness)instance; ins.Left = (global::System.Double)Value; }
        object get_2_Thickness_Top(object instance) { return ((global::Microsoft.UI.Xaml.Thickness)instance).Top; }
        void set_2_Thickness_Top(object instance, object Value) { global::Microsoft.UI.Xaml.Thickness ins = (global::Microsoft.UI.Xaml.Thickness)instance; ins.Top = (global::System.Double)Value; }
        object get_3_Thickness_Right(object instance) { return ((global::Microsoft.UI.Xaml.Thickness)instance).Right; }
        void set_3_Thickness_Right(object instance, object Value) { global::Microsoft.UI.Xaml.Thickness ins = (global::Microsoft.UI.Xaml.Thickness)instance; ins.Right = (global::System.Double)Value; }
        object get_4_Thickness_Bottom(object instance) { return ((global::Microsoft.UI.Xaml.Thickness)instance).Bottom; }
        void set_4_Thickness_Bottom(object instance, object Value) { global::Microsoft.UI.Xaml.Thickness ins = (global::Microsoft.UI.Xaml.Thickness)instance; ins.Bottom = (global::System.Double)Value; }
        object get_5_CornerRadius_TopLeft(object instance) { return ((global::Microsoft.UI.Xaml.CornerRadius)instance).TopLeft; }
        void set_5_CornerRadius_TopLeft(object instance, object Value) { global::Microsoft.UI.Xaml.CornerRadius ins = (global::Microsoft.UI.Xaml.CornerRadius)instance; ins.TopLeft = (global::System.Double)Value; }
        object get_6_CornerRadius_TopRight(object instance) { return ((global::Microsoft.UI.Xaml.CornerRadius)instance).TopRight; }
        void set_6_CornerRadius_TopRight(object instance, object Value) { global::Microsoft.UI.Xaml.CornerRadius ins = (global::Microsoft.UI.Xaml.CornerRadius)instance; ins.TopRight = (global::System.Double)Value; }
        object get_7_CornerRadius_BottomRight(object instance) { return ((global::Microsoft.UI.Xaml.CornerRadius)instance).BottomRight; }
        void set_7_CornerRadius_BottomRight(object instance, object Value) { global::Microsoft.UI.Xaml.CornerRadius ins = (global::Microsoft.UI.Xaml.CornerRadius)instance; ins.BottomRight = (global::System.Double)Value; }
        object get_8_CornerRadius_BottomLeft(object instance) { return ((global::Microsoft.UI.Xaml.CornerRadius)instance).BottomLeft; }
        void set_8_CornerRadius_BottomLeft(object instance, object Value) { global::Microsoft.UI.Xaml.CornerRadius ins = (global::Microsoft.UI.Xaml.CornerRadius)instance; ins.BottomLeft = (global::System.Double)Value; }
        object get_9_HealthStatusListView_HealthCodes(object instance) { return ((global::AlbeNex.LR.UI11.Controls.HealthStatusListView)instance).HealthCodes; }
        void set_9_HealthStatusListView_HealthCodes(object instance, object Value) { ((global::AlbeNex.LR.UI11.Controls.HealthStatusListView)instance).HealthCodes = (global::System.Collections.ObjectModel.ObservableCollection<global::AlbeNex.LR.UI11.ViewModels.HealthCodeVM>)Value; }
        object get_10_HealthCodeVM_Description(object instance) { return ((global::AlbeNex.LR.UI11.ViewModels.HealthCodeVM)instance).Description; }
        object get_11_HealthCodeVM_IsErrorSeverity(object instance) { return ((global::AlbeNex.LR.UI11.ViewModels.HealthCodeVM)instance).IsErrorSeverity; }
        object get_12_HealthCodeVM_CodesString(object instance) { return ((global::AlbeNex.LR.UI11.ViewModels.HealthCodeVM)instance).CodesString; }
        object get_13_ProgressRing_IsActive(object instance) { return ((global::Microsoft.UI.Xaml.Controls.ProgressRing)instance).IsActive; }
        void set_13_ProgressRing_IsActive(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.ProgressRing)instance).IsActive = (global::System.Boolean)Value; }
        object get_14_ProgressRing_IsIndeterminate(object instance) { return ((global::Microsoft.UI.Xaml.Controls.ProgressRing)instance).IsIndeterminate; }
        void set_14_ProgressRing_IsIndeterminate(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.ProgressRing)instance).IsIndeterminate = (global::System.Boolean)Value; }
        object get_15_ProgressRing_Maximum(object instance) { return ((global::Microsoft.UI.Xaml.Controls.ProgressRing)instance).Maximum; }
        void set_15_ProgressRing_Maximum(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.ProgressRing)instance).Maximum = (global::System.Double)Value; }
        object get_16_ProgressRing_Minimum(object instance) { return ((global::Microsoft.UI.Xaml.Controls.ProgressRing)instance).Minimum; }
        void set_16_ProgressRing_Minimum(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.ProgressRing)instance).Minimum = (global::System.Double)Value; }
        object get_17_ProgressRing_TemplateSettings(object instance) { return ((global::Microsoft.UI.Xaml.Controls.ProgressRing)instance).TemplateSettings; }
        object get_18_ProgressRing_Value(object instance) { return ((global::Microsoft.UI.Xaml.Controls.ProgressRing)instance).Value; }
        void set_18_ProgressRing_Value(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.ProgressRing)instance).Value = (global::System.Double)Value; }
        object get_19_LastErrorLabel_LastErrorMessage(object instance) { return ((global::AlbeNex.LR.UI11.Controls.LastErrorLabel)instance).LastErrorMessage; }
        void set_19_LastErrorLabel_LastErrorMessage(object instance, object Value) { ((global::AlbeNex.LR.UI11.Controls.LastErrorLabel)instance).LastErrorMessage = (global::System.String)Value; }
        object get_20_DevicePage_ViewModel(object instance) { return ((global::AlbeNex.LR.Toolkit11.Views.DevicePage)instance).ViewModel; }
        object get_21_NavigationViewHeaderBehavior_DefaultHeaderTemplate(object instance) { return ((global::AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior)instance).DefaultHeaderTemplate; }
        void set_21_NavigationViewHeaderBehavior_DefaultHeaderTemplate(object instance, object Value) { ((global::AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior)instance).DefaultHeaderTemplate = (global::Microsoft.UI.Xaml.DataTemplate)Value; }
        object get_22_NavigationViewHeaderBehavior_DefaultHeader(object instance) { return ((global::AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior)instance).DefaultHeader; }
        void set_22_NavigationViewHeaderBehavior_DefaultHeader(object instance, object Value) { ((global::AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior)instance).DefaultHeader = (global::System.Object)Value; }
        object get_23_Behavior_AssociatedObject(object instance) { return ((global::Microsoft.Xaml.Interactivity.Behavior<global::Microsoft.UI.Xaml.Controls.NavigationView>)instance).AssociatedObject; }
        object get_24_NavigationViewHeaderBehavior_HeaderContext(object instance) { return global::AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior.GetHeaderContext((global::Microsoft.UI.Xaml.Controls.Page)instance); }
        void set_24_NavigationViewHeaderBehavior_HeaderContext(object instance, object Value) { global::AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior.SetHeaderContext((global::Microsoft.UI.Xaml.Controls.Page)instance, Value); }
        object get_25_NavigationViewHeaderBehavior_HeaderMode(object instance) { return global::AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior.GetHeaderMode((global::Microsoft.UI.Xaml.Controls.Page)instance); }
        void set_25_NavigationViewHeaderBehavior_HeaderMode(object instance, object Value) { global::AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior.SetHeaderMode((global::Microsoft.UI.Xaml.Controls.Page)instance, (global::AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderMode)Value); }
        object get_26_NavigationViewHeaderBehavior_HeaderTemplate(object instance) { return global::AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior.GetHeaderTemplate((global::Microsoft.UI.Xaml.Controls.Page)instance); }
        void set_26_NavigationViewHeaderBehavior_HeaderTemplate(object instance, object Value) { global::AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior.SetHeaderTemplate((global::Microsoft.UI.Xaml.Controls.Page)instance, (global::Microsoft.UI.Xaml.DataTemplate)Value); }
        object get_27_ItemsRepeater_ItemTemplate(object instance) { return ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).ItemTemplate; }
        void set_27_ItemsRepeater_ItemTemplate(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).ItemTemplate = (global::System.Object)Value; }
        object get_28_ItemsRepeater_ItemsSource(object instance) { return ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).ItemsSource; }
        void set_28_ItemsRepeater_ItemsSource(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).ItemsSource = (global::System.Object)Value; }
        object get_29_ItemsRepeater_Layout(object instance) { return ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).Layout; }
        void set_29_ItemsRepeater_Layout(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).Layout = (global::Microsoft.UI.Xaml.Controls.Layout)Value; }
        object get_30_ItemsRepeater_Background(object instance) { return ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).Background; }
        void set_30_ItemsRepeater_Background(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).Background = (global::Microsoft.UI.Xaml.Media.Brush)Value; }
        object get_31_ItemsRepeater_HorizontalCacheLength(object instance) { return ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).HorizontalCacheLength; }
        void set_31_ItemsRepeater_HorizontalCacheLength(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).HorizontalCacheLength = (global::System.Double)Value; }
        object get_32_ItemsRepeater_ItemTransitionProvider(object instance) { return ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).ItemTransitionProvider; }
        void set_32_ItemsRepeater_ItemTransitionProvider(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).ItemTransitionProvider = (global::Microsoft.UI.Xaml.Controls.ItemCollectionTransitionProvider)Value; }
        object get_33_ItemsRepeater_ItemsSourceView(object instance) { return ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).ItemsSourceView; }
        object get_34_ItemsRepeater_VerticalCacheLength(object instance) { return ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).VerticalCacheLength; }
        void set_34_ItemsRepeater_VerticalCacheLength(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).VerticalCacheLength = (global::System.Double)Value; }
        object get_35_UniformGridLayout_MinItemWidth(object instance) { return ((global::Microsoft.UI.Xaml.Controls.UniformGridLayout)instance).MinItemWidth; }
        void set_35_UniformGridLayout_MinItemWidth(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.UniformGridLayout)instance).MinItemWidth = (global::System.Double)Value; }
        object get_36_UniformGridLayout_MinItemHeight(object instance) { return ((global::Microsoft.UI.Xaml.Controls.UniformGridLayout)instance).MinItemHeight; }
        void set_36_UniformGridLayout_MinItemHeight(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.UniformGridLayout)instance).MinItemHeight = (global::System.Double)Value; }
        object get_37_UniformGridLayout_MinColumnSpacing(object instance) { return ((global::Microsoft.UI.Xaml.Controls.UniformGridLayout)instance).MinColumnSpacing; }
        void set_37_UniformGridLayout_MinColumnSpacing(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.UniformGridLayout)instance).MinColumnSpacing = (global::System.Double)Value; }
        object get_38_UniformGridLayout_MinRowSpacing(object instance) { return ((global::Microsoft.UI.Xaml.Controls.UniformGridLayout)instance).MinRowSpacing; }
        void set_38_UniformGridLayout_MinRowSpacing(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.UniformGridLayout)instance).MinRowSpacing = (global::System.Double)Value; }
        object get_39_UniformGridLayout_ItemsJustification(object instance) { return ((global::Microsoft.UI.Xaml.Controls.UniformGridLayout)instance).ItemsJustification; }
        void set_39_UniformGridLayout_ItemsJustification(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.UniformGridLayout)instance).ItemsJustification = (global::Microsoft.UI.Xaml.Controls.UniformGridLayoutItemsJustification)Value; }
        object get_40_UniformGridLayout_ItemsStretch(object instance) { return ((global::Microsoft.UI.Xaml.Controls.UniformGridLayout)instance).ItemsStretch; }
        void set_40_UniformGridLayout_ItemsStretch(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.UniformGridLayout)instance).ItemsStretch = (global::Microsoft.UI.Xaml.Controls.UniformGridLayoutItemsStretch)Value; }
        object get_41_UniformGridLayout_MaximumRowsOrColumns(object instance) { return ((global::Microsoft.UI.Xaml.Controls.UniformGridLayout)instance).MaximumRowsOrColumns; }
        void set_41_UniformGridLayout_MaximumRowsOrColumns(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.UniformGridLayout)instance).MaximumRowsOrColumns = (global::System.Int32)Value; }
        object get_42_UniformGridLayout_Orientation(object instance) { return ((global::Microsoft.UI.Xaml.Controls.UniformGridLayout)instance).Orientation; }
        void set_42_UniformGridLayout_Orientation(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.UniformGridLayout)instance).Orientation = (global::Microsoft.UI.Xaml.Controls.Orientation)Value; }
        object get_43_Layout_IndexBasedLayoutOrientation(object instance) { return ((global::Microsoft.UI.Xaml.Controls.Layout)instance).IndexBasedLayoutOrientation; }
        object get_44_HealthPage_ViewModel(object instance) { return ((global::AlbeNex.LR.Toolkit11.Views.HealthPage)instance).ViewModel; }
        object get_45_MeasurePage_ViewModel(object instance) { return ((global::AlbeNex.LR.Toolkit11.Views.MeasurePage)instance).ViewModel; }
        object get_46_StatusBarControl_Panes(object instance) { return ((global::AlbeNex.LR.UI11.Controls.StatusBarControl)instance).Panes; }
        void set_46_StatusBarControl_Panes(object instance, object Value) { ((global::AlbeNex.LR.UI11.Controls.StatusBarControl)instance).Panes = (global::System.Collections.ObjectModel.ObservableCollection<global::AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel>)Value; }
        object get_47_IStatusBarPaneViewModel_Glyph(object instance) { return ((global::AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel)instance).Glyph; }
        object get_48_IStatusBarPaneViewModel_Text(object instance) { return ((global::AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel)instance).Text; }
        object get_49_IStatusBarPaneViewModel_ToolTipContent(object instance) { return ((global::AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel)instance).ToolTipContent; }
        object get_50_IStatusBarPaneViewModel_Severity(object instance) { return ((global::AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel)instance).Severity; }
        object get_51_IStatusBarPaneViewModel_BadgeSeverity(object instance) { return ((global::AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel)instance).BadgeSeverity; }
        object get_52_IStatusBarPaneViewModel_HoverFlyoutContent(object instance) { return ((global::AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel)instance).HoverFlyoutContent; }
        object get_53_IStatusBarPaneViewModel_FlyoutContent(object instance) { return ((global::AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel)instance).FlyoutContent; }
        object get_54_IStatusBarPaneViewModel_ContextFlyoutContent(object instance) { return ((global::AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel)instance).ContextFlyoutContent; }
        object get_55_NavigationView_IsBackButtonVisible(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).IsBackButtonVisible; }
        void set_55_NavigationView_IsBackButtonVisible(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).IsBackButtonVisible = (global::Microsoft.UI.Xaml.Controls.NavigationViewBackButtonVisible)Value; }
        object get_56_NavigationView_IsBackEnabled(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).IsBackEnabled; }
        void set_56_NavigationView_IsBackEnabled(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).IsBackEnabled = (global::System.Boolean)Value; }
        object get_57_NavigationView_SelectedItem(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).SelectedItem; }
        void set_57_NavigationView_SelectedItem(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).SelectedItem = (global::System.Object)Value; }
        object get_58_NavigationView_IsSettingsVisible(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).IsSettingsVisible; }
        void set_58_NavigationView_IsSettingsVisible(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).IsSettingsVisible = (global::System.Boolean)Value; }
        object get_59_NavigationView_ExpandedModeThresholdWidth(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).ExpandedModeThresholdWidth; }
        void set_59_NavigationView_ExpandedModeThresholdWidth(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).ExpandedModeThresholdWidth = (global::System.Double)Value; }
        object get_60_NavigationView_Header(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).Header; }
        void set_60_NavigationView_Header(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).Header = (global::System.Object)Value; }
        object get_61_NavigationView_MenuItems(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).MenuItems; }
        object get_62_NavigationView_FooterMenuItems(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).FooterMenuItems; }
        object get_63_NavigationView_HeaderTemplate(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).HeaderTemplate; }
        void set_63_NavigationView_HeaderTemplate(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).HeaderTemplate = (global::Microsoft.UI.Xaml.DataTemplate)Value; }
        object get_64_NavigationView_AlwaysShowHeader(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).AlwaysShowHeader; }
        void set_64_NavigationView_AlwaysShowHeader(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).AlwaysShowHeader = (global::System.Boolean)Value; }
        object get_65_NavigationView_AutoSuggestBox(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).AutoSuggestBox; }
        void set_65_NavigationView_AutoSuggestBox(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).AutoSuggestBox = (global::Microsoft.UI.Xaml.Controls.AutoSuggestBox)Value; }
        object get_66_NavigationView_CompactModeThresholdWidth(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).CompactModeThresholdWidth; }
        void set_66_NavigationView_CompactModeThresholdWidth(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).CompactModeThresholdWidth = (global::System.Double)Value; }
        object get_67_NavigationView_CompactPaneLength(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).CompactPaneLength; }
        void set_67_NavigationView_CompactPaneLength(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).CompactPaneLength = (global::System.Double)Value; }
        object get_68_NavigationView_ContentOverlay(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).ContentOverlay; }
        void set_68_NavigationView_ContentOverlay(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).ContentOverlay = (global::Microsoft.UI.Xaml.UIElement)Value; }
        object get_69_NavigationView_DisplayMode(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).DisplayMode; }
        object get_70_NavigationView_FooterMenuItemsSource(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).FooterMenuItemsSource; }
        void set_70_NavigationView_FooterMenuItemsSource(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).FooterMenuItemsSource = (global::System.Object)Value; }
        object get_71_NavigationView_IsPaneOpen(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).IsPaneOpen; }
        void set_71_NavigationView_IsPaneOpen(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).IsPaneOpen = (global::System.Boolean)Value; }
        object get_72_NavigationView_IsPaneToggleButtonVisible(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).IsPaneToggleButtonVisible; }
        void set_72_NavigationView_IsPaneToggleButtonVisible(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).IsPaneToggleButtonVisible = (global::System.Boolean)Value; }
        object get_73_NavigationView_IsPaneVisible(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).IsPaneVisible; }
        void set_73_NavigationView_IsPaneVisible(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).IsPaneVisible = (global::System.Boolean)Value; }
        object get_74_NavigationView_IsTitleBarAutoPaddingEnabled(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).IsTitleBarAutoPaddingEnabled; }
        void set_74_NavigationView_IsTitleBarAutoPaddingEnabled(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).IsTitleBarAutoPaddingEnabled = (global::System.Boolean)Value; }
        object get_75_NavigationView_MenuItemContainerStyle(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).MenuItemContainerStyle; }
        void set_75_NavigationView_MenuItemContainerStyle(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).MenuItemContainerStyle = (global::Microsoft.UI.Xaml.Style)Value; }
        object get_76_NavigationView_MenuItemContainerStyleSelector(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).MenuItemContainerStyleSelector; }
        void set_76_NavigationView_MenuItemContainerStyleSelector(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).MenuItemContainerStyleSelector = (global::Microsoft.UI.Xaml.Controls.StyleSelector)Value; }
        object get_77_NavigationView_MenuItemTemplate(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).MenuItemTemplate; }
        void set_77_NavigationView_MenuItemTemplate(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).MenuItemTemplate = (global::Microsoft.UI.Xaml.DataTemplate)Value; }
        object get_78_NavigationView_MenuItemTemplateSelector(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).MenuItemTemplateSelector; }
        void set_78_NavigationView_MenuItemTemplateSelector(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).MenuItemTemplateSelector = (global::Microsoft.UI.Xaml.Controls.DataTemplateSelector)Value; }
        object get_79_NavigationView_MenuItemsSource(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).MenuItemsSource; }
        void set_79_NavigationView_MenuItemsSource(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).MenuItemsSource = (global::System.Object)Value; }
        object get_80_NavigationView_OpenPaneLength(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).OpenPaneLength; }
        void set_80_NavigationView_OpenPaneLength(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).OpenPaneLength = (global::System.Double)Value; }
        object get_81_NavigationView_OverflowLabelMode(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).OverflowLabelMode; }
        void set_81_NavigationView_OverflowLabelMode(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).OverflowLabelMode = (global::Microsoft.UI.Xaml.Controls.NavigationViewOverflowLabelMode)Value; }
        object get_82_NavigationView_PaneCustomContent(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).PaneCustomContent; }
        void set_82_NavigationView_PaneCustomContent(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).PaneCustomContent = (global::Microsoft.UI.Xaml.UIElement)Value; }
        object get_83_NavigationView_PaneDisplayMode(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).PaneDisplayMode; }
        void set_83_NavigationView_PaneDisplayMode(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).PaneDisplayMode = (global::Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode)Value; }
        object get_84_NavigationView_PaneFooter(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).PaneFooter; }
        void set_84_NavigationView_PaneFooter(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).PaneFooter = (global::Microsoft.UI.Xaml.UIElement)Value; }
        object get_85_NavigationView_PaneHeader(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).PaneHeader; }
        void set_85_NavigationView_PaneHeader(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).PaneHeader = (global::Microsoft.UI.Xaml.UIElement)Value; }
        object get_86_NavigationView_PaneTitle(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).PaneTitle; }
        void set_86_NavigationView_PaneTitle(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).PaneTitle = (global::System.String)Value; }
        object get_87_NavigationView_PaneToggleButtonStyle(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).PaneToggleButtonStyle; }
        void set_87_NavigationView_PaneToggleButtonStyle(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).PaneToggleButtonStyle = (global::Microsoft.UI.Xaml.Style)Value; }
        object get_88_NavigationView_SelectionFollowsFocus(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).SelectionFollowsFocus; }
        void set_88_NavigationView_SelectionFollowsFocus(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).SelectionFollowsFocus = (global::Microsoft.UI.Xaml.Controls.NavigationViewSelectionFollowsFocus)Value; }
        object get_89_NavigationView_SettingsItem(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).SettingsItem; }
        object get_90_NavigationView_ShoulderNavigationEnabled(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).ShoulderNavigationEnabled; }
        void set_90_NavigationView_ShoulderNavigationEnabled(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).ShoulderNavigationEnabled = (global::Microsoft.UI.Xaml.Controls.NavigationViewShoulderNavigationEnabled)Value; }
        object get_91_NavigationView_TemplateSettings(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationView)instance).TemplateSettings; }
        object get_92_Interaction_Behaviors(object instance) { return global::Microsoft.Xaml.Interactivity.Interaction.GetBehaviors((global::Microsoft.UI.Xaml.DependencyObject)instance); }
        void set_92_Interaction_Behaviors(object instance, object Value) { global::Microsoft.Xaml.Interactivity.Interaction.SetBehaviors((global::Microsoft.UI.Xaml.DependencyObject)instance, (global::Microsoft.Xaml.Interactivity.BehaviorCollection)Value); }
        object get_93_NavigationViewItem_Icon(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationViewItem)instance).Icon; }
        void set_93_NavigationViewItem_Icon(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.NavigationViewItem)instance).Icon = (global::Microsoft.UI.Xaml.Controls.IconElement)Value; }
        object get_94_NavigationViewItem_CompactPaneLength(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationViewItem)instance).CompactPaneLength; }
        object get_95_NavigationViewItem_HasUnrealizedChildren(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationViewItem)instance).HasUnrealizedChildren; }
        void set_95_NavigationViewItem_HasUnrealizedChildren(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.NavigationViewItem)instance).HasUnrealizedChildren = (global::System.Boolean)Value; }
        object get_96_NavigationViewItem_InfoBadge(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationViewItem)instance).InfoBadge; }
        void set_96_NavigationViewItem_InfoBadge(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.NavigationViewItem)instance).InfoBadge = (global::Microsoft.UI.Xaml.Controls.InfoBadge)Value; }
        object get_97_NavigationViewItem_IsChildSelected(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationViewItem)instance).IsChildSelected; }
        void set_97_NavigationViewItem_IsChildSelected(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.NavigationViewItem)instance).IsChildSelected = (global::System.Boolean)Value; }
        object get_98_NavigationViewItem_IsExpanded(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationViewItem)instance).IsExpanded; }
        void set_98_NavigationViewItem_IsExpanded(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.NavigationViewItem)instance).IsExpanded = (global::System.Boolean)Value; }
        object get_99_NavigationViewItem_MenuItems(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationViewItem)instance).MenuItems; }
        object get_100_NavigationViewItem_MenuItemsSource(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationViewItem)instance).MenuItemsSource; }
        void set_100_NavigationViewItem_MenuItemsSource(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.NavigationViewItem)instance).MenuItemsSource = (global::System.Object)Value; }
        object get_101_NavigationViewItem_SelectsOnInvoked(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationViewItem)instance).SelectsOnInvoked; }
        void set_101_NavigationViewItem_SelectsOnInvoked(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.NavigationViewItem)instance).SelectsOnInvoked = (global::System.Boolean)Value; }
        object get_102_NavigationViewItemBase_IsSelected(object instance) { return ((global::Microsoft.UI.Xaml.Controls.NavigationViewItemBase)instance).IsSelected; }
        void set_102_NavigationViewItemBase_IsSelected(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.NavigationViewItemBase)instance).IsSelected = (global::System.Boolean)Value; }
        object get_103_NavigationHelper_NavigateTo(object instance) { return global::AlbeNex.LR.Toolkit11.Helpers.NavigationHelper.GetNavigateTo((global::Microsoft.UI.Xaml.Controls.NavigationViewItem)instance); }
        void set_103_NavigationHelper_NavigateTo(object instance, object Value) { global::AlbeNex.LR.Toolkit11.Helpers.NavigationHelper.SetNavigateTo((global::Microsoft.UI.Xaml.Controls.NavigationViewItem)instance, (global::System.String)Value); }
        object get_104_ShellPage_ViewModel(object instance) { return ((global::AlbeNex.LR.Toolkit11.Views.ShellPage)instance).ViewModel; }
        object get_105_ToolsPage_ViewModel(object instance) { return ((global::AlbeNex.LR.Toolkit11.Views.ToolsPage)instance).ViewModel; }
        object get_106_UserLoginPage_ViewModel(object instance) { return ((global::AlbeNex.LR.Toolkit11.Views.UserLoginPage)instance).ViewModel; }
        object get_107_TreeViewNode_Children(object instance) { return ((global::Microsoft.UI.Xaml.Controls.TreeViewNode)instance).Children; }
        object get_108_TreeViewNode_Content(object instance) { return ((global::Microsoft.UI.Xaml.Controls.TreeViewNode)instance).Content; }
        void set_108_TreeViewNode_Content(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.TreeViewNode)instance).Content = (global::System.Object)Value; }
        object get_109_TreeViewNode_Depth(object instance) { return ((global::Microsoft.UI.Xaml.Controls.TreeViewNode)instance).Depth; }
        object get_110_TreeViewNode_HasChildren(object instance) { return ((global::Microsoft.UI.Xaml.Controls.TreeViewNode)instance).HasChildren; }
        object get_111_TreeViewNode_HasUnrealizedChildren(object instance) { return ((global::Microsoft.UI.Xaml.Controls.TreeViewNode)instance).HasUnrealizedChildren; }
        void set_111_TreeViewNode_HasUnrealizedChildren(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.TreeViewNode)instance).HasUnrealizedChildren = (global::System.Boolean)Value; }
        object get_112_TreeViewNode_IsExpanded(object instance) { return ((global::Microsoft.UI.Xaml.Controls.TreeViewNode)instance).IsExpanded; }
        void set_112_TreeViewNode_IsExpanded(object instance, object Value) { ((global::Microsoft.UI.Xaml.Controls.TreeViewNode)instance).IsExpanded = (global::System.Boolean)Value; }
        object get_113_TreeViewNode_Parent(object instance) { return ((global::Microsoft.UI.Xaml.Controls.TreeViewNode)instance).Parent; }

        IXamlMember CreateXamlMember(string longMemberName)
        {
            XamlMember xamlMember = null;

            switch (longMemberName)
            {

            case "Microsoft.UI.Xaml.Controls.XamlControlsResources.UseCompactResources":
                XamlUserType declaringType0 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.XamlControlsResources");
                xamlMember = new XamlMember(this, "UseCompactResources", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_0_XamlControlsResources_UseCompactResources;
                xamlMember.Setter = set_0_XamlControlsResources_UseCompactResources;
                break;

            case "Microsoft.UI.Xaml.Thickness.Left":
                XamlUserType declaringType1 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Thickness");
                xamlMember = new XamlMember(this, "Left", "Double");
                xamlMember.Getter = get_1_Thickness_Left;
                xamlMember.Setter = set_1_Thickness_Left;
                break;

            case "Microsoft.UI.Xaml.Thickness.Top":
                XamlUserType declaringType2 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Thickness");
                xamlMember = new XamlMember(this, "Top", "Double");
                xamlMember.Getter = get_2_Thickness_Top;
                xamlMember.Setter = set_2_Thickness_Top;
                break;

            case "Microsoft.UI.Xaml.Thickness.Right":
                XamlUserType declaringType3 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Thickness");
                xamlMember = new XamlMember(this, "Right", "Double");
                xamlMember.Getter = get_3_Thickness_Right;
                xamlMember.Setter = set_3_Thickness_Right;
                break;

            case "Microsoft.UI.Xaml.Thickness.Bottom":
                XamlUserType declaringType4 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Thickness");
                xamlMember = new XamlMember(this, "Bottom", "Double");
                xamlMember.Getter = get_4_Thickness_Bottom;
                xamlMember.Setter = set_4_Thickness_Bottom;
                break;

            case "Microsoft.UI.Xaml.CornerRadius.TopLeft":
                XamlUserType declaringType5 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.CornerRadius");
                xamlMember = new XamlMember(this, "TopLeft", "Double");
                xamlMember.Getter = get_5_CornerRadius_TopLeft;
                xamlMember.Setter = set_5_CornerRadius_TopLeft;
                break;

            case "Microsoft.UI.Xaml.CornerRadius.TopRight":
                XamlUserType declaringType6 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.CornerRadius");
                xamlMember = new XamlMember(this, "TopRight", "Double");
                xamlMember.Getter = get_6_CornerRadius_TopRight;
                xamlMember.Setter = set_6_CornerRadius_TopRight;
                break;

            case "Microsoft.UI.Xaml.CornerRadius.BottomRight":
                XamlUserType declaringType7 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.CornerRadius");
                xamlMember = new XamlMember(this, "BottomRight", "Double");
                xamlMember.Getter = get_7_CornerRadius_BottomRight;
                xamlMember.Setter = set_7_CornerRadius_BottomRight;
                break;

            case "Microsoft.UI.Xaml.CornerRadius.BottomLeft":
                XamlUserType declaringType8 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.CornerRadius");
                xamlMember = new XamlMember(this, "BottomLeft", "Double");
                xamlMember.Getter = get_8_CornerRadius_BottomLeft;
                xamlMember.Setter = set_8_CornerRadius_BottomLeft;
                break;

            case "AlbeNex.LR.UI11.Controls.HealthStatusListView.HealthCodes":
                XamlUserType declaringType9 = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.HealthStatusListView");
                xamlMember = new XamlMember(this, "HealthCodes", "System.Collections.ObjectModel.ObservableCollection`1<AlbeNex.LR.UI11.ViewModels.HealthCodeVM>");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_9_HealthStatusListView_HealthCodes;
                xamlMember.Setter = set_9_HealthStatusListView_HealthCodes;
                break;

            case "AlbeNex.LR.UI11.ViewModels.HealthCodeVM.Description":
                XamlUserType declaringType10 = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.ViewModels.HealthCodeVM");
                xamlMember = new XamlMember(this, "Description", "String");
                xamlMember.Getter = get_10_HealthCodeVM_Description;
                xamlMember.SetIsReadOnly();
                break;

            case "AlbeNex.LR.UI11.ViewModels.HealthCodeVM.IsErrorSeverity":
                XamlUserType declaringType11 = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.ViewModels.HealthCodeVM");
                xamlMember = new XamlMember(this, "IsErrorSeverity", "Boolean");
                xamlMember.Getter = get_11_HealthCodeVM_IsErrorSeverity;
                xamlMember.SetIsReadOnly();
                break;

            case "AlbeNex.LR.UI11.ViewModels.HealthCodeVM.CodesString":
                XamlUserType declaringType12 = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.ViewModels.HealthCodeVM");
                xamlMember = new XamlMember(this, "CodesString", "String");
                xamlMember.Getter = get_12_HealthCodeVM_CodesString;
                xamlMember.SetIsReadOnly();
                break;

            case "Microsoft.UI.Xaml.Controls.ProgressRing.IsActive":
                XamlUserType declaringType13 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ProgressRing");
                xamlMember = new XamlMember(this, "IsActive", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_13_ProgressRing_IsActive;
                xamlMember.Setter = set_13_ProgressRing_IsActive;
                break;

            case "Microsoft.UI.Xaml.Controls.ProgressRing.IsIndeterminate":
                XamlUserType declaringType14 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ProgressRing");
                xamlMember = new XamlMember(this, "IsIndeterminate", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_14_ProgressRing_IsIndeterminate;
                xamlMember.Setter = set_14_ProgressRing_IsIndeterminate;
                break;

            case "Microsoft.UI.Xaml.Controls.ProgressRing.Maximum":
                XamlUserType declaringType15 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ProgressRing");
                xamlMember = new XamlMember(this, "Maximum", "Double");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_15_ProgressRing_Maximum;
                xamlMember.Setter = set_15_ProgressRing_Maximum;
                break;

            case "Microsoft.UI.Xaml.Controls.ProgressRing.Minimum":
                XamlUserType declaringType16 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ProgressRing");
                xamlMember = new XamlMember(this, "Minimum", "Double");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_16_ProgressRing_Minimum;
                xamlMember.Setter = set_16_ProgressRing_Minimum;
                break;

            case "Microsoft.UI.Xaml.Controls.ProgressRing.TemplateSettings":
                XamlUserType declaringType17 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ProgressRing");
                xamlMember = new XamlMember(this, "TemplateSettings", "Microsoft.UI.Xaml.Controls.ProgressRingTemplateSettings");
                xamlMember.Getter = get_17_ProgressRing_TemplateSettings;
                xamlMember.SetIsReadOnly();
                break;

            case "Microsoft.UI.Xaml.Controls.ProgressRing.Value":
                XamlUserType declaringType18 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ProgressRing");
                xamlMember = new XamlMember(this, "Value", "Double");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_18_ProgressRing_Value;
                xamlMember.Setter = set_18_ProgressRing_Value;
                break;

            case "AlbeNex.LR.UI11.Controls.LastErrorLabel.LastErrorMessage":
                XamlUserType declaringType19 = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.LastErrorLabel");
                xamlMember = new XamlMember(this, "LastErrorMessage", "String");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_19_LastErrorLabel_LastErrorMessage;
                xamlMember.Setter = set_19_LastErrorLabel_LastErrorMessage;
                break;

            case "AlbeNex.LR.Toolkit11.Views.DevicePage.ViewModel":
                XamlUserType declaringType20 = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.Toolkit11.Views.DevicePage");
                xamlMember = new XamlMember(this, "ViewModel", "AlbeNex.LR.Toolkit11.ViewModels.DeviceViewModel");
                xamlMember.Getter = get_20_DevicePage_ViewModel;
                xamlMember.SetIsReadOnly();
                break;

            case "AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior.DefaultHeaderTemplate":
                XamlUserType declaringType21 = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior");
                xamlMember = new XamlMember(this, "DefaultHeaderTemplate", "Microsoft.UI.Xaml.DataTemplate");
                xamlMember.Getter = get_21_NavigationViewHeaderBehavior_DefaultHeaderTemplate;
                xamlMember.Setter = set_21_NavigationViewHeaderBehavior_DefaultHeaderTemplate;
                break;

            case "AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior.DefaultHeader":
                XamlUserType declaringType22 = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior");
                xamlMember = new XamlMember(this, "DefaultHeader", "Object");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_22_NavigationViewHeaderBehavior_DefaultHeader;
                xamlMember.Setter = set_22_NavigationViewHeaderBehavior_DefaultHeader;
                break;

            case "Microsoft.Xaml.Interactivity.Behavior`1<Microsoft.UI.Xaml.Controls.NavigationView>.AssociatedObject":
                XamlUserType declaringType23 = (XamlUserType)GetXamlTypeByName("Microsoft.Xaml.Interactivity.Behavior`1<Microsoft.UI.Xaml.Controls.NavigationView>");
                xamlMember = new XamlMember(this, "AssociatedObject", "Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember.Getter = get_23_Behavior_AssociatedObject;
                xamlMember.SetIsReadOnly();
                break;

            case "AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior.HeaderContext":
                XamlUserType declaringType24 = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior");
                xamlMember = new XamlMember(this, "HeaderContext", "Object");
                xamlMember.SetTargetTypeName("Microsoft.UI.Xaml.Controls.Page");
                xamlMember.SetIsDependencyProperty();
                xamlMember.SetIsAttachable();
                xamlMember.Getter = get_24_NavigationViewHeaderBehavior_HeaderContext;
                xamlMember.Setter = set_24_NavigationViewHeaderBehavior_HeaderContext;
                break;

            case "AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior.HeaderMode":
                XamlUserType declaringType25 = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior");
                xamlMember = new XamlMember(this, "HeaderMode", "AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderMode");
                xamlMember.SetTargetTypeName("Microsoft.UI.Xaml.Controls.Page");
                xamlMember.SetIsDependencyProperty();
                xamlMember.SetIsAttachable();
                xamlMember.Getter = get_25_NavigationViewHeaderBehavior_HeaderMode;
                xamlMember.Setter = set_25_NavigationViewHeaderBehavior_HeaderMode;
                break;

            case "AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior.HeaderTemplate":
                XamlUserType declaringType26 = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Behaviors.NavigationViewHeaderBehavior");
                xamlMember = new XamlMember(this, "HeaderTemplate", "Microsoft.UI.Xaml.DataTemplate");
                xamlMember.SetTargetTypeName("Microsoft.UI.Xaml.Controls.Page");
                xamlMember.SetIsDependencyProperty();
                xamlMember.SetIsAttachable();
                xamlMember.Getter = get_26_NavigationViewHeaderBehavior_HeaderTemplate;
                xamlMember.Setter = set_26_NavigationViewHeaderBehavior_HeaderTemplate;
                break;

            case "Microsoft.UI.Xaml.Controls.ItemsRepeater.ItemTemplate":
                XamlUserType declaringType27 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ItemsRepeater");
                xamlMember = new XamlMember(this, "ItemTemplate", "Object");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_27_ItemsRepeater_ItemTemplate;
                xamlMember.Setter = set_27_ItemsRepeater_ItemTemplate;
                break;

            case "Microsoft.UI.Xaml.Controls.ItemsRepeater.ItemsSource":
                XamlUserType declaringType28 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ItemsRepeater");
                xamlMember = new XamlMember(this, "ItemsSource", "Object");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_28_ItemsRepeater_ItemsSource;
                xamlMember.Setter = set_28_ItemsRepeater_ItemsSource;
                break;

            case "Microsoft.UI.Xaml.Controls.ItemsRepeater.Layout":
                XamlUserType declaringType29 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ItemsRepeater");
                xamlMember = new XamlMember(this, "Layout", "Microsoft.UI.Xaml.Controls.Layout");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_29_ItemsRepeater_Layout;
                xamlMember.Setter = set_29_ItemsRepeater_Layout;
                break;

            case "Microsoft.UI.Xaml.Controls.ItemsRepeater.Background":
                XamlUserType declaringType30 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ItemsRepeater");
                xamlMember = new XamlMember(this, "Background", "Microsoft.UI.Xaml.Media.Brush");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_30_ItemsRepeater_Background;
                xamlMember.Setter = set_30_ItemsRepeater_Background;
                break;

            case "Microsoft.UI.Xaml.Controls.ItemsRepeater.HorizontalCacheLength":
                XamlUserType declaringType31 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ItemsRepeater");
                xamlMember = new XamlMember(this, "HorizontalCacheLength", "Double");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_31_ItemsRepeater_HorizontalCacheLength;
                xamlMember.Setter = set_31_ItemsRepeater_HorizontalCacheLength;
                break;

            case "Microsoft.UI.Xaml.Controls.ItemsRepeater.ItemTransitionProvider":
                XamlUserType declaringType32 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ItemsRepeater");
                xamlMember = new XamlMember(this, "ItemTransitionProvider", "Microsoft.UI.Xaml.Controls.ItemCollectionTransitionProvider");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_32_ItemsRepeater_ItemTransitionProvider;
                xamlMember.Setter = set_32_ItemsRepeater_ItemTransitionProvider;
                break;

            case "Microsoft.UI.Xaml.Controls.ItemsRepeater.ItemsSourceView":
                XamlUserType declaringType33 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ItemsRepeater");
                xamlMember = new XamlMember(this, "ItemsSourceView", "Microsoft.UI.Xaml.Controls.ItemsSourceView");
                xamlMember.Getter = get_33_ItemsRepeater_ItemsSourceView;
                xamlMember.SetIsReadOnly();
                break;

            case "Microsoft.UI.Xaml.Controls.ItemsRepeater.VerticalCacheLength":
                XamlUserType declaringType34 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ItemsRepeater");
                xamlMember = new XamlMember(this, "VerticalCacheLength", "Double");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_34_ItemsRepeater_VerticalCacheLength;
                xamlMember.Setter = set_34_ItemsRepeater_VerticalCacheLength;
                break;

            case "Microsoft.UI.Xaml.Controls.UniformGridLayout.MinItemWidth":
                XamlUserType declaringType35 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UniformGridLayout");
                xamlMember = new XamlMember(this, "MinItemWidth", "Double");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_35_UniformGridLayout_MinItemWidth;
                xamlMember.Setter = set_35_UniformGridLayout_MinItemWidth;
                break;

            case "Microsoft.UI.Xaml.Controls.UniformGridLayout.MinItemHeight":
                XamlUserType declaringType36 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UniformGridLayout");
                xamlMember = new XamlMember(this, "MinItemHeight", "Double");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_36_UniformGridLayout_MinItemHeight;
                xamlMember.Setter = set_36_UniformGridLayout_MinItemHeight;
                break;

            case "Microsoft.UI.Xaml.Controls.UniformGridLayout.MinColumnSpacing":
                XamlUserType declaringType37 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UniformGridLayout");
                xamlMember = new XamlMember(this, "MinColumnSpacing", "Double");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_37_UniformGridLayout_MinColumnSpacing;
                xamlMember.Setter = set_37_UniformGridLayout_MinColumnSpacing;
                break;

            case "Microsoft.UI.Xaml.Controls.UniformGridLayout.MinRowSpacing":
                XamlUserType declaringType38 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UniformGridLayout");
                xamlMember = new XamlMember(this, "MinRowSpacing", "Double");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_38_UniformGridLayout_MinRowSpacing;
                xamlMember.Setter = set_38_UniformGridLayout_MinRowSpacing;
                break;

            case "Microsoft.UI.Xaml.Controls.UniformGridLayout.ItemsJustification":
                XamlUserType declaringType39 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UniformGridLayout");
                xamlMember = new XamlMember(this, "ItemsJustification", "Microsoft.UI.Xaml.Controls.UniformGridLayoutItemsJustification");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_39_UniformGridLayout_ItemsJustification;
                xamlMember.Setter = set_39_UniformGridLayout_ItemsJustification;
                break;

            case "Microsoft.UI.Xaml.Controls.UniformGridLayout.ItemsStretch":
                XamlUserType declaringType40 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UniformGridLayout");
                xamlMember = new XamlMember(this, "ItemsStretch", "Microsoft.UI.Xaml.Controls.UniformGridLayoutItemsStretch");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_40_UniformGridLayout_ItemsStretch;
                xamlMember.Setter = set_40_UniformGridLayout_ItemsStretch;
                break;

            case "Microsoft.UI.Xaml.Controls.UniformGridLayout.MaximumRowsOrColumns":
                XamlUserType declaringType41 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UniformGridLayout");
                xamlMember = new XamlMember(this, "MaximumRowsOrColumns", "Int32");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_41_UniformGridLayout_MaximumRowsOrColumns;
                xamlMember.Setter = set_41_UniformGridLayout_MaximumRowsOrColumns;
                break;

            case "Microsoft.UI.Xaml.Controls.UniformGridLayout.Orientation":
                XamlUserType declaringType42 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UniformGridLayout");
                xamlMember = new XamlMember(this, "Orientation", "Microsoft.UI.Xaml.Controls.Orientation");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_42_UniformGridLayout_Orientation;
                xamlMember.Setter = set_42_UniformGridLayout_Orientation;
                break;

            case "Microsoft.UI.Xaml.Controls.Layout.IndexBasedLayoutOrientation":
                XamlUserType declaringType43 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Layout");
                xamlMember = new XamlMember(this, "IndexBasedLayoutOrientation", "Microsoft.UI.Xaml.Controls.IndexBasedLayoutOrientation");
                xamlMember.Getter = get_43_Layout_IndexBasedLayoutOrientation;
                xamlMember.SetIsReadOnly();
                break;

            case "AlbeNex.LR.Toolkit11.Views.HealthPage.ViewModel":
                XamlUserType declaringType44 = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.Toolkit11.Views.HealthPage");
                xamlMember = new XamlMember(this, "ViewModel", "AlbeNex.LR.Toolkit11.ViewModels.HealthViewModel");
                xamlMember.Getter = get_44_HealthPage_ViewModel;
                xamlMember.SetIsReadOnly();
                break;

            case "AlbeNex.LR.Toolkit11.Views.MeasurePage.ViewModel":
                XamlUserType declaringType45 = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.Toolkit11.Views.MeasurePage");
                xamlMember = new XamlMember(this, "ViewModel", "AlbeNex.LR.Toolkit11.ViewModels.MeasureViewModel");
                xamlMember.Getter = get_45_MeasurePage_ViewModel;
                xamlMember.SetIsReadOnly();
                break;

            case "AlbeNex.LR.UI11.Controls.StatusBarControl.Panes":
                XamlUserType declaringType46 = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Controls.StatusBarControl");
                xamlMember = new XamlMember(this, "Panes", "System.Collections.ObjectModel.ObservableCollection`1<AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel>");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_46_StatusBarControl_Panes;
                xamlMember.Setter = set_46_StatusBarControl_Panes;
                break;

            case "AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel.Glyph":
                XamlUserType declaringType47 = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel");
                xamlMember = new XamlMember(this, "Glyph", "String");
                xamlMember.Getter = get_47_IStatusBarPaneViewModel_Glyph;
                xamlMember.SetIsReadOnly();
                break;

            case "AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel.Text":
                XamlUserType declaringType48 = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel");
                xamlMember = new XamlMember(this, "Text", "String");
                xamlMember.Getter = get_48_IStatusBarPaneViewModel_Text;
                xamlMember.SetIsReadOnly();
                break;

            case "AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel.ToolTipContent":
                XamlUserType declaringType49 = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel");
                xamlMember = new XamlMember(this, "ToolTipContent", "Object");
                xamlMember.Getter = get_49_IStatusBarPaneViewModel_ToolTipContent;
                xamlMember.SetIsReadOnly();
                break;

            case "AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel.Severity":
                XamlUserType declaringType50 = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel");
                xamlMember = new XamlMember(this, "Severity", "Microsoft.UI.Xaml.Controls.InfoBarSeverity");
                xamlMember.Getter = get_50_IStatusBarPaneViewModel_Severity;
                xamlMember.SetIsReadOnly();
                break;

            case "AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel.BadgeSeverity":
                XamlUserType declaringType51 = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel");
                xamlMember = new XamlMember(this, "BadgeSeverity", "System.Nullable`1<Microsoft.UI.Xaml.Controls.InfoBarSeverity>");
                xamlMember.Getter = get_51_IStatusBarPaneViewModel_BadgeSeverity;
                xamlMember.SetIsReadOnly();
                break;

            case "AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel.HoverFlyoutContent":
                XamlUserType declaringType52 = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel");
                xamlMember = new XamlMember(this, "HoverFlyoutContent", "Microsoft.UI.Xaml.UIElement");
                xamlMember.Getter = get_52_IStatusBarPaneViewModel_HoverFlyoutContent;
                xamlMember.SetIsReadOnly();
                break;

            case "AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel.FlyoutContent":
                XamlUserType declaringType53 = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel");
                xamlMember = new XamlMember(this, "FlyoutContent", "Microsoft.UI.Xaml.Controls.Primitives.FlyoutBase");
                xamlMember.Getter = get_53_IStatusBarPaneViewModel_FlyoutContent;
                xamlMember.SetIsReadOnly();
                break;

            case "AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel.ContextFlyoutContent":
                XamlUserType declaringType54 = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.UI11.Contracts.ViewModels.IStatusBarPaneViewModel");
                xamlMember = new XamlMember(this, "ContextFlyoutContent", "Microsoft.UI.Xaml.Controls.Primitives.FlyoutBase");
                xamlMember.Getter = get_54_IStatusBarPaneViewModel_ContextFlyoutContent;
                xamlMember.SetIsReadOnly();
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationView.IsBackButtonVisible":
                XamlUserType declaringType55 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "IsBackButtonVisible", "Microsoft.UI.Xaml.Controls.NavigationViewBackButtonVisible");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_55_NavigationView_IsBackButtonVisible;
                xamlMember.Setter = set_55_NavigationView_IsBackButtonVisible;
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationView.IsBackEnabled":
                XamlUserType declaringType56 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "IsBackEnabled", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_56_NavigationView_IsBackEnabled;
                xamlMember.Setter = set_56_NavigationView_IsBackEnabled;
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationView.SelectedItem":
                XamlUserType declaringType57 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "SelectedItem", "Object");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_57_NavigationView_SelectedItem;
                xamlMember.Setter = set_57_NavigationView_SelectedItem;
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationView.IsSettingsVisible":
                XamlUserType declaringType58 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "IsSettingsVisible", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_58_NavigationView_IsSettingsVisible;
                xamlMember.Setter = set_58_NavigationView_IsSettingsVisible;
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationView.ExpandedModeThresholdWidth":
                XamlUserType declaringType59 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "ExpandedModeThresholdWidth", "Double");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_59_NavigationView_ExpandedModeThresholdWidth;
                xamlMember.Setter = set_59_NavigationView_ExpandedModeThresholdWidth;
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationView.Header":
                XamlUserType declaringType60 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "Header", "Object");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_60_NavigationView_Header;
                xamlMember.Setter = set_60_NavigationView_Header;
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationView.MenuItems":
                XamlUserType declaringType61 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "MenuItems", "System.Collections.Generic.IList`1<Object>");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_61_NavigationView_MenuItems;
                xamlMember.SetIsReadOnly();
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationView.FooterMenuItems":
                XamlUserType declaringType62 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "FooterMenuItems", "System.Collections.Generic.IList`1<Object>");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_62_NavigationView_FooterMenuItems;
                xamlMember.SetIsReadOnly();
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationView.HeaderTemplate":
                XamlUserType declaringType63 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "HeaderTemplate", "Microsoft.UI.Xaml.DataTemplate");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_63_NavigationView_HeaderTemplate;
                xamlMember.Setter = set_63_NavigationView_HeaderTemplate;
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationView.AlwaysShowHeader":
                XamlUserType declaringType64 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "AlwaysShowHeader", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_64_NavigationView_AlwaysShowHeader;
                xamlMember.Setter = set_64_NavigationView_AlwaysShowHeader;
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationView.AutoSuggestBox":
                XamlUserType declaringType65 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "AutoSuggestBox", "Microsoft.UI.Xaml.Controls.AutoSuggestBox");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_65_NavigationView_AutoSuggestBox;
                xamlMember.Setter = set_65_NavigationView_AutoSuggestBox;
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationView.CompactModeThresholdWidth":
                XamlUserType declaringType66 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "CompactModeThresholdWidth", "Double");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_66_NavigationView_CompactModeThresholdWidth;
                xamlMember.Setter = set_66_NavigationView_CompactModeThresholdWidth;
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationView.CompactPaneLength":
                XamlUserType declaringType67 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "CompactPaneLength", "Double");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_67_NavigationView_CompactPaneLength;
                xamlMember.Setter = set_67_NavigationView_CompactPaneLength;
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationView.ContentOverlay":
                XamlUserType declaringType68 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "ContentOverlay", "Microsoft.UI.Xaml.UIElement");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_68_NavigationView_ContentOverlay;
                xamlMember.Setter = set_68_NavigationView_ContentOverlay;
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationView.DisplayMode":
                XamlUserType declaringType69 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "DisplayMode", "Microsoft.UI.Xaml.Controls.NavigationViewDisplayMode");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_69_NavigationView_DisplayMode;
                xamlMember.SetIsReadOnly();
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationView.FooterMenuItemsSource":
                XamlUserType declaringType70 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "FooterMenuItemsSource", "Object");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_70_NavigationView_FooterMenuItemsSource;
                xamlMember.Setter = set_70_NavigationView_FooterMenuItemsSource;
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationView.IsPaneOpen":
                XamlUserType declaringType71 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "IsPaneOpen", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_71_NavigationView_IsPaneOpen;
                xamlMember.Setter = set_71_NavigationView_IsPaneOpen;
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationView.IsPaneToggleButtonVisible":
                XamlUserType declaringType72 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "IsPaneToggleButtonVisible", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_72_NavigationView_IsPaneToggleButtonVisible;
                xamlMember.Setter = set_72_NavigationView_IsPaneToggleButtonVisible;
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationView.IsPaneVisible":
                XamlUserType declaringType73 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "IsPaneVisible", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_73_NavigationView_IsPaneVisible;
                xamlMember.Setter = set_73_NavigationView_IsPaneVisible;
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationView.IsTitleBarAutoPaddingEnabled":
                XamlUserType declaringType74 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "IsTitleBarAutoPaddingEnabled", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_74_NavigationView_IsTitleBarAutoPaddingEnabled;
                xamlMember.Setter = set_74_NavigationView_IsTitleBarAutoPaddingEnabled;
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationView.MenuItemContainerStyle":
                XamlUserType declaringType75 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "MenuItemContainerStyle", "Microsoft.UI.Xaml.Style");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_75_NavigationView_MenuItemContainerStyle;
                xamlMember.Setter = set_75_NavigationView_MenuItemContainerStyle;
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationView.MenuItemContainerStyleSelector":
                XamlUserType declaringType76 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "MenuItemContainerStyleSelector", "Microsoft.UI.Xaml.Controls.StyleSelector");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_76_NavigationView_MenuItemContainerStyleSelector;
                xamlMember.Setter = set_76_NavigationView_MenuItemContainerStyleSelector;
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationView.MenuItemTemplate":
                XamlUserType declaringType77 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "MenuItemTemplate", "Microsoft.UI.Xaml.DataTemplate");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_77_NavigationView_MenuItemTemplate;
                xamlMember.Setter = set_77_NavigationView_MenuItemTemplate;
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationView.MenuItemTemplateSelector":
                XamlUserType declaringType78 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "MenuItemTemplateSelector", "Microsoft.UI.Xaml.Controls.DataTemplateSelector");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_78_NavigationView_MenuItemTemplateSelector;
                xamlMember.Setter = set_78_NavigationView_MenuItemTemplateSelector;
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationView.MenuItemsSource":
                XamlUserType declaringType79 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "MenuItemsSource", "Object");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_79_NavigationView_MenuItemsSource;
                xamlMember.Setter = set_79_NavigationView_MenuItemsSource;
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationView.OpenPaneLength":
                XamlUserType declaringType80 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "OpenPaneLength", "Double");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_80_NavigationView_OpenPaneLength;
                xamlMember.Setter = set_80_NavigationView_OpenPaneLength;
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationView.OverflowLabelMode":
                XamlUserType declaringType81 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "OverflowLabelMode", "Microsoft.UI.Xaml.Controls.NavigationViewOverflowLabelMode");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_81_NavigationView_OverflowLabelMode;
                xamlMember.Setter = set_81_NavigationView_OverflowLabelMode;
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationView.PaneCustomContent":
                XamlUserType declaringType82 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "PaneCustomContent", "Microsoft.UI.Xaml.UIElement");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_82_NavigationView_PaneCustomContent;
                xamlMember.Setter = set_82_NavigationView_PaneCustomContent;
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationView.PaneDisplayMode":
                XamlUserType declaringType83 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "PaneDisplayMode", "Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_83_NavigationView_PaneDisplayMode;
                xamlMember.Setter = set_83_NavigationView_PaneDisplayMode;
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationView.PaneFooter":
                XamlUserType declaringType84 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "PaneFooter", "Microsoft.UI.Xaml.UIElement");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_84_NavigationView_PaneFooter;
                xamlMember.Setter = set_84_NavigationView_PaneFooter;
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationView.PaneHeader":
                XamlUserType declaringType85 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "PaneHeader", "Microsoft.UI.Xaml.UIElement");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_85_NavigationView_PaneHeader;
                xamlMember.Setter = set_85_NavigationView_PaneHeader;
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationView.PaneTitle":
                XamlUserType declaringType86 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "PaneTitle", "String");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_86_NavigationView_PaneTitle;
                xamlMember.Setter = set_86_NavigationView_PaneTitle;
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationView.PaneToggleButtonStyle":
                XamlUserType declaringType87 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "PaneToggleButtonStyle", "Microsoft.UI.Xaml.Style");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_87_NavigationView_PaneToggleButtonStyle;
                xamlMember.Setter = set_87_NavigationView_PaneToggleButtonStyle;
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationView.SelectionFollowsFocus":
                XamlUserType declaringType88 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "SelectionFollowsFocus", "Microsoft.UI.Xaml.Controls.NavigationViewSelectionFollowsFocus");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_88_NavigationView_SelectionFollowsFocus;
                xamlMember.Setter = set_88_NavigationView_SelectionFollowsFocus;
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationView.SettingsItem":
                XamlUserType declaringType89 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "SettingsItem", "Object");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_89_NavigationView_SettingsItem;
                xamlMember.SetIsReadOnly();
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationView.ShoulderNavigationEnabled":
                XamlUserType declaringType90 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "ShoulderNavigationEnabled", "Microsoft.UI.Xaml.Controls.NavigationViewShoulderNavigationEnabled");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_90_NavigationView_ShoulderNavigationEnabled;
                xamlMember.Setter = set_90_NavigationView_ShoulderNavigationEnabled;
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationView.TemplateSettings":
                XamlUserType declaringType91 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                xamlMember = new XamlMember(this, "TemplateSettings", "Microsoft.UI.Xaml.Controls.NavigationViewTemplateSettings");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_91_NavigationView_TemplateSettings;
                xamlMember.SetIsReadOnly();
                break;

            case "Microsoft.Xaml.Interactivity.Interaction.Behaviors":
                XamlUserType declaringType92 = (XamlUserType)GetXamlTypeByName("Microsoft.Xaml.Interactivity.Interaction");
                xamlMember = new XamlMember(this, "Behaviors", "Microsoft.Xaml.Interactivity.BehaviorCollection");
                xamlMember.SetTargetTypeName("Microsoft.UI.Xaml.DependencyObject");
                xamlMember.SetIsAttachable();
                xamlMember.Getter = get_92_Interaction_Behaviors;
                xamlMember.Setter = set_92_Interaction_Behaviors;
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationViewItem.Icon":
                XamlUserType declaringType93 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationViewItem");
                xamlMember = new XamlMember(this, "Icon", "Microsoft.UI.Xaml.Controls.IconElement");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_93_NavigationViewItem_Icon;
                xamlMember.Setter = set_93_NavigationViewItem_Icon;
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationViewItem.CompactPaneLength":
                XamlUserType declaringType94 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationViewItem");
                xamlMember = new XamlMember(this, "CompactPaneLength", "Double");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_94_NavigationViewItem_CompactPaneLength;
                xamlMember.SetIsReadOnly();
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationViewItem.HasUnrealizedChildren":
                XamlUserType declaringType95 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationViewItem");
                xamlMember = new XamlMember(this, "HasUnrealizedChildren", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_95_NavigationViewItem_HasUnrealizedChildren;
                xamlMember.Setter = set_95_NavigationViewItem_HasUnrealizedChildren;
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationViewItem.InfoBadge":
                XamlUserType declaringType96 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationViewItem");
                xamlMember = new XamlMember(this, "InfoBadge", "Microsoft.UI.Xaml.Controls.InfoBadge");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_96_NavigationViewItem_InfoBadge;
                xamlMember.Setter = set_96_NavigationViewItem_InfoBadge;
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationViewItem.IsChildSelected":
                XamlUserType declaringType97 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationViewItem");
                xamlMember = new XamlMember(this, "IsChildSelected", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_97_NavigationViewItem_IsChildSelected;
                xamlMember.Setter = set_97_NavigationViewItem_IsChildSelected;
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationViewItem.IsExpanded":
                XamlUserType declaringType98 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationViewItem");
                xamlMember = new XamlMember(this, "IsExpanded", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_98_NavigationViewItem_IsExpanded;
                xamlMember.Setter = set_98_NavigationViewItem_IsExpanded;
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationViewItem.MenuItems":
                XamlUserType declaringType99 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationViewItem");
                xamlMember = new XamlMember(this, "MenuItems", "System.Collections.Generic.IList`1<Object>");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_99_NavigationViewItem_MenuItems;
                xamlMember.SetIsReadOnly();
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationViewItem.MenuItemsSource":
                XamlUserType declaringType100 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationViewItem");
                xamlMember = new XamlMember(this, "MenuItemsSource", "Object");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_100_NavigationViewItem_MenuItemsSource;
                xamlMember.Setter = set_100_NavigationViewItem_MenuItemsSource;
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationViewItem.SelectsOnInvoked":
                XamlUserType declaringType101 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationViewItem");
                xamlMember = new XamlMember(this, "SelectsOnInvoked", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_101_NavigationViewItem_SelectsOnInvoked;
                xamlMember.Setter = set_101_NavigationViewItem_SelectsOnInvoked;
                break;

            case "Microsoft.UI.Xaml.Controls.NavigationViewItemBase.IsSelected":
                XamlUserType declaringType102 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationViewItemBase");
                xamlMember = new XamlMember(this, "IsSelected", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_102_NavigationViewItemBase_IsSelected;
                xamlMember.Setter = set_102_NavigationViewItemBase_IsSelected;
                break;

            case "AlbeNex.LR.Toolkit11.Helpers.NavigationHelper.NavigateTo":
                XamlUserType declaringType103 = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.Toolkit11.Helpers.NavigationHelper");
                xamlMember = new XamlMember(this, "NavigateTo", "String");
                xamlMember.SetTargetTypeName("Microsoft.UI.Xaml.Controls.NavigationViewItem");
                xamlMember.SetIsAttachable();
                xamlMember.Getter = get_103_NavigationHelper_NavigateTo;
                xamlMember.Setter = set_103_NavigationHelper_NavigateTo;
                break;

            case "AlbeNex.LR.Toolkit11.Views.ShellPage.ViewModel":
                XamlUserType declaringType104 = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.Toolkit11.Views.ShellPage");
                xamlMember = new XamlMember(this, "ViewModel", "AlbeNex.LR.Toolkit11.ViewModels.ShellViewModel");
                xamlMember.Getter = get_104_ShellPage_ViewModel;
                xamlMember.SetIsReadOnly();
                break;

            case "AlbeNex.LR.Toolkit11.Views.ToolsPage.ViewModel":
                XamlUserType declaringType105 = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.Toolkit11.Views.ToolsPage");
                xamlMember = new XamlMember(this, "ViewModel", "AlbeNex.LR.Toolkit11.ViewModels.ToolsViewModel");
                xamlMember.Getter = get_105_ToolsPage_ViewModel;
                xamlMember.SetIsReadOnly();
                break;

            case "AlbeNex.LR.Toolkit11.Views.UserLoginPage.ViewModel":
                XamlUserType declaringType106 = (XamlUserType)GetXamlTypeByName("AlbeNex.LR.Toolkit11.Views.UserLoginPage");
                xamlMember = new XamlMember(this, "ViewModel", "AlbeNex.LR.Toolkit11.ViewModels.UserLoginViewModel");
                xamlMember.Getter = get_106_UserLoginPage_ViewModel;
                xamlMember.SetIsReadOnly();
                break;

            case "Microsoft.UI.Xaml.Controls.TreeViewNode.Children":
                XamlUserType declaringType107 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                xamlMember = new XamlMember(this, "Children", "System.Collections.Generic.IList`1<Microsoft.UI.Xaml.Controls.TreeViewNode>");
                xamlMember.Getter = get_107_TreeViewNode_Children;
                xamlMember.SetIsReadOnly();
                break;

            case "Microsoft.UI.Xaml.Controls.TreeViewNode.Content":
                XamlUserType declaringType108 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                xamlMember = new XamlMember(this, "Content", "Object");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_108_TreeViewNode_Content;
                xamlMember.Setter = set_108_TreeViewNode_Content;
                break;

            case "Microsoft.UI.Xaml.Controls.TreeViewNode.Depth":
                XamlUserType declaringType109 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                xamlMember = new XamlMember(this, "Depth", "Int32");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_109_TreeViewNode_Depth;
                xamlMember.SetIsReadOnly();
                break;

            case "Microsoft.UI.Xaml.Controls.TreeViewNode.HasChildren":
                XamlUserType declaringType110 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                xamlMember = new XamlMember(this, "HasChildren", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_110_TreeViewNode_HasChildren;
                xamlMember.SetIsReadOnly();
                break;

            case "Microsoft.UI.Xaml.Controls.TreeViewNode.HasUnrealizedChildren":
                XamlUserType declaringType111 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                xamlMember = new XamlMember(this, "HasUnrealizedChildren", "Boolean");
                xamlMember.Getter = get_111_TreeViewNode_HasUnrealizedChildren;
                xamlMember.Setter = set_111_TreeViewNode_HasUnrealizedChildren;
                break;

            case "Microsoft.UI.Xaml.Controls.TreeViewNode.IsExpanded":
                XamlUserType declaringType112 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                xamlMember = new XamlMember(this, "IsExpanded", "Boolean");
                xamlMember.SetIsDependencyProperty();
                xamlMember.Getter = get_112_TreeViewNode_IsExpanded;
                xamlMember.Setter = set_112_TreeViewNode_IsExpanded;
                break;

            case "Microsoft.UI.Xaml.Controls.TreeViewNode.Parent":
                XamlUserType declaringType113 = (XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                xamlMember = new XamlMember(this, "Parent", "Microsoft.UI.Xaml.Controls.TreeViewNode");
                xamlMember.Getter = get_113_TreeViewNode_Parent;
                xamlMember.SetIsReadOnly();
                break;
            }
            return xamlMember;
        }
    }
}

#pragma warning restore 1591

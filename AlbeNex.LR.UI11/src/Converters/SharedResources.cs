using Microsoft.UI;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using AlbeNex.LR.UI11.Controls;

namespace AlbeNex.LR.UI11.Converters;

/// <summary>
/// The resources the UI11 XAML and the tool plug-ins' XAML name by key, which the apps' App.xaml
/// and the UI11 theme dictionary would hold: the converters, brushes of the system accent colours, and the Nm* brushes and text and
/// button styles in their plainest form. Each app adds them to its Application.Resources at
/// launch, after the WinUI control resources (the styles build on those).
/// </summary>
internal static class SharedResources
{
    public static void AddTo(ResourceDictionary resources)
    {
        resources["Bool2Vis"] = new BooleanToVisibilityConverter();
        resources["BoolToVis"] = new BooleanToVisibilityConverter();
        resources["InvBool"] = new InverseBooleanConverter();
        resources["NotNullToVis"] = new NotNullToVisibilityConverter();
        resources["NotNullToVisibility"] = new NotNullToVisibilityConverter();
        resources["NotNullOrEmpty2Vis"] = new NotNullToVisibilityConverter();
        resources["Count2Vis"] = new VisibleWhenZeroConverter();
        resources["LrStateToBool"] = new LrStateToBusyIndicatorBoolConverter();
        resources["LrStateToColor"] = new LrStateToColorConverter();
        resources["StateToColor"] = new EntryStateToColorConverter();
        resources["SeverityToBrush"] = new InfoBarSeverityToBrushConverter();
        resources["LevelToColor"] = new LogLevelToColorConverter();
        resources["ObjToBoolConv"] = new ObjToBoolConverter();
        resources["ObjToIntConv"] = new ObjToIntConverter();
        resources["ObjToDoubleConv"] = new ObjToDoubleConverter();

        resources["ForegroundColor"] = new SolidColorBrush(Colors.Gray);
        resources["NmNavigatorMainForegroundBrush"] = new SolidColorBrush(Colors.SteelBlue);
        resources["NmAccent01DarkBrush"] = new SolidColorBrush(Colors.DarkSlateBlue);
        resources["NmAccent02DarkBrush"] = new SolidColorBrush(Colors.DarkSlateGray);
        resources["NmEvenRowBrush"] = new SolidColorBrush(ColorHelper.FromArgb(0x10, 0x80, 0x80, 0x80));
        resources["NmControlTitleBrush"] = new SolidColorBrush(ColorHelper.FromArgb(0x30, 0x80, 0x80, 0x80));
        resources["WelcomeScreenButtonStartColor"] = Colors.SteelBlue;
        resources["WelcomeScreenButtonEndColor"] = Colors.DarkSlateBlue;
        var uiSettings = new Windows.UI.ViewManagement.UISettings();
        resources["SystemAccentColorDark1Brush"] = new SolidColorBrush(uiSettings.GetColorValue(Windows.UI.ViewManagement.UIColorType.AccentDark1));
        resources["SystemAccentColorDark3Brush"] = new SolidColorBrush(uiSettings.GetColorValue(Windows.UI.ViewManagement.UIColorType.AccentDark3));
        resources["SystemAccentColorLight3Brush"] = new SolidColorBrush(uiSettings.GetColorValue(Windows.UI.ViewManagement.UIColorType.AccentLight3));

        resources["BasicInfoTitleTextBlockStyle"] = StyleBasedOn(typeof(TextBlock), resources, "SubtitleTextBlockStyle");
        resources["BasicInfoContentTextBlockStyle"] = StyleBasedOn(typeof(TextBlock), resources, "BodyTextBlockStyle");
        resources["NmHeaderTextBlockStyle"] = StyleBasedOn(typeof(TextBlock), resources, "BodyStrongTextBlockStyle");
        resources["NmPrimaryButtonDarkStyle"] = StyleBasedOn(typeof(Button), resources, "AccentButtonStyle");
    }

    private static Style StyleBasedOn(System.Type targetType, ResourceDictionary resources, string baseKey) =>
        new Style(targetType)
        {
            BasedOn = resources.TryGetValue(baseKey, out var baseStyle) ? baseStyle as Style : null,
        };
}

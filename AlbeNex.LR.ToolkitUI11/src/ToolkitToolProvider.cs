/*
 * Tells the host toolkit which tool pages this plug-in offers and holds the context the host hands
 * it. GetPageDefinitions pairs each page view-model type with its page type, and
 * GetToolDefinitions describes the user-facing tools, each pointing back to one of those
 * view-model types through ViewModelType. The context is kept in a static property, so it is
 * shared by every instance and by any code that reads ToolkitToolProvider.TkContext directly. Both
 * definition methods build a new list on each call and keep no state of their own.
 */
using System.Collections.Generic;
using AlbeNex.LR.ToolkitUI11.PlugIn;
using AlbeNex.LR.ToolkitUI11.Calibration.ViewModels;
using AlbeNex.LR.ToolkitUI11.Calibration.Pages;
using AlbeNex.LR.ToolkitUI11.ViewModels;
using AlbeNex.LR.ToolkitUI11.Pages;
using AlbeNex.LR.ToolkitUI11.Models;
using AlbeNex.LR.ToolkitUI11.AutoMeasure.ViewModels;
using AlbeNex.LR.ToolkitUI11.AutoMeasure.Pages;
using AlbeNex.LR.ToolkitUI11.ScanPath.ViewModels;
using AlbeNex.LR.ToolkitUI11.ScanPath.Pages;
using AlbeNex.LR.ToolkitUI11.B89.Pages;
using AlbeNex.LR.ToolkitUI11.B89.ViewModels;
namespace AlbeNex.LR.ToolkitUI11
{
    class ToolkitToolProvider : IToolkitToolProvider
    {
        /// <summary>
        /// Static with a private setter, so only SetToolkitContext can replace it, and the value is
        /// shared across all instances. Until the host calls SetToolkitContext, readers get a
        /// NullToolkitContext instance rather than null, so code that runs early can still
        /// dereference it.
        /// </summary>
        public static IToolkitContext TkContext { get; private set; }
            = new NullToolkitContext();

        /// <summary>
        /// Replaces the shared context for the whole process, not just for this instance. A later
        /// call overwrites the earlier context, and the argument is stored without any null check.
        /// </summary>
        public void SetToolkitContext(IToolkitContext tkContext)
        {

            // Whatever is passed here, null included, becomes what every later reader of TkContext
            // sees.
            TkContext = tkContext;
        }
        /// <summary>
        /// Each of the 16 entries pairs a view-model type with the page type built for it, plus a
        /// boolean flag. Every ViewModelType used in GetToolDefinitions appears here. The angle
        /// calibration collection and calculation pages have entries here but no tool of their own,
        /// so they are reachable only as pages, not as listed tools.
        /// </summary>
        public IEnumerable<ToolPageInfo> GetPageDefinitions()
        {
            // The order of entries follows the tool list, with the two extra angle calibration
            // pages placed next to AngleCalPageViewModel. The entry for AngleCalCalcPageViewModel
            // passes an extra explicit null as a fourth argument, which the other entries leave
            // out.
            return new List<ToolPageInfo>() {
                new ToolPageInfo(typeof(FocusStagePageViewModel), typeof(FocusStagePage),false),
                new ToolPageInfo(typeof(AutofocusPageViewModel),typeof(AutofocusPage),false),
                new ToolPageInfo(typeof (MotionControlPageViewModel),typeof(MotionControlPage),true),
                new ToolPageInfo(typeof(MultiPointTestPageViewModel),typeof(MultiPointTestPage),true),
                new ToolPageInfo(typeof(StarePageViewModel),typeof(StarePage),true),
                new ToolPageInfo(typeof(AngleCalCollectionPageViewModel),typeof(AngleCalibrationCollectionPage),true),
                new ToolPageInfo(typeof(AngleCalPageViewModel),typeof(AngleCalibrationPage),true),
                new ToolPageInfo(typeof(AngleCalCalcPageViewModel),typeof(AngleCalibrationCalculationPage),true, null),
                new ToolPageInfo(typeof(B89PageViewModel), typeof(B89Page), true),
                new ToolPageInfo(typeof(AutoMeasurePageViewModel),typeof (AutoMeasurePage),true),
                new ToolPageInfo(typeof(ScanPathPageViewModel),typeof(ScanPathPage),true),
                new ToolPageInfo(typeof(FirmwareControlPageViewModel),typeof(FirmwareControlPage),true),
                new ToolPageInfo(typeof(NetworkConfigPageViewModel),typeof(NetworkConfigPage),true),
                new ToolPageInfo(typeof(FirmwareMaintenancePageViewModel),typeof(FirmwareMaintenancePage),true),
                new ToolPageInfo(typeof(ConfigCheckerViewModel), typeof(ConfigCheckerPage), true),
                new ToolPageInfo(typeof(VideoTileTestPageViewModel), typeof(VideoTileTestPage), true)
            };
        }
        /// <summary>
        /// Returns 14 tool entries, each tied to a page through ViewModelType, which must match a
        /// view-model type registered in GetPageDefinitions. Adding a tool therefore needs a
        /// matching page entry there as well. Stare, B89, AutoMeasure, Firmware Control, Network
        /// Configuration, Firmware Maintenance and Config Checker set no UserLevel, so they keep
        /// whatever default ToolDefinition gives that property. Video Tile Test is the only entry
        /// set to Production, and the rest are set to Developer.
        /// </summary>
        public IEnumerable<ToolDefinition> GetToolDefinitions()
        {
            // name, symbol code, page VM type
            return new List<ToolDefinition>()
            {
                new ToolDefinition()
                {
                    // Name and SymbolName are set separately and do not always match. For example,
                    // Firmware Control uses the SymbolName "Control" and Autofocus Debug uses
                    // "Autofocus". Firmware Control and Firmware Maintenance share the SymbolCode
                    // 0xE839, so only their names and SymbolName tell them apart.
                    Name = "Focus Stage",
                    SymbolCode = 0xF5EF,
                    SymbolName = "Focus Stage",
                    ViewModelType = typeof(FocusStagePageViewModel),
                    Description = "Perform low-level motion tests of the Focus Stage",
                    UserLevel = Common11.Settings.Config.UserLevel.Developer
                },
                new ToolDefinition()
                {
                    Name = "Autofocus Debug",
                    SymbolCode = 0xec43,
                    SymbolName = "Autofocus",
                    ViewModelType = typeof(AutofocusPageViewModel),
                    Description = "Check quantitative results of the Autofocus operation",
                    UserLevel = Common11.Settings.Config.UserLevel.Developer
                },
                new ToolDefinition()
                {
                    Name = "Motion Control",
                    SymbolCode = 0xE9F5,
                    SymbolName = "Motion Control",
                    ViewModelType = typeof(MotionControlPageViewModel),
                    Description = "Test and adjust the motion control tuning parameters of the Laser Radar.",
                    UserLevel = Common11.Settings.Config.UserLevel.Developer
                },
                new ToolDefinition()
                {
                    Name = "Multi-Point Test",
                    SymbolCode = 0xF0B9,
                    SymbolName = "Multi-Point Test",
                    ViewModelType = typeof(MultiPointTestPageViewModel),
                    Description = "Automated test of motion control by moving through multiple points and recording results.",
                    UserLevel = Common11.Settings.Config.UserLevel.Developer
                },
                new ToolDefinition()
                {
                    Name = "Stare",
                    SymbolCode = 0xE9D9,
                    SymbolName = "Stare",
                    ViewModelType = typeof(StarePageViewModel),
                    Description = "Tools to record and analyze the point stream"
                },
                new ToolDefinition()
                {
                    Name = "Angle Calibration",
                    SymbolCode = 0xF272,
                    SymbolName = "Angle Calibration",
                    ViewModelType = typeof(AngleCalPageViewModel),
                    Description = "Full or Quick Angle Calibration",
                    UserLevel = Common11.Settings.Config.UserLevel.Developer
                },
                new ToolDefinition()
                {
                    Name = "B89",
                    SymbolCode = 0xEB95,
                    SymbolName = "B89 Test",
                    ViewModelType = typeof(B89PageViewModel),
                    Description = "B89 Test"
                },
                new ToolDefinition()
                {
                    Name = "AutoMeasure",
                    SymbolCode = 0xE99A,
                    SymbolName = "AutoMeasure",
                    ViewModelType = typeof(AutoMeasurePageViewModel),
                    Description = "Perform automated measurements of tooling balls and scale bars"
                },
                new ToolDefinition()
                {
                    Name = "Scan Path",
                    SymbolCode = 0xE7BC,
                    SymbolName = "Scan Path",
                    ViewModelType = typeof(ScanPathPageViewModel),
                    Description = "Collect a scan path",
                    UserLevel = Common11.Settings.Config.UserLevel.Developer
                },
                new ToolDefinition()
                {
                    Name = "Firmware Control",
                    SymbolCode = 0xE839,
                    SymbolName = "Control",
                    ViewModelType = typeof(FirmwareControlPageViewModel),
                    Description = "Utility to control the status of the FW"
                },
                new ToolDefinition()
                {
                    Name = "Network Configuration",
                    SymbolCode = 0xE968,
                    SymbolName = "Network",
                    ViewModelType = typeof(NetworkConfigPageViewModel),
                    Description = "Network configuration"
                },
                new ToolDefinition()
                {
                    Name = "Firmware Maintenance",
                    SymbolCode = 0xE839,
                    SymbolName = "Maintenance",
                    ViewModelType = typeof(FirmwareMaintenancePageViewModel),
                    Description = "General firmware maintenance utilities"
                },
                new ToolDefinition()
                {
                    Name = "Config Checker",
                    SymbolCode = 0xE9D5,
                    SymbolName = "Config Checker",
                    ViewModelType= typeof(ConfigCheckerViewModel),
                    Description = "Configuration Checker and Utilities"
                },
                new ToolDefinition()
                {
                    Name = "Video Tile Test",
                    SymbolCode = 0xE722,
                    SymbolName = "Video Tile Test",
                    ViewModelType = typeof(VideoTileTestPageViewModel),
                    Description = "Capture a grid of video snapshots across a range of pointing positions",
                    UserLevel = Common11.Settings.Config.UserLevel.Production
                }
            };
        }
    }
}

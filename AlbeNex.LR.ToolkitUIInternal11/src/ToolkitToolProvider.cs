/*
 * Registers the toolkit's tools with the host UI. GetPageDefinitions pairs view models with their
 * pages and also registers supporting services and hardware controllers, some bound to a service
 * interface. GetToolDefinitions describes the buttons, each pointing at a view model that the page
 * list must also register with a page. TkContext is static, so every instance and any code reading
 * ToolkitToolProvider.TkContext sees the one context that SetToolkitContext last stored. Both
 * methods build fresh lists from fixed data and read no state, so their call order does not
 * matter.
 */
using System.Collections.Generic;
using AlbeNex.LR.AriesClient.Core;
using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.KeysightClient.Core;
using AlbeNex.LR.ToolkitUI11.Models;
using AlbeNex.LR.ToolkitUIInternal11.Pages;
using AlbeNex.LR.ToolkitUIInternal11.RangeCalibration.Pages;
using AlbeNex.LR.ToolkitUIInternal11.RangeCalibration.ViewModels;
using AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Models.Autocollimator;
using AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Pages;
using AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Services;
using AlbeNex.LR.ToolkitUIInternal11.ScannerTester.ViewModels;
using AlbeNex.LR.ToolkitUIInternal11.ViewModels;
using AlbeNex.LR.ToolkitUI11.PlugIn;

namespace AlbeNex.LR.ToolkitUIInternal11;

/// <summary>
/// Consider this class the 'ToolkitToolFactory' for ToolkitTools We will instantiate and maintain a list of tools for NDT
/// from this class.
/// </summary>
internal class ToolkitToolProvider : IToolkitToolProvider
{
    /// <summary>
    /// Starts as a NullToolkitContext so code that reads TkContext before SetToolkitContext runs
    /// gets a non-null object rather than null. The setter is private, so SetToolkitContext is the
    /// only way to replace it. Because the property is static while the setter method is on the
    /// instance, a call on any instance replaces the context for all of them, and the last call
    /// wins.
    /// </summary>
    public static IToolkitContext TkContext { get; private set; } = new NullToolkitContext();

    /// <summary>
    /// Set the Tk Context.
    /// </summary>
    public void SetToolkitContext(IToolkitContext tkContext) => TkContext = tkContext;

    /// <summary>
    /// Provide the Pages associated with the ViewModels.
    /// </summary>
    public IEnumerable<ToolPageInfo> GetPageDefinitions()
    {
        // Entries with both a view model and a page type can be navigated to. Entries with only
        // one type register it without a page; these include MainPageViewModel, the six test page
        // view models, PmaSessionService and AutocollimatorModel. The "nav" and "non-nav" notes in
        // this list label groups only; they are not passed to the constructor. The non-nav group
        // passes false positionally as the third argument where others name instantiated: true,
        // and the entries that omit it, such as AriesControlViewModel or TmvAnalysisPageViewModel,
        // take the constructor's default. Each controller interface is registered twice, once for
        // the real controller and once for its simulator, so both types are handed to the host
        // under the same serviceInterface.
        var list = new List<ToolPageInfo>
        {
            // nav pages

            new(typeof(RangeCalibrationPageViewModel), typeof(RangeCalibrationPage), instantiated: true),
            new(typeof(AriesControlViewModel), typeof(AriesControlPage)),
            new(typeof(KeysightControlViewModel), typeof(KeysightControlPage)),
            new(typeof(ScannerTesterPageViewModel), typeof(ScannerTesterPage), instantiated: true),
            new(typeof(MainPageViewModel), instantiated: true),
            new(typeof(BacklashTestsPageViewModel), instantiated: true),
            new(typeof(HomingTestsPageViewModel), instantiated: true),
            new(typeof(RepeatabilityTestsPageViewModel), instantiated: true),
            new(typeof(AccuracyTestsPageViewModel), instantiated: true),
            new(typeof(Alpha3TestsPageViewModel), instantiated: true),
            new(typeof(WobbleTestsPageViewModel), instantiated: true),

            new(typeof(PmaSessionService), instantiated: true),
            new(typeof(AutocollimatorModel), instantiated: true),

            new(typeof(AutocollimatorPageViewModel), typeof(AutocollimatorPage), instantiated: true),

            new(typeof(AmpControlPageViewModel), typeof(AmpControlPage),false),  //non-nav pages
            new(typeof(PowerCycleControlPageViewModel), typeof(PowerCycleControlPage), false),
            new(typeof(HomePageViewModel), typeof(HomePage), false),
            new(typeof(ToolingBallStudyPageViewModel), typeof(ToolingBallStudyPage), false),
            new(typeof(TrihedralStudyPageViewModel), typeof(TrihedralStudyPage), false),
            new(typeof(AxisExercisePageViewModel), typeof(AxisExercisePage), false),
            new(typeof(SpectrumCalibratePageViewModel), typeof(SpectrumCalibratePage), instantiated: true),
            new(typeof(TmvAnalysisPageViewModel), typeof(TmvAnalysisPage)),
            new(typeof(RobotTestReportPageViewModel), typeof(RobotTestReportPage)),

            new(typeof(KeysightController), instantiated: true, serviceInterface: typeof(ICalibrationInterferometerController)),
            new(typeof(KeysightControllerSimulator), instantiated: true, serviceInterface: typeof(ICalibrationInterferometerController)),

            new(typeof(AriesController), instantiated: true, serviceInterface: typeof(ICalibrationRailController)),
            new(typeof(AriesControllerSimulator), instantiated: true, serviceInterface: typeof(ICalibrationRailController))
        };

        // A new list is built on every call, so a caller that adds to or removes from the returned
        // list does not change what later calls return.
        return list;
    }

    /// <summary>
    /// Provide the ToolDefinitions that will be used to create buttons on the ToolkitUI. Note that order of tools
    /// specified in the tools.json file only specifies grouping of the tools.
    /// </summary>
    public IEnumerable<ToolDefinition> GetToolDefinitions()
    {
        // Every ViewModelType here must also appear in GetPageDefinitions with a page type, or its
        // button would have no page to open. All tools listed here have a page there. The Home
        // Axes entry sets no UserLevel, so it takes whatever default ToolDefinition gives, unlike
        // the others, which set Production, Service or Developer explicitly.
        var list = new List<ToolDefinition>
        {
            // nav pages

            new() // Range Cal
            {
                // Name and SymbolName hold the same text for most tools here. Home Axes, Tooling
                // Ball Study and Trihedral Study use a shorter SymbolName ("Home", "Tooling Ball",
                // "Trihedral"), so keep that in mind if code elsewhere looks tools up by one field
                // rather than the other. SymbolCode is a hex value passed through as given.
                Name = "Range Cal",
                SymbolCode = 0xE957,
                SymbolName = "Range Cal",
                ViewModelType = typeof(RangeCalibrationPageViewModel),
                Description = "Perform Range Calibration of the Laser Radar",
                UserLevel = UserLevel.Production
            },

            new() // Spectrum Calibrate
            {
                Name = "Spectrum Calibrate",
                SymbolCode = 0xE9D2,
                SymbolName = "Spectrum Calibrate",
                ViewModelType = typeof(SpectrumCalibratePageViewModel),
                Description = "Calibrate spectrum with beam blocked to lower noise level.",
                UserLevel = UserLevel.Production
            },

            new() // Scanner Tester
            {
                Name = "Scanner Tester",
                SymbolCode = 0xE9F3,
                SymbolName = "Scanner Tester",
                ViewModelType = typeof(ScannerTesterPageViewModel),
                Description = "PMA-related test suite",
                UserLevel = UserLevel.Production
            },

            new() // Autocollimator
            {
                Name = "Autocollimator",
                SymbolCode = 0xE7B3,
                SymbolName = "Autocollimator",
                ViewModelType = typeof(AutocollimatorPageViewModel),
                Description = "Connect to and monitor an Elcomat3000 or simulated autocollimator.",
                UserLevel = UserLevel.Production
            },

            new() // Turn Amps On and Off Tool
            {
                Name = "Amp Control",
                SymbolCode = 0xE945,
                SymbolName = "Amp Control",
                ViewModelType = typeof(AmpControlPageViewModel),
                Description = "Enable and disable motors.",
                UserLevel = UserLevel.Service
            },

            new() //Power Cycle Tool
            {
                Name = "Power Cycle Control",
                SymbolCode = 0xE7E8,
                SymbolName = "Power Cycle Control",
                ViewModelType = typeof(PowerCycleControlPageViewModel),
                Description = "Control power cycle tool.",
                UserLevel = UserLevel.Production
            },

            new() // Home Tool
            {
                Name = "Home Axes",
                SymbolCode = 0xE80F,
                SymbolName = "Home",
                ViewModelType = typeof(HomePageViewModel), //Specify our ViewModel
                Description = "Home Axes.",
            },

            new() // Tooling Ball Tool
            {
                Name = "Tooling Ball Study",
                SymbolCode = 0xE930,
                SymbolName = "Tooling Ball",
                ViewModelType = typeof(ToolingBallStudyPageViewModel),
                Description = "Various low level tooling ball tests",
                UserLevel = UserLevel.Developer
            },
            new() // Trihedral Tool
            {
                Name = "Trihedral Study",
                SymbolCode = 0xF139,
                SymbolName = "Trihedral",
                ViewModelType = typeof(TrihedralStudyPageViewModel),
                Description = "Various low level trihedral tests",
                UserLevel = UserLevel.Developer
            },

            new() // Axis Exercise Tool
            {
                Name = "Axis Exercise",
                SymbolCode = 0xE7AD,
                SymbolName = "Axis Exercise",
                ViewModelType = typeof(AxisExercisePageViewModel),
                Description = "Move Axis through a prescribed list of locations, on repeat",
                UserLevel = UserLevel.Developer
            },


            new()// TMV analysis
            {
                Name = "TMV Analysis",
                SymbolCode = 0xE9CA,
                SymbolName = "TMV Analysis",
                ViewModelType = typeof(TmvAnalysisPageViewModel),
                Description = "Temperature Model Analysis Analysis tool.",
                UserLevel = UserLevel.Production
            },

            new() // Robot Test Report
            {   
                Name = "Robot Test Report",
                SymbolCode = 0xE9D9,
                SymbolName = "Robot Test Report",
                ViewModelType = typeof(RobotTestReportPageViewModel),
                Description = "Generate a Robot Test Report from 3 Automeasure logs, comparing measured tooling ball distances against certified nominal values.",
                UserLevel = UserLevel.Production
            },
        };

        // As with the page list, each call returns a fresh list of new ToolDefinition objects. The
        // six tools whose page entries are in the non-nav group, Amp Control, Power Cycle Control,
        // Home Axes, Tooling Ball Study, Trihedral Study and Axis Exercise, still get buttons
        // here. The page list has entries with no counterpart in this list, such as
        // AriesControlViewModel, KeysightControlViewModel and the test page view models, and these
        // get no button. When adding a tool, add its page entry in GetPageDefinitions as well, or
        // its button has nothing to open.
        return list;
    }
}

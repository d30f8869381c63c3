namespace AlbeNex.LR.ToolkitUI.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("AlbeNex.LR.ToolkitUI.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string AzimuthTimeChartTitle
        {
            get { return ResourceManager.GetString("AzimuthTimeChartTitle", resourceCulture); }
        }

        internal static string CfgFileDownload
        {
            get { return ResourceManager.GetString("CfgFileDownload", resourceCulture); }
        }

        internal static string CfgToParamFailed
        {
            get { return ResourceManager.GetString("CfgToParamFailed", resourceCulture); }
        }

        internal static string CfgToParamTimeout
        {
            get { return ResourceManager.GetString("CfgToParamTimeout", resourceCulture); }
        }

        internal static string CfgToParamTxnError
        {
            get { return ResourceManager.GetString("CfgToParamTxnError", resourceCulture); }
        }

        internal static string ChartLocationSettingError
        {
            get { return ResourceManager.GetString("ChartLocationSettingError", resourceCulture); }
        }

        internal static string ChartLocationSettingsFileLoadError
        {
            get { return ResourceManager.GetString("ChartLocationSettingsFileLoadError", resourceCulture); }
        }

        internal static string ChartLocationSettingsFileLoadFailed
        {
            get { return ResourceManager.GetString("ChartLocationSettingsFileLoadFailed", resourceCulture); }
        }

        internal static string ChartLocationSettingsFileSaveFailed
        {
            get { return ResourceManager.GetString("ChartLocationSettingsFileSaveFailed", resourceCulture); }
        }

        internal static string ChartLocationTypeExpected
        {
            get { return ResourceManager.GetString("ChartLocationTypeExpected", resourceCulture); }
        }

        internal static string CommitParamFailed
        {
            get { return ResourceManager.GetString("CommitParamFailed", resourceCulture); }
        }

        internal static string CommitParamTimeout
        {
            get { return ResourceManager.GetString("CommitParamTimeout", resourceCulture); }
        }

        internal static string CommitParamTxnError
        {
            get { return ResourceManager.GetString("CommitParamTxnError", resourceCulture); }
        }

        internal static string ControlParameterInitSwError
        {
            get { return ResourceManager.GetString("ControlParameterInitSwError", resourceCulture); }
        }

        internal static string ControlParameterInitWorkerError
        {
            get { return ResourceManager.GetString("ControlParameterInitWorkerError", resourceCulture); }
        }

        internal static string ControlParamUninitialized
        {
            get { return ResourceManager.GetString("ControlParamUninitialized", resourceCulture); }
        }

        internal static string ElevationTimeChartTitle
        {
            get { return ResourceManager.GetString("ElevationTimeChartTitle", resourceCulture); }
        }

        internal static string Error
        {
            get { return ResourceManager.GetString("Error", resourceCulture); }
        }

        internal static string ErrorCntLabel
        {
            get { return ResourceManager.GetString("ErrorCntLabel", resourceCulture); }
        }

        internal static string ErrorMdegLabel
        {
            get { return ResourceManager.GetString("ErrorMdegLabel", resourceCulture); }
        }

        internal static string ErrorSettingAmpState
        {
            get { return ResourceManager.GetString("ErrorSettingAmpState", resourceCulture); }
        }

        internal static string FocusStageTimeChartTitle
        {
            get { return ResourceManager.GetString("FocusStageTimeChartTitle", resourceCulture); }
        }

        internal static string GetMotionCfgFileFailed
        {
            get { return ResourceManager.GetString("GetMotionCfgFileFailed", resourceCulture); }
        }

        internal static string GetMotionCfgFileTimeout
        {
            get { return ResourceManager.GetString("GetMotionCfgFileTimeout", resourceCulture); }
        }

        internal static string GetMotionCfgFileTxnError
        {
            get { return ResourceManager.GetString("GetMotionCfgFileTxnError", resourceCulture); }
        }

        internal static string Information
        {
            get { return ResourceManager.GetString("Information", resourceCulture); }
        }

        internal static string InvalidInputSpacing
        {
            get { return ResourceManager.GetString("InvalidInputSpacing", resourceCulture); }
        }

        internal static string InvalidLogFile
        {
            get { return ResourceManager.GetString("InvalidLogFile", resourceCulture); }
        }

        internal static string InvalidScannerParameters
        {
            get { return ResourceManager.GetString("InvalidScannerParameters", resourceCulture); }
        }

        internal static string Move
        {
            get { return ResourceManager.GetString("Move", resourceCulture); }
        }

        internal static string ParamToCfgFailed
        {
            get { return ResourceManager.GetString("ParamToCfgFailed", resourceCulture); }
        }

        internal static string ParamToCfgTimeout
        {
            get { return ResourceManager.GetString("ParamToCfgTimeout", resourceCulture); }
        }

        internal static string ParamToCfgTxnError
        {
            get { return ResourceManager.GetString("ParamToCfgTxnError", resourceCulture); }
        }

        internal static string PositionCntLabel
        {
            get { return ResourceManager.GetString("PositionCntLabel", resourceCulture); }
        }

        internal static string PositionDegLabel
        {
            get { return ResourceManager.GetString("PositionDegLabel", resourceCulture); }
        }

        internal static string PtToPtError
        {
            get { return ResourceManager.GetString("PtToPtError", resourceCulture); }
        }

        internal static string SettleTime
        {
            get { return ResourceManager.GetString("SettleTime", resourceCulture); }
        }

        internal static string SettleTimeDidNotSettle
        {
            get { return ResourceManager.GetString("SettleTimeDidNotSettle", resourceCulture); }
        }

        internal static string SettleTimeNAorLessThanZero
        {
            get { return ResourceManager.GetString("SettleTimeNAorLessThanZero", resourceCulture); }
        }

        internal static string SpiralError
        {
            get { return ResourceManager.GetString("SpiralError", resourceCulture); }
        }

        internal static string StartSpiraling
        {
            get { return ResourceManager.GetString("StartSpiraling", resourceCulture); }
        }

        internal static string StartStreaming
        {
            get { return ResourceManager.GetString("StartStreaming", resourceCulture); }
        }

        internal static string Stop
        {
            get { return ResourceManager.GetString("Stop", resourceCulture); }
        }

        internal static string StopSpiraling
        {
            get { return ResourceManager.GetString("StopSpiraling", resourceCulture); }
        }

        internal static string StopStreaming
        {
            get { return ResourceManager.GetString("StopStreaming", resourceCulture); }
        }

        internal static string Stream
        {
            get { return ResourceManager.GetString("Stream", resourceCulture); }
        }

        internal static string TextBoxDoubleError
        {
            get { return ResourceManager.GetString("TextBoxDoubleError", resourceCulture); }
        }

        internal static string TextBoxEmptyError
        {
            get { return ResourceManager.GetString("TextBoxEmptyError", resourceCulture); }
        }

        internal static string TextBoxIntegerError
        {
            get { return ResourceManager.GetString("TextBoxIntegerError", resourceCulture); }
        }

        internal static string TimeMsecLabel
        {
            get { return ResourceManager.GetString("TimeMsecLabel", resourceCulture); }
        }
    }
}

/*
 * Runs a configuration check against a controller. It loads a rule set and/or baseline
 * configuration files and fetches the controller's own configurations, either through the
 * connected session or by file transfer through LRFileUtility. It then evaluates the rules and
 * compares baseline entries, reporting through progress, error, finished and config-updated
 * events. Execute drives a fixed sequence: parse rules, determine firmware version, retrieve
 * configs, check rules, check baseline. Each step reports its own 0–100 progress, which
 * RaiseProgress maps onto a slice of the overall bar set in _stepPercentMin/_stepPercentMax. The
 * arguments and context that Execute builds stay in fields, so FixRule, RevertValueToBaseline and
 * ExecuteUpdateConfigs work on the results of an earlier Execute.
 */
using AlbeNex.LR.CabinetLib;
using AlbeNex.LR.Common;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;
using AlbeNex.LR.FileTransfer;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace AlbeNex.LR.Controller6.ConfigChecker
{
    internal class ConfigCheckerExecutor
    {
        /// <summary>
        /// Arguments of the last Execute call, kept so that ExecuteUpdateConfigs can reach the same
        /// controller and session later.
        /// </summary>
        private ConfigCheckerArguments _args;
        /// <summary>
        /// Working state of the last run: parsed rules, firmware version, baseline and controller
        /// configs keyed by ConfigType, and the result lists. It is replaced on every Execute that
        /// gets past argument validation.
        /// </summary>
        private ConfigCheckerContext _context;
        /// <summary>
        /// Used for every file-transfer operation when the session is not connected, and for
        /// resolving the embedded directory that SettingsFolder is built from.
        /// </summary>
        private LRFileUtility _lrFileUtility = new LRFileUtility();
        /// <summary>
        /// Polled between items by the retrieval, baseline, cabinet and update loops; setting it
        /// does not interrupt an operation already in progress.
        /// </summary>
        private bool _userCancel = false;
        /// <summary>
        /// Progress percentages raised here are already scaled to the overall 0–100 range of the
        /// whole run.
        /// </summary>
        public event EventHandler<ConfigCheckerProgressEventArgs> OnProgress;
        /// <summary>
        /// Error events carry the formatted message and a fixed percent of 100.
        /// </summary>
        public event EventHandler<ConfigCheckerProgressEventArgs> OnError;
        /// <summary>
        /// Raised once at the end of Execute, on every return path, and once at the end of
        /// ExecuteUpdateConfigs with null results.
        /// </summary>
        public event EventHandler<ConfigCheckerFinishedEventArgs> OnFinished;
        public event EventHandler<ConfigCheckerConfigUpdatedEventArgs> OnConfigUpdated;
        /// <summary>
        /// Bounds of the overall progress slice given to the step that is running; RaiseProgress
        /// maps a step-local 0–100 into this range.
        /// </summary>
        private int _stepPercentMin = 0;
        private int _stepPercentMax = 100;

        public ConfigCheckerExecutor()
        { }

        /// <summary>
        /// Set from outside to request cancellation of the running loop; ExecuteUpdateConfigs
        /// clears it before starting.
        /// </summary>
        public bool UserCancel
        {
            get
            {
                return _userCancel;
            }
            set
            {
                _userCancel = value;
            }
        }

        /// <summary>
        /// Runs the whole check synchronously. Each step returns false after raising its own error,
        /// which ends the run early. The finally block still raises OnFinished with whatever
        /// results the context holds at that point.
        /// </summary>
        public void Execute(ConfigCheckerArguments args)
        {
            try
            {
                _args = args;

                // The null check comes after the assignment, so _args is null here too and later
                // calls that need it also fail.
                if (args == null)
                {
                    RaiseError(Properties.Resources.ConfigChecker_InvalidInput);
                    return;
                }

                // Actions is a flag set; either or both of the two checks may be requested.
                bool doRuleCheck = (_args.Actions &
                                    ConfigCheckerArguments.ConfigCheckerActions.
                                    RuleCheck) != 0;

                bool doBaselineCheck = (_args.Actions &
                                        ConfigCheckerArguments.ConfigCheckerActions.
                                        BaselineCheck) != 0;

                // With neither flag set there is nothing to run, so the run stops before a context
                // is created and OnFinished receives null results.
                if (!doRuleCheck && !doBaselineCheck)
                {
                    RaiseError(Properties.Resources.
                               ConfigChecker_NothingToDo);
                    return;
                }

                // A fresh context means results from a previous run are dropped, and results held
                // by callers stop matching in FixRule.
                _context = new ConfigCheckerContext();

                // The address is set even when the session is connected, because the file utility
                // still resolves the embedded directory and host name from it.
                _lrFileUtility.LRAddress = args.IPAddress;

                // Credentials are only needed for the file-transfer path; when the session is
                // connected, the && short-circuits and SetupUsernamePassword is never called.
                if (!_args.Controller.Session.Connection.Connected &&
                    !_lrFileUtility.SetupUsernamePassword())
                {
                    RaiseError(Properties.Resources.
                               ConfigChecker_UnableToOpenFtpSession);
                    return;
                }

                // Applies the session preference for the file-transfer connect timeout when a
                // session and preferences exist; otherwise the utility keeps its own default.
                if (args?.Controller != null && args.Controller.Session != null && args.Controller.Session.Prefs != null)
                    _lrFileUtility.FtpConnectTimeout = args.Controller.Session.Prefs.FtpConnectTimeout;

                // Rule parsing gets the first 3% of the bar and is skipped entirely when only a
                // baseline check was requested.
                if (doRuleCheck)
                {
                    _stepPercentMin = 0;
                    _stepPercentMax = 3;
                    if (!ParseRulesFile())
                        return;
                }

                // The firmware step starts at 0 when there was no rule parsing, so the bar does
                // not sit idle at 3%.
                _stepPercentMin = doRuleCheck ? 3 : 0;
                _stepPercentMax = 6;
                if (!DetermineFirmwareVersion())
                    return;

                // Retrieval gets the largest slice, 6–74%, because it may download many files one
                // at a time.
                _stepPercentMin = 6;
                _stepPercentMax = 74;
                if (!RetrieveConfigs())
                    return;

                // CheckRules has no cancellation check and no failure return, so the run always
                // continues after it.
                if (doRuleCheck)
                {
                    _stepPercentMin = 74;
                    // Rules get 74–87 when both checks run and 74–100 when only rules run.
                    _stepPercentMax = 74 + (doRuleCheck && doBaselineCheck ? 13 : 26);

                    CheckRules();
                }

                if (doBaselineCheck)
                {
                    // Traced: with both checks the baseline slice is 74–100, and with baseline
                    // only it is 87–100.
                    _stepPercentMin = 74 + (doRuleCheck && doBaselineCheck ? 0 : 13);
                    _stepPercentMax = 100;

                    if (!CheckBaseline())
                        return;
                }

                // Resets the slice to the full range so the final 100% message shows as 100
                // overall.
                _stepPercentMin = 0;
                _stepPercentMax = 100;
                RaiseProgress(100, Properties.Resources.
                                   ConfigChecker_Finished);
            }
            finally
            {
                // _context is null when validation failed early, so the ?. passes null results to
                // the finished handlers.
                RaiseFinished(_context?.Results);
            }
        }

        /// <summary>
        /// Applies the fix carried by a rule result from the current run and returns a message
        /// through message.
        /// </summary>
        public void FixRule(ConfigCheckerRuleResult result, out string message)
        {
            // Membership in the current context's list keeps results from another run or another
            // executor from being passed to Fix.
            if (result == null || !_context.Results.RuleResults.Contains(result))
            {
                message = Properties.Resources.InvalidInput;
                return;
            }

            result.Fix(out message);
        }

        /// <summary>
        /// Same membership check and delegation as FixRule, for baseline comparison results.
        /// </summary>
        public void RevertValueToBaseline(ConfigCheckerBaselineComparisonResult result, out string message)
        {
            if (result == null || !_context.Results.BaselineResults.Contains(result))
            {
                message = Properties.Resources.InvalidInput;
                return;
            }

            result.Fix(out message);
        }

        /// <summary>
        /// Delegates to the file utility, using the address set by the last Execute.
        /// </summary>
        public string ConnectedHostName
        {
            get
            {
                return _lrFileUtility?.GetHostName();
            }
        }

        /// <summary>
        /// Pushes back to the controller every config touched by a result whose status is Updated.
        /// The results are grouped so each config type is sent once, then each affected result is
        /// re-evaluated.
        /// </summary>
        public void ExecuteUpdateConfigs()
        {
            // Clears any cancellation left from an earlier run so the loop below is not stopped
            // after its first config.
            _userCancel = false;
            if (_context == null || _args == null)
            {
                RaiseError(Properties.Resources.ConfigChecker_UpdateConfigsNoContext);
                return;
            }

            // Groups updated results by the config file they belong to, so a file changed by
            // several fixes is uploaded only once.
            Dictionary<ConfigType, List<ConfigCheckerResult>> dictUpdated = new Dictionary<ConfigType, List<ConfigCheckerResult>>();

            // Rule results are keyed by the rule's ConfigFile, and baseline results, below, by the
            // baseline config's type; both kinds can land in the same list.
            foreach (ConfigCheckerRuleResult result in _context.Results.RuleResults)
            {
                if (result.Passed == ConfigCheckerRuleResult.PassedStatus.Updated)
                {
                    if (!dictUpdated.ContainsKey(result.Rule.ConfigFile))
                        dictUpdated.Add(result.Rule.ConfigFile, new List<ConfigCheckerResult>());
                    dictUpdated[result.Rule.ConfigFile].Add(result);
                }
            }

            foreach (ConfigCheckerBaselineComparisonResult result in _context.Results.BaselineResults)
            {
                if (result.Passed == ConfigCheckerBaselineComparisonResult.PassedStatus.Updated)
                {
                    if (!dictUpdated.ContainsKey(result.CfgBaseline.ConfigType))
                        dictUpdated.Add(result.CfgBaseline.ConfigType, new List<ConfigCheckerResult>());
                    dictUpdated[result.CfgBaseline.ConfigType].Add(result);
                }
            }

            int stepCount = 0;
            int stepEnd = dictUpdated.Count;
            foreach (ConfigType cfgType in dictUpdated.Keys)
            {
                // Progress is the fraction of config types done. With 4 types, the third one
                // reports 2*100/4 = 50; the loop never runs when the dictionary is empty, so
                // stepEnd is not zero here.
                int progress = stepCount * 100 / stepEnd;
                RaiseProgress(progress, Properties.Resources.
                                        ConfigChecker_UpdatingConfig,
                                        cfgType.ToString());

                try
                {
                    bool updated = false;
                    // A connected session sends the cached config object directly; otherwise it is
                    // written to a temp file and uploaded.
                    if (_args.Controller.Session.Connection.Connected)
                    {
                        ((ISynchronousCallWrapperInternal)_args.Controller.SynchronousCallWrapper).SetConfig(_context.
                                                                LRConfigs[cfgType]);
                        updated = true;
                    }
                    else
                    {
                        // FtpSetConfig raises its own error and returns false on failure, which
                        // skips the recheck and the updated event for this type.
                        updated = FtpSetConfig(_context.LRConfigs[cfgType]);
                    }
                    if (updated)
                    {
                        // Re-evaluation runs only after a successful upload. Rule results go back
                        // through their rule's Recheck, and baseline results re-run Eval on
                        // themselves.
                        foreach (ConfigCheckerResult result in dictUpdated[cfgType])
                        {
                            if (result is ConfigCheckerRuleResult)
                                ((ConfigCheckerRuleResult)result).Rule.
                                Recheck((ConfigCheckerRuleResult)result);
                            else
                                ((ConfigCheckerBaselineComparisonResult)result).Eval();
                        }
                        // Tells listeners which config was written and which results were
                        // re-evaluated, so they can refresh those rows.
                        RaiseUpdatedConfig(cfgType,
                                dictUpdated[cfgType]);
                    }
                }
                catch (Exception e)
                {
                    // One failing config is reported and the loop moves on to the next type.
                    RaiseError(Properties.Resources.
                              ConfigChecker_ErrorUpdatingConfigFile,
                              cfgType.ToString(),
                              e.Message);
                }

                // Cancellation is checked after each config, so the one in progress is always
                // finished first.
                if (_userCancel)
                {
                    RaiseError(Properties.Resources.UserCancelled);
                    break;
                }
            }
            // Null results signal the end of the update pass rather than a new check result.
            RaiseFinished(null);
        }

        /// <summary>
        /// Serializes a config to a local temp file and uploads it over the controller's settings
        /// file. Returns false, after raising an error, if the type has no known file name or the
        /// transfer fails.
        /// </summary>
        private bool FtpSetConfig(ICfgGeneric cfg)
        {
            string cfgFilename = FilenameFromConfigType(cfg.ConfigType);
            // Only types listed in the static file-name table can be uploaded.
            if (cfgFilename == null)
            {
                RaiseError(Properties.Resources.
                           ConfigChecker_UnknownConfigType, cfg);
                return false;
            }

            // The target path is built from the controller's embedded directory plus
            // /bin/settings/.
            cfgFilename = SettingsFolder + cfgFilename;

            string cfgTempFilename = null;
            try
            {
                // GetTempFileName creates an empty file; the writer below opens it with append
                // false, so its contents are replaced.
                cfgTempFilename = Path.GetTempFileName();
                using (StreamWriter sw = new StreamWriter(cfgTempFilename, false))
                {
                    // The two boolean arguments select the serialization form used for upload.
                    sw.Write(cfg.ToString(true, false));
                    sw.Close();
                }
                // Copies the local temp file to the controller path; the argument order is local
                // source first, remote destination second.
                _lrFileUtility.RestoreLRFile(cfgTempFilename, cfgFilename);
            }
            catch (Exception e)
            {
                RaiseError(Properties.Resources.
                              ConfigChecker_ErrorUploadingConfigFile,
                              FilenameFromConfigType(cfg.ConfigType),
                              e.Message);
                return false;
            }
            finally
            {
                // The temp file is removed on both success and failure once it has been created.
                if (cfgTempFilename != null)
                    File.Delete(cfgTempFilename);
            }
            return true;
        }

        /// <summary>
        /// Opens either the embedded default rule set or the user's rule file and parses it into
        /// _context.Rules. Progress runs 0 to 100 within the 0–3% slice.
        /// </summary>
        private bool ParseRulesFile()
        {
            RaiseProgress(0, Properties.Resources.ConfigChecker_ParsingRulesFile);
            Stream rulesStream;
            try
            {
                // The default rules are read from a manifest resource compiled into this assembly
                // under the exact name below.
                if (_args.UseDefaultRules)
                {
                    typeof(ConfigCheckerExecutor).Assembly.GetManifestResourceNames();
                    rulesStream
                        = this.GetType().
                        Assembly.
                        GetManifestResourceStream("AlbeNex.LR.Controller6.ConfigChecker.DefaultConfigCheckerRulesFile.txt");
                }
                else
                {
                    // A custom rule file is opened read-only; a missing file or a bad path ends up
                    // in the catch below.
                    rulesStream = new FileStream(_args.CustomRuleFile, FileMode.Open, FileAccess.Read);
                }
            }
            catch (Exception e)
            {
                RaiseError(Properties.Resources.
                           ConfigChecker_ErrorOpeningRulesFile, e.Message);
                return false;
            }

            ConfigCheckerRulesParser rulesParser = new ConfigCheckerRulesParser();
            // When connected, the parser receives the controller's list of config IDs; offline it
            // gets null.
            List<ConfigType> knownConfigIds = null;
            if (_args?.Controller != null && _args.Controller.Session != null && _args.Controller.Session.Connection.Connected)
                knownConfigIds = ((ISynchronousCallWrapperInternal)_args.Controller.SynchronousCallWrapper).GetConfigIDs();

            string error;
            try
            {
                // The parser writes straight into the context's Rules field; on failure, its error
                // text is shown in the message.
                if (!rulesParser.Parse(rulesStream, out _context.Rules, out error, knownConfigIds))
                {
                    RaiseError(Properties.Resources.
                               ConfigChecker_ErrorParsingRulesFile, error);
                    return false;
                }
            }
            finally
            {
                // The stream is closed whether parsing succeeded, failed or threw.
                rulesStream?.Close();
                rulesStream?.Dispose();
            }

            RaiseProgress(100, Properties.Resources.
                               ConfigChecker_ParsingRulesFileComplete);

            return true;
        }

        /// <summary>
        /// Fills _context.FirmwareVersion, which later selects which rules match the hardware and
        /// how configs are parsed. Connected sessions report it directly; offline it is inferred
        /// from the controller's embedded directory name.
        /// </summary>
        private bool DetermineFirmwareVersion()
        {
            RaiseProgress(0, Properties.Resources.
                             ConfigChecker_DeterminingFirmwareVersion);

            // Only the connected path reaches the 100% progress message at the end; the offline
            // branch returns from inside the try.
            if (_args.Controller.Session.Connection.Connected)
            {
                _context.FirmwareVersion = _args.
                                           Controller.
                                           Session.FirmwareVersion;
            }
            else
            {
                try
                {
                    // An empty or null directory means the hardware type cannot be told, and the
                    // step fails.
                    string embeddedDir = _lrFileUtility.GetEmbeddedDirectory();
                    if (String.IsNullOrEmpty(embeddedDir))
                    {
                        RaiseError(Properties.Resources.ConfigChecker_HardwareTypeUnknown);
                        return false;
                    }

                    if (embeddedDir == "/root/mv200")
                    {
                        // Gotta determine missing < 9 degrees of freedom
                        // by checking the value of A1_A9
                        _context.FirmwareVersion = CfgCompensation.
                                                   MinNineHarmonicsFirmwareVersion;

                        string rawStr;
                        if (!RetrieveConfigFtpRaw(ConfigType.Compensation,
                                                   out rawStr,
                                                   0))
                        {
                            // Nothing we can do about it at the moment
                            return false;
                        }
                        // The presence of this entry name in the raw text chooses between the two
                        // Compensation firmware versions.
                        if (rawStr.Contains("A1_A9"))
                        {
                            _context.FirmwareVersion = CfgCompensation.
                                                       MinNineHarmonicsFirmwareVersion;
                        }
                        else
                        {
                            _context.FirmwareVersion = CfgCompensation.
                                                       MaxSixHarmonicsFirmwareVersion;
                        }

                        // Caches the already-downloaded Compensation config so RetrieveConfigs
                        // finds it in LRConfigs and does not download it again.
                        LoadCfgCacheFromRaw(ConfigType.Compensation, rawStr);
                    }
                    else if (embeddedDir == "/root/mv300")
                    {
                        // Each remaining known directory maps to a fixed scanner type and number;
                        // directory names must match exactly, including case.
                        _context.FirmwareVersion = new FirmwareVersion(Core.ScannerType.MV300, 6);
                    }
                    else if (embeddedDir == "/root/mv300m")
                    {
                        _context.FirmwareVersion = new FirmwareVersion(Core.ScannerType.MV300M, 8);
                    }
                    else if (embeddedDir == "/root/mv300g")
                    {
                        _context.FirmwareVersion = new FirmwareVersion(Core.ScannerType.MV300M, 9);
                    }
                    else if (embeddedDir == "/root/mv400")
                    {
                        _context.FirmwareVersion = new FirmwareVersion(Core.ScannerType.MV400, 10);
                    }
                    else
                    {
                        // An unrecognised directory is thrown and caught just below, so it is
                        // reported like any other failure of this step.
                        throw new Exception("Firmware directory not found.");
                    }
                    return true;
                }
                catch (Exception e)
                {
                    // Reports the failure, passes the exception to MError.Dismiss and stops the
                    // run.
                    RaiseError(Properties.Resources.
                               ConfigChecker_UnableToDetermineFirmwareVersion,
                               e.Message);
                    MError.Dismiss(e);
                    return false;
                }
            }
            RaiseProgress(100, Properties.Resources.
                               ConfigChecker_DeterminedFirmwareVersion);
            return true;
        }

        /// <summary>
        /// Loads the baseline configs, from a folder or a cabinet file, into the first half of the
        /// step's range. It then fetches every controller config needed by the baseline or by a
        /// hardware-matching rule. Returns false only on cancellation or on a cabinet extraction
        /// failure.
        /// </summary>
        private bool RetrieveConfigs()
        {
            // The action flags are recomputed from _args because Execute keeps them only as
            // locals.
            bool doBaselineCheck = (_args.Actions &
                        ConfigCheckerArguments.ConfigCheckerActions.
                        BaselineCheck) != 0;

            bool doRuleCheck = (_args.Actions &
                                ConfigCheckerArguments.ConfigCheckerActions.
                                RuleCheck) != 0;

            // Load baseline files
            if (doBaselineCheck && _args.UseBaselineFolder)
            {
                // Only the top level of the folder is searched, for .cfg files first and then .tgt
                // files.
                string[][] files = new string[2][];
                files[0] = Directory.GetFiles(_args.BaselineFolder,"*.cfg", SearchOption.TopDirectoryOnly);
                files[1] = Directory.GetFiles(_args.BaselineFolder, "*.tgt", SearchOption.TopDirectoryOnly);

                List<string> filenames = new List<string>();
                if (files[0] != null)
                    filenames.AddRange(files[0]);
                if (files[1] != null)
                    filenames.AddRange(files[1]);

                for (int i = 0; i < filenames.Count; i++)
                {
                    string filename = filenames[i];
                    // Baseline loading uses 0–50% of this step. With 4 files, the third one
                    // reports 2*50/4 = 25.
                    int percent = i * 50 / filenames.Count;
                    try
                    {
                        using (StreamReader sr = new StreamReader(filename))
                        {
                            RaiseProgress(percent, Properties.Resources.
                                          ConfigChecker_RetreivingBaselineConfigs,
                                          Path.GetFileName(filename));

                            string fileContents = sr.ReadToEnd();
                            // The type comes from the file name alone, case-insensitively; a file
                            // whose name is not in the table is reported and skipped.
                            ConfigType cfgType = ConfigTypeFromFilename(filename);
                            if (cfgType == (ConfigType)(-1))
                            {
                                RaiseProgress(percent, Properties.
                                              Resources.
                                              ConfigChecker_CannotLoadUnknownBaselineConfigFile,
                                              filename);
                            }
                            else
                            {
                                CfgGeneric cfg = new CfgGeneric(cfgType, _context.FirmwareVersion);
                                if (cfg.FromString(fileContents))
                                {
                                    // Add throws if two files map to the same type. The catch
                                    // below reports that as a parse error for the second file, and
                                    // the first one stays loaded.
                                    _context.BaselineConfigs.Add(cfgType,
                                                                 cfg);
                                }
                                else
                                {
                                    RaiseProgress(percent, Properties.
                                                  Resources.
                                                  ConfigChecker_ErrorParsingBaselineConfigFile,
                                                  filename,
                                                  Properties.Resources.ConfigChecker_ErrorParsingFile);
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        RaiseProgress(percent, Properties.
                                          Resources.
                                          ConfigChecker_ErrorParsingBaselineConfigFile,
                                          filename,
                                          e.Message);
                    }

                    // Cancellation is checked after each file, including files that failed.
                    if (_userCancel)
                    {
                        RaiseError(Properties.Resources.UserCancelled);
                        return false;
                    }
                }
            }
            else if (doBaselineCheck && !_args.UseBaselineFolder)
            {
                // For a cabinet baseline, extraction calls CabExtractOpen and CabExtractClose once
                // per contained file, and those handlers do the parsing.
                CabIn cabin = new CabIn();
                cabin.Open(_args.BaselineCabinetFile);
                cabin.ExtractOpen += CabExtractOpen;
                cabin.ExtractClose += CabExtractClose;

                // The file count sets the divisor for the cabinet progress in CabExtractClose.
                _cabinetFileCount = cabin.GetNumFiles();
                _cabinetCurrentFile = 0;
                try
                {
                    // Any exception during extraction is reported with the user-cancelled message
                    // and stops the step.
                    cabin.Extract();
                }
                catch (Exception e)
                {
                    MError.Dismiss(e);
                    RaiseError(Properties.Resources.
                          UserCancelled);
                    return false;
                }
                finally
                {
                    // Handlers are detached and the cabinet closed on both success and failure.
                    cabin.ExtractOpen -= CabExtractOpen;
                    cabin.ExtractClose -= CabExtractClose;
                    cabin.Close();
                }
            }

            // Controller retrieval uses 50–100% when a baseline was loaded first, and 0–100%
            // otherwise.
            int range = doBaselineCheck ? 50 : 100;
            int initialPercent = doBaselineCheck ? 50 : 0;

            /* Collect cfg's in rules and baseline files */
            Dictionary<ConfigType, bool> dictCfgTypes =
                    new Dictionary<ConfigType, bool>();

            // The set of needed types starts with every type present in the baseline; the bool
            // values are not used.
            foreach (ConfigType type in _context.BaselineConfigs.Keys)
            {
                dictCfgTypes.Add(type, false);
            }


            if (doRuleCheck)
            {
                foreach (ConfigCheckerRule rule in _context.Rules)
                {
                    // Only rules that match the detected scanner type add their config file, and
                    // each type is added once.
                    if (rule.IsHardwareMatch(_context.FirmwareVersion.ScannerType) &&
                        !dictCfgTypes.ContainsKey(rule.ConfigFile))
                    {
                        dictCfgTypes.Add(rule.ConfigFile, false);
                    }
                }
            }

            List<ConfigType> idsNotSupported = new List<ConfigType>();
            // When connected, types the controller does not report among its config IDs are
            // dropped so they are not requested; offline, every type is attempted.
            if (_args?.Controller != null && _args.Controller.Session != null && _args.Controller.Session.Connection.Connected)
            {
                List<ConfigType> knownConfigIds = ((ISynchronousCallWrapperInternal)_args.Controller.
                                   SynchronousCallWrapper).
                                   GetConfigIDs();

                foreach (ConfigType type in dictCfgTypes.Keys)
                {
                    if (!knownConfigIds.Contains(type))
                        idsNotSupported.Add(type);
                }
            }

            // Removal happens in a separate loop because the dictionary cannot be changed while
            // its keys are being enumerated.
            foreach (ConfigType type in idsNotSupported)
            {
                if (dictCfgTypes.ContainsKey(type))
                    dictCfgTypes.Remove(type);
            }


            int total = dictCfgTypes.Count;
            int complete = 0;
            foreach (ConfigType cfgType in dictCfgTypes.Keys)
            {
                // Traced with a baseline and 4 types: the second type reports 1*50/4 + 50 = 62
                // after integer division.
                int percent = complete++ * range / total + initialPercent;
                // Types already cached, such as Compensation loaded during firmware detection, are
                // skipped without progress or cancellation checks.
                if (!_context.LRConfigs.ContainsKey(cfgType))
                {
                    RaiseProgress(percent, Properties.Resources.
                                              ConfigChecker_RetreivingConfig,
                                              cfgType.ToString());
                    try
                    {
                        // Connected sessions fetch a parsed config object; offline, the raw
                        // settings file is downloaded and parsed into the cache.
                        if (_args.Controller.Session.Connection.Connected)
                        {
                            ICfgGeneric lrCfg = ((ISynchronousCallWrapperInternal)_args.
                                                Controller.
                                                SynchronousCallWrapper).
                                                GetConfig(cfgType);

                            _context.LRConfigs[cfgType] = lrCfg;
                        }
                        else
                        {
                            string rawStr;
                            // A download failure is already reported inside RetrieveConfigFtpRaw,
                            // and that type is simply left out of LRConfigs.
                            if (RetrieveConfigFtpRaw(cfgType, out rawStr, percent))
                            {
                                LoadCfgCacheFromRaw(cfgType, rawStr);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // A failure for one type is reported as a progress message, not an error,
                        // and retrieval continues with the next type.
                        RaiseProgress(percent, Properties.
                                              Resources.
                                              ConfigChecker_ErrorRetrievingConfigFile,
                                              cfgType.ToString(),
                                              e.Message);
                    }

                    if (_userCancel)
                    {
                        RaiseError(Properties.Resources.UserCancelled);
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Downloads a config's settings file to a temp file and returns its whole text in raw.
        /// Returns false with raw null if the type has no known file name or the download fails.
        /// </summary>
        private bool RetrieveConfigFtpRaw(ConfigType cfg,
                                          out string raw,
                                          int percent)
        {
            raw = null;
            string cfgFilename = FilenameFromConfigType(cfg);
            if (cfgFilename == null)
            {
                RaiseError(Properties.Resources.
                           ConfigChecker_UnknownConfigType, cfg);
                return false;
            }

            // Same remote path rule as FtpSetConfig: embedded directory, then /bin/settings/, then
            // the file name from the table.
            cfgFilename = SettingsFolder + cfgFilename;

            string cfgTempFilename = null;
            try
            {
                cfgTempFilename = Path.GetTempFileName();
                // Argument order is remote source first, local destination second.
                _lrFileUtility.BackupLRFile(cfgFilename, cfgTempFilename);
                using (StreamReader sr = new StreamReader(cfgTempFilename))
                {
                    raw = sr.ReadToEnd();
                    sr.Close();
                }
            }
            catch (Exception e)
            {
                RaiseProgress(percent, Properties.
                                          Resources.
                                          ConfigChecker_ErrorDownloadingConfigFile,
                                          cfg,
                                          e.Message);
                return false;
            }
            finally
            {
                if (cfgTempFilename != null)
                    File.Delete(cfgTempFilename);
            }
            return true;
        }

        /// <summary>
        /// Parses raw text into a CfgGeneric for the current firmware version and caches it, unless
        /// that type is already cached. Returns false only when parsing fails.
        /// </summary>
        private bool LoadCfgCacheFromRaw(ConfigType cfgType, string raw)
        {
            // An existing entry wins, so a config loaded earlier is never replaced by a later
            // download.
            if (!_context.LRConfigs.ContainsKey(cfgType))
            {
                CfgGeneric lrCfg = new CfgGeneric(cfgType,
                                                  _context.FirmwareVersion);
                if (!lrCfg.FromString(raw))
                {
                    RaiseError(Properties.Resources.
                               ConfigChecker_UnableToParseCfgFromString,
                               cfgType);
                    return false;
                }

                _context.LRConfigs.Add(cfgType,
                                       lrCfg);
            }
            return true;
        }

        /// <summary>
        /// Resolved on each use, so each access asks the file utility for the embedded directory
        /// again.
        /// </summary>
        private string SettingsFolder
        {
            get { return _lrFileUtility.GetEmbeddedDirectory() + "/bin/settings/"; }
        }

        /// <summary>
        /// Runs every rule that matches the detected scanner type against the context and stores
        /// one result per rule. A first pass only counts matches so the second pass can show
        /// progress as n of total.
        /// </summary>
        private void CheckRules()
        {
            int ruleMatchCount = 0;
            int step = 0, subStep = 0, rulePassedCount = 0;

            // Step 0 counts and step 1 checks; both passes use the same hardware filter, so
            // subStep ends equal to ruleMatchCount.
            for (step = 0; step < 2; step++)
            {
                foreach (ConfigCheckerRule rule in _context.Rules)
                {
                    if (rule.IsHardwareMatch(_context.FirmwareVersion.ScannerType))
                    {
                        if (step == 0)
                        {
                            ruleMatchCount++;
                        }
                        else
                        {
                            // With 4 matching rules, the third rule reports 2*100/4 = 50. Because
                            // the division only happens in step 1, a zero count never reaches it.
                            int percent = subStep++ * 100 / ruleMatchCount;
                            RaiseProgress(percent, Properties.Resources.
                                                      ConfigChecker_CheckingRule,
                                                      subStep, ruleMatchCount);

                            ConfigCheckerRuleResult ruleResult;
                            // Each rule reads the retrieved and baseline configs from the context
                            // and produces its own result object.
                            rule.Check(_context, out ruleResult);
                            _context.Results.RuleResults.Add(ruleResult);
                            // Passed and Failed map to fixed texts; any other status is shown as
                            // an error carrying the result's Error text.
                            string result = ruleResult.Passed ==
                                            ConfigCheckerRuleResult.PassedStatus.Passed ?
                                            Properties.Resources.Passed :
                                            ruleResult.Passed ==
                                            ConfigCheckerRuleResult.PassedStatus.Failed ?
                                            Properties.Resources.Failed :
                                            String.Format(
                                            Properties.Resources.ErrorCheckingRule,
                                            ruleResult.Error);
                            RaiseProgress(percent, Properties.Resources.
                                                   ConfigChecker_RuleResult,
                                                   subStep, result);
                            if (ruleResult.Passed ==
                                ConfigCheckerRuleResult.PassedStatus.Passed)
                                rulePassedCount++;
                        }
                    }
                }
            }

            RaiseProgress(100, Properties.Resources.
                               ConfigChecker_RuleCheckComplete,
                               rulePassedCount, ruleMatchCount);
        }

        /// <summary>
        /// Builds one comparison result for every entry name in every loaded baseline config,
        /// pairing each with the controller's config of the same type. Returns false only when
        /// cancelled.
        /// </summary>
        private bool CheckBaseline()
        {
            // A zero count means the loop never runs, so the division below is never by zero.
            int total = _context.BaselineConfigs.Count;
            int count = 0;
            foreach (ConfigType cfgType in _context.BaselineConfigs.Keys)
            {
                int percent = count++ * 100 / total;
                RaiseProgress(percent, Properties.Resources.
                                          ConfigChecker_CheckingBaseline,
                                          cfgType.ToString());

                if (_userCancel)
                {
                    RaiseError(Properties.Resources.
                               UserCancelled);
                    return false;
                }

                try
                {
                    ICfgGeneric lrCfg = null;
                    // The controller config may be absent if it was not retrieved or was dropped
                    // as unsupported; null is passed through to the comparison then.
                    if (_context.LRConfigs.ContainsKey(cfgType))
                        lrCfg = _context.LRConfigs[cfgType];

                    ICfgGeneric baseCfg = _context.BaselineConfigs[cfgType];

                    // Each entry name is a string array; its first and second elements identify
                    // the entry to compare.
                    foreach (string[] entryName in baseCfg.GetEntryNames())
                    {
                        ConfigCheckerBaselineComparisonResult result;
                        result = new ConfigCheckerBaselineComparisonResult(baseCfg,
                                                                     lrCfg,
                                                                     entryName[0],
                                                                     entryName[1]);

                        // Results are added without checking whether the values match, so the list
                        // holds every baseline entry, passed or not.
                        _context.Results.BaselineResults.Add(result);
                    }
                }
                catch (Exception ex)
                {
                    // A failure on one type is reported and passed to MError.Dismiss, and
                    // comparison continues with the next type.
                    RaiseError(Properties.Resources.ConfigChecker_ErrorComparingBaseline,
                        cfgType, ex.Message);
                    MError.Dismiss(ex);
                }
            }
            return true;
        }

        /// <summary>
        /// Maps a step-local percent into the current step's slice, then formats msg with args.
        /// Nothing is formatted when no handler is attached.
        /// </summary>
        private void RaiseProgress(int percent, string msg, params object[] args)
        {
            if (OnProgress != null)
            {
                int stepPercentSpan = _stepPercentMax - _stepPercentMin;
                // Traced: in the retrieval slice 6–74, a local 50 gives 50/100*68 + 6 = 40
                // overall.
                int stepPercent = (int)((percent / 100.0 * stepPercentSpan) + _stepPercentMin);
                string msgEx = string.Format(msg, args);
                OnProgress(this,
                           new ConfigCheckerProgressEventArgs(msgEx,
                                                              stepPercent));
            }
        }

        /// <summary>
        /// A null results argument is passed on unchanged to the event args.
        /// </summary>
        private void RaiseFinished(ConfigCheckerResults results)
        {
            if (OnFinished != null)
            {
                OnFinished(this, new ConfigCheckerFinishedEventArgs(results));
            }
        }

        private void RaiseError(string msg, params object[] args)
        {
            if (OnError != null)
            {
                // Errors are formatted like progress messages but carry a fixed 100 instead of a
                // scaled percent.
                OnError(this, new ConfigCheckerProgressEventArgs(string.Format(msg, args), 100));
            }
        }

        /// <summary>
        /// Carries the written config type and the results that were re-evaluated after the write.
        /// </summary>
        private void RaiseUpdatedConfig(ConfigType t,
                                        List<ConfigCheckerResult>
                                   configsAffected)
        {
            if (OnConfigUpdated != null)
            {
                OnConfigUpdated(this, new ConfigCheckerConfigUpdatedEventArgs(t,
                                                                     configsAffected));
            }
        }

        #region Static Functions

        /// <summary>
        /// Returns the ConfigType for a path's file-name part, matched in lower case; for example,
        /// a path ending in Scanner.CFG gives ConfigType.Scanner. Unknown names return the
        /// (ConfigType)(-1) marker that callers compare against.
        /// </summary>
        internal static ConfigType ConfigTypeFromFilename(string filename)
        {
            InitFilenameConfigTypeDicts();
            string key = Path.GetFileName(filename).ToLower();
            if (!s_dictFilenameToConfigType.ContainsKey(key))
                return (ConfigType)(-1);
            return s_dictFilenameToConfigType[key];
        }

        /// <summary>
        /// Returns the settings file name for a type, or null when the type is not in the table;
        /// callers treat null as an unknown type.
        /// </summary>
        internal static string FilenameFromConfigType(ConfigType cfg)
        {
            InitFilenameConfigTypeDicts();
            if (!s_dictConfigTypeToFilename.ContainsKey(cfg))
                return null;
            return s_dictConfigTypeToFilename[cfg];
        }

        #endregion

        #region Static Members

        /// <summary>
        /// Lazily built lookup tables shared by all instances, guarded by s_lockingObj.
        /// </summary>
        private static Dictionary<string, Core.ConfigType> s_dictFilenameToConfigType = null;
        private static Dictionary<Core.ConfigType, string> s_dictConfigTypeToFilename = null;
        private static object s_lockingObj = new object();

        /// <summary>
        /// Builds both tables on first use under the lock, so concurrent first calls do not both
        /// build them.
        /// </summary>
        private static void InitFilenameConfigTypeDicts()
        {
            lock (s_lockingObj)
            {
                if (s_dictFilenameToConfigType == null)
                {
                    // Keys must stay lower case because lookups lower-case the incoming file name.
                    s_dictFilenameToConfigType =
                            new Dictionary<string, Core.ConfigType>() {
                            {"camera.cfg", ConfigType.Camera},
                            {"cameracal.cfg", ConfigType.CameraCal},
                            {"compensation.cfg", ConfigType.Compensation},
                            {"diagnostic.cfg", ConfigType.Diagnostic},
                            {"dsphelper.cfg", ConfigType.DSPHelper},
                            {"dspparms.cfg", ConfigType.DSPParms},
                            {"environment.cfg", ConfigType.Environment},
                            {"lin.cfg", ConfigType.Linearization},
                            {"netserver.cfg", ConfigType.NetServer},
                            {"redlaser.cfg", ConfigType.RedLaser},
                            {"scanner.cfg", ConfigType.Scanner},
                            {"supervisor.cfg", ConfigType.Supervisor},
                            {"target.cfg", ConfigType.Target},
                            {"gauging_engine.cfg", ConfigType.gaugingEngine},
                            {"waveform.cfg", ConfigType.Waveform},
                            {"camera_usb.cfg", ConfigType.USBCamera},
                            {"edge.tgt", ConfigType.EdgeTargeting},
                            {"edgesearch.tgt", ConfigType.EdgeSearch},
                            {"fastmetrology.tgt", ConfigType.FastMetrology},
                            {"hole.tgt", ConfigType.Holes},
                            {"metrology.tgt", ConfigType.Metrology},
                            {"mirror.tgt", ConfigType.MirrorReference},
                            {"otherlo.tgt", ConfigType.OtherLocalOrigin},
                            {"pseudovision.tgt", ConfigType.PseudoVision},
                            {"pvi.tgt", ConfigType.PVIEmbedded},
                            {"qsf.tgt", ConfigType.QuickSurfaceFit},
                            {"referencearm.tgt", ConfigType.ReferenceArm},
                            {"retroreflector.tgt", ConfigType.RetroReflector},
                            {"scanlines.tgt", ConfigType.ScanLines},
                            {"sectioncut.tgt", ConfigType.SectionCut},
                            {"spiral.tgt", ConfigType.HiResolutionScan},
                            {"spiralscan.tgt", ConfigType.SpiralScan},
                            {"stare.tgt", ConfigType.StareFixedPosition},
                            {"surface.tgt", ConfigType.RelativeSurfaceCheck},
                            {"surfaceff.tgt", ConfigType.SurfaceFF},
                            {"surfacepatch.tgt", ConfigType.SurfacePatch},
                            {"svi.tgt", ConfigType.SVIEmbedded},
                            {"tape.tgt", ConfigType.Tape},
                            {"toolingball.tgt", ConfigType.ToolingBallSS4},
                            {"toolingballff.tgt", ConfigType.ToolingBallSS4FF},
                            {"track.tgt", ConfigType.Track},
                            {"trihedral.tgt", ConfigType.Trihedral},
                            {"wscan.tgt", ConfigType.WScan},
                            {"spherefit.tgt", ConfigType.SphereFit}
                            };
                }

                // The reverse table is derived from the forward one. Add would throw if two file
                // names mapped to the same type; every type in the table appears once.
                if (s_dictConfigTypeToFilename == null)
                {
                    Dictionary<Core.ConfigType, string> dictReverse =
                            new Dictionary<Core.ConfigType, string>();

                    foreach (KeyValuePair<string, Core.ConfigType> kvp in s_dictFilenameToConfigType)
                    {
                        dictReverse.Add(kvp.Value, kvp.Key);
                    }

                    s_dictConfigTypeToFilename = dictReverse;
                }
            }
        }

        #endregion

        #region Cabinet Event Handlers
        /// <summary>
        /// Gives each cabinet entry a fresh temp file to be extracted into; CabExtractClose reads
        /// from that same path.
        /// </summary>
        private void CabExtractOpen(object sender, ExtractOpenHandlerEventArgs args)
        {
            args.FileName = Path.GetTempFileName();
        }

        /// <summary>
        /// Number of files in the cabinet and the index of the next one, used only for
        /// baseline-loading progress within 0–50%.
        /// </summary>
        private int _cabinetFileCount = 0;
        private int _cabinetCurrentFile = 0;
        /// <summary>
        /// Called after each cabinet entry is written. It parses the extracted temp file as a
        /// baseline config, naming it by its stored name so the type lookup uses the name inside
        /// the cabinet.
        /// </summary>
        private void CabExtractClose(object sender, ExtractCloseHandlerEventArgs args)
        {
            // With 4 files in the cabinet, the second one reports 1*50/4 = 12 after integer
            // division.
            int percent = _cabinetCurrentFile++ * 50 / _cabinetFileCount;
            try
            {
                using (StreamReader sr = new StreamReader(args.FileName))
                {
                    RaiseProgress(percent, Properties.Resources.
                                  ConfigChecker_RetreivingBaselineConfigs,
                                  Path.GetFileName(args.StoreName));

                    string fileContents = sr.ReadToEnd();
                    // The stored name, not the temp file name, decides the ConfigType.
                    ConfigType cfgType = ConfigTypeFromFilename(args.StoreName);
                    if (cfgType == (ConfigType)(-1))
                    {
                        RaiseProgress(percent, Properties.
                                      Resources.
                                      ConfigChecker_CannotLoadUnknownBaselineConfigFile,
                                      args.StoreName);
                    }
                    else
                    {
                        CfgGeneric cfg = new CfgGeneric(cfgType, _context.FirmwareVersion);
                        if (cfg.FromString(fileContents))
                        {
                            // A second entry mapping to an already-loaded type throws here, and
                            // the catch below reports it as a parse error.
                            _context.BaselineConfigs.Add(cfgType,
                                                         cfg);
                        }
                        else
                        {
                            RaiseProgress(percent, Properties.
                                          Resources.
                                          ConfigChecker_ErrorParsingBaselineConfigFile,
                                          args.StoreName,
                                          Properties.Resources.ConfigChecker_ErrorParsingFile);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                RaiseProgress(percent, Properties.
                                  Resources.
                                  ConfigChecker_ErrorParsingBaselineConfigFile,
                                  args.StoreName,
                                  e.Message);
            }

            // On cancellation the handler reports it and returns; the extraction loop itself is
            // driven by the cabinet object.
            if (_userCancel)
            {
                RaiseError(Properties.Resources.UserCancelled);
                return;
            }
        }

        #endregion
    }
}

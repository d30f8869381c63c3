/*
 * Moves the controller's Compensation settings to and from a flat JSON file keyed by entry path.
 * Export walks the active groups and entries of the DesktopSettings Compensation node and saves
 * each double, int or string value. Import loads a file and checks every key and value against the
 * existing entries and their limits. Only when no problem is found does it take the controller
 * lock, write a backup through Export and send the verified values in a SetConfigRequest. Problems
 * come back as text in the first string of the result tuple, not as exceptions.
 */
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Comm11.Messaging;

namespace AlbeNex.LR.Comm11.Utils;

internal class CalibrationIO
{
    private readonly ILog _logger;
    /// <summary>
    /// Controller whose DesktopSettings are read and written, and whose lock and host name Import
    /// and BackupExport use.
    /// </summary>
    private Controller GUICTX;

    public CalibrationIO(Controller controller)
    {
        GUICTX = controller;
        _logger = LogManager.GetLogger();
    }

    /// <summary>
    /// Returns the validation and deprecation summaries, and an empty first string means the values
    /// were sent and acknowledged. A missing file, bad JSON, missing settings or a rejected set is
    /// caught and logged, then turned into summary text, so callers must inspect the strings rather
    /// than catch.
    /// </summary>
    public async Task<Tuple<string, string>> Import(string path)
    {
        var validationSummary = string.Empty;
        var deprecationSummary = string.Empty;
        try
        {
            if (!File.Exists(path))
                throw new InvalidOperationException("File does not exist");

            var importedCalibration = FileIO.Load<JObject>(path, "Calibration");
            // The existing compensation node is the template: only its entries, types and limits
            // decide what may be imported.
            if (GUICTX.DesktopSettings?.Root.Nodes["Compensation"] is not { } compensationNode)
                throw new Exception("DesktopSettings should not be null");

            (validationSummary, deprecationSummary) = ValidateCalibration(compensationNode, importedCalibration, out var verifiedCalibration);

            // Any validation message aborts before locking, so one bad entry leaves the controller
            // unchanged. This returns directly, so the abort sentence is not appended again at the
            // end.
            if (validationSummary is not "")
            {
                validationSummary += "\nThe import has been aborted and no changes were made to the existing calibration.";
                return new Tuple<string, string>(validationSummary, deprecationSummary);
            }

            // The lock is held through the backup and the set request and is released when the try
            // block exits. It is also passed to SetConfigAsync with the values.
            using var locker = GUICTX.TryLock();
            if (!locker.IsLocked)
            {
                // This text already ends with the abort sentence, and the early return skips the
                // final append.
                validationSummary += "Not attempting import because lock could not be obtained on the LR.\n\n" +
                                     "The import has been aborted and no changes were made to the existing calibration.";
                return new Tuple<string, string>(validationSummary, deprecationSummary);
            }

            // The backup captures the current settings before they are overwritten. If no backup
            // path can be built, BackupExport throws and the catch below aborts the import.
            BackupExport();

            var response = await GUICTX.SetConfigAsync(
                new SetConfigRequest(verifiedCalibration), locker);

            // A rejected response becomes summary text through the general catch below.
            if (!response.Success)
                throw new InvalidOperationException("DesktopSettings did not set correctly on firmware.");
        }
        catch (JsonReaderException e)
        {
            // JSON parse errors get a fixed message here instead of the exception text used by the
            // general handler.
            validationSummary += $"Unable to import calibration settings from '{path}' because the file is not a valid .json file.\n";
            _logger.Error($"Unable to import calibration settings from '{path}' because the file is not a valid .json file.");
            ExceptionHelper.Dismiss(e, "Dismissing Exception");
        }
        catch (Exception e)
        {
            validationSummary += $"Unable to import calibration settings from '{path}' because {e.Message}.";
            _logger.Error($"Unable to import calibration settings from '{path}' because {e.Message}.");
            ExceptionHelper.Dismiss(e, "Dismissing Exception");
        }

        // Any error caught above leaves text in the summary, so the abort notice is added only
        // then. A successful import reaches here with an empty first string.
        if (validationSummary is not "")
            validationSummary += "\nThe import has been aborted and no changes were made to the existing calibration.";

        return new Tuple<string, string>(validationSummary, deprecationSummary);
    }

    /// <summary>
    /// Returns what FileIO.Save reports. It returns false after logging when the settings are
    /// missing, when an active entry has an unsupported type, or when saving throws, so one
    /// unsupported entry stops the whole export.
    /// </summary>
    public bool Export(string path)
    {
        try
        {
            if (GUICTX.DesktopSettings?.Root.Nodes["Compensation"] is not { } compensationNode)
                throw new Exception("DesktopSettings should not be null");


            var groupList = compensationNode.Nodes.Keys;
            var Calibration = new JObject();
            foreach (var groupName in groupList)
            {
                // Entries of an inactive group are left out even if they are active themselves,
                // which matches how ValidateCalibration skips them on import.
                if (compensationNode.Nodes[groupName].Inactive)
                    continue;

                foreach (var (_, entry) in compensationNode.Nodes[groupName].Entries)
                    if (!entry.Inactive)
                        Calibration[entry.Path] = entry.ValueType.Name switch
                        {
                            nameof(Double) => entry.GetValue<double>(),
                            nameof(Int32) => entry.GetValue<int>(),
                            nameof(String) => entry.GetValue<string>(),
                            _ => throw new InvalidOperationException(
                                $"{entry.Path} is of type {entry.ValueType.Name}, which is not supported.")
                        };
            }

            return FileIO.Save(path, Calibration, "Calibration");
        }
        catch (Exception ex)
        {
            _logger.Error($"CalibrationExporter::Export: Unable to write settings file '{path}'.");
            ExceptionHelper.Log(ex);
            return false;
        }
    }

    /// <summary>
    ///     Examines the imported calibration JObject and outputs a dictionary of json values for import.
    /// </summary>
    /// <param name="compensationNode">The configNode containing entries to import from the calibration.</param>
    /// <param name="importedCalibration">The JObject containing the calibration to import</param>
    /// <param name="verifiedCalibration">
    ///     The dictionary of compensation config entry paths and calibration values of the validated
    ///     imported setting values.
    /// </param>
    /// <returns>
    ///     A tuple containing validation and deprecation summaries of erroneous entries in the imported calibration
    ///     file.
    ///     The error summaries are empty strings if there are no errors.
    /// </returns>
    private Tuple<string, string> ValidateCalibration(IConfigNode compensationNode, JObject importedCalibration,
        out Dictionary<string, object> verifiedCalibration)
    {
        verifiedCalibration = new Dictionary<string, object>();
        var validationSummary = string.Empty;
        var deprecationSummary = string.Empty;

        var groupList = compensationNode.Nodes.Keys;
        if (groupList is not string[]) groupList = groupList.ToArray(); // avoids a modified collection exception

        var existingConfigEntries = new Dictionary<string, IConfigEntry>();
        var inactiveConfigEntries = new Dictionary<string, IConfigEntry>();
        // Every entry is collected, active or not, so file keys that belong to inactive groups are
        // still recognised rather than reported as unknown. Entries of inactive groups are also
        // kept separately so they can be skipped.
        foreach (var groupName in groupList)
            foreach (var (path, entry) in compensationNode.Nodes[groupName].Entries)
            {
                if (compensationNode.Nodes[groupName].Inactive)
                    inactiveConfigEntries[entry.Path] = entry;

                existingConfigEntries[entry.Path] = entry;
            }

        // Each file key is compared with every entry path. Unknown keys are reported, but
        // validation of the remaining keys continues.
        foreach (var row in importedCalibration)
        {
            if (existingConfigEntries.All(entry => entry.Key != row.Key))
                validationSummary += $"{row.Key} is not a key in the existing compensation settings.\n";
        }

        foreach (var (_, entry) in existingConfigEntries)
        {
            if (inactiveConfigEntries.ContainsKey(entry.Path) || entry.Inactive)
            {
                if (_logger.IsInfoEnabled) _logger.Info($"{entry.Path} is inactive in the targeted calibration. It will be skipped.");
                continue;
            }

            // A missing entry is only logged, so a partial file is accepted and those settings are
            // left out of the request.
            if (!importedCalibration.ContainsKey(entry.Path))
            {
                if (_logger.IsInfoEnabled) _logger.Info($"{entry.Path} is missing from the imported calibration.");
                continue;
            }

            var entryType = entry.ValueType.Name;

            try
            {
                switch (entryType)
                {
                    // The `is var value` pattern always matches, so a null token still enters this
                    // case with value null, which TryParse rejects. Doubles use the invariant
                    // culture with exponents and thousands separators, e.g. "1,234.5" gives
                    // 1234.5.
                    case "Double" when importedCalibration[entry.Path]?.Value<string>() is var value:
                    {
                        if (!double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands,
                                CultureInfo.InvariantCulture, out var extractedValue))
                        {
                            validationSummary += $"{entry.Path} is not a double in the imported calibration.\n";
                            // The summary line is already added, so this throw only reaches the
                            // logging handler and the entry is not verified.
                            throw new InvalidOperationException($"{value} is not a double.");
                        }

                        string? result = null;
                        // A value inside the entry's metadata limits goes into the request.
                        // Otherwise the text the validator placed in result is added to the
                        // summary.
                        if (ValidationHelper.TryValidateValue(extractedValue, entry.ConfigEntryMetaData.Limits,
                                ref result, false))
                        {
                            verifiedCalibration[entry.Path] = extractedValue;
                            break;
                        }

                        validationSummary += $"{entry.Path} value of {result}\n";
                        break;
                    }
                    case "Int32" when importedCalibration[entry.Path]?.Value<string>() is var value:
                    {
                        // Integers use the current culture and the default integer style, so "1.5"
                        // or "1e3" fail here even though they pass as doubles.
                        if (!int.TryParse(value, out var extractedValue))
                        {
                            validationSummary += $"{entry.Path} is not an integer in the imported calibration.\n";
                            throw new InvalidOperationException($"{value} is not an integer.");
                        }

                        string? result = null;
                        if (ValidationHelper.TryValidateValue(extractedValue, entry.ConfigEntryMetaData.Limits,
                                ref result, false))
                        {
                            verifiedCalibration[entry.Path] = extractedValue;
                            break;
                        }

                        validationSummary += $"{entry.Path} value of {result}\n";
                        break;
                    }
                    case "String":
                        // Strings are not range-checked, and a null token becomes an empty string.
                        verifiedCalibration[entry.Path] = importedCalibration[entry.Path]?.Value<string>() ?? string.Empty;
                        break;
                    default:
                        // Types other than double, int and string add a summary line, then are
                        // logged by the InvalidOperationException handler.
                        validationSummary += $"{entry.Path} is of type {entryType}, which is not supported for importing.\n";
                        throw new InvalidOperationException(
                            $"{entry.Path} is of type {entryType}, which is not supported.");
                }
            }
            catch (InvalidOperationException ex)
            {
                _logger.Error($"Controller ImportCalibration: {entry.Path} could not be imported because {ex.Message}");
            }
            catch (Exception)
            {
                // Other exceptions, such as converting an object or array token to text, are
                // reported as a type mismatch. For an Int32 entry the text reads "an integer",
                // otherwise "a double" or "a string".
                var line = $"a {entryType.ToLower()}";
                if (entryType is "Int32") line = "an integer";
                validationSummary += $"{entry.Path} is not {line} in the imported calibration.\n";
            }
        }

        return new Tuple<string, string>(validationSummary, deprecationSummary);
    }

    private void BackupExport()
    {
        // The path is built by PathHelper from "Calibration-Backup", the user logging location and
        // the host name. A null path throws, and Import turns that into an abort message.
        var path = PathHelper.LrLogFileNameWithDate("Calibration-Backup", ".json", PathHelper.LrFilePath.UserLogging, GUICTX.HostName) ??
                   throw new Exception("Cannot backup the calibration if the controller is not connected.");
        Export(path);
    }
}

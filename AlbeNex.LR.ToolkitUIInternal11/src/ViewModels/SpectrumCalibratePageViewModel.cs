/*
 * Drives an interactive spectrum calibration of a connected, non-simulated device and writes a PDF
 * report of it. The calibrate command first reads the dsp control values over a reconfig stream,
 * writes back any that differ from the expected set and saves them, then reads them again to
 * confirm. It captures a spectrum from telemetry, asks the firmware to calibrate, downloads the
 * resulting calibration text files and captures a second spectrum for the report. A restore
 * command uploads a chosen set of saved calibration files and asks the firmware to reload them.
 * Connection and navigation events clear old results when the host changes and decide whether the
 * test may run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.UI.Dispatching;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Settings;
using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Comm11.Core;
using AlbeNex.LR.Comm11.Messaging;
using AlbeNex.LR.Grpc;
using AlbeNex.LR.ToolkitUI11.Helpers;
using AlbeNex.LR.ToolkitUIInternal11.Pages;
using AlbeNex.LR.ToolkitUIInternal11.Reports;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using AlbeNex.LR.UI11.ViewModels;
using Renci.SshNet;
using Renci.SshNet.Sftp;
using Environment = System.Environment;
using TelemetryData = AlbeNex.LR.Grpc.TelemetryData;

namespace AlbeNex.LR.ToolkitUIInternal11.ViewModels;

internal partial class SpectrumCalibratePageViewModel : ControllerViewModel, INavigationAware
{
    private readonly IUiService _uiService;

    public readonly NmInfoBarViewModel InfoBar;

    /// <summary>
    /// Completed by the telemetry handler when a capture arrives; replaced before each wait so a
    /// stale completion cannot end a new wait early. Continuations run asynchronously so the
    /// awaiting calibration code does not resume on the telemetry thread inside TrySetResult.
    /// </summary>
    private TaskCompletionSource<bool> _spectrumTcs;

    /// <summary>
    /// Starts as "Unknown", so the first connection to a host with any other name clears the
    /// spectra.
    /// </summary>
    private string _lastHostName;

    [ObservableProperty]
    private string _pageHeader;

    /// <summary>
    /// Set at the start of each calibration and used by DownloadFiles and OpenReportFolder; stays
    /// empty until a calibration has run.
    /// </summary>
    private string _reportFolder;

    private string _pdfFilename;

    /// <summary>
    /// Guards ValidSpectrumData and the spectrum objects against overlapping telemetry callbacks.
    /// </summary>
    private readonly Lock _lock;

    [ObservableProperty]
    private bool _testRunnable;

    [ObservableProperty]
    private bool _reportAvailable;

    public SpectrumInfo SpectrumBefore { get; private set; }

    public SpectrumInfo SpectrumAfter { get; private set; }

    /// <summary>
    /// Either "SpectrumBefore" or "SpectrumAfter" during a capture; the telemetry handler stores
    /// the data in the matching spectrum and throws for any other value.
    /// </summary>
    private string ActiveSpectrum { get; set; }

    /// <summary>
    /// Cleared before each capture wait and set by the first matching telemetry message, so later
    /// messages in the same wait are ignored.
    /// </summary>
    private bool ValidSpectrumData { get; set; }

    public SpectrumCalibratePageViewModel(IUiService uiService)
    {
        this._uiService = uiService;
        this.InfoBar = new NmInfoBarViewModel();
        this.SpectrumBefore = new SpectrumInfo();
        this.SpectrumAfter = new SpectrumInfo();
        this.ActiveSpectrum = string.Empty;
        this._spectrumTcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        this._lastHostName = "Unknown";
        this._pageHeader = "# Instructions\r\n\r\nThe spectrum calibration will adjust internal dsp control values as part of the calibration process.\r\n\r\n#### To calibrate:\r\n1. Block the beam at the top of the IOA.\r\n2. Press the \"Calibrate Spectrum\" button and wait for the test complete.\r\n3. A report will be generated detailing changes made.";
        this._reportFolder = string.Empty;
        this._pdfFilename = string.Empty;
        this._lock = new Lock();
    }

    /// <summary>
    /// Clears results when the controller now reports a different host than last seen, warns for
    /// simulators, and closes a leftover simulator warning once disconnected.
    /// </summary>
    public void OnNavigatedTo(object parameter)
    {
        base.OnActivated();
        if (base.Controller.IsConnected)
        {
            if (this._lastHostName != base.Controller.HostName)
            {
                this.InfoBar.IsOpen = false;
                this.ResetSpectrum();
            }

            this._lastHostName = base.Controller.HostName;
            if (base.Controller.IsSimulator)
            {
                this.InfoBar.SetWarning("This feature is not available for simulator connections.");
            }
        }
        else if (this.InfoBar.Message.Contains("simulator"))
        {
            this.InfoBar.IsOpen = false;
        }

        this.UpdateTestRunnable();
    }

    public void OnNavigatedFrom()
    {
        base.OnDeactivated();
    }

    /// <summary>
    /// Same checks as OnNavigatedTo, but only on the step from Disconnected to Connecting, which is
    /// when the host name of a new connection becomes known.
    /// </summary>
    protected override void OnControllerStateChanged(DeviceState oldState, DeviceState newState)
    {
        if (oldState == DeviceState.Disconnected && newState == DeviceState.Connecting)
        {
            if (this._lastHostName != base.Controller.HostName)
            {
                this.InfoBar.IsOpen = false;
                this.ResetSpectrum();
            }

            this._lastHostName = base.Controller.HostName;
            if (base.Controller.IsSimulator)
            {
                this.InfoBar.SetWarning("This feature is not available for simulator connections.");
            }
        }
        else if (newState == DeviceState.Disconnected && this.InfoBar.Message.Contains("simulator"))
        {
            this.InfoBar.IsOpen = false;
        }

        this.UpdateTestRunnable();
    }

    /// <summary>
    /// For example, an available controller that is a simulator gives false, so the calibrate
    /// button stays disabled.
    /// </summary>
    private void UpdateTestRunnable()
    {
        TestRunnable = base.IsAvailable && !base.Controller.IsSimulator;
    }

    /// <summary>
    /// Assigns fresh objects rather than clearing the old ones and raises change notifications so
    /// bound plots redraw empty.
    /// </summary>
    private void ResetSpectrum()
    {
        this.SpectrumBefore = new SpectrumInfo();
        base.OnPropertyChanged("SpectrumBefore");
        this.SpectrumAfter = new SpectrumInfo();
        base.OnPropertyChanged("SpectrumAfter");
        this.ReportAvailable = false;
    }

    public IGetPlotImageBytes GetPlotImageBytesInterface { get; set; }

    public IPrompt GetPromptInterface { get; set; }

    /// <summary>
    /// Raises the notification on the dispatcher queue when called from another thread, such as the
    /// telemetry callback; otherwise raises it directly.
    /// </summary>
    private void FirePropertyChanged(string name)
    {
        if (base.DispatcherQueue != null && !base.DispatcherQueue.HasThreadAccess)
        {
            base.DispatcherQueue.TryEnqueue(() =>
            {
                base.OnPropertyChanged(name);
            });
        }
        else
        {
            base.OnPropertyChanged(name);
        }
    }

    /// <summary>
    /// Subscribed only while GetSpectrumData waits. Messages from nodes other than the spectrum
    /// capture return before the completion source is touched, so the wait continues.
    /// </summary>
    private void Controller_OnTelemetryData(object sender, DataEventArgs<TelemetryData> e)
    {
        try
        {
            using (this._lock.EnterScope())
            {
                // A capture already stored for this wait wins; repeated messages must not
                // overwrite it.
                if (this.ValidSpectrumData)
                {
                    return;
                }

                if (!(e.Data.NodeName == "spectrum_capture"))
                {
                    return;
                }

                switch (this.ActiveSpectrum)
                {
                    case "SpectrumBefore":
                        if (!this.ValidSpectrumData)
                        {
                            this.ValidSpectrumData = true;
                            this.SpectrumBefore.Set(e.Data);
                            this.FirePropertyChanged("SpectrumBefore");
                        }

                        break;
                    case "SpectrumAfter":
                        if (!this.ValidSpectrumData)
                        {
                            this.ValidSpectrumData = true;
                            this.SpectrumAfter.Set(e.Data);
                            this.FirePropertyChanged("SpectrumAfter");
                        }

                        break;
                    default:
                        throw new ArgumentException("Unknown spectrum request");
                }
            }
        }
        catch (Exception ex)
        {
            // On an unknown ActiveSpectrum the exception lands here and the wait still completes,
            // with ValidSpectrumData left false.
            ExceptionHelper.Dismiss(ex, "Error setting FFT from telemetry stream: " + ex.Message);
        }

        // Reached only after a capture was stored or an exception was dismissed, which ends the
        // wait in GetSpectrumData.
        _spectrumTcs.TrySetResult(true);
    }

    /// <summary>
    /// Copies the active spectrum into two buffers of 2048 values and returns true only when both
    /// contain at least one non-zero value. An unknown ActiveSpectrum leaves both buffers at zero
    /// and gives false.
    /// </summary>
    private bool IsSpectrumDataNonZero()
    {
        double[][] array = new double[2][] { new double[2048], new double[2048] };
        switch (ActiveSpectrum)
        {
            case "SpectrumBefore":
                SpectrumBefore.Get(array);
                break;
            case "SpectrumAfter":
                SpectrumAfter.Get(array);
                break;
        }

        return array[0].Any((double d) => d != 0.0) && array[1].Any((double d) => d != 0.0);
    }

    /// <summary>
    /// Makes one capture; if it is valid but all zeros, captures once more. For example, a valid
    /// all-zero first capture followed by a valid non-zero one returns true; a missing first
    /// capture returns false without retrying.
    /// </summary>
    private async Task<bool> SpectrumData(string spectrum)
    {
        this.ActiveSpectrum = spectrum;
        await this.GetSpectrumData();
        if (!this.ValidSpectrumData || this.IsSpectrumDataNonZero())
        {
            return this.ValidSpectrumData;
        }

        await this.GetSpectrumData();
        return this.ValidSpectrumData && this.IsSpectrumDataNonZero();
    }

    /// <summary>
    /// Listens to telemetry for at most five seconds. The handler is removed after the wait whether
    /// or not data came, so ValidSpectrumData tells the caller which case occurred.
    /// </summary>
    private async Task GetSpectrumData()
    {
        this.ValidSpectrumData = false;
        this._spectrumTcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        base.Controller.OnTelemetryData += Controller_OnTelemetryData;
        await Task.WhenAny(this._spectrumTcs.Task, Task.Delay(TimeSpan.FromSeconds(5.0)));
        base.Controller.OnTelemetryData -= Controller_OnTelemetryData;
    }

    /// <summary>
    /// Searches the whole JSON tree for the first property named key and reads its "value" child as
    /// a double; when no property of that name exists the result is NaN.
    /// </summary>
    private static double GetJsonValue(JObject j, string key)
    {
        return (double)(j.Descendants().OfType<JProperty>().FirstOrDefault((JProperty x) => x.Name == key)
            ?.Value["value"] ?? double.NaN);
    }

    /// <summary>
    /// The expected dsp control settings. Both min bin entries take "Min Range Bin" from the
    /// firmware settings, 650 when absent; the other six are fixed numbers.
    /// </summary>
    private (string name, double value)[] CreateDspControlValues()
    {
        int value = base.Controller.FirmwareSettings.Root.GetValue("FirmwareSettings/Spectrum Settings/Min Range Bin", 650);
        return new (string name, double value)[8]
        {
            ("dut_cal_min_range_bin", value), ("dut_cal_max_range_bin", 8176.0), ("min_range_bin", value), ("max_range_bin", 8000.0), ("blank_len_A_tail_ns", 4000.0), ("blank_len_A_head_ns", 8000.0), ("blank_len_B_tail_ns", 4000.0), ("blank_len_B_head_ns", 8000.0)
        };
    }

    /// <summary>
    /// Reads the manifest for dsp_control and pairs each expected name with the value the device
    /// reports, NaN where a name is absent. Returns an empty array without a device address, and a
    /// single NaN entry on any exception so callers that check for NaN treat the read as failed.
    /// </summary>
    private async Task<(string name, double value)[]> GetValues()
    {
        if (base.Controller.Address == null)
        {
            return Array.Empty<(string, double)>();
        }

        using PrireriaReconfigStream streamReconfig = new PrireriaReconfigStream(base.Controller.Address);
        (string, double)[] result;
        try
        {
            List<(string name, double value)> res = new List<(string name, double value)>();
            streamReconfig.Start();
            string manifestResponse = await streamReconfig.GetManifestResponseAsync("dsp_control");
            JObject data = (JObject)JsonConvert.DeserializeObject(manifestResponse);
            res.AddRange(from kv in CreateDspControlValues()
                let name = kv.name
                let value = GetJsonValue(data, kv.name)
                select (name, value));
            result = res.ToArray();
        }
        catch (Exception ex)
        {
            InfoBar.SetError("Unable to get dsp control values.  Exception: " + ex.Message);
            result = new (string, double)[] { ("dsp_control", double.NaN) };
        }
        finally
        {
            // The stream is stopped on every path, including after an exception.
            streamReconfig.Stop();
        }

        return result;
    }

    /// <summary>
    /// Sends one change request per value and stops at the first one the firmware rejects, then
    /// sends a save request. A value of 650 for min_range_bin is sent as
    /// {"dsp_control":{"min_range_bin":{"value":650}}}. Returns false with a reason on rejection or
    /// exception.
    /// </summary>
    private async Task<(bool result, string reason)> SetValues((string name, double value)[] valuesIn)
    {
        if (base.Controller.Address == null)
        {
            return (result: false, reason: "System is not connected.");
        }

        using PrireriaReconfigStream streamReconfig = new PrireriaReconfigStream(base.Controller.Address);
        try
        {
            streamReconfig.Start();
            foreach (var (name, value) in valuesIn)
            {
                string changeRequest = $"{{\"dsp_control\":{{\"{name}\":{{\"value\":{value}}}}}}}";
                if (!(await streamReconfig.SendChangeRequestAsync(changeRequest)))
                {
                    return (result: false, reason: "Setting value for '" + name + "' was ignored by the firmware.");
                }
            }

            string saveRequest = "{ \"dsp_control\":{\" Save\":{\"value\":0}}}";
            if (!(await streamReconfig.SendChangeRequestAsync(saveRequest)))
            {
                return (result: false, reason: "Save values command was ignored by the firmware");
            }
        }
        catch (Exception ex)
        {
            return (result: false, reason: ex.Message);
        }
        finally
        {
            streamReconfig.Stop();
        }

        return (result: true, reason: "");
    }

    /// <summary>
    /// Builds the list of settings to write: each read value that differs from its expected value
    /// by more than 1e-13 is paired with the expected value. If the device reports 700 for
    /// min_range_bin and settings give 650, the list holds ("min_range_bin", 650). Names missing
    /// from the expected set would throw from the dictionary indexer.
    /// </summary>
    private (string name, double value)[] CreateSetValueList((string name, double value)[] currentValues)
    {
        List<(string name, double value)> list = new List<(string name, double value)>();
        Dictionary<string, double> dspControlParameterDict = CreateDspControlValues().ToDictionary();
        list.AddRange(from kv in currentValues
            where Math.Abs(dspControlParameterDict[kv.name] - kv.value) > 0.0000000000001
            select (name: kv.name, value: dspControlParameterDict[kv.name]));
        return list.ToArray();
    }

    /// <summary>
    /// Sends the calibrate command; the result is the firmware's accept flag, with an empty reason
    /// when it rejects and the exception text when the call throws.
    /// </summary>
    private async Task<(bool result, string reason)> CalibrateSpectrumInternal()
    {
        if (base.Controller.Address == null)
        {
            return (result: false, reason: "System is not connected.");
        }

        using PrireriaReconfigStream streamReconfig = new PrireriaReconfigStream(base.Controller.Address);
        (bool, string) result;
        try
        {
            streamReconfig.Start();
            string changeRequest = "{ \"spectrum_capture\":{\"CalibrateSpectrum\":{\"value\":0}}}";
            result = (result: await streamReconfig.SendChangeRequestAsync(changeRequest), reason: "");
        }
        catch (Exception ex)
        {
            result = (result: false, reason: ex.Message);
        }
        finally
        {
            streamReconfig.Stop();
        }

        return result;
    }

    /// <summary>
    /// Compares each read value with its expected value. A name not in the expected set gets
    /// expected value zero and an "Unexplained value" line. For example, 7999 read for
    /// max_range_bin gives "For 'max_range_bin' received value (7999) does not match expected value
    /// (8000)". Returns true only when no line was written.
    /// </summary>
    private (bool result, string reason) CheckDspControlValues((string name, double value)[] values)
    {
        Dictionary<string, double> expectedValues =
            CreateDspControlValues().ToDictionary();
        string message = string.Empty;
        foreach (var (name, receivedValue) in values)
        {
            bool found = expectedValues.TryGetValue(name, out var expectedValue);
            bool mismatch = Math.Abs(receivedValue - expectedValue) > double.Epsilon;
            if (!found || mismatch)
            {
                if (!string.IsNullOrEmpty(message))
                {
                    message += Environment.NewLine;
                }

                message += (found
                    ? $"For '{name}' received value ({receivedValue}) does not match expected value ({expectedValue})"
                    : ("Unexplained value received '" + name));
            }
        }

        return (result: string.IsNullOrEmpty(message), reason: message);
    }

    /// <summary>
    /// The report is written even when an earlier step failed; initialError then replaces the
    /// success message, and a failure to write the PDF is added to the error shown.
    /// </summary>
    private void WriteReport(SpectrumCalibrateResults results, string initialError = null)
    {
        var (pdfCreated, reason) = new SpectrumCalibrateReport(base.Controller, results).GenerateReport(this._pdfFilename);
        // Enables the open-report command only when the PDF was written.
        ReportAvailable = pdfCreated;
        if (pdfCreated)
        {
            if (string.IsNullOrEmpty(initialError))
            {
                InfoBar.SetSuccess("Calibration complete.");
            }
            else
            {
                InfoBar.SetError(initialError ?? "");
            }
        }
        else
        {
            InfoBar.SetError((!string.IsNullOrEmpty(initialError))
                ? (initialError + " Unable to write pdf report: " + reason)
                : ("Unable to write pdf report: " + reason));
        }
    }

    /// <summary>
    /// Generated into a command by the toolkit. The steps run in order, and each failure sets an
    /// error and returns, so no later step runs.
    /// </summary>
    [RelayCommand]
    private async Task CalibrateSpectrum()
    {
        if (base.Controller.Address == null)
        {
            InfoBar.SetError("Not connected to a system.");
            return;
        }

        try
        {
            // Both interfaces are assigned from outside this class; without them no plot image or
            // confirmation prompt can be produced.
            if (GetPlotImageBytesInterface == null || GetPromptInterface == null)
            {
                InfoBar.SetError("Page failed to initialize properly.");
                return;
            }

            // Old spectra are cleared before the prompt, so they are gone even if the user
            // cancels.
            ResetSpectrum();
            if (!await GetPromptInterface.PromptToContinue())
            {
                return;
            }

            InfoBar.SetInfo("Calibrating ...");
            ReportAvailable = false;
            // A new dated folder per host holds both the PDF and the downloaded calibration files.
            _reportFolder = PathHelper.LrFolderWithDate(PathHelper.LrFilePath.Logbook, "SpectrumCalibration",
                base.Controller.HostName);
            _pdfFilename = Path.Combine(_reportFolder, "SpectrumCalibrate_Report.pdf");
            SpectrumCalibrateResults results = new SpectrumCalibrateResults();
            var dspControlValues = await GetValues();
            results.InitialDspControlValues = dspControlValues;
            int minRangeBin = base.Controller.FirmwareSettings.Root.GetValue<int>(
                "FirmwareSettings/Spectrum Settings/Min Range Bin", 650);
            // For example, a Min Range Bin of 650 is reported as a short fiber system; 1000 or
            // more is reported as long.
            results.FiberTypeMessage = "System is setup as a " + ((minRangeBin < 1000) ? "short" : "long") + " fiber system.";
            if (dspControlValues.Any((x) => double.IsNaN(x.value)))
            {
                InfoBar.SetError(
                    "Could not read some or all of the dsp control values, ensure system is in DEV mode.");
                return;
            }

            // When every value already matches, nothing is written, nothing is re-read, and
            // FinalDspControlValues stays unset.
            var array = CreateSetValueList(dspControlValues);
            if (array.Length != 0)
            {
                var (success, reason) = await SetValues(array);
                if (!success)
                {
                    InfoBar.SetError("Could not set some or all of the dsp control values" +
                                     (string.IsNullOrEmpty(reason) ? "." : (": " + reason + ".")));
                    return;
                }

                // Read back after the save, so the comparison reflects what the firmware actually
                // kept.
                dspControlValues = await GetValues();
                results.FinalDspControlValues = dspControlValues;
                if (dspControlValues.Any((x) => double.IsNaN(x.value)))
                {
                    InfoBar.SetError(
                        "Could not read some or all of the dsp control values, ensure system is in DEV mode.");
                    return;
                }

                var (valuesMatch, mismatchReason) = CheckDspControlValues(dspControlValues);
                if (!valuesMatch)
                {
                    InfoBar.SetError("At least one return value did not match the expected value:" +
                                     Environment.NewLine + mismatchReason);
                    return;
                }
            }

            if (!await SpectrumData("SpectrumBefore"))
            {
                InfoBar.SetError("Unable to grab valid spectrum before calibration.");
                return;
            }

            // The plot image is taken by the name held in ActiveSpectrum, which the capture just
            // set to "SpectrumBefore".
            results.SpectrumBeforeImage = GetPlotImageBytesInterface.GetPlotImageBytes(ActiveSpectrum, 600, 400);
            if (!(await CalibrateSpectrumInternal()).result)
            {
                InfoBar.SetError("Spectrum calibration was not successful, hardware rejected request.");
                return;
            }

            // Copies the calibration files the firmware produced before the after-spectrum is
            // captured.
            await DownloadFiles();
            if (!await SpectrumData("SpectrumAfter"))
            {
                // A missing after-spectrum is recorded in the report rather than ending the
                // command, so a report still exists for the calibration that ran.
                results.ErrorMessage = "Unable to grab valid spectrum after calibration.";
                WriteReport(results, "Unable to grab valid spectrum after calibration.");
            }
            else
            {
                results.SpectrumAfterImage = GetPlotImageBytesInterface.GetPlotImageBytes(ActiveSpectrum, 600, 400);
                WriteReport(results);
            }
        }
        catch (Exception ex)
        {
            InfoBar.SetError("Unable to calibrate spectrum.  Exception: " + ex.Message);
            ExceptionHelper.Dismiss(ex, "Unable to calibrate spectrum.  Exception: " + ex.Message);
        }
    }

    /// <summary>
    /// Copies every remote calibration file whose name contains ".txt" into the report folder,
    /// replacing local files of the same name. Does nothing without a device address.
    /// </summary>
    private async Task DownloadFiles()
    {
        if (base.Controller.Address != null)
        {
            using (SftpClient client =
                   RemoteFileTransfer.CreateSftpClient(base.Controller.Address.ToString(), 2223))
            {
                foreach (var item in await RemoteFileTransfer.ListDirectoryAsync(client, "/etc/prireria/save/cal/",
                             (ISftpFile f) => f.Name.Contains(".txt")))
                {
                    await using FileStream localFile = File.Create(Path.Combine(this._reportFolder, item.Name));
                    await RemoteFileTransfer.DownloadFileAsync(client, item.FullName, localFile);
                }
            }
        }
    }

    /// <summary>
    /// Asks the firmware to reload its noise floor spectrum from the saved files. Unlike the other
    /// stream helpers it does not check for a missing address; its only caller checks first.
    /// </summary>
    private async Task<(bool result, string reason)> ReloadNoiseFloorSpectrum()
    {
        using PrireriaReconfigStream streamReconfig = new PrireriaReconfigStream(base.Controller.Address);
        (bool, string) result;
        try
        {
            streamReconfig.Start();
            string changeRequest = "{ \"spectrum_capture\":{\"ReloadNoiseFloorSpectrum\":{\"value\":0}}}";
            result = !(await streamReconfig.SendChangeRequestAsync(changeRequest))
                ? (result: false, reason: "Reload command was ignored by the firmware")
                : (result: true, reason: "");
        }
        catch (Exception ex)
        {
            result = (result: false, reason: ex.Message);
        }
        finally
        {
            streamReconfig.Stop();
        }

        return result;
    }

    /// <summary>
    /// Restores calibration files saved by an earlier run: the picked folder must hold exactly the
    /// three expected text files and no others.
    /// </summary>
    [RelayCommand]
    private async Task RestorePrevious()
    {
        try
        {
            if (base.Controller.Address == null)
            {
                InfoBar.SetError("System is not connected.");
                return;
            }

            string[] expectedTxtFiles = new string[3] { "active_metadata.txt", "active_spectrum.txt", "base_inv_spectrum.txt" };
            string folder = await _uiService.PickFolder(new PickerConfig());
            string[] files = Directory.GetFiles(folder, "*.txt");
            // For example, a folder with the three expected files plus a fourth .txt file fails
            // the count check and nothing on the device is changed.
            if (files.Length != 3 || files.Any((string file) => !expectedTxtFiles.Contains(Path.GetFileName(file))))
            {
                InfoBar.SetError("Invalid restore folder selected");
            }
            else
            {
                // The remote calibration folder is emptied before upload so no files from the
                // current calibration remain next to the restored ones.
                var (result, reason) = await RemoteFileTransfer.RunCommand(base.Controller.Address.ToString(), 2223,
                    "rm -f /etc/prireria/save/cal/*");
                if (!result)
                {
                    InfoBar.SetError("Restore call was not successful: " + reason);
                }
                else
                {
                    using (SftpClient client =
                           RemoteFileTransfer.CreateSftpClient(base.Controller.Address.ToString(), 2223))
                    {
                        foreach (string file in files)
                        {
                            await using FileStream uploadFile = File.OpenRead(file);
                            await RemoteFileTransfer.UploadFileAsync(client, uploadFile,
                                "/etc/prireria/save/cal/" + Path.GetFileName(file));
                        }

                        // The uploaded files take effect only after this reload; a rejection is
                        // reported even though the files are already on the device.
                        var (reloaded, reloadReason) = await ReloadNoiseFloorSpectrum();
                        if (!reloaded)
                        {
                            InfoBar.SetError("Restore call was not successful: " + reloadReason);
                            return;
                        }
                    }

                    // Shown spectra and the report no longer describe the device state after a
                    // restore, so they are cleared.
                    ResetSpectrum();
                    ReportAvailable = false;
                    InfoBar.SetSuccess("Restore complete.");
                    await Task.CompletedTask;
                }
            }
        }
        catch (Exception ex)
        {
            InfoBar.SetError("Unable to run restore call.", ex.Message);
            ExceptionHelper.Dismiss(ex, "Unable to run restore call: " + ex.Message);
        }
    }

    /// <summary>
    /// Opens the report folder in Explorer. The path is passed through ArgumentList, so a folder
    /// name with spaces reaches Explorer as a single argument.
    /// </summary>
    [RelayCommand]
    private async Task OpenReportFolder()
    {
        try
        {
            ProcessStartInfo startInfo = new ProcessStartInfo
            {
                FileName = "explorer.exe"
            };
            startInfo.ArgumentList.Add(this._reportFolder);
            Process.Start(startInfo);
        }
        catch (Exception ex)
        {
            InfoBar.SetError("Unable to open calibration log folder: " + ex.Message);
            ExceptionHelper.Dismiss(ex, "Unable to open calibration log folder: " + ex.Message);
        }

        // Gives the otherwise synchronous body the Task shape the command needs.
        await Task.CompletedTask;
    }

    /// <summary>
    /// With shell execution the PDF opens in the program the system associates with it; before any
    /// calibration the file name is empty and the error is shown in the info bar.
    /// </summary>
    [RelayCommand]
    private async Task OpenReportFile()
    {
        try
        {
            Process.Start(new ProcessStartInfo
            {
                FileName = _pdfFilename,
                UseShellExecute = true
            });
        }
        catch (Exception ex)
        {
            InfoBar.SetError("Unable to open report file: " + ex.Message);
            ExceptionHelper.Dismiss(ex, "Unable to open report file: " + ex.Message);
        }

        await Task.CompletedTask;
    }
}

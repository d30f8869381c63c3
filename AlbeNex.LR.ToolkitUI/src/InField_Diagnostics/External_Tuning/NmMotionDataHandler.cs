using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning
{
  /// <summary>
  /// Responsible for handling the flow of position-stream data from an NM (G3+) controller or
  /// motion file to the chart chosen in the motion settings, and for exporting what was streamed.
  /// </summary>
  class NmMotionDataHandler : IMotionDataHandler
  {
    public event EventHandler OnStreamStopped;

    private IMotionSource _source;

    private IMotionChart _motionChart;

    private string _chartName;

    private bool _streaming;

    private bool _firstUpdate;

    private MotionSettings _motionSettings;

    private readonly List<ITxnClrPositionStream> _received = new List<ITxnClrPositionStream>();

    public void AttachSource(IMotionSource source)
    {
      _source = source;
    }

    public void CloseSinks()
    {
      if (_motionChart != null)
      {
        _motionChart.Close();
      }
    }

    public bool StartStream(MotionSettings motionSettings)
    {
      InternalStopStream();
      _motionSettings = motionSettings;

      // A chart of another kind than the settings now ask for is replaced.
      string chartName = ChartName(motionSettings);
      if (_motionChart != null && chartName != _chartName)
      {
        _motionChart.Close();
      }

      if (_motionChart == null)
      {
        _chartName = chartName;
        _motionChart = CreateChart(chartName, motionSettings, LoadWindowLocation(chartName));
        _motionChart.FormClosed += Chart_FormClosed;
        _motionChart.Show();
      }

      _motionChart.MotionSettings = motionSettings;
      _motionChart.ClearChart();
      lock (_received)
      {
        _received.Clear();
      }

      _firstUpdate = true;
      return InternalStartStream();
    }

    private static string ChartName(MotionSettings settings)
    {
      if (settings.AzElChartable && settings.UseAzVsElIfPossible)
      {
        return "NmAzElChart";
      }

      switch (settings.NmMotionChart)
      {
        case NmMotionChartOption.AzEl:
          return "NmDualAxisChart";
        case NmMotionChartOption.AzElFs:
          return "NmTripleAxisChart";
        default:
          return "NmSingleAxisChart";
      }
    }

    private static IMotionChart CreateChart(string chartName, MotionSettings settings, ChartLocation location)
    {
      switch (chartName)
      {
        case "NmAzElChart":
          return new AzElMotionChart(location, settings);
        case "NmDualAxisChart":
          return new DualAxisMotionChart(location, settings);
        case "NmTripleAxisChart":
          return new TripleAxisMotionChart(location, settings);
        default:
          var chart = new SingleAxisMotionChart(location, settings, false);
          chart.Axis = settings.NmMotionChart == NmMotionChartOption.El ? AxisType.El
            : settings.NmMotionChart == NmMotionChartOption.Fs ? AxisType.FocusStage : AxisType.Az;
          return chart;
      }
    }

    private bool InternalStartStream()
    {
      if (_source == null)
      {
        return false;
      }

      _source.OnMotionSourceUpdate += OnMotionSourceUpdate;
      _streaming = true;
      if (!_source.Start())
      {
        _source.OnMotionSourceUpdate -= OnMotionSourceUpdate;
        _streaming = false;
        return false;
      }

      // A file source delivers all its data inside Start.
      if (_source.UpdateComplete)
      {
        InternalStopStream();
      }

      return true;
    }

    public void StopStream()
    {
      bool notifyStopStreaming = _streaming || (_source != null && _source.UpdateComplete);
      InternalStopStream();

      if (notifyStopStreaming && OnStreamStopped != null)
      {
        OnStreamStopped(this, null);
      }
    }

    private void InternalStopStream()
    {
      if (_source != null && _streaming)
      {
        _source.OnMotionSourceUpdate -= OnMotionSourceUpdate;
        _source.Stop();
        _streaming = false;
        if (_motionChart != null && _motionSettings != null && _motionSettings.ComputeSettlingTime)
        {
          _motionChart.DisplaySettlingTime();
        }
      }
    }

    /// <summary>
    /// Handler for incoming position-stream data.
    /// </summary>
    private void OnMotionSourceUpdate(object sender, EventArgs e)
    {
      var args = e as ClrEventArgsTxn<ITxnClrPositionStream>;
      if (args == null || args.Txn == null || args.Txn.Size == 0)
      {
        return;
      }

      lock (_received)
      {
        _received.Add(args.Txn);
      }

      if (_motionChart == null)
      {
        return;
      }

      if (_firstUpdate)
      {
        // Time is charted from the first sample of the run.
        _motionChart.InitialTimeStamp = args.Txn.TimeStamp[0];
        _firstUpdate = false;
      }

      _motionChart.UpdateChartData(args.Txn);
    }

    private void Chart_FormClosed(object sender, FormClosedEventArgs e)
    {
      SaveWindowLocation(_chartName, new ChartLocation(_motionChart.Location.Y, _motionChart.Location.X, _motionChart.Size.Width, _motionChart.Size.Height));
      _motionChart.FormClosed -= Chart_FormClosed;
      _motionChart = null;
    }

    public bool DataAvailableForExport
    {
      get
      {
        lock (_received)
        {
          return _received.Count > 0;
        }
      }
    }

    /// <summary>
    /// Writes the last MaxExportTimeMSEC of the streamed samples as a G3+ motion file, one sample a
    /// line: time stamp, four raw, actual and commanded azimuth counts, the same for elevation,
    /// then raw, actual and commanded focus-stage counts.
    /// </summary>
    public void ExportToFile(MotionSettings motionSettings, string file)
    {
      List<ITxnClrPositionStream> received;
      lock (_received)
      {
        received = _received.ToList();
      }

      var samples = received.SelectMany(d => Enumerable.Range(0, d.Size).Select(i => new { d, i })).ToList();
      if (samples.Count == 0)
      {
        return;
      }

      long last = samples[samples.Count - 1].d.TimeStamp[samples[samples.Count - 1].i];
      long span = (long)(motionSettings.MaxExportTimeMSEC / 1000.0 * motionSettings.StreamingSampleRate);
      using (var writer = new StreamWriter(file))
      {
        writer.WriteLine("# " + G3PlusFileMotionSource.FileTag);
        writer.WriteLine("# StreamingSampleRate=" + motionSettings.StreamingSampleRate.ToString(CultureInfo.InvariantCulture));
        writer.WriteLine("# TimeStamp,AzRaw1,AzRaw2,AzRaw3,AzRaw4,AzAct,AzCmd,ElRaw1,ElRaw2,ElRaw3,ElRaw4,ElAct,ElCmd,FsRaw,FsAct,FsCmd");
        foreach (var s in samples.Where(s => last - s.d.TimeStamp[s.i] <= span))
        {
          var d = s.d;
          int i = s.i;
          writer.WriteLine(string.Join(",", new long[]
          {
            d.TimeStamp[i],
            d.AzEncoderRaw[0, i], d.AzEncoderRaw[1, i], d.AzEncoderRaw[2, i], d.AzEncoderRaw[3, i], d.AzEncoderAct[i], d.AzEncoderCmd[i],
            d.ElEncoderRaw[0, i], d.ElEncoderRaw[1, i], d.ElEncoderRaw[2, i], d.ElEncoderRaw[3, i], d.ElEncoderAct[i], d.ElEncoderCmd[i],
            d.FsEncoderRaw[i], d.FsEncoderAct[i], d.FsEncoderCmd[i],
          }.Select(v => v.ToString(CultureInfo.InvariantCulture))));
        }
      }
    }

    private ChartLocation LoadWindowLocation(string chartLocationStore)
    {
      ChartLocationStorage storage = new ChartLocationStorageHandler().Load();
      return storage != null
        ? storage.RetrieveStore("LocationStore").GetWindowLocation(chartLocationStore)
        : new ChartLocationStorage().RetrieveStore("LocationStore").GetWindowLocation(chartLocationStore);
    }

    private void SaveWindowLocation(string chartLocationStore, ChartLocation location)
    {
      ChartLocationStorageHandler handler = new ChartLocationStorageHandler();
      ChartLocationStorage storage = handler.Load();
      if (storage != null)
      {
        storage.RetrieveStore("LocationStore").UpdateLocation(chartLocationStore, location);
        handler.Save(storage);
      }
    }
  }
}

/*
 * Links one motion source to one chart window. StartStream stops any stream in progress, opens the
 * chart at its saved location if none is open, clears it, and then subscribes to the source and
 * starts it. Each update from the source is drawn and its settling time shown. A source that
 * reports UpdateComplete is stopped as soon as its Start returns. Closing the chart saves its
 * position and drops the reference, so the next StartStream builds a new window.
 */
using System;
using System.Linq;
using AlbeNex.LR.Common;
using System.Windows.Forms;

namespace AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning
{
  /// <summary>
  /// Responsible for handling the flow of commands/data from the source to the chart.
  /// </summary>
  class MeiMotionDataHandler : IMotionDataHandler
  {
    public event EventHandler OnStreamStopped;

    private IMotionSource _source;

    private IMotionChart _motionChart;

    private bool _streaming;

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
      // Unsubscribes from the previous source first, so a restarted or re-attached source does not
      // feed the chart twice.
      InternalStopStream();

      // Create a chart if one isn't already open.
      if (_motionChart == null)
      {
        // This is null when no stored layout exists, and the chart is then built with that null.
        ChartLocation chartLocation = LoadWindowLocation("MeiTimeChart");
        _motionChart = new SingleAxisMotionChart(chartLocation, motionSettings, true);
        _motionChart.FormClosed += Chart_FormClosed;
        _motionChart.Show();
      }

      _motionChart.ClearChart();
      return InternalStartStream();
    }

    private bool InternalStartStream()
    {
      if (_source != null)
      {
        // Subscribing before Start matters because a file source raises its single update from
        // inside Start; subscribing afterwards would miss all the data.
        _source.OnMotionSourceUpdate += OnMotionSourceUpdate;
        _streaming = true;
        if (!_source.Start())
        {
          return false;
        }

        // If the source indicates update is complete (indicating the motion is over), stop the stream.
        if (_source.UpdateComplete)
        {
          InternalStopStream();
        }

        return true;
      }
      else
      {
        return false;
      }
    }

    public void StopStream()
    {
      // Captured before InternalStopStream clears _streaming, so a completed source still triggers
      // the notification even when the stream was already stopped.
      bool notifyStopStreaming = _streaming || _source.UpdateComplete;
      InternalStopStream();

      if (notifyStopStreaming && OnStreamStopped != null)
      {
        OnStreamStopped(this, null);
      }
    }

    private void InternalStopStream()
    {
      // Acts only while a stream is running, so after the first call further calls do nothing.
      if (_source != null && _streaming)
      {
        _source.OnMotionSourceUpdate -= OnMotionSourceUpdate;
        _source.Stop();
        _streaming = false;
        if (_motionChart != null)
        {
          _motionChart.DisplaySettlingTime();
        }
      }
    }

    /// <summary>
    /// Handler for incoming data.
    /// </summary>
    private void OnMotionSourceUpdate(object sender, EventArgs e)
    {
      if (_motionChart == null)
      {
        return;
      }

      if (e is MeiTimeMotionData)
      {
        _motionChart.UpdateChartData((MeiTimeMotionData)e);
        _motionChart.DisplaySettlingTime();
      }
    }

    private void Chart_FormClosed(object sender, FormClosedEventArgs e)
    {
      // ChartLocation receives Y, then X, then width and height.
      SaveWindowLocation("MeiTimeChart", new ChartLocation(_motionChart.Location.Y, _motionChart.Location.X, _motionChart.Size.Width, _motionChart.Size.Height));
      _motionChart.FormClosed -= Chart_FormClosed;
      _motionChart = null;
    }

    public bool DataAvailableForExport
    {
      get { return true; }
    }

    public void ExportToFile(MotionSettings motionSettings, string file)
    {
      throw new NotSupportedException();
    }

    private ChartLocation LoadWindowLocation(string chartLocationStore)
    {
      ChartLocationStorageHandler handler = new ChartLocationStorageHandler();
      ChartLocationStorage storage = handler.Load();
      if (storage != null)
      {
        return storage.RetrieveStore("LocationStore").GetWindowLocation(chartLocationStore);
      }
      else
      {
        return null;
      }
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

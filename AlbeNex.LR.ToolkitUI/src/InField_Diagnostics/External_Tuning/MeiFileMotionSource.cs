/*
 * Reads a motion response file made of '#' header lines followed by comma-separated samples, and
 * delivers it to a listener as one MeiTimeMotionData event. Start runs four steps in order, and
 * any of them can end it with false: a non-empty file name check, a check of the first line, a
 * header pass that fills the shared MotionSettings and picks the axis, and a data pass that builds
 * the series and raises OnMotionSourceUpdate. The header pass must come first because the data
 * pass uses the axis and CountsToDegree it sets. The file is opened anew for each pass, and the
 * whole series arrives in a single event during Start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using AlbeNex.LR.Common;
using AlbeNex.LR.Core;
using System.Globalization;

namespace AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning
{
  /// <summary>
  /// Responsible for reading and data (importing from file) and interpreting it for the chart.
  /// </summary>
  class MeiFileMotionSource : IMotionSource
  {
    public event EventHandler OnMotionSourceUpdate;

    private string _fileName = string.Empty;

    /// <summary>
    /// Axis taken from the header; it stays Az when the header gives no Axis value or gives one
    /// outside 0 to 2.
    /// </summary>
    private AxisType _axis = AxisType.Az;

    private MotionSettings _motionSettings;

    public bool UpdateComplete
    {
      // Always true, because all data is delivered inside Start, so a handler can treat the motion
      // as finished as soon as Start returns.
      get { return true; }
    }

    /// <summary>
    /// The MeiTimeMotionData itself is passed as the EventArgs, so listeners must type-test the
    /// argument to reach the samples.
    /// </summary>
    protected virtual void MotionSourceUpdate(MeiTimeMotionData e)
    {
      if (OnMotionSourceUpdate != null)
      {
        OnMotionSourceUpdate(this, e);
      }
    }

    public MeiFileMotionSource(string fileName, MotionSettings motionSettings)
    {
      _fileName = fileName;
      _motionSettings = motionSettings;
    }

    /// <summary>
    /// Starts processing the motion file.
    /// </summary>
    public bool Start()
    {
      if (String.IsNullOrEmpty(_fileName))
      {
        return false;
      }

      if (!VerifyValidFile())
      {
        return false;
      }

      if (!GetMotionInformation())
      {
        return false;
      }

      if (!StreamDataFile())
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Stops processing the motion file.
    /// </summary>
    public void Stop()
    {
    }

    /// <summary>
    /// Parses the data in the file and then raises an event to update the UI.
    /// </summary>
    private bool StreamDataFile()
    {
      MeiTimeMotionData motionData = GetMotionData();
      if (motionData == null)
      {
        return false;
      }

      MotionSourceUpdate(motionData);
      
      return true;
    }

    /// <summary>
    /// Verifies this is a valid motion file.
    /// </summary>
    private bool VerifyValidFile()
    {
      try
      {
        using (StreamReader sr = new StreamReader(_fileName))
        {
          string str = sr.ReadLine();
          // Only the first line is checked; if the file is empty, ReadLine returns null, the
          // indexing throws, and the catch turns that into false.
          if (str[0] == '#' && str.Contains("MotionResponseFile"))
          {
            return true;
          }
          else
          {
            return false;
          }
        }
      }
      catch (Exception ex)
      {
        MError.Dismiss("Unable to Verify Valid Motion File, Notified User", ex);
        return false;
      }
    }

    /// <summary>
    /// Parses header information out of file.
    /// </summary>
    private bool GetMotionInformation()
    {
      try
      {
        // These flags are written into the caller's MotionSettings object, so they stay set after
        // this source is done with it.
        _motionSettings.ComputeSettlingTime = true;
        _motionSettings.AzElChartable = false;
        using (StreamReader sr = new StreamReader(_fileName))
        {
          int axis = 0;
          string currentLine;
          while ((currentLine = sr.ReadLine()) != null)
          {
            // The header ends at the first line that does not start with '#', so data lines are
            // never scanned here.
            if (currentLine[0] != '#')
            {
              break;
            }

            if (currentLine.Contains("="))
            {
              // The key and value are split on '=' and the value is parsed with the invariant
              // culture, so '# SampleRate=1000' gives 1000. Keys are matched by substring, so a
              // line whose text contains more than one of these words sets each of them from the
              // same value.
              string[] firstLineParse = currentLine.Split(new char[] { '=' });
              if (currentLine.Contains("CountsToDegree"))
              {
                _motionSettings.CountsToDegree = double.Parse(firstLineParse[1], CultureInfo.InvariantCulture);
              }

              if (currentLine.Contains("SampleRate"))
              {
                _motionSettings.SampleRate = int.Parse(firstLineParse[1], CultureInfo.InvariantCulture);
              }

              if (currentLine.Contains("Axis"))
              {
                axis = int.Parse(firstLineParse[1], CultureInfo.InvariantCulture);
              }
            }
          }

          // 0, 1 and 2 select Az, El and Fs; any other number leaves _axis as it was.
          switch (axis)
          {
            case 0:
              _axis = AxisType.Az;
              break;
            case 1:
              _axis = AxisType.El;
              break;
            case 2:
              _axis = AxisType.Fs;
              break;
          }
        }

        return true;
      }
      catch (Exception ex)
      {
        MError.Dismiss("Unable to Parse Motion Information, Notified User", ex);
        return false;
      }
    }

    /// <summary>
    /// Parses the data file and returns as a MeiTimeMotionData object. 
    /// </summary>
    private MeiTimeMotionData GetMotionData()
    {
      List<double> time = new List<double>();
      List<double> commandPosition = new List<double>();
      List<double> encoderPosition = new List<double>();
      List<double> error = new List<double>();

      try
      {
        using (StreamReader sr = new StreamReader(_fileName))
        {
          string currentLine;
          while ((currentLine = sr.ReadLine()) != null)
          {
            // Skip past any headers and blank lines.
            if (currentLine.Length == 0 || currentLine[0] == '#')
            {
              continue;
            }

            string[] lineParse = currentLine.Split(new char[] { ',' });

            // Look for incomplete data.
            if (lineParse.GetLength(0) < 5)
            {
              // A line with fewer than five fields ends reading, so every later line is dropped
              // rather than skipped.
              break;
            }

            time.Add(double.Parse(lineParse[0], CultureInfo.InvariantCulture));
            commandPosition.Add(double.Parse(lineParse[1], CultureInfo.InvariantCulture));
            encoderPosition.Add(double.Parse(lineParse[2], CultureInfo.InvariantCulture));
            error.Add((double.Parse(lineParse[1], CultureInfo.InvariantCulture)) - (double.Parse(lineParse[2], CultureInfo.InvariantCulture)));
          }

          // MEI has 16bit timer that rolls over
          if (time.Count > 0)
          {
            // Times are rebased to start at zero. A raw value below the current offset is treated
            // as a timer wrap, and the offset is reset so that the wrapped sample lands one unit
            // after the previous rebased sample. Example: raw 100, 101, 65535, 2 give 0, 1, 65435;
            // then 2-100 < 0, so the offset becomes 2-(65435+1) = -65434 and the last time becomes
            // 65436. The test compares the raw time[i] with the offset, and time[i-1] has already
            // been rebased at that point.
            double offset = time[0];
            for (int i = 0; i < time.Count; i++)
            {
              if ((time[i] - offset) < 0)
              {
                offset = time[i] - (time[i - 1] + 1.0);
              }

              time[i] = time[i] - offset;
            }
          }

          // Display in degrees. 
          if (_axis == AxisType.El)
          {
            if (commandPosition.Count > 0)
            {
              for (int i = 0; i < commandPosition.Count; i++)
              {
                // Elevation counts are converted to degrees, doubled and negated, and then ElHome,
                // scaled by 180/π from radians, is subtracted. With CountsToDegree 100 and ElHome
                // 0, 1000 counts give -20 degrees.
                commandPosition[i] = -2.0 * (commandPosition[i] / _motionSettings.CountsToDegree) - (_motionSettings.ElHome * (180 / System.Math.PI));
                encoderPosition[i] = -2.0 * (encoderPosition[i] / _motionSettings.CountsToDegree) - (_motionSettings.ElHome * (180 / System.Math.PI));
              }
            }
          }

          if (_axis == AxisType.Az)
          {
            if (commandPosition.Count > 0)
            {
              for (int i = 0; i < commandPosition.Count; i++)
              {
                // Azimuth counts are divided by CountsToDegree as elevation's are, without the
                // doubling and negation; the Fs axis is left in raw counts.
                commandPosition[i] = (commandPosition[i] / _motionSettings.CountsToDegree) - (_motionSettings.AzHome * (180 / System.Math.PI));
                encoderPosition[i] = (encoderPosition[i] / _motionSettings.CountsToDegree) - (_motionSettings.AzHome * (180 / System.Math.PI));
              }
            }
          }
        }

        return new MeiTimeMotionData(_axis, time, encoderPosition, commandPosition);
      }
      catch (Exception ex)
      {
        // Any parse or read failure above ends here with null, and StreamDataFile turns that null
        // into a false Start.
        MError.Dismiss(ex);
        return null;
      }
    }
  }
}

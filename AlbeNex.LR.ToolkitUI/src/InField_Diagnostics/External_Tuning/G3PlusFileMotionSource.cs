using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;

namespace AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning
{
  /// <summary>
  /// Motion file of an NM (G3+) controller, as NmMotionDataHandler exports it: '#' header lines
  /// (the file tag, StreamingSampleRate=...), then one sample a line of 16 comma-separated counts
  /// in the order NmTimeMotionData takes them. Start charts the whole file at once.
  /// </summary>
  class G3PlusFileMotionSource : IMotionSource
  {
    internal const string FileTag = "G3PlusMotionFile";

    public event EventHandler OnMotionSourceUpdate;

    private readonly string _fileName;

    private readonly MotionSettings _motionSettings;

    public G3PlusFileMotionSource(string fileName, MotionSettings motionSettings)
    {
      _fileName = fileName;
      _motionSettings = motionSettings;
    }

    public bool UpdateComplete
    {
      get { return true; }
    }

    public bool Start()
    {
      if (string.IsNullOrEmpty(_fileName))
      {
        return false;
      }

      NmTimeMotionData data = ReadFile();
      if (data == null)
      {
        return false;
      }

      if (OnMotionSourceUpdate != null)
      {
        OnMotionSourceUpdate(this, new ClrEventArgsTxn<ITxnClrPositionStream>(data));
      }

      return true;
    }

    public void Stop()
    {
    }

    private NmTimeMotionData ReadFile()
    {
      try
      {
        var columns = new List<long>[16];
        for (int c = 0; c < columns.Length; c++)
        {
          columns[c] = new List<long>();
        }

        bool tagged = false;
        foreach (string line in File.ReadLines(_fileName))
        {
          if (line.StartsWith("#"))
          {
            tagged |= line.Contains(FileTag);
            continue;
          }

          if (line.Trim().Length == 0)
          {
            continue;
          }

          string[] values = line.Split(',');
          if (values.Length != columns.Length)
          {
            throw new FormatException("A motion sample needs " + columns.Length + " values: " + line);
          }

          for (int c = 0; c < columns.Length; c++)
          {
            columns[c].Add(long.Parse(values[c].Trim(), CultureInfo.InvariantCulture));
          }
        }

        if (!tagged)
        {
          return null;
        }

        Func<int, List<int>> ints = c => columns[c].ConvertAll(v => (int)v);
        return new NmTimeMotionData(columns[0].Count, columns[0],
          ints(1), ints(2), ints(3), ints(4), ints(5), ints(6),
          ints(7), ints(8), ints(9), ints(10), ints(11), ints(12),
          ints(13), ints(14), ints(15));
      }
      catch (Exception ex)
      {
        MError.Dismiss("Unable to read the motion file", ex);
        return null;
      }
    }
  }
}

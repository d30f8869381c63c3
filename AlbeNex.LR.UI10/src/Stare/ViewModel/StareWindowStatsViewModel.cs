/*
 * Keeps range and quality statistics over a bounded window of recent samples, with one
 * AsiWindowStat each, and exposes them as display strings through the base formatting helpers.
 * Both windows start at 1000, the same length as the plot buffer in StareG4ViewModel, and
 * WindowSize keeps them equal.
 */
using System;
using System.Collections.Generic;

using AlbeNex.LR.Common;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.UI10.Stare.ViewModel
{
  class StareWindowStatsViewModel : StareStatsViewModelBase
  {
    #region Constructors
    public StareWindowStatsViewModel()
      : base()
    {
    }
    #endregion

    public int WindowSize
    {
      // Reported from the range window.
      get { return _statRg.WindowSize; }
      set
      {
        // Zero or negative sizes are rejected; the range and quality windows are resized
        // together.
        if (value <= 0)
          throw new ArgumentException("Window size must be a positive integer");

        // An unchanged size returns without touching either window or raising a notification.
        if (_statRg.WindowSize != value)
        {
          _statRg.WindowSize = value;
          _statQual.WindowSize = value;

          RaisePropertyChanged(nameof(WindowSize));
        }
      }
    }

    private AsiWindowStat _statRg = new AsiWindowStat(1000);
    private AsiWindowStat _statQual = new AsiWindowStat(1000);

    #region Data

    /// <summary>
    /// The sequences are consumed independently, so the two windows can receive different counts.
    /// </summary>
    public override void AddData(IEnumerable<double> rangeVals, IEnumerable<double> qualityVals)
    {
      // add range values
      foreach (var val in rangeVals)
        _statRg.AddValue(val);

      // add quality
      foreach (var val in qualityVals)
        _statQual.AddValue(val);
    }

    /// <summary>
    /// Each point adds its range and quality together, keeping both windows in step.
    /// </summary>
    public override void AddData(IEnumerable<AzElRangeQuality> aerqs)
    {
      //add range values and quality
      foreach (var val in aerqs)
      {
        _statRg.AddValue(val.Range);
        _statQual.AddValue(val.Quality);
      }
    }

    /// <summary>
    /// Clears both windows and raises a change for every display string; AddData raises no
    /// notifications.
    /// </summary>
    public override void Reset()
    {
      _statRg.Reset();
      _statQual.Reset();
      RaisePropertyChanged(nameof(RgMeanStr));
      RaisePropertyChanged(nameof(RgMinStr));
      RaisePropertyChanged(nameof(RgMaxStr));
      RaisePropertyChanged(nameof(RgSpreadStr));
      RaisePropertyChanged(nameof(RgStdStr));
      RaisePropertyChanged(nameof(QualMeanStr));
      RaisePropertyChanged(nameof(QualMinStr));
      RaisePropertyChanged(nameof(QualMaxStr));
      RaisePropertyChanged(nameof(QualSpreadStr));
      RaisePropertyChanged(nameof(QualStdStr));
      RaisePropertyChanged(nameof(NumSamplesStr));
    }

    #endregion

    #region Range Stat Formatted Public Strings

    public override string RgMeanStr
    {
      get { return FormatLinear(_statRg.Mean); }
    }

    public override string RgMinStr
    {
      get { return FormatLinear(_statRg.Min); }
    }

    public override string RgMaxStr
    {
      get { return FormatLinear(_statRg.Max); }
    }

    /// <summary>
    /// Spread is max minus min of the values in the window, converted to user units.
    /// </summary>
    public override string RgSpreadStr
    {
      get { return FormatLinear(_statRg.Max - _statRg.Min); }
    }

    public override string RgStdStr
    {
      get { return FormatLinear(_statRg.StandardDeviation); }
    }

    #endregion

    #region Quality Stat Formatted Public Strings


    public override string QualMeanStr
    {
      get { return FormatQual(_statQual.Mean); }
    }

    public override string QualMinStr
    {
      get { return FormatQual(_statQual.Min); }
    }

    public override string QualMaxStr
    {
      get { return FormatQual(_statQual.Max); }
    }

    public override string QualSpreadStr
    {
      get { return FormatQual(_statQual.Max - _statQual.Min); }
    }

    public override string QualStdStr
    {
      get { return FormatQual(_statQual.StandardDeviation); }
    }

    /// <summary>
    /// The count comes from the range window, not the quality window.
    /// </summary>
    public override string NumSamplesStr
    {
      get { return _statRg.Count.ToString(); }
    }

    #endregion
  }
}

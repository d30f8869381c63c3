/*
 * Keeps range and quality statistics over every sample added since the last reset, with one
 * AsiStat each, and exposes them as display strings formatted by the base class.
 */
using System;
using System.Collections.Generic;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.UI10.Stare.ViewModel
{
  class StareLifetimeStatsViewModel : StareStatsViewModelBase
  {
    #region Constructor
    public StareLifetimeStatsViewModel()
      : base()
    {

    }
    #endregion

    private AsiStat _statRg = new AsiStat();
    private AsiStat _statQual = new AsiStat();

    #region Data

    /// <summary>
    /// The two sequences are consumed independently, so they may add different counts to the two
    /// accumulators.
    /// </summary>
    public override void AddData(IEnumerable<double> rangeVals, IEnumerable<double> qualityVals)
    {
      foreach (var val in rangeVals)
        _statRg.AddValue(val);
      foreach (var val in qualityVals)
        _statQual.AddValue(val);
    }

    /// <summary>
    /// Each point adds its range and quality together, so both accumulators grow by the same count.
    /// </summary>
    public override void AddData(IEnumerable<AzElRangeQuality> aerqs)
    {
      foreach (var val in aerqs)
      {
        _statRg.AddValue(val.Range);
        _statQual.AddValue(val.Quality);
      }
    }

    /// <summary>
    /// Clears both accumulators and raises a change for every display string; AddData raises no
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
    /// Spread is max minus min, so ranges from 2.0 to 2.3 give 0.3 before conversion to user units.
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
    /// The sample count comes from the range accumulator only.
    /// </summary>
    public override string NumSamplesStr
    {
      get { return _statRg.Count.ToString(); }
    }

    #endregion
  }
}

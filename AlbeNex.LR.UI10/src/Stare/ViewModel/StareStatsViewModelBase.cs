/*
 * Shared base for the stare statistics panels. It holds the streaming flag, the linear units
 * suffix and two formatting helpers, and declares the data and display members that each
 * statistics variant implements. A weak subscription to display format changes refreshes the
 * suffix binding without the shared format instance holding this view model alive.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.UI10.Stare.ViewModel
{
  abstract class StareStatsViewModelBase : GalaSoft.MvvmLight.ViewModelBase
  {
    #region Constructor

    public StareStatsViewModelBase()
    {
      WeakEventManager<DisplayFormat, DisplayFormatChangedEventArgs>.AddHandler(DisplayFormat.TheInstance, "DisplayFormatChanged", OnDisplayFormatChanged);
    }

    #endregion

    /// <summary>
    /// Set by the owning view model as streaming starts and stops.
    /// </summary>
    public bool IsStreaming
    {
      get { return _isStreaming; }
      set { Set(ref _isStreaming, value); }
    }

    private void OnDisplayFormatChanged(object sender, DisplayFormatChangedEventArgs args)
    {
      RaisePropertyChanged(nameof(UOLM));
    }

    public string UOLM { get { return DisplayFormat.TheInstance.LinearUnitsSuffix.Trim(); } }

    #region Formatting

    protected string FormatLinear(double val)
    {
      // The value is first converted to user units, then formatted by DisplayFormat.
      return string.Format("{0}", DisplayFormat.TheInstance.FormatLinearToString(DisplayFormat.TheInstance.LinearUnitsToUserUnits(val)));
    }

    protected string FormatQual(double val)
    {
      // Two decimals, so 0.876 shows as 0.88.
      return string.Format("{0:F2}", val);
    }
    #endregion

    #region Data

    /// <summary>
    /// Implementations take range and quality either as two separate sequences or as points
    /// carrying both.
    /// </summary>
    public abstract void AddData(IEnumerable<double> rangeVals, IEnumerable<double> qualityVals);

    public abstract void AddData(IEnumerable<AzElRangeQuality> aerqs);

    public abstract void Reset();

    #endregion

    #region Range Stat Formatted Public Strings

    public abstract string RgMeanStr { get; }

    public abstract string RgMinStr { get; }

    public abstract string RgMaxStr { get; }

    public abstract string RgSpreadStr { get; }

    public abstract string RgStdStr { get; }

    #endregion

    #region Quality Stat Formatted Public Strings


    public abstract string QualMeanStr { get; }

    public abstract string QualMinStr { get; }

    public abstract string QualMaxStr { get; }

    public abstract string QualSpreadStr { get; }

    public abstract string QualStdStr { get; }

    public abstract string NumSamplesStr { get; }

    #endregion

    #region Member Variables
    private bool _isStreaming;
    #endregion
  }
}

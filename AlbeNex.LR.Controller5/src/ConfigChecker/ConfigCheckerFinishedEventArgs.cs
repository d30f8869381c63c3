using System;

namespace AlbeNex.LR.Controller5.ConfigChecker
{
  /// <summary>
  /// Event data handed on when a config check has finished, holding its overall results.
  /// </summary>
  class ConfigCheckerFinishedEventArgs : EventArgs
  {
    ///<summary>The overall results of the config check</summary>
    public ConfigCheckerResults Results;

    public ConfigCheckerFinishedEventArgs(ConfigCheckerResults results)
      : base()
    {
      this.Results = results;
    }
  }
}

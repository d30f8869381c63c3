/*
 * Event data naming the config type that was updated and the checker results it affected; the
 * constructor stores both references as given.
 */
using System;
using System.Collections.Generic;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Controller5.ConfigChecker
{
  class ConfigCheckerConfigUpdatedEventArgs : EventArgs
  {
    public ConfigType ConfigFile;
    public List<ConfigCheckerResult> AffectedResults;

    public ConfigCheckerConfigUpdatedEventArgs(ConfigType configType, List<ConfigCheckerResult> affectedResults)
      : base()
    {
      ConfigFile = configType;
      AffectedResults = affectedResults;
    }
  }
}

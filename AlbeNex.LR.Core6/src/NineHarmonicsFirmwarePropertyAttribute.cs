using System;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Core6
{
  /// <summary>
  /// mark a property a member of Nine Harmonics Firmware Configuration files
  /// </summary>
  class NineHarmonicsFirmwarePropertyAttribute : Attribute
  {
    /// <summary>creates a Nine Harmonics Firmware Property Attribute</summary>
    public NineHarmonicsFirmwarePropertyAttribute()
    {
    }
  };
}

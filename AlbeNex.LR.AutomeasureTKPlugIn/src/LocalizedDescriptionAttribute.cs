#region Using Directives

using System;
using System.ComponentModel;
using System.Resources;
using AlbeNex.LR.Core;

#endregion

namespace AlbeNex.LR.AutomeasureTKPlugIn
{
  /// <summary>
  /// Localized version of the DescriptionAttribute attribute using a string resource table.
  /// </summary>
  [AttributeUsage(AttributeTargets.All)]
  internal class LocalizedDescriptionAttribute : DescriptionAttribute
  {
    /// <summary>
    /// Resource name to search for
    /// </summary>
    private string ResourceName{get;set;}

    /// <summary>
    /// Selects the unit suffix appended to the localized text.
    /// </summary>
    private UnitPropertyType UnitType { get; set; }

    /// <summary>
    /// Name of resource holding strings
    /// </summary>
    /// <param name="resourceName"></param>
    public LocalizedDescriptionAttribute(string resourceName, UnitPropertyType unitType = UnitPropertyType.None)
    {
      ResourceName = resourceName;
      UnitType = unitType;
    }

    /// <summary>
    /// Returns description string from assembly's resources
    /// </summary>
    public override string Description
    {
      get
      {
        string suffix = "";
        // The suffix is read from DisplayFormat on every call, so it follows unit changes. Quality
        // and None add nothing.
        switch(UnitType)
        {
          case UnitPropertyType.Angular:
            suffix = " (" + DisplayFormat.TheInstance.AngularUnitsSuffix.Trim() + ")";
            break;
          case UnitPropertyType.Linear:
            suffix = " (" + DisplayFormat.TheInstance.LinearUnitsSuffix.Trim() + ")";
            break;
          case UnitPropertyType.Quality:
            suffix = "";
            break;
        }
        // Looked up in this assembly's Resources table. A missing name makes GetString return
        // null, leaving only the suffix.
        string ret = new ResourceManager("AlbeNex.LR.AutomeasureTKPlugIn.Properties.Resources", this.GetType().Assembly).GetString(ResourceName);
        return ret + suffix; 
      }
    }
  }
}

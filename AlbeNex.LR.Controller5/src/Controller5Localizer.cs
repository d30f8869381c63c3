using System;
using System.Text;
using System.Resources;
using System.Reflection;
using AlbeNex.LR.Controller5;

namespace AlbeNex.LR.Controller5
{
  /// <summary>
  /// Fetches localized strings from the Controller5 resource table.
  /// </summary>
  internal class Controller5Localizer
  {
    private static ResourceManager s_resources;

    public static string GetLocalStr(string strID)
    {
      // Created on first use without a lock, so two threads might both create a manager, which
      // does no harm.
      if (s_resources == null)
        s_resources = new ResourceManager("AlbeNex.LR.Controller5.Properties.Resources", typeof(Controller5Localizer).Assembly);

      string res = s_resources.GetString(strID);

      if (res != null)
      {
        // A "\\n" instance in an .en-US.txt fileis compiled to a string in the .en-US.resx object with "\\n" serialized
        // as two chars, "\\" and "n". It is an error to leave them that way otherwise you see the literal
        // "\\n" string in our UI instead of the section break. Hence this conversion:
        res = res.Replace("\\n", "\n");
      }
      
      // A missing key yields a placeholder instead of null, so callers can always display the
      // result.
      if (res == null)
        return "<Missing String Table Entry>";
      return res;
    }
  }
}

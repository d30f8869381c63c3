/*
 * Looks up localized strings in the assembly's embedded resource table, creating the
 * ResourceManager lazily on first call and returning a placeholder text when an ID has no entry.
 */
using System;
using System.Text;
using System.Runtime;
using System.Resources;

namespace AlbeNex.LR.Core5
{
    class Core
    {
        static ResourceManager s_resources = null;

        internal static String GetLocalStr(String strID)
        {
            if (s_resources == null)
            {
                s_resources = new ResourceManager("AlbeNex.LR.Core5.Properties.Resources", (typeof(Core).Assembly));
            }

            String rString = s_resources.GetString(strID);
            // A literal backslash followed by n in the resource text becomes a real newline.
            if (rString != null)
                rString = rString.Replace("\\n", "\n");

            if (rString == null)
            {
                return "<Missing String Table Entry>";
            }

            return rString;
        }	
    }
}

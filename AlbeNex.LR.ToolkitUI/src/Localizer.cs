/*
 * Looks up UI strings by key in the assembly's embedded resource table, sharing one lazily created
 * ResourceManager between both methods. GetLocalStr turns escaped line breaks into real ones and
 * returns a fixed placeholder for missing keys, while CheckLocalStr only reports whether a
 * non-empty entry exists.
 */
using System;
using System.Resources;
using System.Reflection;
using System.Text;

namespace AlbeNex.LR.ToolkitUI
{
    class Localizer
    {
        public static string GetLocalStr(string strID)
        {
            if (s_resources == null)
            {
                s_resources = new ResourceManager("AlbeNex.LR.ToolkitUI.Properties.Resources", typeof(Localizer).Assembly);
            }

            if (s_resources == null)
            {
                return strID;
            }

            string localizedStr = s_resources.GetString(strID);

            if (localizedStr != null)
            {
                // Resource text stores a backslash followed by n as two characters, so "A\nB"
                // becomes two lines.
                localizedStr = localizedStr.Replace("\\n", "\n");

            }

            if (localizedStr == null) return "<String Table Entry Not Found>";

            return localizedStr;
        }

        public static bool CheckLocalStr(string strID)
        {
            
            if (s_resources == null)
            {
                s_resources = new ResourceManager("AlbeNex.LR.ToolkitUI.Properties.Resources", typeof(Localizer).Assembly);
            }

            if (s_resources == null) return false;

            string localizedStr = s_resources.GetString(strID);
            // An empty entry counts as absent here, although GetLocalStr would return it as is.
            if(string.IsNullOrEmpty(localizedStr))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Null until the first call to either method.
        /// </summary>
        private static ResourceManager s_resources = null;
    }
}

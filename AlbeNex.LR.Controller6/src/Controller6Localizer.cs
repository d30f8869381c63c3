/*
 * Looks up localized strings from the assembly's Resources table, creating a single
 * ResourceManager on first use. A literal backslash-n sequence in an entry becomes a real newline,
 * and an unknown ID returns a fixed placeholder text instead of null.
 */
using System;
using System.Text;
using System.Resources;
using AlbeNex.LR.Controller;
using System.Reflection;
using AlbeNex.LR.Controller6.Properties;

namespace AlbeNex.LR.Controller6
{
    internal class Controller6Localizer
    {
        #region Static Methods
        private static ResourceManager s_resources = null;
        public static string GetLocalStr(string strID)
        {
            if (s_resources == null)
            {
                s_resources = new ResourceManager("AlbeNex.LR.Controller6.Properties.Resources", typeof(Controller6Localizer).Assembly);
            }
            string localResStr = s_resources.GetString(strID);
            if (localResStr != null)
            {
                localResStr = localResStr.Replace("\\n", "\n");
            }
            return (localResStr == null) ? "<Missing String Table Entry>" : localResStr;
        }
        #endregion
    }
}

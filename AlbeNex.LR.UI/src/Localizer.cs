/*
 * Looks up text by key in the assembly's embedded string table through one lazily created, shared
 * ResourceManager, returning either the text or whether a non-empty entry exists.
 */
using System;
using System.Resources;
using System.Text;
using System.Windows.Forms;

namespace AlbeNex.LR.UI
{
    class Localizer
    {
        /// <summary>
        /// Created on first use by either method, then shared by both.
        /// </summary>
        static ResourceManager s_resources;
        public static string GetLocalStr(string strID)
        {
            if (s_resources == null)
            {
                s_resources = new ResourceManager("AlbeNex.LR.UI.Properties.Resources", typeof(Localizer).Assembly);
            }

            if (s_resources == null)
            {
                return strID;
            }

            string localStr = s_resources.GetString(strID);
            if (localStr != null)
            {
                // Turns the two-character sequence backslash-n stored in the resource text into a
                // real line break.
                localStr = localStr.Replace("\\n", "\n");
            }
            // A missing key yields a fixed placeholder text instead of null.
            return localStr == null ? "<String Table Entry Not Found>" : localStr;
        }

        public static bool CheckLocalStr(string strID)
        {
            if (s_resources == null)
            {
                s_resources = new ResourceManager("AlbeNex.LR.UI.Properties.Resources", typeof(Localizer).Assembly);
            }

            if (s_resources == null)
            {
                return false;
            }

            string localStr = s_resources.GetString(strID);
            // An entry that exists but is empty counts as absent here.
            if (string.IsNullOrEmpty(localStr))
            {
                return false;
            }
            return true;
        }
    }
}

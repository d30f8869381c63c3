/*
 * Looks up text in the assembly's Properties.Resources table through one shared ResourceManager,
 * created by whichever method runs first; GetLocalStr returns display text with a fallback, and
 * CheckLocalStr only reports whether an entry exists.
 */
using System;
using System.Text;
using System.Resources;

namespace AlbeNex.LR.ToolkitUI6
{
    class Localizer
    {

        static ResourceManager s_resources = null;


        public static string GetLocalStr(string strID)
        {
            if (null == s_resources) { s_resources = new ResourceManager("AlbeNex.LR.ToolkitUI6.Properties.Resources", typeof(Localizer).Assembly); }

            string str = s_resources.GetString(strID);

            if (null != str)
            {
                // Stored text writes line breaks as backslash followed by n; this turns each into
                // a real newline.
                str = str.Replace("\\n", "\n");
            }

            return (null == str) ? "<String Table Entry Not Found>" : str;
        }

        //makes sure entry is actually there in table
        public static bool CheckLocalStr(string strID)
        {
            if (s_resources == null) { s_resources = new ResourceManager("AlbeNex.LR.ToolkitUI6.Properties.Resources", typeof(Localizer).Assembly); }

            // Unlike GetLocalStr, an entry holding an empty string also counts as absent here.
            if (string.IsNullOrEmpty(s_resources.GetString(strID)))
            {
                return false;
            }
            else
            {
                return true;
            }

        }


    }
}

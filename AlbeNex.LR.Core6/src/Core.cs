/*
 * Looks up localized strings in the assembly's embedded resource table, creating the resource
 * manager on first use and turning each literal backslash-n into a newline.
 */
using System;

namespace AlbeNex.LR.Core6
{
    internal class Core
    {
        private static System.Resources.ResourceManager s_resources;

        public static string GetLocalStr(string strID)
        {
            if (s_resources == null)
            {
                s_resources = new System.Resources.ResourceManager("AlbeNex.LR.Core6.Properties.Resources",
                                                typeof(Core).Assembly);
            }

            string str = s_resources.GetString(strID);
            if (str != null)
                str = str.Replace("\\n", "\n");

            // An ID with no entry returns placeholder text rather than null.
            return (str == null) ? "<Missing String Table Entry>" : str;
        }


    }
}
